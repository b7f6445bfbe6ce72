/*
 * A row snapshot used when reordering a playlist. The song IDs are fixed at construction, while
 * Selected and PlaybackSong can be changed afterwards.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// プレイリストの曲順変更時の行情報
    /// </summary>
    public class PlaylistRowOrderChaged
    {
        private string _songId;
        private int _listSongId;
        private bool _selected;
        /// <summary>
        /// Not a constructor parameter, so new rows always start out not playing.
        /// </summary>
        private bool _playbackSong = false;

        public PlaylistRowOrderChaged(string songId, int listSongId, bool selected)
        {
            _songId = songId;
            _listSongId = listSongId;
            _selected = selected;
        }

        public string SongId
        {
            get { return _songId; }
        }

        public int ListSongId
        {
            get { return _listSongId; }
        }

        /// <summary>
        /// 移動する（選択中の）行か
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        /// <summary>
        /// 演奏中の曲か
        /// </summary>
        public bool PlaybackSong
        {
            get { return _playbackSong; }
            set { _playbackSong = value; }
        }

        public PlaylistRowOrderChaged Clone()
        {
            PlaylistRowOrderChaged clone = new PlaylistRowOrderChaged(_songId, _listSongId, _selected);
            // The constructor does not take this flag, so Clone copies it separately; the copy's
            // flags can then change without touching the original.
            clone.PlaybackSong = _playbackSong;
            return clone;
        }
    }
}
