/*
 * Kinds of playlist; None is the zero value and so the default.
 */
namespace Zalnodor.Music.Types
{
    /// <summary>
    /// プレイリストの種類
    /// </summary>
    public enum PlaylistTypes
    {
        None,
        Static,
        Dynamic,
        FavariteSongs,
        LatestReleasedSongs,
        LatestResisteredSongs,
        NotSynchronizedSongs,
        WakuwakuSongs,
    }
}
