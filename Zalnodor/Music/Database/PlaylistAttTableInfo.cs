/*
 * Holds the five integer and five string value columns of one row as public fields with no checks,
 * so integers start at zero and strings start null.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// T_PLAYLISTATTの1行の値
    /// </summary>
    public class PlaylistAttTableInfo
    {
        public int INT_VALUE1;
        public int INT_VALUE2;
        public int INT_VALUE3;
        public int INT_VALUE4;
        public int INT_VALUE5;
        public string STR_VALUE1;
        public string STR_VALUE2;
        public string STR_VALUE3;
        public string STR_VALUE4;
        public string STR_VALUE5;
    }
}
