/*
 * Unit for InDate and NotInDate rules; dateFilter counts both None and Day as days.
 */
namespace Zalnodor.Music.Database
{
    public enum SmartPlaylistDateUnit
    {
        None,
        Day,
        Week,
        Month,
    }
}
