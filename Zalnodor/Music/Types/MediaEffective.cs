namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 対象とするメディア(AllRoot = ライブラリ)
    /// </summary>
    public enum MediaEffective : uint
    {
        AllRoot = 0,
    }
}
