/*
 * ATT_SUB_IDs under 1004; Album and Artist match InfoTableUtility.SubIdAMG, and Track adds 3.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// T_INFO 1004のATT_SUB_ID(値はSTR_VALUE1のXML)
    /// </summary>
    public enum DatabaseLassoSubAttInfo
    {
        Album = 1,
        Artist = 2,
        Track = 3,
    }
}
