/*
 * Sort choices read by GenSortString; None and Artist both fall to the artist, album and track
 * default.
 */
namespace Zalnodor.Music.Database
{
    public enum SmartPlaylistSortOrderType
    {
        None,
        Random,
        Genre,
        Artist,
        Album,
        Year,
        RegistrationDate,
        Favorite,
        Created,
        LatestSyncronized,
        PlayCount,
    }
}
