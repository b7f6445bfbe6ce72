using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zalnodor
{
    /// <summary>
    /// Overflow Playlist Form
    /// CreateOverflowPlaylistCommand에서 호출되는 폼
    /// 플레이리스트 생성시 곡 수가 초과된 경우, 등록시키고자 하는 플레이리스트를 선택 할 수 있는 폼
    /// </summary>
    public partial class OverflowPlaylistForm : Zalnodor.Controls.IxdavoForm
    {
        /// <summary>
        /// Playlist 정보
        /// </summary>
        public struct PlaylistInfo
        {
            /// <summary>PlaylistName</summary>
            public string text;
            /// <summary>PlaylistID</summary>
            public string playlistId;
        }

        List<PlaylistInfo> _playlists;

        string _selectedPlaylistName;

        /// <summary>
        /// SelectePlaylist Name
        /// </summary>
        public string SelectedPlaylistName
        {
            get { return _selectedPlaylistName; }
        }

        /// <summary>
        /// Overflow Plalist Form
        /// </summary>
        /// <param name="overflowPlaylists">Ovrerflow된 플레이 리스트 배열</param>
        public OverflowPlaylistForm(List<PlaylistInfo> overflowPlaylists)
        {
            if (overflowPlaylists == null)
            {
                throw new ArgumentNullException();
            }

            // An empty list is rejected because Load selects index 0, which would throw on an
            // empty list box.
            if (overflowPlaylists.Count.Equals(0))
            {
                throw new ArgumentOutOfRangeException();
            }

            InitializeComponent();

            // The caller's list is kept by reference. List box rows are matched to it by position,
            // so it must not change while the form is open.
            this._playlists = overflowPlaylists;

            InitializeControl();
        }

        /// <summary>
        /// Overflow playlist form load
        /// </summary>
        private void InitializeControl()
        {
            foreach (PlaylistInfo playlistInfo in _playlists)
            {
                this.listBoxPlaylistName.Items.Add(playlistInfo.text);
            }
        }

        private void OverflowPlaylistForm_Load(object sender, EventArgs e)
        {
            this.listBoxPlaylistName.SelectedIndex = 0;
        }

        #region UI Event
        private void buttonOk_Click(object sender, EventArgs e)
        {
            int selectedIndex = this.listBoxPlaylistName.SelectedIndex;
            // With no selection, SelectedPlaylistName stays null. Only the text is handed back,
            // not playlistId.
            if ((selectedIndex >= 0) && selectedIndex < _playlists.Count)
            {
                PlaylistInfo _selectedPlaylistInfo = _playlists[selectedIndex];
                _selectedPlaylistName = _selectedPlaylistInfo.text;
            }
        }
        #endregion
    }
}
