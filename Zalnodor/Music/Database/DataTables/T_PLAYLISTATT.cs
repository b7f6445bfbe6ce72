/*
 * Column names for T_PLAYLISTATT: target, playlist and the ATT_ID/ATT_SUB_ID pair, the same four
 * values that SetPlaylistAtt takes.
 */
namespace Zalnodor.Music.Database.DataTables
{
    /// <summary>
    /// T_PLAYLISTATTの列名
    /// </summary>
    public static class T_PLAYLISTATT
    {
        public const string COLNAME_TARGET_ID = "TARGET_ID";
        public const string COLNAME_PLAYLIST_ID = "PLAYLIST_ID";
        public const string COLNAME_ATT_ID = "ATT_ID";
        public const string COLNAME_ATT_SUB_ID = "ATT_SUB_ID";
    }
}
