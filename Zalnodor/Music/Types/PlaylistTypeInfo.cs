/*
 * Pairs a playlist kind with its sub-kind; both are set by the constructor and are not changed
 * afterward.
 */
namespace Zalnodor.Music.Types
{
    /// <summary>
    /// プレイリストの種類と副種類
    /// </summary>
    public class PlaylistTypeInfo
    {
        public PlaylistTypeInfo(PlaylistTypes playlistTypes, PlaylistSubTypes playlistSubTypes)
        {
            this.PlaylistTypes = playlistTypes;
            this.PlaylistSubTypes = playlistSubTypes;
        }

        public PlaylistTypes PlaylistTypes { get; private set; }

        public PlaylistSubTypes PlaylistSubTypes { get; private set; }
    }
}
