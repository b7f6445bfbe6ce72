/*
 * ATT_ID values; LassoAttInfo is 1004, the ID that the sub-ID enums sit under.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// T_SONGATT・T_INFOのATT_ID
    /// </summary>
    public enum DatabaseAttInfo
    {
        LassoAttInfo = 1004,
    }
}
