/*
 * These values are unnumbered, so they run from 0 to 4 in declaration order, and reordering them
 * changes every value.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 既定で作るスマートプレイリスト
    /// </summary>
    public enum DefaultSmartPlaylistTypes
    {
        LatestResisteredSongs,
        LatestReleasedSongs,
        FavariteSongs,
        WakuwakuSongs,
        NotSynchronizedSongs,
    }
}
