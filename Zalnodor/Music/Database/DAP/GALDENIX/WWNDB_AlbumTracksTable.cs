namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// アルバムの曲(トラックID)の一覧の表
    /// </summary>
    public class WWNDB_AlbumTracksTable : WWNDB_StringListTable
    {
    }
}
