/*
 * Column names for T_PLAYLIST_SONG: target, playlist, list-entry ID, number and song ID;
 * LISTSONG_ID is separate from SONG_ID.
 */
namespace Zalnodor.Music.Database.DataTables
{
    /// <summary>
    /// T_PLAYLIST_SONGの列名
    /// </summary>
    public static class T_PLAYLIST_SONG
    {
        public const string COLNAME_TARGET_ID = "TARGET_ID";
        public const string COLNAME_PLAYLIST_ID = "PLAYLIST_ID";
        public const string COLNAME_LISTSONG_ID = "LISTSONG_ID";
        public const string COLNAME_PLAYLIST_NO = "PLAYLIST_NO";
        public const string COLNAME_SONG_ID = "SONG_ID";
    }
}
