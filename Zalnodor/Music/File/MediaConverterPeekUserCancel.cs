namespace Zalnodor.Music.File
{
    /// <summary>
    /// 変換中に呼ばれ、true を返すと中止する
    /// </summary>
    public delegate bool MediaConverterPeekUserCancel();
}
