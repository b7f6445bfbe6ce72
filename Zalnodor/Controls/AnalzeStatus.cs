/*
 * States of a song's analysis, from not analyzed through waiting and analyzing to finished or
 * outside the analysis target.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// 曲の解析状態
    /// </summary>
    public enum AnalzeStatus
    {
        None,
        NotAnalyze,
        WaitingForAnalyze,
        Analyzing,
        AnalyzeFinished,
        AnalysisOutOfTarget
    }
}
