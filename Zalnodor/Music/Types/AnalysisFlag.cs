namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 曲の分析の印(T_SONGATT 1001/0のINT_VALUE4、ビューの_ANA_F)
    /// </summary>
    public enum AnalysisFlag
    {
        NotAnalyzed = 0,
        Analyzed = 2,
    }
}
