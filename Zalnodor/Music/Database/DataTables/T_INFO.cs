/*
 * Column-name constants for T_INFO; ATT_ID and ATT_SUB_ID take the DatabaseAttInfo and
 * DatabaseLassoSubAttInfo values.
 */
namespace Zalnodor.Music.Database.DataTables
{
    /// <summary>
    /// T_INFOの列名
    /// </summary>
    public static class T_INFO
    {
        public const string COLNAME_ATT_ID = "ATT_ID";
        public const string COLNAME_ATT_SUB_ID = "ATT_SUB_ID";
        public const string COLNAME_KEY = "KEY";
    }
}
