/*
 * Handles the main window's lifecycle and its main-menu commands, plus helpers for importing
 * files, building auto playlists and copying songs, playlists or artist/album names to the
 * clipboard. Load builds the file list, columns, target view and player panel from the database
 * and saved settings. Shown closes the splash screen, checks the COM component, requests a library
 * update and starts the background analysis thread. FormClosing refuses to close during
 * synchronization, then stops that thread and saves settings, and FormClosed detaches idle
 * processing before closing the database. Most handlers that open a modal import or option dialog
 * suspend background analysis and backgroundFP first and resume one of them afterwards.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Xml.Serialization;
using System.Media;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zalnodor.Music.File;
using Zalnodor.Music.Player;
using Zalnodor.Music.COM;
using Zalnodor.Controls;
using Zalnodor.Music.Types;
using Zalnodor.Music.Database;
using System.Security.Principal;
using LibraryTargetTreeView = Zalnodor.Controls.IxdavoLibraryTargetTreeView;
using LibraryTargetTreeNode = Zalnodor.Controls.IxdavoLibraryTargetTreeNode;



namespace Zalnodor
{
    public partial class MainFrameForm : Form, IMessageFilter
    {
        #region <<Event Handler>>

        #region <<Main Frame Form>>
        /// <summary>
        /// ロード中に発生するイベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainFrameForm_Load(object sender, EventArgs e)
        {
            // The path context is refreshed before it is passed to InitializeFileListViewControl
            // below, so the file list is set up from current path data.
            this.Text = ProductName;
            _managedPathContext.Refresh();

            InitializeSyncPanel();
            InitializeTargetDeviceManager();

            InitializeFileListViewControl(_managedPathContext);
            fileListDataGridView.BorderStyle = BorderStyle.FixedSingle;
            // DataView.ToTable creates a new DataTable, so the grid is bound to a copy of the
            // filtered rows as they are at this moment, not to the live view.
            fileListDataGridView.DataSource = _dbMaster.FilteredView.ToTable();
            // リスト用列の表示初期化
            SetAllColumnUnvisible();
            // リスト用の列名をセット
            SetFileListViewColumnHeaderName();
            // 保存された列の表示・幅・並びを戻す
            SetDisplayedColumnInfo(_userSettingAccesser.Items);
            // 強調表示する列を指定する
            SetSortedColumnToFileList();

            RefreshTargetView(string.Empty);

            // トラック再生欄は黒く表示する
            StartupPlayerPanelInfoDisplay();
            // メイン画面がフォーカスを受け取ったあとに、ライブラリビューを
            // サーチバーにフォーカスを渡さないことを確定する
            libraryTargetTreeView.Focus();
            // ウインドウ位置をセットする
            SetStartupWindowPosition();

            // 音量コントロールの初期化
            playerPanel_Volume.Initialize();

            // Idle processing starts last, after every view is built; FormClosed detaches
            // Application_Idle again before the database is closed.
            InitilaizeIdleProcess();
        }

        /// <summary>
        /// Shown fires after Load, once the form is first displayed, so the splash screen stays up
        /// until the main window is actually visible.
        /// </summary>
        private void MainFrameForm_Shown(object sender, EventArgs e)
        {
            // スプラッシュスクリーンを閉じる
            SplashScreenClose();
            // 起動後、一度フォームをアクティブにする
            this.Activate();

            // MP3プレイヤーの初期化
            CheckCOMCompornentExist();

            // ライブラリの更新を要求する
            PostMessageForUpdateLibrary();
            // 画面表示開始後、バックグラウンドのスレッドを開始させる
            _backgroundAnalyzeModule.Start();

            // The create-playlist menu state is updated last, after the library update has been
            // requested and the background thread has started.
            UpdateCreatePlaylistMenuEnabled();
        }

        /// <summary>
        /// If synchronization is running, closing is turned into an abort request instead.
        /// Otherwise the shutdown steps run in a fixed order: remove the message filter, stop the
        /// background thread, store display and window information, finalize the players and save
        /// settings.
        /// </summary>
        private void MainFrameForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 同期中で終了させない
            if (this.IsSynchronousProcessing)
            {
                // The abort is requested and the close is cancelled, so the window stays open and
                // none of the shutdown steps below run; a later close request goes through them
                // once synchronization has ended.
                syncAbortButton_Click(this, EventArgs.Empty);
                e.Cancel = true;
                return;
            }

            //Winform-API : アプリケーションのメッセージ フィルタを削除
            Application.RemoveMessageFilter(this);


            // The current cursor is kept so it can be put back after Stop returns; Stop runs on
            // the UI thread, so the wait cursor stays up for as long as the thread takes to end.
            Cursor holdCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            // バックグラウンドのスレッドを終了させる
            _backgroundAnalyzeModule.Stop();
            this.Cursor = holdCursor;


            // Settings are saved only after display info, window position and player finalization
            // have run, so anything those steps write into _userSettingAccesser is included in the
            // saved file.
            FinalizeDiplayItemInfo();
            // ウインドウ位置を保存する
            SetWindowPosition();
            //プレーヤとMp3プレーヤのファイナライズ
            FinalizeMusicPlayer();
            _userSettingAccesser.Save();
        }

        /// <summary>
        /// Runs after FormClosing has completed without cancelling. The idle handler is removed
        /// before the database is closed so no idle pass can read it afterwards.
        /// </summary>
        private void MainFrameForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // アイドル処理(静的イベント)の登録を外す: 閉じたデータベースを読まない
            Application.Idle -= new EventHandler(this.Application_Idle);
            // Any exception from closing the database is swallowed, so the application still exits
            // when the close fails.
            try
            {
                _dbMaster.CloseDatabase();
            }
            catch (Exception)
            {
            }
        }

        private void MainFrameForm_Resize(object sender, EventArgs e)
        {
            // Each resize re-checks the split container sizes against the new form size.
            CheckSplitContainerSizeAfterFormSized();
        }

        /// <summary>
        /// Fires once when a user move or resize ends, not on every intermediate step.
        /// </summary>
        private void MainFrameForm_ResizeEnd(object sender, EventArgs e)
        {
            //フォームが通常サイズの場合は位置とサイズを記憶
            if (WindowState is FormWindowState.Normal)
            {
                // Only the Normal state records bounds, so maximizing or minimizing never
                // overwrites the last normal location and size.
                _lastLocation = Location;
                _lastSize = Size;
            }
        }

        #endregion

        #region <<Menu>>

        /// <summary>
        /// Background analysis and backgroundFP are both suspended while the file dialog and the
        /// import run, so the import does not compete with background work.
        /// </summary>
        private void mainMenu_FileMenu_FileImport_Click(object sender, EventArgs e)
        {
            BackgroundAnalyzeSuspend();
            backgroundFP.Suspend();

            // The dialog filter is rebuilt each time, so changes to the enabled file types in the
            // options take effect on the next import.
            UpdateFileImportDialogFilter();
            // The file name is cleared so a previous selection is not preset in the dialog.
            openFileImportDialog.FileName = null;
            if (openFileImportDialog.ShowDialog().Equals(DialogResult.OK))
            {
                string[] filePaths = openFileImportDialog.FileNames;
                // FileImportExecute refreshes the views and reports unanalyzed files to the
                // background module itself; this handler only repaints the form afterwards.
                FileImportExecute(filePaths, false);
                this.Refresh();
            }

            // If backgroundFP is still suspended it is resumed; otherwise background analysis is
            // resumed. The same pattern ends every handler here that suspends both.
            if (backgroundFP.IsSuspended)
            {
                backgroundFP.Resume();
            }
            else
            {
                BackgroundAnalyzeResume();
            }
        }

        /// <summary>
        /// Same suspend, import and resume sequence as file import, but for a single chosen folder,
        /// which goes through the single-path overload of FileImportExecute.
        /// </summary>
        private void mainMenu_FileMenu_FolderImport_Click(object sender, EventArgs e)
        {
            BackgroundAnalyzeSuspend();
            backgroundFP.Suspend();

            if (folderImportBrowserDialog.ShowDialog().Equals(DialogResult.OK))
            {
                string filePath = folderImportBrowserDialog.SelectedPath;
                FileImportExecute(filePath, false);
                this.Refresh();
            }

            if (backgroundFP.IsSuspended)
            {
                backgroundFP.Resume();
            }
            else
            {
                BackgroundAnalyzeResume();
            }
        }

        void mainMenu_FileMenu_NewPlaylist_Click(object sender, EventArgs e)
        {
            CreateNewStaticPlaylist();
        }

        /// <summary>
        /// Creates a smart playlist under the selected target. Nothing happens when no node is
        /// selected or when the node's TargetID is 0.
        /// </summary>
        private void mainMenu_FileMenu_AutoPlaylist_Click(object sender, EventArgs e)
        {
            // 選択ターゲットを取得する
            LibraryTargetTreeNode targetNode = this.libraryTargetTreeView.GetSelectedNode();
            if (targetNode == null)
            {
                return;
            }
            // TargetID is a uint, so the `<= 0` test below is true only for 0.
            uint targetID = targetNode.TargetID;
            // 選択ターゲットがライブラリビューの直下ではない場合は何もしない
            if (targetID <= 0)
            {
                return;
            }

            try
            {
                // The same SmartPlaylistProperty instance handed to the form is later passed to
                // StoreAutoPlaylist, so the settings made in the dialog are the ones that get
                // stored.
                var p = new SmartPlaylistProperty();
                using (var f = new SmartPlaylistForm(AutoplaylistEditMode.New, p))
                {
                    // The form raises this event to ask the main frame for auto-complete
                    // candidates while conditions are typed.
                    f.AutoCompleteDataRequested += new SmartPlaylistAutoCompleteDataRequestEventHandler(SmartPlaylist_AutoCompleteDataRequested);
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        // The playlist is created under the name entered in the dialog; its
                        // conditions are stored only if a non-empty name comes back.
                        var newPlaylistName = CreateNewPlylist(targetID, TreeViewPlaylistIcon.SmartPlaylist, f.PlaylistName);
                        if (!string.IsNullOrEmpty(newPlaylistName))
                        {
                            StoreAutoPlaylist(targetID, newPlaylistName, p);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating or storing the playlist is shown to the user and not
                // rethrown, so the menu command simply ends.
                MessageBox.Show(ex.Message, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// オートプレイリストの条件を登録し、自動更新でなければ条件に合う曲を入れる
        /// </summary>
        private void StoreAutoPlaylist(uint targetID, string playlistName, SmartPlaylistProperty p)
        {
            // The AutoUpdate flag is turned into the integer 1 or 0 that is written into the
            // playlist attribute at the end.
            int autoUpdate = p.AutoUpdate ? 1 : 0;
            // The whole condition set is serialized to one string, which is stored as the
            // attribute's text value.
            var defineCondition = SmartPlaylistFunction.ToString(p);
            // The playlist ID is looked up by target and name, so the playlist must already exist;
            // AutoPlaylist_Click creates it before calling this method.
            var playlistID = _dbMaster.GetPlaylistID(targetID, playlistName);
            // 自動更新がチェックボンックスのOFFの場合
            if (!p.AutoUpdate)
            {
                //DBにオートプレイリスト情報を登録する
                _dbMaster.SetPlaylistAtt(targetID, playlistID, 2002, 1, new[] { 1 }, new[] { defineCondition });
                //DBから検索結果をリストに収納して、DBに登録する
                var songIds = new List<string>();
                // The view is disposed in the finally block, so it is released even if reading a
                // row fails.
                System.Data.DataView view = _dbMaster.CreateCustomFilteredView(targetID, playlistName, null, null);
                try
                {
                    for (int i = 0; i < view.Count; i++)
                    {
                        // Each SONG_ID value is cast directly to string, so a row without a string
                        // SONG_ID makes the cast throw.
                        songIds.Add((string)view[i]["SONG_ID"]);
                    }
                }
                finally
                {
                    view.Dispose();
                }
                // The collected IDs replace any songs the playlist held before.
                _dbMaster.ReplacePlaylistSong(targetID, playlistName, songIds); // SONG_IDのリスト
            }
            // チェックボックスがONの場合は、ここでタイプを上書きをするのみ
            else
            {
                //自動更の場合は常にリストは空で登録する
                _dbMaster.ReplacePlaylistSong(targetID, playlistName, new string[] { });
            }
            // Runs in both branches and writes the real AutoUpdate flag; in the non-updating
            // branch it replaces the value 1 written above with 0.
            _dbMaster.SetPlaylistAtt(targetID, playlistID, 2002, 1, new[] { autoUpdate }, new[] { defineCondition });
            // The target view is refreshed for this playlist, and the target's free space is
            // recalculated because its song list has just been replaced.
            RefreshTargetPlaylist(targetID, playlistName);
            UpdateTargetFreeSpace();
        }

        /// <summary>
        /// Creates a plain playlist under the selected target and refreshes the view on its name.
        /// As with auto playlists, a missing selection or a TargetID of 0 does nothing.
        /// </summary>
        private void CreateNewStaticPlaylist()
        {
            // 選択ターゲットを取得する
            LibraryTargetTreeNode targetNode = this.libraryTargetTreeView.GetSelectedNode();
            if (targetNode == null)
            {
                return;
            }
            uint targetID = targetNode.TargetID;
            // 選択ターゲットがライブラリビューの直下ではない場合は何もしない
            if (targetID > 0)
            {
                // An empty or null name means no playlist was created, and the view is then left
                // unchanged.
                var newPlaylistName = CreateNewPlylist(targetID, TreeViewPlaylistIcon.Playlist);
                if (!string.IsNullOrEmpty(newPlaylistName))
                {
                    // 取得した場合はターゲット（プレイリスト）を更新する
                    RefreshTargetPlaylist(targetID, newPlaylistName);
                }
            }
        }

        private void mainMenu_FileMenu_ExportPlaylist_Click(object sender, EventArgs e)
        {
            ExportPlaylistExecute();
        }

        private void mainMenu_FileMenu_AddCdrFolder_Click(object sender, EventArgs e)
        {
            CreateCdrFolder();
        }

        private void mainMenu_FileMenu_Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Edit &gt; Copy acts on whichever control has focus: the file list copies song IDs, the
        /// tree copies a playlist, and the artist or album list copies the selected names. Any
        /// other focus copies nothing.
        /// </summary>
        private void mainMenu_EditMenu_Copy_Click(object sender, EventArgs e)
        {
            if (fileListDataGridView.Focused) //ファイルリスト選択時
            {
                CopyMusicInfo();
            }
            else if (libraryTargetTreeView.Focused) //プレイリスト更新対象を選択時
            {
                CopyTargetPlaylistInfo();
            }
            else if (artistListBox.Focused || albumListBox.Focused)
            {
                ListBox senderListBox = artistListBox.Focused ? artistListBox : albumListBox;
                string type = artistListBox.Focused ? DragDropDataFormats.ArtistName : DragDropDataFormats.AlbumName;
                // Nothing is copied when the selection is empty or when index 0 is among the
                // selected indices, even together with other items.
                if (0 < senderListBox.SelectedIndices.Count && !senderListBox.SelectedIndices.Contains(0)) // ALLを選択していない場合
                {
                    string[] selected = new string[senderListBox.SelectedIndices.Count];
                    for (int i = 0; i < selected.Length; i++)
                    {
                        int index = senderListBox.SelectedIndices[i];
                        selected[i] = senderListBox.Items[index].ToString();
                    }
                    // With no target selected, target 0 and the library's playlist name are used;
                    // otherwise the current target device and its playlist name are passed.
                    CopyArtistOrAlbumInfo(
                        type,
                        _dbMaster.IsTargetSelected ? _dbMaster.TargetDevice : 0u,
                        _dbMaster.IsTargetSelected ? _dbMaster.TargetPlaylistName : _dbMaster.PlaylistName,
                        selected
                    );
                }
            }
        }

        /// <summary>
        /// Paste only works when the tree or the file list has focus; the clipboard contents are
        /// dropped onto the selected tree node as if dragged, and both the data view and the screen
        /// are refreshed afterwards.
        /// </summary>
        private void mainMenu_EditMenu_Paste_Click(object sender, EventArgs e)
        {
            if (libraryTargetTreeView.Focused || fileListDataGridView.Focused)
            {
                //ペーストでファイルの追加
                DropToLibraryTargetView(libraryTargetTreeView.GetSelectedNode(), Clipboard.GetDataObject(), true);
                _dbMaster.RefreshView();
                RefreshViewWithoutTargetView();
            }
        }

        /// <summary>
        /// Properties on the tree opens the target's property dialog. From the artist or album
        /// list, every file-list row is selected first, so the song property dialog covers all
        /// songs shown for the current artist or album selection.
        /// </summary>
        private void mainMenu_EditMenu_Property_Click(object sender, EventArgs e)
        {
            if (libraryTargetTreeView.Focused)
            {
                LibraryTargetContextMenu_Property_Click(sender, e);
                return;
            }

            if (artistListBox.Focused || albumListBox.Focused)
            {
                fileListDataGridView.SelectAll();
            }

            fileListContext_Property_Click(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Delete removes songs when the file list has focus and targets or playlists when the tree
        /// has focus; with any other focus nothing happens.
        /// </summary>
        private void mainMenu_EditMenu_Delete_Click(object sender, EventArgs e)
        {
            if (fileListDataGridView.Focused)
            {
                DeleteSelectedSongInfo();
                return;
            }

            if (libraryTargetTreeView.Focused)
            {
                LibraryTargetContextMenu_Delete_Click(sender, e);
                return;
            }
        }

        /// <summary>
        /// Select All selects text in the search box, and otherwise only acts when
        /// IsSelectAllMenuAvailable is true. In that case it selects every artist, every album, or
        /// else moves focus to the file list and selects all its rows.
        /// </summary>
        private void mainMenu_EditMenu_SelectAll_Click(object sender, EventArgs e)
        {
            //サーチバーはテキストボックスの中身を全選択
            if (searchBar_SearchText.Focused)
            {
                searchBar_SearchText.SelectAll();
                return;
            }
            if (IsSelectAllMenuAvailable)
            {
                if (artistListBox.Focused)
                {
                    artistListBox.SelectAll();
                    return;
                }
                else if (albumListBox.Focused)
                {
                    albumListBox.SelectAll();
                    return;
                }
                else
                {
                    fileListDataGridView.Focus();
                    fileListDataGridView.SelectAll();
                    return;
                }
            }
        }

        /// <summary>
        /// Reuses the play/pause button handler, passing null for its mouse arguments.
        /// </summary>
        private void mainMenu_PlayMenu_Play_Click(object sender, EventArgs e)
        {
            //プレイ or ポーズ
            playerPanel_ButtonPlayPause_MouseUp(this, null);
        }

        /// <summary>
        /// Only the button's Checked state is flipped here; the button itself carries out the
        /// playback change.
        /// </summary>
        private void mainMenu_PlayMenu_IntroSkipPlay_Click(object sender, EventArgs e)
        {
            //イントロ・スキップ・プレイのオンオフ
            if (playerPanel_ButtonZapPlaybackChange.Checked is false)
            {
                playerPanel_ButtonZapPlaybackChange.Checked = true;
            }
            else
            {
                playerPanel_ButtonZapPlaybackChange.Checked = false;
            }
        }

        private void mainMenu_PlayMenu_Next_Click(object sender, EventArgs e)
        {
            //次の曲を再生する
            playerPanel_ButtonForward_Click(mainMenu_PlayMenu_Next, EventArgs.Empty);
        }

        private void mainMenu_PlayMenu_Previou_Click(object sender, EventArgs e)
        {
            //前の曲を再生する
            playerPanel_ButtonBackward_Click(mainMenu_PlayMenu_Previous, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the volume by 5 and caps it at 100: 93 becomes 98, and 97 becomes 100 instead of
        /// 102.
        /// </summary>
        private void mainMenu_PlayMenu_VolumeUp_Click(object sender, EventArgs e)
        {
            //ボリュームアップ（スライドバーを５上げる）
            if (playerPanel_Volume.NowVolumeValue <= 95)
            {
                playerPanel_Volume.NowVolumeValue = playerPanel_Volume.NowVolumeValue + 5;
            }
            else
            {
                playerPanel_Volume.NowVolumeValue = 100;
            }
        }

        /// <summary>
        /// Lowers the volume by 5 and stops at 0: 12 becomes 7, and both 5 and 3 become 0.
        /// </summary>
        private void mainMenu_PlayMenu_VolumeDown_Click(object sender, EventArgs e)
        {
            //ボリュームダウン（スライドバーを５下げる）
            if (playerPanel_Volume.NowVolumeValue > 5)
            {
                playerPanel_Volume.NowVolumeValue = playerPanel_Volume.NowVolumeValue - 5;
            }
            else
            {
                playerPanel_Volume.NowVolumeValue = 0;
            }
        }

        private void mainMenu_PlayMenu_VolumeMute_Click(object sender, EventArgs e)
        {
            //ボリュームミュートオンオフ
            playerPanel_Volume.VolumeMute = !playerPanel_Volume.VolumeMute;
        }

        /// <summary>
        /// The Play menu is refreshed each time it opens. During synchronization its items are
        /// disabled; otherwise they are re-enabled and the play label, intro-skip check and mute
        /// check are copied from the player state.
        /// </summary>
        private void mainMenu_PlayMenu_DropDownOpening(object sender, EventArgs e)
        {
            if (IsSynchronousProcessing)
            {
                PlayMenuEnabledForSynchronousProcessing(false);
            }
            else
            {
                PlayMenuEnabledForSynchronousProcessing(true);
                UpdatePlaybackButtonEnabled();
                if (_musicPlayer.PlayState is PlayState.停止中 || _musicPlayer.PlayState is PlayState.PAUSE)
                {
                    mainMenu_PlayMenu_Play.Text = Properties.Resources.String_PlayMenu_Pause;
                }
                else
                {
                    mainMenu_PlayMenu_Play.Text = Properties.Resources.String_PlayMenu_Play;
                }

                // The menu check marks mirror the zap-playback button and the volume control's
                // mute state, so they match whichever control was last used.
                mainMenu_PlayMenu_IntroSkipPlay.Checked = playerPanel_ButtonZapPlaybackChange.Checked ? true : false;
                mainMenu_PlayMenu_VolumeMute.Checked = playerPanel_Volume.VolumeMute ? true : false;
            }
        }

        /// <summary>
        /// エンターキーによる再生
        /// </summary>
        private void PlaybackByEnterKey()
        {
            if (fileListDataGridView.SelectedRows.Count > 0)
            {
                int StartIndex = fileListDataGridView.SelectedRows[0].Index;
                foreach (DataGridViewRow dr in fileListDataGridView.SelectedRows)
                {
                    if (StartIndex > dr.Index)
                    {
                        StartIndex = dr.Index;
                    }
                }
                PlaybackStartByIndex(StartIndex);
            }
        }

        /// <summary>
        /// When the options dialog calls this handler, that dialog has already suspended background
        /// work, so the suspend here and the resume at the end are both skipped for that sender.
        /// </summary>
        private void mainMenu_ToolMenu_UpdateLibrary_Click(object sender, EventArgs e)
        {
            if (sender is not OptionSettingForm)
            {
                BackgroundAnalyzeSuspend();
                backgroundFP.Suspend();
            }

            // The folders to scan come from the stored watch folders by default, from My Music (or
            // My Documents when My Music is not available) for an HDDScan argument, or from the
            // options dialog's folder list.
            IList<string> watchFolders = _dbMaster.ReadWatchFolders();
            if (e is HDDScan)
            {
                // マイミュージック（取得できない場合はマイドキュメント）を対象にする
                string musicFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                if (string.IsNullOrEmpty(musicFolder))
                {
                    musicFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                watchFolders = new string[] { musicFolder };
            }
            else if (e is OptionSettingForm.UpdateLibraryEventArgs updateArgs)
            {
                watchFolders = updateArgs.WatchFolders;
            }

            if (watchFolders.Count > 0)
            {
                // The folder list is copied into an array because MusicFileImportForm takes its
                // paths as a string array.
                string[] filePaths = new string[watchFolders.Count];
                int i = 0;
                foreach (string folder in watchFolders)
                {
                    filePaths[i] = folder;
                    i++;
                }

                // Same import dialog as FileImportExecute, but with the fourth argument set to
                // true and with the library-update texts.
                using (MusicFileImportForm f = new MusicFileImportForm(_dbMaster, false, null, true,
                                                                        Properties.Resources.String_FileCheckingTitle,
                                                                        Properties.Resources.String_UpdatingFileChecking,
                                                                        Properties.Resources.String_UpdatingFileTitle,
                                                                        Properties.Resources.String_UpdatedFileNumber))
                {
                    f.SetImportFileMask(_userSettingAccesser.LoadFileSettingFileMask());
                    f.FilePaths = filePaths;
                    try
                    {
                        // If the dialog throws, the error is logged, the user is told the
                        // application will close, Close is called and the method returns before it
                        // removes deleted songs or resumes background work.
                        f.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        WriteExceptionLog("UpdateLibrary", ex);

                        string mes;
                        using (StringWriter sw = new StringWriter())
                        {
                            sw.WriteLine(Properties.Resources.String_Message_SystemIsUnstable);
                            sw.WriteLine(Properties.Resources.String_Message_ApplicationWillBeTerminated);
                            sw.Flush();
                            mes = sw.ToString();
                        }
                        MessageBox.Show(mes, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Close();
                        return;
                    }
                    // ライブラリビューが更新されている場合はリストを再描画する
                    if (0 < f.ImportedFileNumber)
                    {
                        _dbMaster.RefreshView();
                        RefreshViewWithoutTargetView();
                    }
                    // メインフレームに処理待ちにしていたファイルの数を伝達する
                    int unanalyzedFileNumber = f.ImportedFileNumberWithoutAnalysis;
                    _backgroundAnalyzeModule.AddMaxProgressValue(unanalyzedFileNumber);
                }
                // 監視フォルダから無くなったファイルの曲はライブラリから除く
                List<string> removedSongIds = new List<string>();
                // For each library song (TARGET_ID 0), the full path is built from the resolved
                // import folder and the file name. A null resolved folder is treated as an empty
                // string.
                foreach (DataRow row in _MasterDatabaseAccessor2.GetTable(_dbMaster, "T_SONG_MASTER").Select("TARGET_ID = 0"))
                {
                    string file = Path.Combine(_managedPathContext.GetRealPath(new ManagedFilePath((string)row["IMPORT_FOLDER"])) ?? string.Empty, (string)row["FILE_NAME"]);
                    // A song is removed only when its file is missing and the file lies under one
                    // of the scanned folders. The folder is trimmed and a separator appended, so a
                    // watch folder C:\Music matches C:\Music\a.mp3 but not C:\Music2\a.mp3.
                    if (!System.IO.File.Exists(file) && new List<string>(watchFolders).Exists(folder => file.StartsWith(folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)))
                    {
                        removedSongIds.Add((string)row["SONG_ID"]);
                    }
                }
                if (0 < removedSongIds.Count)
                {
                    // Missing songs are deleted from target 0 in one call, and the views are
                    // refreshed only when something was removed.
                    _dbMaster.DeleteSongs(0, removedSongIds, null);
                    _dbMaster.RefreshView();
                    RefreshViewWithoutTargetView();
                }
                UpdatePlayerPanelInfoByPropertySetting();
            }
            else
            {
                // With no watch folders, the user is only shown an error; no import is run and no
                // songs are removed.
                MessageBox.Show(Properties.Resources.String_WatchedFolderIsNotSet, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (sender is not OptionSettingForm)
            {
                if (backgroundFP.IsSuspended)
                {
                    backgroundFP.Resume();
                }
                else
                {
                    BackgroundAnalyzeResume();
                }
            }
        }

        /// <summary>
        /// オプション設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainMenu_ToolMenu_OptionSetting_Click(object sender, EventArgs e)
        {
            BackgroundAnalyzeSuspend();
            backgroundFP.Suspend();

            // The options dialog receives the update-library handler as a callback, so it can
            // start a library update, which then skips its own suspend and resume steps.
            var onCrossfadePlaylistType = new OptionSettingForm.StaticPlaylistType(OptionSettingForm_OnCrossfadePlaylistType);
            using (OptionSettingForm f = new OptionSettingForm(_dbMaster, _userSettingAccesser, fileListDataGridView, mainMenu_ToolMenu_UpdateLibrary_Click, onCrossfadePlaylistType))
            {
                if (f.ShowDialog().Equals(DialogResult.OK))
                {

                    // Settings are saved and column visibility updated only on OK. The
                    // deleted-artist/album check below runs whatever the dialog result was.
                    _userSettingAccesser.Save();
                    UpdateFileListColumVisible();
                }
                // ライブラリビューが更新されている場合はリストを再描画する
                if(f.IsDeleteArtistAlbumInfo)
                {
                    _dbMaster.RefreshView();
                    RefreshViewWithoutTargetView();
                }
            }

            if (backgroundFP.IsSuspended)
            {
                backgroundFP.Resume();
            }
            else
            {
                BackgroundAnalyzeResume();
            }
        }

        private void mainMenu_HelpMenu_Help_Click(object sender, EventArgs e)
        {
            // The help file is looked up next to the executable, and the process is started only
            // if that file exists.
            string exePath = Path.Combine(Application.StartupPath, Properties.Resources.String_HelpFileName);
            if (System.IO.File.Exists(exePath) == true)
            {
                executeProcess.StartInfo.FileName = exePath;
                StartExecuteProcess();
            }
            else
            {
                //オペレーションガイドが見つからなかったことをユーザに通知する
                MessageBox.Show(Properties.Resources.String_HelpFileNotFound, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void mainMenu_HelpMenu_UpdateInfomation_Click(object sender, EventArgs e)
        {
            //更新情報のページを開く
            executeProcess.StartInfo.FileName = Properties.Resources.String_UpdaInfoZalnodorURL;
            StartExecuteProcess();
        }

        // The browser start can fail (no program for the page): it is logged and reported as the web search does.
        private void StartExecuteProcess()
        {
            try
            {
                executeProcess.Start();
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex.Message, ex);
                MessageBox.Show(this, Properties.Resources.String_Message_ErrorHasOccurred, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// A null version string is replaced by an empty string before it is passed to the version
        /// dialog.
        /// </summary>
        private void mainMenu_HelpMenu_Version_Click(object sender, EventArgs e)
        {
            using (VersionForm f = new VersionForm(DataManager.AssemblyInfoAccesser.ProductName, DataManager.AssemblyInfoAccesser.Version ?? string.Empty, DataManager.AssemblyInfoAccesser.Copyright))
            {
                f.ShowDialog();
            }
        }
        #endregion

        #endregion

        #region <<Property>>
        /// <summary>
        /// ライブラリ画面を表示しているかどうかを取得する
        /// </summary>
        private bool IsSelectedLibraryView
        {
            // Reads the _selectedLibraryView flag as it is; this property does not change it.
            get
            {
                return _selectedLibraryView;
            }
        }
        #endregion

        #region <<private method>>

        /// <summary>
        /// ファイル取り込みダイアログのフィルタを、有効なファイル種別に合わせて更新する
        /// </summary>
        private void UpdateFileImportDialogFilter()
        {
            // When every file type is enabled, the filter is String_FileImportFilter alone.
            // Otherwise an entry listing only the enabled extensions is put in front of it. For
            // example, with WMA disabled the result is AudioFile(WAV;MP3;M4A)|WAV;MP3;M4A|
            // followed by String_FileImportFilter, each part taken from its resource string.
            DataManager.UserSettingEnableFileType fileType = _userSettingAccesser.LoadFileSettingInfo();
            string filter = string.Empty;
            int extCount = 0;
            // 無効な種別がある場合のみ、有効な種別だけのフィルタを先頭に作る
            if (!fileType.EnableWMA || !fileType.EnableMP3 || !fileType.EnableWAV || !fileType.EnabelM4A)
            {
                string wavExt = Properties.Resources.String_Filter_EXT_WAV;
                string wmaExt = Properties.Resources.String_Filter_EXT_WMA;
                string mp3Ext = Properties.Resources.String_Filter_EXT_MP3;
                string m4aExt = Properties.Resources.String_Filter_EXT_M4A;
                string description = Properties.Resources.String_Filter_AudioFile + "(";
                // The pattern starts with the bar that separates it from the description, and
                // another bar is added at the end before the base filter is appended.
                string pattern = "|";
                if (fileType.EnableWAV)
                {
                    description += wavExt;
                    pattern += wavExt;
                    extCount++;
                }
                if (fileType.EnableWMA)
                {
                    if (extCount > 0)
                    {
                        description += ";";
                        pattern += ";";
                    }
                    description += wmaExt;
                    pattern += wmaExt;
                    extCount++;
                }
                if (fileType.EnableMP3)
                {
                    if (extCount > 0)
                    {
                        description += ";";
                        pattern += ";";
                    }
                    description += mp3Ext;
                    pattern += mp3Ext;
                    extCount++;
                }
                if (fileType.EnabelM4A)
                {
                    if (extCount > 0)
                    {
                        description += ";";
                        pattern += ";";
                    }
                    description += m4aExt;
                    pattern += m4aExt;
                    extCount++;
                }
                // If every type is disabled, extCount stays 0 and no extra entry is added, so only
                // the base filter is used.
                if (extCount > 0)
                {
                    description += ")";
                    pattern += "|";
                    filter = description + pattern;
                }
            }
            filter += Properties.Resources.String_FileImportFilter;
            openFileImportDialog.Filter = filter;
            openFileImportDialog.FilterIndex = 0;
        }

        /// <summary>
        /// ファイルまたはフォルダを取り込む
        /// </summary>
        /// <param name="filePath">取り込むパス</param>
        /// <param name="IsDragDrop">ドラッグ＆ドロップによる取り込みかどうか</param>
        /// <returns>取り込んだファイル数</returns>
        private int FileImportExecute(string filePath, bool IsDragDrop)
        {
            // Wraps the single path in an array and passes it to the array overload.
            string[] filePaths = new string[] { filePath };
            return FileImportExecute(filePaths, IsDragDrop);
        }

        /// <summary>
        /// ファイルまたはフォルダを取り込む
        /// </summary>
        /// <param name="filePaths">取り込むパス</param>
        /// <param name="IsDragDrop">ドラッグ＆ドロップによる取り込みかどうか</param>
        /// <returns>取り込んだファイル数</returns>
        private int FileImportExecute(string[] filePaths, bool IsDragDrop)
        {
            // Imports without a target playlist name.
            return FileImportExecute(filePaths, IsDragDrop, null);
        }

        /// <summary>
        /// ファイルまたはフォルダを取り込む
        /// </summary>
        /// <param name="filePaths">取り込むパス</param>
        /// <param name="IsDragDrop">ドラッグ＆ドロップによる取り込みかどうか</param>
        /// <param name="playlistName">取り込み先のプレイリスト名</param>
        /// <returns>取り込んだファイル数</returns>
        private int FileImportExecute(string[] filePaths, bool IsDragDrop, string playlistName)
        {
            // A null array imports nothing and returns 0 without opening the dialog.
            if (filePaths == null)
            {
                return 0;
            }

            int importedFileNumber;
            // The fourth argument is false here, while the library update passes true; the texts
            // are those for a normal import.
            using (MusicFileImportForm f = new MusicFileImportForm(_dbMaster, IsDragDrop, playlistName, false,
                                                                    Properties.Resources.String_FileCheckingTitle,
                                                                    Properties.Resources.String_ImportFileChecking,
                                                                    Properties.Resources.String_ImportingFileTitle,
                                                                    Properties.Resources.String_ImportedFileNumber))
            {
                f.SetImportFileMask(_userSettingAccesser.LoadFileSettingFileMask());
                f.FilePaths = filePaths;
                try
                {
                    f.ShowDialog();
                }
                catch (Exception ex)
                {
                    WriteExceptionLog("FileImportExecute", ex);

                    string mes;
                    using (StringWriter sw = new StringWriter())
                    {
                        sw.WriteLine(Properties.Resources.String_Message_SystemIsUnstable);
                        sw.WriteLine(Properties.Resources.String_Message_ApplicationWillBeTerminated);
                        sw.Flush();
                        mes = sw.ToString();
                    }
                    MessageBox.Show(mes, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                    // After a failure the method returns the count so far, skipping the view
                    // refresh, the background progress update and the player panel update.
                    return f.ImportedFileNumber;
                }
                importedFileNumber = f.ImportedFileNumber;
                // ライブラリビューが更新されている場合はリストを再描画する
                if (0 < importedFileNumber)
                {
                    _dbMaster.RefreshView();
                    RefreshViewWithoutTargetView();
                }
                // メインフレームに処理待ちにしていたファイルの数を伝達する
                int unanalyzedFileNumber = f.ImportedFileNumberWithoutAnalysis;
                _backgroundAnalyzeModule.AddMaxProgressValue(unanalyzedFileNumber);
            }
            // The player panel is updated from the property settings after every successful
            // import, even when no file was imported.
            UpdatePlayerPanelInfoByPropertySetting();
            return importedFileNumber;
        }

        /// <summary>
        /// Nodeの編集操作をキャンセルする
        /// </summary>
        /// <param name="view">キャンセルを行うビュー</param>
        /// <param name="editNodeText">編集を行うノードのテキスト</param>
        private void PostCancelLabelEdit(TreeView view, string editNodeText)
        {
            //編集のキャンセルは非同期に後から実行する
            this.BeginInvoke(new CancelLabelEditHandler(CancelLabelEdit), view, editNodeText);
        }

        /// <summary>
        /// Nodeの編集操作をキャンセルする
        /// </summary>
        /// <param name="view">キャンセルを行うビュー</param>
        /// <param name="editNodeText">編集を行うノードのテキスト</param>
        private void CancelLabelEdit(TreeView view, string editNodeText)
        {
            //Viewの更新を止める
            view.BeginUpdate();
            // Only top-level nodes are checked; a child node that is being edited is not ended by
            // this loop.
            foreach (TreeNode node in view.Nodes)
            {
                if (node.IsEditing == true)
                {
                    //Nodeの編集を、キャンセルにする
                    node.EndEdit(true);
                }
            }
            // After updating ends, the target view is rebuilt on the node text it had before
            // editing.
            view.EndUpdate();
            //ネーミングの変更はなしになったので、リフレッシュする
            RefreshTargetView(editNodeText);
        }

        /// <summary>
        /// クロスフェードプレビューによる再生開始処理
        /// </summary>
        private void CrossfadePreviewStartCallback()
        {
            // Preview playback starts only from the stopped or paused state, so a song that is
            // already playing is not paused by the toggle.
            if (_musicPlayer.PlayState is PlayState.停止中 || _musicPlayer.PlayState is PlayState.PAUSE)
            {
                playerPanel_ButtonPlayPause_MouseUp(this, null);
            }
        }

        /// <summary>
        /// クロスフェードのプレビューボリューム変更
        /// </summary>
        private void CrossfadePreviewVolumeCallback(int newVolume)
        {
            // The volume setter is reached only when the preview's value differs from the current
            // one.
            if (playerPanel_Volume.NowVolumeValue != newVolume)
            {
                playerPanel_Volume.NowVolumeValue = newVolume;
            }
        }

        /// <summary>
        /// クロスフェードのプレビューミュート変更
        /// </summary>
        private void CrossfadePreviewMuteCallback(bool newMute)
        {
            // The mute setter is likewise reached only when the preview's mute state differs from
            // the current one.
            if (playerPanel_Volume.VolumeMute != newMute)
            {
                playerPanel_Volume.VolumeMute = newMute;
            }
        }

        /// <summary>
        /// ファイルリスト選択中楽曲をコピー
        /// </summary>
        /// <returns>正常にコピーできたかどうか</returns>
        private bool CopyMusicInfo()
        {
            // The selected song IDs and the file list's current target ID go onto the clipboard
            // under their own formats. The method returns false and leaves the clipboard unchanged
            // when no row is selected.
            bool ret = false;

            if (fileListDataGridView.SelectedRows.Count > 0)
            {
                List<string> songIdList = fileListDataGridView.GetSelectedRowList();
                //ID配列を取得
                string[] songIDs = new string[songIdList.Count];
                uint targetId = fileListDataGridView.NowTargetID;

                int i = 0;
                foreach (string s in songIdList)
                {
                    songIDs[i] = s;
                    i++;
                }
                DataObject obj = new DataObject();
                obj.SetData(DragDropDataFormats.SongID, songIDs);
                obj.SetData(DragDropDataFormats.TargetId, targetId);
                // This overload of SetDataObject does not keep the data on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(obj);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 選択中プレイリストをコピー
        /// </summary>
        /// <returns>正常にコピーできたかどうか</returns>
        private bool CopyTargetPlaylistInfo()
        {
            bool ret = false;

            // Only a Playlist node is copied. Its ID is looked up from the node's target and text,
            // and it goes onto the clipboard with the target ID.
            LibraryTargetTreeNode targetNode = libraryTargetTreeView.GetSelectedNode();
            if (targetNode is not null)
            {
                //プレイリストでない場合はコピーしない
                if (targetNode.Type != IxdavoLibraryTargetTreeViewNodeType.Playlist)
                {
                    return false;
                }
                DataObject obj = new DataObject();
                string playlistid = _dbMaster.GetPlaylistID(targetNode.TargetID, targetNode.Text);
                obj.SetData(DragDropDataFormats.TargetId, targetNode.TargetID);
                obj.SetData(DragDropDataFormats.TargetPlaylist, playlistid);
                //ターゲットツリーのドラップで使用するデータを削除する
                obj.SetData(DragDropDataFormats.LibraryTargetDragNode, null);
                Clipboard.SetDataObject(obj, false);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 選択中アーティストリスト／アルバムリストをコピー
        /// </summary>
        /// <returns>正常にコピーできたかどうか</returns>
        private bool CopyArtistOrAlbumInfo(string type, uint targetID, string playlistName, string[] name)
        {
            // Only the artist and album format names are accepted; any other type returns false
            // before the clipboard is touched.
            if (type != DragDropDataFormats.ArtistName && type != DragDropDataFormats.AlbumName) return false;
            DataObject obj = new DataObject();
            // The payload carries the target ID and playlist name the names were selected under,
            // and the names go into ArtistName or AlbumName according to the type.
            Common.DragDropDataArtistAlbum nameObj = new Common.DragDropDataArtistAlbum(targetID, playlistName);

            if (type == DragDropDataFormats.ArtistName)
            {
                nameObj.ArtistName = name;
            }
            else if(type == DragDropDataFormats.AlbumName)
            {
                nameObj.AlbumName = name;
            }
            else
            {
                return false;
            }
            obj.SetData(DragDropDataFormats.TargetId, targetID);
            obj.SetData(type, nameObj);
            Clipboard.SetDataObject(obj, false);
            return true;
        }

        /// <summary>
        /// 楽曲情報をペースト
        /// </summary>
        /// <param name="targetId">ペーストするターゲットID</param>
        /// <returns>楽曲情報が存在する場合はSongID配列、存在しない場合はnullを返す</returns>
        private string[] PaseMusicInfo(ref uint targetId)
        {
            // Song IDs are returned only when the clipboard holds both the song-ID and target-ID
            // formats. Otherwise the result is null and targetId keeps the value the caller passed
            // in.
            string[] paseObj = null;
            IDataObject iObj = Clipboard.GetDataObject();
            if (iObj.GetDataPresent(DragDropDataFormats.SongID) && iObj.GetDataPresent(DragDropDataFormats.TargetId))
            {
                paseObj = (string[])iObj.GetData(DragDropDataFormats.SongID);
                targetId = (uint)iObj.GetData(DragDropDataFormats.TargetId);
            }
            return paseObj;
        }

        /// <summary>
        /// プレイリスト情報をペースト
        /// </summary>
        /// <param name="targetId">ペーストするターゲットID</param>
        /// <returns>プレイリスト情報が存在する場合はSongID配列、存在しない場合はnullを返す</returns>
        private string PastePlaylistInfo(ref uint targetId)
        {
            // The playlist-info string and the target ID are read only when both formats are
            // present. Otherwise the result is null and targetId is left unchanged.
            string paseObj = null;
            IDataObject iObj = Clipboard.GetDataObject();
            if (iObj.GetDataPresent(DragDropDataFormats.PaylistInfo)
                && iObj.GetDataPresent(DragDropDataFormats.TargetId))
            {
                paseObj = (string)iObj.GetData(DragDropDataFormats.PaylistInfo);
                _ = (string)iObj.GetData(DragDropDataFormats.PlaylistID);
                targetId = (uint)iObj.GetData(DragDropDataFormats.TargetId);
            }
            return paseObj;
        }
        #endregion
    }
}
