/*
 * Sub-kinds of playlist, with None as the default zero value.
 */
namespace Zalnodor.Music.Types
{
    /// <summary>
    /// プレイリストの副種類
    /// </summary>
    public enum PlaylistSubTypes
    {
        None,
        Normal,
        Crossfade,
        WithLiveUpdate,
        WithoutLiveUpdate,
    }
}
