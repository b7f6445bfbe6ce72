/*
 * Carries a target ID and playlist name, and has one writable flag for exchanging whether the
 * playlist is static.
 */
namespace Zalnodor
{
    /// <summary>
    /// static playlist type event args
    /// </summary>
    public class StaticPlaylistTypeEventArgs : System.EventArgs
    {
        private uint _targetId;
        /// <summary>
        /// Starts false. It is the only member with a setter, so a receiver can set it for the code
        /// that raised the event to read.
        /// </summary>
        private bool _isStaticPlaylist;
        private string _playlistName = string.Empty;

        /// <summary>Static playlist type event args</summary>
        /// <param name="_targetId">targetId</param>
        /// <param name="_playlistName">playlistName</param>
        public StaticPlaylistTypeEventArgs(uint _targetId, string _playlistName)
        {
            // The parameters share the fields' names, so this. is what reaches the fields.
            this._targetId = _targetId;
            this._playlistName = _playlistName;
        }

        /// <summary>TargetID</summary>
        public uint TargetID
        {
            get { return _targetId; }
        }

        /// <summary>PlaylistName</summary>
        public string PlaylistName
        {
            get { return _playlistName; }
        }

        /// <summary>IsStaticPlaylist</summary>
        public bool IsStaticPlaylist
        {
            set { _isStaticPlaylist = value; }
            get { return _isStaticPlaylist; }
        }
    }
}
