/*
 * Flag bits combine with |. The values skip bits 17 and 22, so they are not contiguous.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 検索する列(ビットiはT_SONG_MASTERのi番目の列)
    /// </summary>
    [System.Flags]
    public enum SearchColumn : long
    {
        Title = 1L << 16,
        Album = 1L << 18,
        Artist = 1L << 19,
        Genre = 1L << 20,
        YEAR = 1L << 21,
        RATE = 1L << 23,
    }
}
