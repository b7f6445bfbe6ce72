/*
 * Aliases share values, so Songs equals Song, MB equals Megabytes and GB equals Gigabytes.
 */
namespace Zalnodor.Music.Database
{
    public enum SmartPlaylistLimitType
    {
        Song,
        Songs = Song,
        Minutes,
        Hours,
        Megabytes,
        MB = Megabytes,
        Gigabytes,
        GB = Gigabytes,
    }
}
