/*
 * Wires the main form's artist and album list boxes, the search bar, the crossfade sync check,
 * target device settings, and the request signing and string encryption helpers used by the web
 * search. Selecting artists or albums, or typing in the search bar, stores a selection or a search
 * column and keyword in _dbMaster, and a refresh call then redraws the file grid from it. The
 * search type chosen from the context menu is kept in _inputSearchType, and every later text
 * change filters on it. A rating search swaps the text box for a star button whose star count is
 * written back into the hidden text box, so it follows the same text-changed path as typed text.
 * AmazonAppendSignature decrypts its key with DecryptoString before it signs a URL, so the stored
 * key must have been produced by EncryptoString with the same key string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Resources;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;

using Zalnodor.Common;
using Zalnodor.Controls;
using Zalnodor.Music.Types;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Win32;
using Zalnodor.DataManager;
using AMG.Lasso;
using Zalnodor.Music.COM;
using Zalnodor.Music.Player;
using Zalnodor.Utility;
using Zalnodor.Music.Database.DAP;

namespace Zalnodor
{
    public partial class MainFrameForm : Form, IMessageFilter
    {
        #region private method
        #region menuItemEventHandler

        /// <summary>
        /// Returns false only if the user declines the confirmation dialog; it returns true at once
        /// when the selected target cannot crossfade, and also when no crossfade playlist is
        /// over-long and the AAC check does not apply. For each playlist on targetId whose
        /// crossfade attribute row is on, it sums song durations and notes whether any song is AAC.
        /// </summary>
        private bool ComfirmCrossfadeSettings(uint targetId)
        {
            bool result = true;
            bool isIncludeAac = false;
            // ターゲットデバイスがクロスフェード対応機種でない場合、確認なしでクロスフェードを実行
            if (!IsAvailableCrossfadeOnSelectedTarget()) return true;

            // Playlist ids, not names, are collected here, because the confirmed branch below
            // passes them back to _dbMaster by id.
            List<string> overLongRecordList = new List<string>();
            List<string> emptyRecordList = new List<string>();
            using (DataView pView = new DataView())
            {
                pView.Table = _dbMaster.GetPlaylistAttTable();
                // Row filter that selects only the attribute rows for this target with the fixed
                // attribute and sub-attribute ids; the same two numbers are passed to
                // GetPlaylistTableInfo below.
                pView.RowFilter = string.Format("TARGET_ID={0} and ATT_ID={1} and ATT_SUB_ID={2}",
                                                    targetId,
                                                    2001,
                                                    1);

                if (pView.Count > 0)
                {
                    for (int idx = 0; idx < pView.Count; idx++)
                    {
                        DataRow pPlaylistAttRow = pView[idx].Row;
                        // A row counts as crossfade-on only when INT_VALUE1 is positive; zero or
                        // negative rows are skipped entirely and add nothing to the AAC flag.
                        bool bPlaylistCrossfadeOn = (int)pPlaylistAttRow["INT_VALUE1"] > 0;
                        if (!bPlaylistCrossfadeOn) { continue; }
                        string playlistId = (string)pPlaylistAttRow["PLAYLIST_ID"];
                        string playlistName = _dbMaster.GetPlaylistName(targetId, playlistId);
                        IList<string> songList = _dbMaster.ReadPlaylistSong(targetId, playlistName);
                        int playlistTotalDuration = 0;
                        if (songList.Count > 0)
                        {
                            // プレイリスト内の楽曲の再生時間を合計する
                            foreach (string songId in songList)
                            {
                                // The encoding type is upper-cased before comparing, so "aac",
                                // "Aac" and "AAC" all set the AAC flag.
                                ISongInfo info = _dbMaster.FindSongByID(targetId, songId);
                                playlistTotalDuration += info.DURATION;
                                if (info.ENC_TYPE.ToUpper() == "AAC") { isIncludeAac = true; }
                            }
                        }
                        else
                        {
                            // プレイリスト内の楽曲がないリストを格納して確認リストを作成
                            emptyRecordList.Add(playlistName);
                        }

                        // Strictly greater than: songs of 2000, 2000 and 900 give 4900 and the
                        // playlist is listed, while a total of exactly 4800 is not. An empty
                        // playlist totals 0 and is never listed.
                        if (playlistTotalDuration > 4800)
                        {
                            overLongRecordList.Add(playlistId);
                        }
                    }
                }
            }

            // AAC content alone triggers the dialog only when IsQuickTimeAvailable is false; with
            // no over-long list and QuickTime present, result stays true without asking.
            if (overLongRecordList.Count > 0 || (isIncludeAac && !IsQuickTimeAvailable))
            {
                using (ConfirmSyncContinueForm pForm = new ConfirmSyncContinueForm())
                {
                    if (pForm.ShowDialog() == DialogResult.Yes)
                    {
                        result = true;

                        //フレームワーク全体でクロスフェード処理の存在を分かるようにするため、対象リストのバージョンを更新しておく
                        foreach (string playlistId in overLongRecordList)
                        {
                            // Runs for each over-long playlist only after Yes; its return value is
                            // not used.
                            _dbMaster.GetPlaylistTableInfo(targetId, playlistId, 2001, 1);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        #endregion

        #region Devicesettings

        /// <summary>
        /// Creates the management folder under basePath if it is missing, then writes deviceSetup
        /// there as the config settings file.
        /// </summary>
        public void WriteOnlyTargetDeviceConfigSetting(string basePath, ITargetDevice deviceSetup)
        {
            string dirPath = Path.Combine(basePath, TargetDeviceSettingDefines.ManagementFolderName);
            string filePath = Path.Combine(dirPath, TargetDeviceSettingDefines.ConfigSettingFileName);

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            // SoapFormatter requires the runtime type of deviceSetup to be serializable;
            // File.Create replaces any existing settings file rather than appending to it.
            IFormatter formatter = new SoapFormatter();
            using (Stream stream = File.Create(filePath))
            {
                formatter.Serialize(stream, deviceSetup);
            }
        }

        /// <summary>
        /// Shows a wait dialog while it deletes .m4a, .mp3, .wav and .wma files from the MyMusic
        /// subfolders under basePath; the returned value is always true.
        /// </summary>
        private bool recoverV20Target(string basePath)
        {
            bool result = true;

            WaitModalForm frm = new WaitModalForm();
            frm.Text = ProductName;
            frm.Label.Text = Properties.Resources.String_Message_Wait;
            // The deletion runs in the Shown handler, so the dialog is already on screen when the
            // loop starts, and ShowDialog below returns only after the handler calls frm.Close.
            frm.Shown += (sender, e) =>
            {
                string musicFileDirPath = System.IO.Path.Combine(basePath, "MyMusic");

                // Indices 0 to 255 formatted with "x2" give the two-digit lowercase folder names
                // "00" to "ff", for example 10 becomes "0a"; folders that do not exist are
                // skipped.
                for (int idx = 0; idx <= 255; idx++)
                {
                    string hexIdx = idx.ToString("x2");
                    string targetDir = System.IO.Path.Combine(musicFileDirPath, hexIdx);

                    if (Directory.Exists(targetDir))
                    {
                        IEnumerable<string> pMusicFiles = Directory.GetFiles(targetDir);
                        foreach (string filename in pMusicFiles)
                        {
                            // Pumping messages for each file keeps the modal wait dialog painting
                            // and responsive while the loop runs on the UI thread.
                            Application.DoEvents();
                            // Each file is handled in its own try, so a file that fails with an
                            // I/O, security or access error is left in place and the loop moves to
                            // the next one.
                            try
                            {
                                System.IO.FileInfo pFileInfo = new System.IO.FileInfo(filename);
                                // サイズが 0の場合も処理する
                                if (!pFileInfo.IsReadOnly)
                                {
                                    // The extension is lower-cased so ".MP3" matches too;
                                    // read-only files are never deleted, and other extensions are
                                    // left alone.
                                    string extension = pFileInfo.Extension.ToLower();
                                    if (extension == ".m4a" ||
                                        extension == ".mp3" ||
                                        extension == ".wav" ||
                                        extension == ".wma")
                                    {
                                        pFileInfo.Delete();
                                    }
                                }
                            }
                            catch (IOException) { }
                            catch (System.Security.SecurityException) { }
                            catch (UnauthorizedAccessException) { }
                        }
                    }
                }

                frm.Close();
            };
            frm.ShowDialog(this);

            return result;
        }

        #endregion

        #region ArtistAlbumList

        /// <summary>
        /// Both list boxes get the same state-icon callback, and their first item is the localized
        /// "all" entry, which the selection handler treats as "no filter".
        /// </summary>
        private void InitializeArtistAlbumListBox()
        {
            // All Artists
            this.artistListBox.Initialize(Properties.Resources.String_AllArtist,
                                           0,
                                          new IxdavoMultiSelectableListBox.GetIconImageDelegate(GetAlbumArtistStateImage));
            // Artist and album boxes share one selection handler and one drag handler; each
            // handler tells the boxes apart with IsArtistListBox.
            artistListBox.ValidSelectedIndexChanged += new EventHandler(artistAlbumListBox_SelectedIndexChanged);
            artistListBox.ItemDrag += new IxdavoMultiSelectableListBox.IxdavoListBoxItemDrag(artistAlbumListBox_ItemDrag);

            // All Album
            this.albumListBox.Initialize(Properties.Resources.String_AllAlbum,
                                           0,
                                          new IxdavoMultiSelectableListBox.GetIconImageDelegate(GetAlbumArtistStateImage));
            albumListBox.ValidSelectedIndexChanged += new EventHandler(artistAlbumListBox_SelectedIndexChanged);
            albumListBox.ItemDrag += new IxdavoMultiSelectableListBox.IxdavoListBoxItemDrag(artistAlbumListBox_ItemDrag);
        }

        // Artist or Albumが同時に選択されることがないから共通で実装
        private void artistAlbumListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Turns the box's selection into an array of item texts and hands it to _dbMaster as
            // the artist or album selection, then refreshes the views that depend on it.
            IxdavoMultiSelectableListBox lbox = (IxdavoMultiSelectableListBox)sender;

            // names stays null when nothing is selected or when index 0, the "all" entry, is among
            // the selected items; null is what _dbMaster receives for "all".
            string[] names = null;
            // All Artistがクリックされた場合albummaster.SelectArtists=>nullとなるということがあるのでとりあえずnull置き換え処理
            if (0 < lbox.SelectedIndices.Count && lbox.SelectedIndices.Contains(0) == false)
            {
                // For selected indices 2 and 5, names holds the texts of items 2 and 5 in the
                // order SelectedIndices returns them.
                names = new string[lbox.SelectedIndices.Count];
                for (int i = 0; i < names.Length; ++i)
                {
                    int index = lbox.SelectedIndices[i];
                    names[i] = ((IxdavoMultiSelectableListBoxItemData)lbox.Items[index]).Text;
                }
            }

            // An artist change refreshes the album list as well as the file list; an album change
            // first updates the all-selected state and then redraws only the file list.
            if (IsArtistListBox(lbox))
            {
                _dbMaster.SelectArtists(names);
                RefreshFileListAndAlbumList();
            }
            else
            {
                _dbMaster.SelectAlbums(names);
                UpdateIsAllArtistAlbumSelected();
                RefreshFileListView();
            }
        }

        /// <summary>
        /// Starts a copy drag of the dragged artist or album name, tagged with the target id and
        /// playlist name that the current grid display mode points at.
        /// </summary>
        private void artistAlbumListBox_ItemDrag(object sender, IxdavoListBoxDragEventArgs e)
        {
            IxdavoMultiSelectableListBox lbox = (IxdavoMultiSelectableListBox)sender;
            DataObject data = new DataObject();

            //does target device exist ?
            uint targetId = 0;
            string targetPlaylistName = string.Empty;
            // Song and on-target views use target id 0 with _dbMaster.PlaylistName; the two target
            // playlist views use the current target device and its playlist name. Any other mode
            // leaves id 0 and an empty name.
            switch (fileListDataGridView.DisplayMode)
            {
                case DISPLAY_MODE.SONG:
                case DISPLAY_MODE.VIEW_ON_TARGET:
                    targetId = (uint)0;
                    targetPlaylistName = _dbMaster.PlaylistName;
                    break;

                case DISPLAY_MODE.VIEW_ON_TARGET_TARGETPLAYLIST:
                case DISPLAY_MODE.VIEW_ON_TARGET_SAVEDPLAYLIST:
                    targetId = _dbMaster.TargetDevice;
                    targetPlaylistName = _dbMaster.TargetPlaylistName;
                    break;
            }

            // The target id is always put on the data object, even when it is 0, so drop handlers
            // can read it in every case.
            data.SetData(DragDropDataFormats.TargetId, targetId);
            //DragDrop dataprepare
            if (IsArtistListBox(lbox))
            {
                DragDropDataArtistAlbum artistName = new DragDropDataArtistAlbum(targetId, targetPlaylistName);
                artistName.ArtistName = new string[] { e.Name };
                data.SetData(DragDropDataFormats.ArtistName, artistName);
            }
            else
            {
                DragDropDataArtistAlbum albumName = new DragDropDataArtistAlbum(targetId, targetPlaylistName);
                albumName.AlbumName = new string[] { e.Name };
                data.SetData(DragDropDataFormats.AlbumName, albumName);
            }

            // The drag runs only if BeginDragImage succeeds; DoDragDrop returns only when the drop
            // ends, so EndDragImage runs after the whole drag.
            if (BeginDragImage(lbox, lbox.GetItemRectangle(lbox.SelectedIndex)))
            {
                lbox.DoDragDrop(data, DragDropEffects.Copy);
                EndDragImage();
            }
        }

        /// <summary>
        /// Applies an artist selection given as names, skipping the list box, and refreshes the
        /// file and album lists as the artist branch of the selection handler does.
        /// </summary>
        private void UpdateSelectedArtistItems(string[] names)
        {
            _dbMaster.SelectArtists(names);
            RefreshFileListAndAlbumList();
        }

        /// <summary>
        /// Applies an album selection given as names and redraws the file list only.
        /// </summary>
        private void UpdateSelectedAlbumItems(string[] names)
        {
            _dbMaster.SelectAlbums(names);
            RefreshFileListView();
        }

        /// <summary>
        /// Any box other than artistListBox, including albumListBox, is treated as the album box by
        /// the callers.
        /// </summary>
        private bool IsArtistListBox(IxdavoMultiSelectableListBox listbox)
        {
            if (listbox == artistListBox) { return true; }
            return false;
        }

        #endregion

        #region ArtistAlbumList Contextmene

        /// <summary>
        /// The search menu items are enabled only when the focused box has exactly one selected
        /// item; the artist box enables only the artist search and the album box only the album
        /// search.
        /// </summary>
        private void ContextMenu_ArtistAlbum_Opening_EventHandler(object sender, CancelEventArgs e)
        {
            IxdavoMultiSelectableListBox listBox = null;

            if (artistListBox.Focused)
            {
                listBox = artistListBox;
                // Amazon情報横取得追加
                if (listBox.SelectedIndices.Count == 1)
                {
                    contextMenu_ArtistAlbum_SearchArtist.Enabled = true;
                }
                else
                {
                    contextMenu_ArtistAlbum_SearchArtist.Enabled = false;
                }
                contextMenu_ArtistAlbum_SearchAlbum.Enabled = false;
            }
            else if (albumListBox.Focused)
            {
                listBox = albumListBox;
                contextMenu_ArtistAlbum_SearchArtist.Enabled = false;
                if (listBox.SelectedIndices.Count == 1)
                {
                    contextMenu_ArtistAlbum_SearchAlbum.Enabled = true;
                }
                else
                {
                    contextMenu_ArtistAlbum_SearchAlbum.Enabled = false;
                }
            }
            // When neither box has focus, listBox stays null and the menu opens with its item
            // states unchanged; it is cancelled only for a focused box that disallows context
            // menus.
            if (listBox != null && !listBox.AllowContextMenu)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Selects every grid row first, so the shared property command acts on all songs shown for
        /// the current artist or album selection.
        /// </summary>
        private void ContextMenu_ArtistAlbum_Property_Click_EventHandler(object sender, EventArgs e)
        {
            fileListDataGridView.SelectAll();
            mainMenu_EditMenu_Property_Click(sender, e);
        }

        /// <summary>
        /// Like the property item, selects all grid rows and then reuses the file list's lookup
        /// command on them.
        /// </summary>
        private void contextMenu_ArtistAlbum_LookupSong_Click_EventHandler(object sender, EventArgs e)
        {
            fileListDataGridView.SelectAll();
            fileListContext_LookupSong_Click(sender, e);
        }

        #endregion

        #region Artist,Album)StateIcon

        /// <summary>
        /// Maps a list box state code to the image list entry with the matching name, for example
        /// LookingUp to "StateLookingUp".
        /// </summary>
        private Image GetAlbumArtistStateImage(int state)
        {
            Image image = null;

            if (imgaeListArtistAlbumList != null)
            {
                string stateName = string.Empty;

                switch ((ListBoxAMGRequestState)state)
                {
                    case ListBoxAMGRequestState.NotYet: stateName = "StateNotYet"; break;
                    case ListBoxAMGRequestState.LookingUp: stateName = "StateLookingUp"; break;
                    case ListBoxAMGRequestState.Finished: stateName = "StateFinished"; break;
                    case ListBoxAMGRequestState.NoData: stateName = "StateNoData"; break;
                    case ListBoxAMGRequestState.NoFinished: stateName = "StateNoFinished"; break;
                    case ListBoxAMGRequestState.None:
                        break;
                }

                if (!string.IsNullOrEmpty(stateName))
                {
                    // Linear search by name that stops at the first match.
                    int itemsCount = imgaeListArtistAlbumList.Items.Count;
                    for (int idx = 0; idx < itemsCount; idx++)
                    {
                        if (imgaeListArtistAlbumList.Items[idx].Name == stateName)
                        {
                            image = imgaeListArtistAlbumList.Items[idx].IconImage;
                            break;
                        }
                    }
                }
            }
            
            // Null is returned when the image list is null, when the state is None or not listed
            // in the switch, or when no entry has the name.
            return image;
        }

        #endregion

        #region SearchBar
        /// <summary>
        /// 検索テキストのテキスト変更時のイベントハンドラを呼び出し可能かを取得/設定する
        /// </summary>
        public bool AllowSearchTextChangedEvent
        {
            get { return _allowTextChanedEvent; }
            set { _allowTextChanedEvent = value; }
        }

        /// <summary>
        /// The flag tracks whether the search type menu should be open, so a second press on the
        /// selector closes the menu rather than reopening it.
        /// </summary>
        private void SearchBar_SelectItemList_MouseDown_EventHandler(object sender, MouseEventArgs e)
        {
            _visibleContextMenuSearchType = !_visibleContextMenuSearchType;
            if (_visibleContextMenuSearchType)
            {
                contextMenuSearchType.Show(searchBar_SelectItemList, new Point(0, 20));
            }
            else
            {
                // 即座にContextMenuを消さない対策
                contextMenuSearchType.Close();
            }
        }

        /// <summary>
        /// When the menu closes because of a click on the selector button itself, the flag is left
        /// true so the MouseDown that follows flips it to false and closes rather than reopening.
        /// Any other close reason, or a click elsewhere, clears it.
        /// </summary>
        private void contextMenuSearchType_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
            {
                Rectangle rectangle = searchBar_SelectItemList.RectangleToScreen(searchBar_SelectItemList.ClientRectangle);
                if (rectangle.Contains(Control.MousePosition))
                {
                    return;
                }
            }
            _visibleContextMenuSearchType = false;
        }

        /// <summary>
        /// Copies each stored display item's visibility into the check mark of its column menu
        /// item; ids not covered by the switch are ignored.
        /// </summary>
        private void UpdateDisplayItemSettingContextMenu()
        {
            foreach (DisplayItemInfo item in _userSettingAccesser.Items)
            {
                switch (item.itemId)
                {
                    case DisplayItemId.AlbumName: contextMenuDisplayItem_Album.Checked = item.visible; break;
                    case DisplayItemId.AnalyzeStatus: contextMenuDisplayItem_AnalysisState.Checked = item.visible; break;
                    case DisplayItemId.ArtistName: contextMenuDisplayItem_Artist.Checked = item.visible; break;
                    case DisplayItemId.Bitrate: contextMenuDisplayItem_BitRate.Checked = item.visible; break;
                    case DisplayItemId.Comment: contextMenuDisplayItem_Comment.Checked = item.visible; break;
                    case DisplayItemId.Composer: contextMenuDisplayItem_Composer.Checked = item.visible; break;
                    case DisplayItemId.Duration: contextMenuDisplayItem_Duration.Checked = item.visible; break;
                    case DisplayItemId.EncodeType: contextMenuDisplayItem_EncFormat.Checked = item.visible; break;
                    case DisplayItemId.Rating: contextMenuDisplayItem_Favarite.Checked = item.visible; break;
                    case DisplayItemId.CreatedDay: contextMenuDisplayItem_FileCreatedDate.Checked = item.visible; break;
                    case DisplayItemId.FileName: contextMenuDisplayItem_FileName.Checked = item.visible; break;
                    case DisplayItemId.FilePath: contextMenuDisplayItem_FilePath.Checked = item.visible; break;
                    case DisplayItemId.FileSize: contextMenuDisplayItem_Size.Checked = item.visible; break;
                    case DisplayItemId.GenreName: contextMenuDisplayItem_Genre.Checked = item.visible; break;
                    case DisplayItemId.Publisher: contextMenuDisplayItem_Publisher.Checked = item.visible; break;
                    case DisplayItemId.RegisterdDay: contextMenuDisplayItem_ResistDate.Checked = item.visible; break;
                    case DisplayItemId.SamplingRate: contextMenuDisplayItem_SamplingRate.Checked = item.visible; break;
                    case DisplayItemId.TrackNumber: contextMenuDisplayItem_TrackNo.Checked = item.visible; break;
                    case DisplayItemId.SongWriter: contextMenuDisplayItem_Writter.Checked = item.visible; break;
                    case DisplayItemId.Year: contextMenuDisplayItem_Year.Checked = item.visible; break;
                    case DisplayItemId.AlbumArt: contextMenuDisplayItem_AlbumArtStatus.Checked = item.visible; break;
                    case DisplayItemId.LastSyncDate: contextMenuDisplayItem_LastSyncDate.Checked = item.visible; break;
                    case DisplayItemId.TrackLooupStatus: contextMenuDisplayItem_TrackLookupStatus.Checked = item.visible; break;
                }
            }
       }

        /// <summary>
        /// Shows the chosen search type's icon and tooltip beside the search box; a null item
        /// changes nothing.
        /// </summary>
        private void SetSearchTypeIcon(ToolStripMenuItem item)
        {
            if (item == null)
            {
                return;
            }

            searchBar_SelectedItemIcon.Image = item.Image;
            toolTipMainFrame.SetToolTip(searchBar_SelectedItemIcon, item.ToolTipText);
            // Focus goes back to the search text so typing can continue right after a type is
            // chosen.
            searchBar_SearchText.Focus();

            Invalidate();
        }

        /// <summary>
        /// Each condition handler passes its menu item as sender, which UpdateSearchBySearchText
        /// casts to ToolStripMenuItem for the icon.
        /// </summary>
        private void searchBar_Condition_All_Click(object sender, EventArgs e)
        {
            UpdateSearchBySearchText(sender, SearchType.All, false);
        }

        private void searchBar_Condition_Title_Click(object sender, EventArgs e)
        {
            UpdateSearchBySearchText(sender, SearchType.Title, false);
        }

        private void searchBar_Condition_Artist_Click(object sender, EventArgs e)
        {
            UpdateSearchBySearchText(sender, SearchType.Artist, false);
        }

        private void searchBar_Condition_Album_Click(object sender, EventArgs e)
        {
            UpdateSearchBySearchText(sender, SearchType.Album, false);
        }

        private void searchBar_Condition_Genre_Click(object sender, EventArgs e)
        {
            UpdateSearchBySearchText(sender, SearchType.Genre, false);
        }

        private void searchBar_Condition_Year_Click(object sender, EventArgs e)
        {
            UpdateSearchBySearchText(sender, SearchType.Year, false);
        }

        /// <summary>
        /// Only the rating search passes true, which swaps the text box for the star button.
        /// </summary>
        private void searchBar_Condition_Favorite_Click(object sender, EventArgs e)
        {
            UpdateSearchBySearchText(sender, SearchType.Rating, true);
        }

        /// <summary>
        /// Stores the column and keyword for the given search type in _dbMaster between
        /// LockRowSelection and UnlockRowSelection; it does not refresh the grid itself.
        /// </summary>
        private void SetSearchColumnFilter(SearchType serachType, string inputSearchText)
        {
            LockRowSelection();
            // A search type not listed in the switch leaves the default SearchColumn value.
            SearchColumn searchColumn = default(SearchColumn);
            switch (serachType)
            {
                case SearchType.All:
                    // All uses a fixed numeric SearchColumn value instead of a single named
                    // member.
                    searchColumn = (SearchColumn)224206880L;
                    break;

                case SearchType.Title:
                    searchColumn = SearchColumn.Title;
                    break;

                case SearchType.Artist:
                    searchColumn = SearchColumn.Artist;
                    break;

                case SearchType.Album:
                    searchColumn = SearchColumn.Album;
                    break;

                case SearchType.Genre:
                    searchColumn = SearchColumn.Genre;
                    break;

                case SearchType.Year:
                    searchColumn = SearchColumn.YEAR;
                    break;

                case SearchType.Rating:
                    searchColumn = SearchColumn.RATE;
                    break;
            }

            _dbMaster.SearchColumn = searchColumn;
            _dbMaster.SearchKeyword = inputSearchText;

            // Null and empty text both clear the grid's search flag; any other text, even a single
            // space, sets it.
            if(inputSearchText == null || inputSearchText == "")
            {
                fileListDataGridView.IsSerchText = false;
            }
            else
            {
                fileListDataGridView.IsSerchText = true;
            }

            UnlockRowSelection();
        }

        /// <summary>
        /// Runs for every change to the search text, including changes made in code by the star
        /// button, clearing, or a mode switch, and always filters with the current
        /// _inputSearchType.
        /// </summary>
        private void SearchBar_SearchText_TextChanged_EventHandler(object sender, EventArgs e)
        {
            UpdateSerachTextDeleteButtonEnabled();

            SetSearchColumnFilter(_inputSearchType, searchBar_SearchText.Text);
            RefreshViewWithoutTargetView();
        }

        /// <summary>
        /// The clear button is enabled only while the search box holds non-empty text.
        /// </summary>
        private void UpdateSerachTextDeleteButtonEnabled()
        {
            if(searchBar_SearchText.Text != "" && searchBar_SearchText.Text != null)
            {
                buttonDeleteSearchText.Enabled = true;
            }
            else
            {
                buttonDeleteSearchText.Enabled = false;
            }
            Win32API.PeekPaintMessage();
        }

        /// <summary>
        /// Clears whichever input is visible: the star count in rating mode, otherwise the text.
        /// Nothing happens when it is already empty.
        /// </summary>
        private void SearchBar_DeleteButton_Click_EventHandler(object sender, EventArgs e)
        {
            //検索条件がレイティングの場合
            if (searchBar_SearchFavoriteButton.Visible)
            {
                if (searchBar_SearchFavoriteButton.SelectedStars > 0)
                {
                    searchBar_SearchFavoriteButton.SelectedStars = 0;
                    // Calling the star handler directly writes the now empty star count back into
                    // the search text, which raises TextChanged and clears the rating filter.
                    SearchBar_SearchFavariteButton_SelectedStarChangedEventHandler(this, EventArgs.Empty);
                }
            }
            else
            {
                if (searchBar_SearchText.Text != null && searchBar_SearchText.Text != "")
                {
                    // Setting the text raises TextChanged, which removes the filter and disables
                    // this button.
                    searchBar_SearchText.Text = "";
                }
            }
        }

        /// <summary>
        /// Records the new search type, updates the icon, and shows or hides the star button before
        /// any re-filtering.
        /// </summary>
        private void UpdateSearchBySearchText(object sender, SearchType searchType, bool favariteSearch)
        {
            _inputSearchType = searchType;
            SetSearchTypeIcon((ToolStripMenuItem)sender);
            // _inputSearchType is set first because switching modes clears the text, and the
            // TextChanged that this raises must filter with the new type.
            SearchStartRatingButtonVisible(favariteSearch);

            // With empty text, for example just after a mode switch, no filter is applied and no
            // refresh happens.
            if (searchBar_SearchText.Text != null && searchBar_SearchText.Text != "")
            {
                SetSearchColumnFilter(searchType, searchBar_SearchText.Text);
                RefreshViewWithoutTargetView();
            }
        }

        /// <summary>
        /// Starts the rating button hidden and lined up with the search box, hooks its star-change
        /// event, and resets the text and clear button.
        /// </summary>
        private void InitilalizeSearchStarButton()
        {
            searchBar_SearchFavoriteButton.Visible = false;
            //画面表示位置をずらして，一度Visibleさせないと初回表示時にControlの描画が行われないため

            searchBar_SearchFavoriteButton.Left = searchBar_SearchText.Bounds.Left + 4;
            searchBar_SearchFavoriteButton.Visible = false;
           
            // Star changes are routed through the search text, so a rating search uses the same
            // filter path as typed text.
            searchBar_SearchFavoriteButton.OnSelectedChanged += new SelectedStarChangedEventHandler(SearchBar_SearchFavariteButton_SelectedStarChangedEventHandler);
            searchBar_SearchText.Text = "";
            UpdateSerachTextDeleteButtonEnabled();
        }

        /// <summary>
        /// Swaps the text box and the star button; each branch acts only when the visibility
        /// actually changes, so repeated calls with the same value do nothing.
        /// </summary>
        private void SearchStartRatingButtonVisible(bool visible)
        {
            if (visible)
            {
                // Entering rating mode: the text box is hidden and its text cleared, so an earlier
                // keyword is not used as a rating.
                if (searchBar_SearchFavoriteButton.Visible.Equals(false))
                {
                    searchBar_SearchText.Visible = false;

                    //画面表示位置をずらして，一度Visibleさせないと初回表示時にControlの描画が行われないため
                    searchBar_SearchFavoriteButton.Left = searchBar_SearchText.Bounds.Left + 4;
               
                    searchBar_SearchFavoriteButton.Visible = true;
                    Win32API.PeekPaintMessage();

                    //変更時ひとつ前に入力された検索文字列が残らないように
                    searchBar_SearchText.Text = "";
                }
            }
            else
            {
                // Leaving rating mode: the text is cleared, the star count reset to 0, and focus
                // returns to the text box.
                if (searchBar_SearchFavoriteButton.Visible.Equals(true))
                {

                    //変更時ひとつ前に入力された検索文字列が残らないように
                    searchBar_SearchText.Text = "";
                    searchBar_SearchText.Visible = true;
                    searchBar_SearchFavoriteButton.Visible = false;
                    searchBar_SearchFavoriteButton.SelectedStars = 0;
                    Win32API.PeekPaintMessage();
                    searchBar_SearchText.Focus();
                }
            }
        }

        /// <summary>
        /// Writes the selected star count into the hidden search text; zero stars gives an empty
        /// string, which removes the rating filter.
        /// </summary>
        private void SearchBar_SearchFavariteButton_SelectedStarChangedEventHandler(object sender, EventArgs e)
        {
            int searchFavariteButtonNum = searchBar_SearchFavoriteButton.SelectedStars;
            string selectedStarNum = "";

            if (searchFavariteButtonNum > 0)
            {
                selectedStarNum = searchFavariteButtonNum.ToString();
            }
            // For 3 stars the text becomes "3", and TextChanged then filters the rating column
            // with the keyword "3".
            searchBar_SearchText.Text = selectedStarNum;

            searchBar_SearchText.Focus();
        }

        #endregion

        #region Amazon アーティスト・アルバムの取得

        /// <summary>
        /// Percent-encodes the UTF-8 bytes of sOrg with uppercase hex; letters, digits, '-', '_',
        /// '.', '~' and backslash pass through unchanged.
        /// </summary>
        private static string AmazonUrlEncode (string sOrg)
        {
            StringBuilder sbResult = new StringBuilder();
            foreach (byte oneByte in Encoding.UTF8.GetBytes(sOrg)) 
            {
                // Each byte is treated as a character, so any byte of 0x80 or above falls outside
                // the ranges and is encoded: "é" becomes "%C3%A9", a space "%20", '+' "%2B" and
                // '=' "%3D".
                char chOne = (char)oneByte;
                if (('A' <= chOne && chOne <= 'Z') ||
                    ('a' <= chOne && chOne <= 'z') ||
                    ('0' <= chOne && chOne <= '9') ||
                    '-' == chOne || '_' == chOne ||
                    '.' == chOne || '~' == chOne ||
                    '\\' == chOne)
                    sbResult.Append(chOne);
                else
                    sbResult.AppendFormat("%{0:X2}", oneByte);
            }
            return sbResult.ToString();
        }
        
        /// <summary>
        /// Returns the URL with a Signature query parameter appended, computed as an HMAC-SHA256
        /// over a canonical form of the request; with a null or empty sak the URL comes back
        /// unchanged.
        /// </summary>
        private static string AmazonAppendSignature(string sUrlOrg, string awsID, string sak)
        {
            //署名未対応モード（「アマゾンAWS利用部分」は署名失敗でエラーとなるが、CDDB機能のみパラメータとして使用されるために、CDDB機能は問題無く利用可能）
            if((sak == null) || (sak.Length == 0))
                return sUrlOrg;

            // The stored value is decrypted with awsID as the key string, so it must have been
            // produced by EncryptoString with that same awsID.
            sak = DecryptoString(awsID, sak);

            System.Security.Cryptography.HMACSHA256
                oProvider = new System.Security.Cryptography.HMACSHA256(Encoding.UTF8.GetBytes(sak));

            // URLを分解して 
            Uri uriUrlOrg = new Uri(sUrlOrg);
            // Uri.Query includes the leading '?', which is removed so the first parameter sorts
            // and joins like the others.
            string sQuery = uriUrlOrg.Query;
            if (0 < sQuery.Length && sQuery[0] == '?') 
                sQuery = sQuery.Substring(1);

            // パラメータを分解して（5つしか無いはずなので負荷禁ですが・・・）
            string[] paramArray = sQuery.Split('&');
            // Whole "name=value" pairs are sorted by ordinal byte order, which puts uppercase
            // names before lowercase ones. The joined pairs are then signed as "GET", host, path
            // and query on separate lines, and the Base64 digest is percent-encoded so its '+',
            // '/' and '=' survive in the query.
            Array.Sort(paramArray, (a, b) => String.Compare(a, b, StringComparison.Ordinal));
            // パラメータ名でソート後、連結して最後にURLエンコードする 
            sQuery = string.Join("&", paramArray);

            // 連結文字列の生成 
            string sSource = string.Format("{0}\n{1}\n{2}\n{3}"
                , "GET", uriUrlOrg.Host, uriUrlOrg.LocalPath, sQuery);

            // 文字列をバイト配列に変換 
            byte[] bBuffer = Encoding.UTF8.GetBytes(sSource);

            // 文字列からハッシュを取得 
            string sTmp = Convert.ToBase64String(oProvider.ComputeHash(bBuffer));

            // 末尾にシグネチャを付加 
            sQuery += string.Format("&Signature={0}", AmazonUrlEncode(sTmp));

            // 元のURLにクエリを付加して返す 
            string sRet = string.Format("{0}://{1}{2}?{3}"
                , uriUrlOrg.Scheme, uriUrlOrg.Host, uriUrlOrg.LocalPath,
                sQuery);
            
            // The returned URL is rebuilt from scheme, host, path and the signed query only.
            return sRet;
        }
        #region 暗号化・復号化

        /// <summary>
        /// Derives an 8-byte DES key and IV from the MD5 hash of the key string and returns the
        /// encrypted UTF-8 bytes of value as Base64; the same key and value always give the same
        /// output.
        /// </summary>
        public static string EncryptoString(string key, string value)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] keybytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
            byte[] key64 = new byte[8];
            byte[] IV64 = new byte[8];
            // The 16-byte MD5 hash is split in half: bytes 0 to 7 become the DES key and bytes 8
            // to 15 the IV.
            Array.ConstrainedCopy(keybytes, 0, key64, 0, 8);
            Array.ConstrainedCopy(keybytes, 8, IV64, 0, 8);

            System.Security.Cryptography.DESCryptoServiceProvider descsp = new System.Security.Cryptography.DESCryptoServiceProvider();
            using (MemoryStream stream = new MemoryStream())
            {
                using (ICryptoTransform encryptor = descsp.CreateEncryptor(key64, IV64))
                {
                    using (
                        CryptoStream cryptoStream = new CryptoStream(stream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write)
                    )
                    {
                        byte[] targetByts = System.Text.Encoding.UTF8.GetBytes(value);
                        cryptoStream.Write(targetByts, 0, targetByts.Length);
                        cryptoStream.Flush();
                    }
                }
                // ToArray is read only after the CryptoStream is disposed, because disposing it
                // writes the final padded block; reading earlier would drop the last block.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Reverses EncryptoString: it rebuilds the same key and IV from the key string, decrypts
        /// the Base64 input, and decodes the result as UTF-8.
        /// </summary>
        public static string DecryptoString(string key, string value)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] keybytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
            byte[] key64 = new byte[8];
            byte[] IV64 = new byte[8];
            Array.ConstrainedCopy(keybytes, 0, key64, 0, 8);
            Array.ConstrainedCopy(keybytes, 8, IV64, 0, 8);

            System.Security.Cryptography.DESCryptoServiceProvider descsp = new System.Security.Cryptography.DESCryptoServiceProvider();
            // Input that is not valid Base64 throws here, before any decryption starts.
            byte[] encrVal = Convert.FromBase64String(value);
            using (MemoryStream input = new MemoryStream(encrVal))
            {
                using (MemoryStream output = new MemoryStream())
                {
                    using (ICryptoTransform decryptor = descsp.CreateDecryptor(key64, IV64))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                        {
                            // Reading through the CryptoStream decrypts the data as it is copied
                            // into output.
                            StreamUtility.Copy(cryptoStream, output);
                            output.Flush();
                        }
                    }
                    return System.Text.Encoding.UTF8.GetString(output.ToArray());
                }
            }
        }
        #endregion  暗号化・復号化

        /// <summary>
        /// Collects an artist and album name from the grid and passes them to
        /// requestAmazonWithName; the artist may be null.
        /// </summary>
        private void webSearchAmazonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem Item = (ToolStripMenuItem)sender;

            // 情報取得
            string artistName = null;
            string albumName = null;

            DataGridView dataGridView = this.fileListDataGridView;
            if (Item.Owner.Name == this.contextMenu_ArtistAlbum.Name)
            {
                // From the artist/album menu the album is taken from the first grid row; nothing
                // is searched when the grid has no rows.
                if (dataGridView.Rows.Count <= 0)
                {
                    return;
                }
                DataGridViewRow row = dataGridView.Rows[0];
                albumName = (string)row.Cells["ALBUM_NAME"].Value;
                // An artist name is added only when exactly one artist other than the "all" entry
                // at index 0 is selected; otherwise only the album is sent.
                if (artistListBox.SelectedIndex != 0 && artistListBox.SelectedIndices.Count == 1)
                {
                    artistName = artistListBox.SelectedItem.ToString();
                }
            }
            else
            {
                // From any other menu both names come from the first selected grid row, and
                // nothing is searched when no row is selected.
                if (dataGridView.SelectedRows.Count <= 0)
                {
                    return;
                }
                DataGridViewRow row = dataGridView.SelectedRows[0];
                artistName = (string)row.Cells["ARTIST_NAME"].Value;
                albumName = (string)row.Cells["ALBUM_NAME"].Value;
            }

            requestAmazonWithName(artistName, albumName); 

        }
        #endregion
        #endregion
    }
}
