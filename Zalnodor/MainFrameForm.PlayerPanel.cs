/*
 * Drives the main window's player panel: it binds the music player's state, stop and position
 * events to the play/pause button, time bar and grid status icon, and turns panel input (volume,
 * seek, dragging the climax marker and its playback length, undo menus) into player calls and
 * database writes. PlayerPanelInfo is the shared state: UpdatePlayerPanelInfo fills it from a grid
 * row with song text, album art, sommelier and user zap times and the zap playback length, and
 * ClearPlayerPanelInfo empties it. PlaybackProcedure is the play/pause step that the play button,
 * marker handlers and undo items call; it picks Play, ZapPlay or Pause from the player's current
 * state. Player events reach the panel only after InitionalizeMusicPlayer has attached its
 * handlers.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

using Zalnodor.Utility;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;
using Zalnodor.Music.Database;
using Zalnodor.Music.Player;
using Zalnodor.Controls;
using Zalnodor.Win32;
using Zalnodor.Music.COM;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Common;

namespace Zalnodor
{
    public partial class MainFrameForm : Form, IMessageFilter
    {
        #region - - -  - Private Method  - - - -

        #region Player Panel Prosecure

        /// <summary>
        /// ミュージックプレイヤーの初期化処理
        /// </summary>
        private void InitionalizeMusicPlayer()
        {
            // The volume control starts from the value saved in the user settings, and
            // SetMusicFileInfoForPlayback later hands this control value to the player.
            int volume = _userSettingAccesser.Volume;
            playerPanel_Volume.NowVolumeValue = volume;
            // The time bar needs these bounds so that dragging the climax playback length stays
            // within the range defined in IntroSkipDefines.
            playerPanel_TimeBar.MaximumIntroSkipPlaybackTime = IntroSkipDefines.MaximumIntroSkipPlaybackTime;
            playerPanel_TimeBar.MinimumIntroSkipPlaybackTime = IntroSkipDefines.MinimumIntroSkipPlaybackTime;

            // Maps each player state to the button check, the grid status icon and the button
            // tooltip. Paused and ZapPaused look the same in the UI, as do PlayStarted and
            // ZapPlayStarted, so the panel does not tell normal from zap playback here. Any state
            // not listed leaves the UI unchanged.
            _musicPlayer.OnPlayStateChanged += (sender, e) => {
                switch(e.State) {
                case PlayState.Unset:
                case PlayState.SetOk:
                case PlayState.Stopped:
                    playerPanel_ButtonPlayPause.Checked = false;
                    SetPlayBackStatusIcon(IxdavoDataGridView.PlayStatus.Non);
                    toolTipMainFrame.SetToolTip(playerPanel_ButtonPlayPause, Properties.Resources.String_Player_Play);
                    break;
                case PlayState.Paused:
                case PlayState.ZapPaused:
                    playerPanel_ButtonPlayPause.Checked = false;
                    SetPlayBackStatusIcon(IxdavoDataGridView.PlayStatus.Pause);
                    toolTipMainFrame.SetToolTip(playerPanel_ButtonPlayPause, Properties.Resources.String_Player_Play);
                    break;
                case PlayState.PlayStarted:
                case PlayState.ZapPlayStarted:
                    playerPanel_ButtonPlayPause.Checked = true;
                    SetPlayBackStatusIcon(IxdavoDataGridView.PlayStatus.Playing);
                    toolTipMainFrame.SetToolTip(playerPanel_ButtonPlayPause, Properties.Resources.String_Player_Plause);
                    break;
                default:
                    break;
                }
            };

            // Both branches reset the play button; only a stop with state Finished goes on to
            // NextPlayBack, so a song that ends by itself advances to the next one while any other
            // stop state just leaves the panel idle.
            _musicPlayer.OnStopMusicPlayback += (sender, e) => {
                if(e.State == PlaybackStopState.Finished) {
                    playerPanel_ButtonPlayPause.Checked = false;
                    toolTipMainFrame.SetToolTip(playerPanel_ButtonPlayPause, Properties.Resources.String_Player_Play);
                    NextPlayBack();
                } else {
                    playerPanel_ButtonPlayPause.Checked = false;
                    toolTipMainFrame.SetToolTip(playerPanel_ButtonPlayPause, Properties.Resources.String_Player_Play);
                }
            };

            // Duration is set on every position update, so the bar's end follows whatever the
            // player reports rather than only the grid's DURATION value set when the song was
            // loaded.
            _musicPlayer.OnCurrentPositionChanged += (sender, e) => {
                playerPanel_TimeBar.TimeEnd = e.Duration;
                playerPanel_TimeBar.TimeNow = e.CurrentPosition;
            };

            toolTipMainFrame.SetToolTip(playerPanel_TimeBar, Properties.Resources.String_ClimaxPositionGauge);
            // Album art accepts drops so files can be dragged onto it; the drop handling itself is
            // wired elsewhere on the form.
            playerPanel_AlbumArt.AllowDrop = true;
        }

        /// <summary>
        /// MusicPlayerにファイルパス、イントロスキップ時間、ボリューム値をセットします。
        /// これによりMusicPlayerがRedyになります。
        /// </summary>
        private bool SetMusicFileInfoForPlayback()
        {
            // Fails without touching the player when no song is loaded or the file has vanished
            // from disk since the row was read; otherwise the player's own result is returned.
            if (!PlayerPanelInfo.IsReady) {
                return false;
            }

            if(!File.Exists(PlayerPanelInfo.FilePath)) {
                return false;
            }

            // Passes the zap start time, zap playback length, duration and the current volume
            // control value together, so the player is configured for both normal and zap playback
            // in one call.
            bool result = _musicPlayer.SetPlayFileInfo(PlayerPanelInfo.FilePath,
                                                      PlayerPanelInfo.ZapTime,
                                                      PlayerPanelInfo.ZapPlayTime,
                                                      PlayerPanelInfo.Duration,
                                                      playerPanel_Volume.NowVolumeValue);
            return result;
        }

        /// <summary>
        /// VolumeButtonからのボリューム値の変更を受け付けます。
        /// </summary>
        private void PlayerPanel_Volume_OnVolumeChanged_EventHandler(object sender, VolumeChangedEvent volumeChanged)
        {
            // The tooltip shows the player's volume after assignment, not the event value, so it
            // reflects whatever the player accepted.
            _musicPlayer.Volume = volumeChanged.VolumeValue;
            toolTipMainFrame.SetToolTip(playerPanel_Volume, _musicPlayer.Volume.ToString());
        }
        private void PlayerPanel_Volume_MuteChanged_EventHandler(object sender, VolumeMuteEventArgs e)
        {
            // Mute is kept separately from the volume level, so unmuting restores the previous
            // level.
            _musicPlayer.VolumeMute = e.Mute;
        }

        /// <summary>
        /// 演奏時間バーがドラッグされた時の処理
        /// </summary>
        private void PlayerPanel_TimeBar_OnDragTimeBarChanged_EventHandler(object sender, DragTimeBarEventArgs e)
        {
            // Dragging the time bar seeks directly; the play state is not changed.
            _musicPlayer.SeekPosition = e.SeekTime;
        }
        
        private void PlayerPanel_TimeBar_OnChangedClimaxTime_EventHandler(object sender, ChangedClimaxTimeEventArgs e)
        {
            // A climax marker drag runs in two phases: ClimaxPositionChanged while dragging and
            // ClimaxPositionHandDown when released. Hover only updates the tooltip.
            switch (e.Action) {
            case ClimaxTimeChangedAction.ClimaxPositionChanged:
                {
                    // While the marker is dragged during playback, PlaybackProcedure sees a
                    // playing state and pauses, so audio stops while the user moves the marker.
                    if (_musicPlayer.PlayState == PlayState.PlayStarted ||
                        _musicPlayer.PlayState == PlayState.ZapPlayStarted) {
                        PlaybackProcedure();
                    }
                }
                break;
            case ClimaxTimeChangedAction.ClimaxPositionHandDown:
                {
                    // On release the new climax time becomes the zap time in the panel info, the
                    // player and the database, and the player seeks there. PlaybackProcedure then
                    // resumes from Paused or ZapPaused; if the player was stopped or only set up,
                    // the same call starts playback instead.
                    PlayerPanelInfo.ZapTime = e.ClimaxTime;
                    _musicPlayer.ChangeZapTime(e.ClimaxTime, PlayerPanelInfo.ZapPlayTime);
                    _musicPlayer.SeekPosition = e.ClimaxTime;
                    SetUserZapTimeToDataBase(PlayerPanelInfo.SongID, e.ClimaxTime);
                    // Volume is reapplied from the control after the zap change and seek, so the
                    // player plays at the panel's current level.
                    _musicPlayer.Volume = playerPanel_Volume.NowVolumeValue;
                    PlaybackProcedure();
                }
                break;
            case ClimaxTimeChangedAction.ClimaxTimeMouseHovering:
                // Formats seconds as minutes and seconds with two digits each; for example
                // ClimaxTime 125 gives 125 / 60 = 2 and 125 % 60 = 5, shown as " 02:05 ".
                string toolTipmessage = string.Format(" {0:D2}:{1:D2} ",
                    e.ClimaxTime / 60, e.ClimaxTime % 60);
                toolTipMainFrame.SetToolTip(playerPanel_TimeBar, toolTipmessage);
                break;
            default:
                break;
            }
        }
        private void PlayerPanel_TimeBar_OnClimaxArrowButtonHovered_EventHandler(object sender, ClimaxPositionGaugeHoverEventArgs e)
        {
            // Restores the gauge's general tooltip only when the control reports that a tooltip is
            // being shown.
            if (e.ToolTipDisplayed) {
                toolTipMainFrame.SetToolTip(playerPanel_TimeBar, Properties.Resources.String_ClimaxPositionGauge);
            }
        }


        /// <summary>
        /// Handles drags of the climax playback length the same way as the climax position: pausing
        /// during playback while dragging and applying on release.
        /// </summary>
        private void PlayerPanel_TimeBar_OnChangedClimaxPlaybackTime_EventHandler(object sender, ChangedClimaxPlaybackTimeEventArgs e)
        {
            switch (e.Action) {
            case ClimaxTimeChangedAction.ClimaxPositionChanged:
                if (_musicPlayer.PlayState == PlayState.PlayStarted ||
                    _musicPlayer.PlayState == PlayState.ZapPlayStarted) {
                    PlaybackProcedure();
                }
                break;
            case ClimaxTimeChangedAction.ClimaxPositionHandDown:
                {
                    // On release, the player, the database and the seek position are updated only
                    // when the length really changed, so releasing at the same value writes
                    // nothing.
                    if (PlayerPanelInfo.ZapPlayTime != e.ClimaxPlaybackTime) {
                        PlayerPanelInfo.ZapPlayTime = e.ClimaxPlaybackTime;
                        _musicPlayer.ChangeZapTime(PlayerPanelInfo.ZapTime, e.ClimaxPlaybackTime);
                        _musicPlayer.SeekPosition = PlayerPanelInfo.ZapTime;
                        SetUserZapPlaybackTimeToDataBase(PlayerPanelInfo.SongID, e.ClimaxPlaybackTime);
                        _musicPlayer.Volume = playerPanel_Volume.NowVolumeValue;
                    } 
                    // Unlike the climax position handler, playback is resumed only from a paused
                    // state, so releasing with the player stopped or unset does not start
                    // playback.
                    if (_musicPlayer.PlayState == PlayState.Paused ||
                        _musicPlayer.PlayState == PlayState.ZapPaused) {
                        PlaybackProcedure();
                    }
                }
                break;
            case ClimaxTimeChangedAction.ClimaxTimeMouseHovering:
            case ClimaxTimeChangedAction.ClimaxPositionGaugeHovering:
                // The seconds value is formatted with a resource format string, so the tooltip's
                // wording comes from the localized resources.
                string toolTipmessage = string.Format(Properties.Resources.String_Format_Seconds, e.ClimaxPlaybackTime);
                toolTipMainFrame.SetToolTip(playerPanel_TimeBar, toolTipmessage);
                break;
            default:
                break;
            }
        }
        
        private void contextMenu_ClimaxTime_Opening(object sender, CancelEventArgs e)
        {
            // Undo is offered only when the current zap time differs from OriginalZapTime, the
            // sommelier value recorded in UpdatePlayerPanelInfo; a user-set time equal to it
            // leaves Undo disabled.
            if (PlayerPanelInfo.ZapTime != PlayerPanelInfo.OriginalZapTime) {
                contextMenu_ClimaxTime_Undo.Enabled = true;
            } else {
                contextMenu_ClimaxTime_Undo.Enabled = false;
            }
        }

        private void contextMenu_ClimaxTime_Undo_Click(object sender, EventArgs e)
        {
            // The panel info and the time bar marker go back to the original zap time, while the
            // database receives -1 rather than that time.
            PlayerPanelInfo.ZapTime = PlayerPanelInfo.OriginalZapTime;
            playerPanel_TimeBar.TimeClimax = PlayerPanelInfo.OriginalZapTime;

            SetUserZapTimeToDataBase(PlayerPanelInfo.SongID, -1);

            // The player gets the restored zap time with the unchanged playback length and seeks
            // to it before any resume.
            _musicPlayer.ChangeZapTime(PlayerPanelInfo.ZapTime, PlayerPanelInfo.ZapPlayTime);
            _musicPlayer.SeekPosition = PlayerPanelInfo.ZapTime;

            // From Paused, ZapPaused or Stopped, PlaybackProcedure resumes or starts playback at
            // the restored position; if already playing it is left alone, since calling
            // PlaybackProcedure then would pause.
            if (_musicPlayer.PlayState == PlayState.Paused ||
                _musicPlayer.PlayState == PlayState.Stopped ||
                _musicPlayer.PlayState == PlayState.ZapPaused) {
                PlaybackProcedure();
            }
        }

        private void contextMenu_IntroSkipTime_Undo_Click(object sender, EventArgs e)
        {
            // Resets the zap playback length to the default, mirroring the climax undo above;
            // again -1 goes to the database instead of the default value.
            PlayerPanelInfo.ZapPlayTime = IntroSkipDefines.DefaultIntroSkipPlaybackTime;
            playerPanel_TimeBar.TimeClimaxPalyback = IntroSkipDefines.DefaultIntroSkipPlaybackTime;

            SetUserZapPlaybackTimeToDataBase(PlayerPanelInfo.SongID, -1);

            _musicPlayer.ChangeZapTime(PlayerPanelInfo.ZapTime, PlayerPanelInfo.ZapPlayTime);
            _musicPlayer.SeekPosition = PlayerPanelInfo.ZapTime;

            if (_musicPlayer.PlayState == PlayState.Paused ||
                _musicPlayer.PlayState == PlayState.Stopped ||
                _musicPlayer.PlayState == PlayState.ZapPaused) {
                PlaybackProcedure();
            }                   
        }

        private void contextMenu_IntroSkipTime_Opening(object sender, CancelEventArgs e)
        {
            // Finds the undo item by its control name among the menu's items and enables it only
            // when the zap playback length differs from the default.
            foreach(ToolStripMenuItem item in contextMenu_IntroSkipTime.Items) {
                if(item.Name == "contextMenu_IntroSkipTime_Undo") {
                    if(PlayerPanelInfo.ZapPlayTime != IntroSkipDefines.DefaultIntroSkipPlaybackTime) {
                        item.Enabled = true;
                    } else {
                        item.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// 現在の再生情報情報をリセットします。
        /// </summary>
        private void ResetPlayback()
        {
            // Unlike ClearPlayerPanelInfo, this resets only the player and the status icon; the
            // panel text, time bar and PlayerPanelInfo stay as they are.
            _musicPlayer.Reset();
            SetPlayBackStatusIcon(IxdavoDataGridView.PlayStatus.Non);
        }

        #endregion

        #region - - -  - Player Panel Info ProSecure  - - - -

        /// <summary>
        /// チャートマップコントローラーを更新する
        /// </summary>
        private void UpdateChartMap()
        {
            // The chart map is enabled only when a song is loaded and sommelier data gave it
            // coordinates; IsZapReady is set only from that data, so a song with only a user zap
            // time keeps the map disabled.
            if (PlayerPanelInfo.IsReady) {
                if (PlayerPanelInfo.IsZapReady) {
                    SetValueToChartMap(PlayerPanelInfo.ValueX, PlayerPanelInfo.ValueY);
                    EnableChartMap(true);
                } else {
                    EnableChartMap(false);
                }
            } else {
                EnableChartMap(false);
            }
        }

        private void SetValueToChartMap(int valueX, int valueY)
        {
            // Scales the stored integer coordinates by 1/1000; for example a value of 1500 becomes
            // 1.5f.
            float cordinateX = (float)valueX / 1000;
            float cordinateY = (float)valueY / 1000;
        }
        private void EnableChartMap(bool enabled)
        {
        }
        #region - - - Button Show PlaySong - - - - 

        private void BbuttonShowSong_Click_EventHandler(object sender, EventArgs e)
        {
            // Becomes true once the grid has actually scrolled to and selected the playing song;
            // later steps run only while it is still false.
            bool splitNodeFlag = false;

            if(PlayerPanelInfo.IsReady) {
                uint targetID = PlayerPanelInfo.TargetID;
                // The decision depends on both the tree's selected node type and what is stored
                // for the playing song.
                IxdavoLibraryTargetTreeViewNodeType nodeType = libraryTargetTreeView.GetSelectedNodeType();
                // For these node types, or when the song came from a playlist name, the tree is
                // moved back to the song's playlist, falling back to the all-songs node of its
                // target when the playlist cannot be selected. The grid is filled later by the
                // second ShowPlaybackSong call.
                if(nodeType == IxdavoLibraryTargetTreeViewNodeType.Target ||
                    nodeType == IxdavoLibraryTargetTreeViewNodeType.AllSongs ||
                    (nodeType == IxdavoLibraryTargetTreeViewNodeType.Playlist &&
                    !string.IsNullOrEmpty(PlayerPanelInfo.PlaylistName)) ||
                    nodeType == IxdavoLibraryTargetTreeViewNodeType.User ||
                    nodeType == IxdavoLibraryTargetTreeViewNodeType.Device ||
                    (targetID == 0 &&  !string.IsNullOrEmpty(PlayerPanelInfo.PlaylistName)) ||
                    nodeType == IxdavoLibraryTargetTreeViewNodeType.Complete) {
                        if(!libraryTargetTreeView.SelectPlaylist(PlayerPanelInfo.TargetID, PlayerPanelInfo.PlaylistName)) {
                            libraryTargetTreeView.SelectTargetAllSongs(PlayerPanelInfo.TargetID);
                        }
                } else {
                    // For other node types the grid is first asked to show the song as it stands,
                    // using target, song, list song id and row index.
                    splitNodeFlag = fileListDataGridView.ShowPlaybackSong(
                        PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, PlayerPanelInfo.RowIndex);
                    if(!splitNodeFlag) {
                        // When the song is not in the current grid, the tree is moved to where it
                        // came from based on the grid's display mode. Database and playlist views
                        // skip this when TargetID is 0, while device and target playlist views
                        // always try.
                        switch (fileListDataGridView.DisplayMode) {
                            case DISPLAY_MODE.DatabaseView:
                            case DISPLAY_MODE.PlaylistView:
                                {
                                    if(PlayerPanelInfo.TargetID != 0 && !libraryTargetTreeView.SelectPlaylist(
                                        PlayerPanelInfo.TargetID, PlayerPanelInfo.PlaylistName)) {
                                        libraryTargetTreeView.SelectTargetAllSongs(PlayerPanelInfo.TargetID);
                                    }
                                }
                                break;
                            case DISPLAY_MODE.DeviceView:
                            case DISPLAY_MODE.TargetPlaylistView:
                                {
                                    if(!libraryTargetTreeView.SelectPlaylist(
                                        PlayerPanelInfo.TargetID, PlayerPanelInfo.PlaylistName)) {
                                        libraryTargetTreeView.SelectTargetAllSongs(PlayerPanelInfo.TargetID);
                                    }
                                }
                                break;
                            default: break;
                        }
                    }
                }
                if(!splitNodeFlag) {
                    // A non-default artist or album list selection, or search text, may keep the
                    // song out of the grid, so the node change event is raised again before the
                    // second attempt; index 0 in those lists is treated as the default.
                    if(artistListBox.SelectedIndex > 0 || albumListBox.SelectedIndex > 0 || searchBar_SearchText.Text != "") {
                        libraryTargetTreeView.SelectNodeChangedEvent();
                    }
                    splitNodeFlag = fileListDataGridView.ShowPlaybackSong(PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, PlayerPanelInfo.RowIndex);
                }
                // Focus moves to the grid only when one of the ShowPlaybackSong calls succeeded.
                if (splitNodeFlag) { fileListDataGridView.Focus(); }
            }

        }

        /// <summary>
        /// 現在の再生情報情報に基づいて、再生曲を見るボタンのEnabled設定を変更します。
        /// </summary>
        private void UpdateShowPlaySongButtonEnabled()
        {
            // The show-song button is usable exactly when a song is loaded into the panel.
            if(PlayerPanelInfo.IsReady) {
                buttonShowSong.Enabled = true;
            } else {
                buttonShowSong.Enabled = false;
            }
        }

        #endregion

        #region PlayerPanelInfo Update

        /// <summary>
        /// PlayerPanelInfo情報を更新し、再生の準備が完了しているか確認する。
        /// 再生準備ができていなかった場合は、指定された方向にrowIndexを変えて再度準備処理を行う。
        /// </summary>
        /// <param name="rowIndex">再生しようとしている曲行番号</param>
        /// <param name="playbackDirection">行番号進行方向</param>
        private PlaybackSongReady UpdatePlayerPanelInfo(int rowIndex, PlaybackSearchDirection playbackDirection)
        {
            bool result = false;
            PlaybackSongReady playbackSongReady = PlaybackSongReady.NoSong;
            // Only an index at or beyond the row count is rejected before the loop; this returns
            // NoSong without touching any icon.
            if(fileListDataGridView.Rows.Count <= rowIndex) {
                return PlaybackSongReady.NoSong;
            }
            // Each pass tries one row; on failure it moves one row in the search direction and
            // tries again until a row loads or the index leaves the grid. For example with 5 rows,
            // start 3 and Forward, if rows 3 and 4 both lack their files the index reaches 5, the
            // loop ends and FileNotFount is returned.
            do {
                DataGridViewRow dataRow = fileListDataGridView.Rows[rowIndex];
                // The file path is rebuilt from the managed IMPORT_FOLDER value resolved to a real
                // folder, plus FILE_NAME, so the row's stored folder is not used as a literal
                // path.
                IManagedFilePath managedFilePath = new ManagedFilePath(
                    (string)dataRow.Cells["IMPORT_FOLDER"].Value);
                string realPath = _managedPathContext.GetRealPath(managedFilePath);
                realPath = Path.Combine(realPath, (string)dataRow.Cells["FILE_NAME"].Value);
                if(File.Exists(realPath)) {
                    string songID = (string)dataRow.Cells["SONG_ID"].Value;
                    uint targetID = fileListDataGridView.NowTargetID;

                    string masterSongID = (string)dataRow.Cells["MASTER_SONG_ID"].Value;
                    int duration = (int)dataRow.Cells["DURATION"].Value;
                    int listSongID = (int)dataRow.Cells["LISTSONG_ID"].Value;

                    string tmpSongID = songID;
                    int x, y, recommendedZapTimeSec;

                    // A song whose file exists but that the database no longer finds is marked
                    // with the not-found icon just like a missing file.
                    ISongInfo songInfo = _dbMaster.FindSongByID(targetID, songID);
                    if(songInfo != null) {
                        // Artist, album and track text are replaced only when the song id changes,
                        // while caption and album art are set on every load.
                        if(PlayerPanelInfo.SongID != songID) {
                            playerPanel_ArtistName.SetAlbumArtistName(songInfo.ALBUM_NAME, songInfo.ARTIST_NAME, ArtistAlbumDisplayTextType.Horizontal);
                            playerPanel_TrackName.DisplayText = songInfo.SONG_NAME;
                        }
                        playerPanel_AlbumArt.Caption = playerPanel_TrackName.DisplayText;
                        if(songInfo.PICT_ID != null) {
                            playerPanel_AlbumArt.AlbumArt = songInfo.PICT_ID.CreateBitmap();
                        } else {
                            playerPanel_AlbumArt.AlbumArt = null;
                        }

                        PlayerPanelInfo.SongID = songID;
                        PlayerPanelInfo.TargetID = targetID;
                        PlayerPanelInfo.MasterSongID = masterSongID;
                        PlayerPanelInfo.Duration = duration;
                        PlayerPanelInfo.FilePath = realPath;
                        PlayerPanelInfo.ListSongId = listSongID;
                        PlayerPanelInfo.RowIndex = rowIndex;

                        // First query: sommelier data supplies the chart coordinates and the
                        // recommended zap time, which is stored as both ZapTime and
                        // OriginalZapTime; without it every value is zeroed and IsZapReady is
                        // cleared.
                        MusicSommelierDataType musicSommelierDataType = GetZapTime(
                            tmpSongID, out x, out y, out recommendedZapTimeSec, MusicSommelierDataType.MusicSommelier);
                        if(MusicSommelierDataType.MusicSommelier == musicSommelierDataType) {
                            PlayerPanelInfo.ValueX = x;
                            PlayerPanelInfo.ValueY = y;
                            PlayerPanelInfo.ZapTime = recommendedZapTimeSec;
                            PlayerPanelInfo.OriginalZapTime = recommendedZapTimeSec;
                            PlayerPanelInfo.IsZapReady = true;
                        } else {
                            PlayerPanelInfo.ValueX = 0;
                            PlayerPanelInfo.ValueY = 0;
                            PlayerPanelInfo.ZapTime = 0;
                            PlayerPanelInfo.OriginalZapTime = 0;
                            PlayerPanelInfo.IsZapReady = false;                            
                        }

                        // Second query: a user-set zap time, when present, overrides ZapTime but
                        // leaves OriginalZapTime as the sommelier value, which is what the climax
                        // undo menu restores.
                        musicSommelierDataType = GetZapTime(
                            tmpSongID, out x, out y, out recommendedZapTimeSec, MusicSommelierDataType.UserData);
                        if (MusicSommelierDataType.UserData == musicSommelierDataType) {
                            PlayerPanelInfo.ZapTime = recommendedZapTimeSec;
                            PlayerPanelInfo.IsUserZapSetting = true;
                        } else {
                            PlayerPanelInfo.IsUserZapSetting = false;
                        }

                        int playbackTime;
                        // The zap playback length comes from the stored per-song value, or the
                        // default when none is stored.
                        if(GetZapPlaybackTime(tmpSongID, out playbackTime)) {
                            PlayerPanelInfo.ZapPlayTime = playbackTime;
                        } else {
                            PlayerPanelInfo.ZapPlayTime = IntroSkipDefines.DefaultIntroSkipPlaybackTime;
                        }

                        playerPanel_TimeBar.TimeEnd = duration;
                        playerPanel_TimeBar.TimeClimax = PlayerPanelInfo.ZapTime;
                        playerPanel_TimeBar.TimeClimaxPalyback = PlayerPanelInfo.ZapPlayTime;

                        // With zap playback selected the time bar starts at the zap time,
                        // otherwise at the beginning of the song.
                        if (playerPanel_ButtonZapPlaybackChange.Checked) {
                            playerPanel_TimeBar.TimeNow = PlayerPanelInfo.ZapTime;
                        } else {
                            playerPanel_TimeBar.TimeNow = 0;
                        }

                        // Only the playlist views remember a playlist name, which the show-song
                        // button later uses to reselect the playlist in the tree. A display mode
                        // not listed leaves the previous PlaylistName and AllowClimaxChange in
                        // place.
                        switch(fileListDataGridView.DisplayMode) {
                        case DISPLAY_MODE.DatabaseView:
                            PlayerPanelInfo.PlaylistName = null;
                            playerPanel_TimeBar.AllowClimaxChange = true;
                            break;
                        case DISPLAY_MODE.PlaylistView:
                            PlayerPanelInfo.PlaylistName = _dbMaster.PlaylistName;
                            playerPanel_TimeBar.AllowClimaxChange = true;
                            break;
                        case DISPLAY_MODE.DeviceView:
                            PlayerPanelInfo.PlaylistName = null;
                            playerPanel_TimeBar.AllowClimaxChange = true;
                            break;
                        case DISPLAY_MODE.TargetPlaylistView:
                            PlayerPanelInfo.PlaylistName = _dbMaster.TargetPlaylistName;
                            playerPanel_TimeBar.AllowClimaxChange = true;
                            break;
                        }
                        result = true;
                        SetFileNotFoundIcon(rowIndex, false);
                        playbackSongReady = PlaybackSongReady.Ok;
                    } else {
                        SetFileNotFoundIcon(rowIndex, true);
                        playbackSongReady = PlaybackSongReady.FileNotFount;
                    }                    
                } else {
                    SetFileNotFoundIcon(rowIndex, true);
                    playbackSongReady = PlaybackSongReady.FileNotFount;
                }

                // A Forward or Backward direction continues the search after a failure; any other
                // direction ends it after the first row.
                if (result == false) {
                    if (PlaybackSearchDirection.Forward == playbackDirection) {
                        rowIndex++;
                    } else if(PlaybackSearchDirection.Backward == playbackDirection) {
                        rowIndex--;
                    } else {
                        break;
                    }
                }
            } while (result == false 
                && fileListDataGridView.Rows.Count > rowIndex 
                && rowIndex >= 0);
            // On failure the chart map is disabled, but the fields of the previously loaded song
            // in PlayerPanelInfo are left as they were.
            if (playbackSongReady == PlaybackSongReady.Ok) {
                UpdateChartMap();
            } else {
                EnableChartMap(false);
            }
            return playbackSongReady;
        }

        /// <summary>
        /// PlayerPanelInfo情報をクリアする
        /// </summary>
        private void ClearPlayerPanelInfo()
        {
            // The player is reset before the panel is emptied, so no playback keeps running for a
            // song the panel no longer shows.
            _musicPlayer.Reset();

            playerPanel_ArtistName.SetAlbumArtistName(String.Empty, String.Empty, ArtistAlbumDisplayTextType.Horizontal);
            playerPanel_TrackName.DisplayText = "";
            playerPanel_AlbumArt.AlbumArt = null;
            playerPanel_AlbumArt.Caption = null;
            // A climax time of -1 is used here for the no-song state, and AllowClimaxChange is
            // turned off so the marker cannot be dragged.
            playerPanel_TimeBar.TimeClimax = -1;
            playerPanel_TimeBar.TimeNow = 0;
            playerPanel_TimeBar.TimeEnd = 0;
            playerPanel_TimeBar.AllowClimaxChange = false;

            // Only the identifying fields are cleared; FilePath, Duration, RowIndex and the zap
            // times keep their last values.
            PlayerPanelInfo.SongID = null;
            PlayerPanelInfo.MasterSongID = null;
            PlayerPanelInfo.PlaylistName = null;
            PlayerPanelInfo.TargetID = 0;
            PlayerPanelInfo.IsZapReady = false;

            SetPlayBackStatusIcon();
            EnableChartMap(false);
            UpdateShowPlaySongButtonEnabled();
        }

        /// <summary>
        /// プレイヤーパネルの設定値を更新する。
        /// </summary>
        private void UpdatePlayerPanelInfoByPropertySetting()
        {
            // Rereads the loaded song after its properties may have changed; nothing happens when
            // no song is loaded.
            if (PlayerPanelInfo.IsReady) {
                string songID = PlayerPanelInfo.SongID;
                ISongInfo songInfo = _dbMaster.FindSongByID(PlayerPanelInfo.TargetID, songID);

                if(songInfo != null) {
                    // Names are rewritten only when one of album, artist or track differs from
                    // what is shown, while album art is recreated every time.
                    if(songInfo.ALBUM_NAME != playerPanel_ArtistName.AlbumName
                        || songInfo.ARTIST_NAME != playerPanel_ArtistName.ArtistName
                        || songInfo.SONG_NAME != playerPanel_TrackName.DisplayText) {
                        playerPanel_ArtistName.SetAlbumArtistName(songInfo.ALBUM_NAME,
                            songInfo.ARTIST_NAME, ArtistAlbumDisplayTextType.Horizontal);
                        playerPanel_TrackName.DisplayText = songInfo.SONG_NAME;                       
                    }
                    if(songInfo.PICT_ID != null) {
                        playerPanel_AlbumArt.AlbumArt = songInfo.PICT_ID.CreateBitmap();
                    } else {
                        playerPanel_AlbumArt.AlbumArt = null;
                    }
                }

                int x, y, recommendedZapTimeSec;
                MusicSommelierDataType musicSommelierDataType = GetZapTime(
                        songID, out x, out y, out recommendedZapTimeSec, MusicSommelierDataType.MusicSommelier);
                // A user-set zap time survives the refresh: OriginalZapTime follows the sommelier
                // value, but ZapTime changes only when IsUserZapSetting is false.
                if (MusicSommelierDataType.MusicSommelier == musicSommelierDataType) {
                    PlayerPanelInfo.ValueX = x;
                    PlayerPanelInfo.ValueY = y;
                    PlayerPanelInfo.OriginalZapTime = recommendedZapTimeSec;
                    if (PlayerPanelInfo.IsUserZapSetting == false) {
                        PlayerPanelInfo.ZapTime = recommendedZapTimeSec; 
                    }
                    PlayerPanelInfo.IsZapReady = true;
                } else {
                    PlayerPanelInfo.ValueX = 0;
                    PlayerPanelInfo.ValueY = 0;

                    // Without sommelier data, the user time is kept if one is still stored;
                    // otherwise the zap time falls back to 0 and the user flag is cleared.
                    musicSommelierDataType = GetZapTime(
                       songID, out x, out y, out recommendedZapTimeSec, MusicSommelierDataType.UserData);
                    if(MusicSommelierDataType.UserData != musicSommelierDataType) {
                        PlayerPanelInfo.IsUserZapSetting = false;
                        PlayerPanelInfo.ZapTime = 0;
                    }

                    PlayerPanelInfo.OriginalZapTime = 0;
                    PlayerPanelInfo.IsZapReady = false;
                }

                int playbackTimeSec;
                if(GetZapPlaybackTime(songID, out playbackTimeSec)) {
                    PlayerPanelInfo.ZapPlayTime = playbackTimeSec;
                } else {
                    PlayerPanelInfo.ZapPlayTime = IntroSkipDefines.DefaultIntroSkipPlaybackTime;
                }

                // The time bar marker is moved only when there is no user setting, using the zap
                // time from the last GetZapTime call.
                if(PlayerPanelInfo.IsUserZapSetting == false){
                    playerPanel_TimeBar.TimeClimax = recommendedZapTimeSec;                    
                }

                UpdateChartMap();
            }
        }

        #endregion

        #region Update Playback Information

        /// <summary>
        /// 現在の再生情報情報に基づいて、各種再生ボタンのEnabled設定を変更します。
        /// </summary>
        private void UpdatePlaybackButtonEnabled()
        {
            // With a song loaded every playback button is enabled.
            if(PlayerPanelInfo.IsReady) {
                playerPanel_ButtonBackward.Enabled = true;
                playerPanel_ButtonForward.Enabled = true;
                playerPanel_ButtonPlayPause.Enabled = true;
                playerPanel_ButtonZapPlaybackChange.Enabled = true;
            } else {
                // Without a song, play and zap playback depend on CanSelectNextPrevPlayback and on
                // the grid having rows, while previous and next are always disabled.
                if(!this.CanSelectNextPrevPlayback) {
                    playerPanel_ButtonPlayPause.Enabled = false;
                    playerPanel_ButtonZapPlaybackChange.Enabled = false;
                    mainMenu_PlayMenu_Play.Enabled = false;
                } else {
                    if(fileListDataGridView.Rows.Count > 0) {
                        playerPanel_ButtonPlayPause.Enabled = true;
                        playerPanel_ButtonZapPlaybackChange.Enabled = true;
                        mainMenu_PlayMenu_Play.Enabled = true;
                    } else {
                        playerPanel_ButtonPlayPause.Enabled = false;
                        playerPanel_ButtonZapPlaybackChange.Enabled = false;
                        mainMenu_PlayMenu_Play.Enabled = true;
                    }

                }
                playerPanel_ButtonBackward.Enabled = false;
                playerPanel_ButtonForward.Enabled = false;
            }
            // The Play menu items are finally copied from the panel buttons, so the menu always
            // matches the buttons' end state.
            mainMenu_PlayMenu_Play.Enabled = this.playerPanel_ButtonPlayPause.Enabled;
            mainMenu_PlayMenu_Previous.Enabled = this.playerPanel_ButtonBackward.Enabled;
            mainMenu_PlayMenu_Next.Enabled = this.playerPanel_ButtonForward.Enabled;
            this.mainMenu_PlayMenu_IntroSkipPlay.Enabled = this.playerPanel_ButtonZapPlaybackChange.Enabled;
        }

        /// <summary>
        /// 再生情報を更新する
        /// </summary>
        /// <param name="immediatelyPlayback">すぐに再生するかどうか</param>
        private void SetNextPlaybackSong(bool immediatelyPlayback)
        {
            // If no next song can be prepared the panel is cleared, so the buttons are recomputed
            // from an empty PlayerPanelInfo.
            if(SetNextPlaybackSongInfo(immediatelyPlayback)) {
                UpdatePlaybackButtonEnabled();
            } else {
                ClearPlayerPanelInfo();
                UpdatePlaybackButtonEnabled();
            }
            UpdateShowPlaySongButtonEnabled();
        }

        #endregion

        #region Playbak Button

        /// <summary>
        /// 再生キーが押された時の処理
        /// </summary>
        private void PlayerPanel_ButtonPlayPause_MouseUp_EventHandler(object sender, MouseEventArgs e)
        {
            // All play/pause decisions live in PlaybackProcedure; this handler only forwards the
            // mouse-up.
            PlaybackProcedure();
        }

        /// <summary>
        /// 前の曲を再生するボタンが押された時の状態を変更
        /// </summary>
        private void PlayerPanel_ButtonBackward_Click_EventHandler(object sender, EventArgs e)
        {
            // AllowClick stays false while the previous song is prepared and is set back
            // afterwards.
            playerPanel_ButtonBackward.AllowClick = false;
            // On failure the panel is cleared exactly as in SetNextPlaybackSong, then the
            // show-song button is refreshed in both cases.
            if (SetPreviousPlaybackSongInfo()) {
                UpdatePlaybackButtonEnabled();
            } else {
                ClearPlayerPanelInfo();
                UpdatePlaybackButtonEnabled();
            }
            UpdateShowPlaySongButtonEnabled();
            playerPanel_ButtonBackward.AllowClick = true;
        }

        /// <summary>
        /// 次の曲を再生するボタンが押された時の処理
        /// </summary>
        private void PlayerPanel_ButtonForward_Click_EventHandler(object sender, EventArgs e)
        {
            // The forward button is locked the same way while SetNextPlaybackSong(true) loads and
            // starts the next song.
            playerPanel_ButtonForward.AllowClick = false;
            SetNextPlaybackSong(true);

            playerPanel_ButtonForward.AllowClick = true;
        }

        /// <summary>
        /// ジャンプゾーンでの再生とノーマルな再生いずれかに切り替える。
        /// </summary>
        private void playerPanel_ButtonZapPlaybackChange_CheckedChange_EventHandler(object sender, EventArgs e)
        {
            playerPanel_ButtonZapPlaybackChange.AllowClick = false;
            // Turning zap playback on marks the time bar as climax playing. From Unset,
            // PlaybackProcedure loads a song and, seeing this button checked, starts with ZapPlay;
            // otherwise the player switches mode using the current zap time and length.
            if (playerPanel_ButtonZapPlaybackChange.Checked == true) {
                playerPanel_TimeBar.ClimaxPlaying = true;
                if (_musicPlayer.PlayState == PlayState.Unset) {
                    PlaybackProcedure();
                } else {
                    _musicPlayer.ChangeToZapPlay(
                        PlayerPanelInfo.ZapTime, PlayerPanelInfo.ZapPlayTime);
                }
            } else {
                playerPanel_TimeBar.ClimaxPlaying = false;
                // Switching back to normal playback is only sent to the player while a song is
                // loaded.
                if (PlayerPanelInfo.IsReady) {
                    _musicPlayer.ChangeToNormalPlay();
                }
            }
            playerPanel_ButtonZapPlaybackChange.AllowClick = true;
        }

        /// <summary>
        /// 再生やジャンプゾーン再生のスタートボタンが押された時の感じでの処理
        /// </summary>
        private void PlaybackProcedure()
        {
            // Each case maps the current player state to the next action: set up and start, start,
            // pause, or resume in the matching mode.
            switch (_musicPlayer.PlayState) {
            case PlayState.Unset:
                // From Unset a song is loaded first. NoSong or FileNotFount unchecks the play
                // button and stops here; any other result goes on to start playback.
                PlaybackSongReady playbackReady = SetPlaybackSongInfo();
                if(playbackReady == PlaybackSongReady.Ok) {
                    UpdatePlaybackButtonEnabled();
                    UpdateShowPlaySongButtonEnabled();
                } else if(playbackReady == PlaybackSongReady.NoSong ||
                    playbackReady == PlaybackSongReady.FileNotFount) {
                    playerPanel_ButtonPlayPause.Checked = false;
                    break;
                }
                // The zap playback button decides whether a fresh start plays from the zap time
                // for the zap length or plays normally.
                if(playerPanel_ButtonZapPlaybackChange.Checked == true) {
                    _musicPlayer.ZapPlay(PlayerPanelInfo.ZapTime, PlayerPanelInfo.ZapPlayTime);
                } else {
                    _musicPlayer.Play();
                }
                break;
            case PlayState.SetOk:
            case PlayState.Stopped:
                if(playerPanel_ButtonZapPlaybackChange.Checked == true) {
                    _musicPlayer.ZapPlay(PlayerPanelInfo.ZapTime, PlayerPanelInfo.ZapPlayTime);
                } else {
                    _musicPlayer.Play();
                }
                break;
            case PlayState.PlayStarted:
            case PlayState.ZapPlayStarted:
                // A playing song in either mode is paused; the player keeps track of which paused
                // state applies.
                _musicPlayer.Pause();
                break;
            case PlayState.Paused:
                _musicPlayer.Play();
                break;
            // ZapPaused resumes with ZapPlay without arguments, so the zap time and length given
            // when zap playback began are reused.
            case PlayState.ZapPaused:
                _musicPlayer.ZapPlay();
                break;
            default:
                break;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
