/*
 * Column-name constants for T_PICT; T_SONG_MASTER.COLNAME_PICT_ID uses the same name, "PICT_ID",
 * to link songs to these rows.
 */
namespace Zalnodor.Music.Database.DataTables
{
    /// <summary>
    /// T_PICTの列名
    /// </summary>
    public static class T_PICT
    {
        public const string COLNAME_PICT_ID = "PICT_ID";
        public const string COLNAME_PICT_DATA = "PICT_DATA";
        public const string COLNAME_CONTENT_TYPE = "CONTENT_TYPE";
        public const string COLNAME_DESCRIPTION = "DESCRIPTION";
        public const string COLNAME_PICT_TYPE = "PICT_TYPE";
    }
}
