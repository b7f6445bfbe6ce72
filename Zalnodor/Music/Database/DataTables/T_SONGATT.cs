/*
 * Column names for T_SONGATT: a SONG_ID plus an ATT_ID/ATT_SUB_ID pair, with three integer value
 * columns.
 */
namespace Zalnodor.Music.Database.DataTables
{
    /// <summary>
    /// T_SONGATTの列名
    /// </summary>
    public static class T_SONGATT
    {
        public const string COLNAME_SONG_ID = "SONG_ID";
        public const string COLNAME_ATT_ID = "ATT_ID";
        public const string COLNAME_ATT_SUB_ID = "ATT_SUB_ID";
        public const string COLNAME_INT_VALUE1 = "INT_VALUE1";
        public const string COLNAME_INT_VALUE2 = "INT_VALUE2";
        public const string COLNAME_INT_VALUE3 = "INT_VALUE3";
    }
}
