/*
 * Runs the main window's playback flow: it picks which file-list row becomes the current song,
 * steps to the next or previous row, keeps the play-status icon in the grid in step with the
 * player, and stops playback when the playlist, target or filter the song came from changes or
 * goes away. PlayerPanelInfo is the shared record of the loaded song (target ID, playlist name,
 * song ID, list-song ID, row index), and most methods compare it with the playlist names held by
 * _dbMaster to decide whether the visible grid still shows the list being played. A song is loaded
 * with UpdatePlayerPanelInfo, prepared with SetMusicFileInfoForPlayback and started or toggled
 * with PlaybackProcedure; the next and previous paths release the current song with ResetPlayback
 * before loading the new row. Advancing at the end of a song goes through a delegate run on a
 * worker thread and posted back to the UI thread. The rest saves grid sort state and per-song ZAP
 * values and handles buttons on the target information panels.
 */
using Zalnodor.Controls;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using System.Xml.Serialization;
using Zalnodor.Win32;
using Zalnodor.Music.File;

namespace Zalnodor
{
	/// <summary>
	/// アプリケーションのメインフレーム
	/// </summary>
	public partial class MainFrameForm : Form, IMessageFilter
	{
        /// <summary>
        /// Returns Ok at once when a song is already loaded; otherwise it tries to load the row the
        /// grid marks as the playback song. The result stays NoSong when no row is marked or the
        /// file can't be prepared, and FileNotFount is passed through only from
        /// UpdatePlayerPanelInfo.
        /// </summary>
        PlaybackSongReady SetPlaybackSongInfo()
		{
            PlaybackSongReady ret = PlaybackSongReady.NoSong;

            if ( !PlayerPanelInfo.IsReady )
			{
				// 再生中の曲情報に表示中の曲を格納
				int rowIndex = fileListDataGridView.GetPlayBackSongRowIndex();
				// -1 means the grid marks no row as the playback song, so the result stays NoSong.
				if ( -1 != rowIndex )
				{
					PlaybackSongReady readyRet = UpdatePlayerPanelInfo( rowIndex, PlaybackSearchDirection.None );
					if ( PlaybackSongReady.Ok == readyRet )
					{
						// A row that loads Ok but whose music file can't be prepared still ends as
						// NoSong, not as a separate error.
						if ( SetMusicFileInfoForPlayback() )
						{
							ret = PlaybackSongReady.Ok;
						}
					}
                    else if ( PlaybackSongReady.FileNotFount == readyRet )
                    {
                        ret = PlaybackSongReady.FileNotFount;
                    }
				}
			}
			else
			{
                ret = PlaybackSongReady.Ok;
			}

            return ret;
		}

        /// <summary>
        /// Moves to the row after the current song and either starts it at once or leaves it loaded
        /// and stopped. Every path that doesn't return true, including no song loaded, an empty
        /// grid, a playlist mismatch or a failed load, ends in ResetPlayback, so false always means
        /// playback was released.
        /// </summary>
        private bool SetNextPlaybackSongInfo( bool immediatelyPlayback )
        {
            bool ret = false;
                                    
            if ( PlayerPanelInfo.IsReady )
			{
                // When the selected tree node forbids stepping (see CanSelectNextPrevPlayback),
                // playback is stopped instead of moving.
                if ( !CanSelectNextPrevPlayback )
                {
                    ResetPlayback();
                    return false;
                }

				// 再生中の情報から次の曲情報を設定する
                if ( 0 < fileListDataGridView.Rows.Count )
				{
					int playbackSongRowIndex = -1;
					// A nonzero TargetID means the song came from a target device, so its playlist
					// name is compared with the target playlist on show; zero means the PC
					// library, compared with the library playlist. The next row is searched only
					// when the grid still shows the list the song came from; otherwise the index
					// stays -1 and playback stops.
					if ( 0 < PlayerPanelInfo.TargetID )
					{
						if ( IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.TargetPlaylistName ) )
						{
							// The full identity of the current entry (target, song ID, list-song
							// ID) is passed together with its last known row index.
							playbackSongRowIndex = fileListDataGridView.GetNextPlaybackSongRowIndex( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, PlayerPanelInfo.RowIndex );
						}
					}
					else
					{
						if ( IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.PlaylistName ) )
						{
							playbackSongRowIndex = fileListDataGridView.GetNextPlaybackSongRowIndex( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, PlayerPanelInfo.RowIndex );
						}
					}

					if ( -1 != playbackSongRowIndex )
					{
						PlayState playState = _musicPlayer.PlayState;
						// 再生中の曲を解放
						ResetPlayback();

						// 次の曲情報に書き換え
						PlaybackSongReady readyRet = UpdatePlayerPanelInfo( playbackSongRowIndex, PlaybackSearchDirection.Forward );
						if ( PlaybackSongReady.Ok == readyRet )
						{
							if ( SetMusicFileInfoForPlayback() )
							{
								// With immediatelyPlayback false the new song is loaded but left
								// stopped: the play/pause button is unchecked and its grid row
								// shows the waiting icon.
								if ( immediatelyPlayback )
								{
									PlaybackProcedure();
								}
								else
								{
									// 再生準備
									playerPanel_ButtonPlayPause.Checked = false;
									SetPlayBackStatusIcon( IxdavoDataGridView.PlayStatus.Waiting );
								}
								// true only when both the row load and the file preparation
								// succeed.
								ret = true;
							}
						}
					}
					else 
					{                        
						// 次再生曲が見つからないので、再生中情報をクリアして再生停止
						ResetPlayback();
					}
				}
			}
            
            // Catch-all so that a failed advance never leaves the earlier song's state behind; on
            // the not-found path ResetPlayback therefore runs twice.
            if ( !ret ) 
            {
                ResetPlayback();
            }

            return ret;
        }

        /// <summary>
        /// Within a small margin of the song's start this moves to the previous row and plays it;
        /// past the margin it rewinds the current song instead. Returns true when it either rewound
        /// or started the previous song.
        /// </summary>
        private bool SetPreviousPlaybackSongInfo()
		{
            bool ret = false;
            if ( PlayerPanelInfo.IsReady )
            {
                if ( !CanSelectNextPrevPlayback )
                {
                    ResetPlayback();
                    return false;
                }

				// Read before ResetPlaybackPosition moves the seek position, so the rewind branch
				// knows whether the player was running.
				PlayState status = _musicPlayer.PlayState;

                // The margin is 3 time-bar units from the start; with ZAP playback on, a song
                // starts at ZapTime, so the margin is counted from there. Example: ZapTime 40
                // gives 43, so back at 42 goes to the previous song while back at 50 rewinds to
                // 40.
                int postionMgnFrame = 3;
                if ( playerPanel_ButtonZapPlaybackChange.Checked )
				{
                    postionMgnFrame = PlayerPanelInfo.ZapTime + 3;
				}
                // 再生位置がマージン以内の時は前の曲へ移動する
				if ( playerPanel_TimeBar.TimeNow <= postionMgnFrame )
                {
					// 前の曲情報を設定する
                    if ( 0 < fileListDataGridView.Rows.Count )
                    {
                        int playbackSongRowIndex = -1;
                        // Same source check as in SetNextPlaybackSongInfo: target songs compare
                        // with the target playlist name, library songs with the library playlist
                        // name.
                        if ( 0 < PlayerPanelInfo.TargetID )
                        {
                            if ( IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.TargetPlaylistName ) )
                            {
                                playbackSongRowIndex = fileListDataGridView.GetPreviousPlaybackSongRowIndex( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, PlayerPanelInfo.RowIndex );
                            }
                        }
                        else
                        {
							if ( IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.PlaylistName ) )
							{
								playbackSongRowIndex = fileListDataGridView.GetPreviousPlaybackSongRowIndex( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, PlayerPanelInfo.RowIndex );
							}
                        }

                        if ( -1 != playbackSongRowIndex )
                        {
                            // 再生中の曲を解放
                            ResetPlayback();

                            // 前の曲情報に書き換え
                            PlaybackSongReady readyRet = UpdatePlayerPanelInfo( playbackSongRowIndex, PlaybackSearchDirection.Backward );
							// Unlike the next path, the previous song is always started, and a
							// failed load here returns false without a further ResetPlayback.
							if ( PlaybackSongReady.Ok == readyRet )
							{
								if ( SetMusicFileInfoForPlayback() )
								{
									PlaybackProcedure();
									ret = true;
								}
							}
						}
                        else 
                        {
                            // No previous row was found, so playback is released and false
                            // returned.
                            ResetPlayback();
                        }
                    }
                }
				else
				{
					// PlaybackProcedure toggles play and pause (the synchronization suspend uses
					// it to pause a playing song), so it is called only when the player was
					// neither playing nor paused; a playing or paused song just jumps back and
					// keeps its state.
					ResetPlaybackPosition();

					if ( ( PlayState.Playing != status ) &&
						 ( PlayState.Pause != status ) )
					{
						PlaybackProcedure();
					}
                    ret = true;
				}
            }
            return ret;
		}

        /// <summary>
        /// ターゲット削除エラー画面表示後の次曲矢印無効化処理の為に作成
        /// </summary>
        bool CanSelectNextPrevPlayback
        {
            get
            {
                // False when the selected node is a target node; for a target lock status node,
                // true only while that target ID is still in _dbMaster.TargetDevices; true for any
                // other node or when nothing is selected.
                IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();
                if ( node != null )
                {
                    IxdavoLibraryTargetTreeViewNodeType nodeType = libraryTargetTreeView.GetSelectedNodeType();
                    if ( node.Type == IxdavoLibraryTargetTreeViewNodeType.Target )
                    {
                        return false;
                    }
                    else if ( node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetLockStatus )
                    {
                        return _dbMaster.TargetDevices.ContainsKey( node.TargetID );
                    }
                }

                return true;
            }
        }

		/// <summary>
		/// プレイリスト名の同一判定
		/// </summary>
		/// <param name="playlistName1">プレイリスト名</param>
		/// <param name="playlistName2">プレイリスト名</param>
		/// <returns>同一であれば True</returns>
		bool IsSamePlaylistName( string playlistName1, string playlistName2 )
		{
			// Empty and null are both turned into null before comparing, so a missing name matches
			// whether it is held as null or as an empty string. Other names use C# string
			// equality, which is ordinal and case-sensitive: ("", null) gives true, ("A", "a")
			// gives false.
			string tmp1 = null;
			string tmp2 = null;
			if ( "" == playlistName1 || null == playlistName1 )
			{
				tmp1 = null;
			}
			else
			{
				tmp1 = playlistName1;
			}

			if ( "" == playlistName2 || null == playlistName2 )
			{
				tmp2 = null;
			}
			else
			{
				tmp2 = playlistName2;
			}

			if ( tmp1 == tmp2 )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 再生位置のリセット (カスタム連続再生の場合は ZAP 指定位置)
		/// </summary>
		void ResetPlaybackPosition()
		{
			// With ZAP playback on, the fade volume is reset and the song restarts at ZapTime;
			// otherwise it restarts at 0. The time bar is set to the same value so the display
			// matches the player.
			if ( playerPanel_ButtonZapPlaybackChange.Checked )
			{
				_musicPlayer.ResetFadeInOutVolume();
				_musicPlayer.SeekPosition = PlayerPanelInfo.ZapTime;
				playerPanel_TimeBar.TimeNow = PlayerPanelInfo.ZapTime;
			}
			else
			{
				_musicPlayer.SeekPosition = 0;
				playerPanel_TimeBar.TimeNow = 0;
			}
		}

        private event DelegateNextPlaybackSong OnPlaybackCallback;

        private void NextPlayBack()
        {
            // Created once and reused; its Target is this form, which AsyncSetNextPlaybackSong
            // uses to get back onto the UI thread.
            if ( null == OnPlaybackCallback )
            {
                OnPlaybackCallback = new DelegateNextPlaybackSong( this.AyncPlaybackCallback );
            }

            DelegateNextPlaybackSong asyncCall = new DelegateNextPlaybackSong( this.AsyncSetNextPlaybackSong );
            // Asynchronous delegate invocation runs AsyncSetNextPlaybackSong on a thread-pool
            // thread with no completion callback, so this method returns at once.
            asyncCall.BeginInvoke( null, null );
        }

        private void AsyncSetNextPlaybackSong()
        {
            // The callback's target is the form, a Control and so an ISynchronizeInvoke. From the
            // worker thread InvokeRequired is true, so the call is posted to the UI thread and the
            // worker returns; the direct call below runs only when already on the UI thread.
            ISynchronizeInvoke asyncInvoker = OnPlaybackCallback.Target as ISynchronizeInvoke;
            if ( null != asyncInvoker && asyncInvoker.InvokeRequired )
            {
                asyncInvoker.BeginInvoke( OnPlaybackCallback, null );
                return;
            }
            OnPlaybackCallback();
        }

        private void AyncPlaybackCallback()
        {
            // By the time the posted call runs, playback may have been cleared, so the advance is
            // skipped when no song is loaded.
            if ( PlayerPanelInfo.IsReady )
            {
                SetNextPlaybackSong( true );
            }
        }

		void SetPlayBackStatusIcon()
		{
			// Winding shows the waiting icon, playing and paused both show the playing icon, and
			// stopped or any other state clears it.
			switch ( _musicPlayer.PlayState )
			{
			// 巻き戻し/早送り
			case PlayState.FReverse:
			case PlayState.FForward:
				SetPlayBackStatusIcon( IxdavoDataGridView.PlayStatus.Waiting );
				break;

			// 再生中
			case PlayState.Playing:
			case PlayState.Pause:
				SetPlayBackStatusIcon( IxdavoDataGridView.PlayStatus.Playing );
				break;

			// 無変化
			case PlayState.None:	
			default:
				SetPlayBackStatusIcon( IxdavoDataGridView.PlayStatus.None );
				break;
			}
		}

		/// <summary>
		/// Puts the icon on the playing row only when the grid shows the list the current song came
		/// from. In PC modes the song must be from the library (TargetID 0) and the library
		/// playlist name must match; in target modes its TargetID must equal the selected target
		/// device and the target playlist name must match. Any mismatch only clears the icons; a
		/// display mode not listed leaves clearIcon false and goes on to the row search.
		/// </summary>
		void SetPlayBackStatusIcon( IxdavoDataGridView.PlayStatus newStatus )
		{
			bool clearIcon = false;
			if ( PlayerPanelInfo.IsReady )
			{
				// 表示モード別の判定
				switch ( fileListDataGridView.DisplayMode )
				{
				case DISPLAY_MODE.PC_ALLSONG:
				case DISPLAY_MODE.PC_PLAYLIST:
					if ( 0 == PlayerPanelInfo.TargetID )
					{
						// 再生中の曲情報とライブラリに差異があるか判定
						if ( !IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.PlaylistName ) )
						{
							clearIcon = true;
                        }
					}
                    else 
                    {
                        clearIcon = true;
                    }
					break;

				case DISPLAY_MODE.TARGET_ALLSONG:
				case DISPLAY_MODE.TARGET_PLAYLIST:
					// ターゲットリストと選択中のリストに差異がある場合は結果に影響無しの為判定省略
					if ( PlayerPanelInfo.TargetID == _dbMaster.TargetDevice )
					{
						// 再生中の曲情報とプレイリストに差異があるか判定
						if ( !IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.TargetPlaylistName ) )
						{
							clearIcon = true;
                        }
					}
                    else 
                    {
                        clearIcon = true;
                    }
					break;
				}

				if ( clearIcon )
				{
					fileListDataGridView.ClearPlayBackStatus();
				}
				else
				{
					// All icons are cleared first so only one row carries a status. The row may
					// have moved after sorting or filtering, so its list-song ID and index are
					// written back into PlayerPanelInfo before the icon is set.
					fileListDataGridView.ClearPlayBackStatus();
					int playbackSongRowIndex = fileListDataGridView.GetRowIndexBySongId( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, false );
					if ( -1 != playbackSongRowIndex )
					{
						PlayerPanelInfo.ListSongId = ( int )fileListDataGridView.Rows[ playbackSongRowIndex ].Cells[ "LISTSONG_ID" ].Value;
						PlayerPanelInfo.RowIndex = playbackSongRowIndex;
						fileListDataGridView.SetPlayBackStatus( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, PlayerPanelInfo.RowIndex, newStatus );
					}
				}
			}
			else
			{
				// No song loaded, so no row may show a status.
				fileListDataGridView.ClearPlayBackStatus();
			}
		}

		/// 再生中の曲がFileListに存在するかを確認する
		bool IsPlaybackSongInDisplayFileListView( ref int playbackRowIndex )
		{
			// playbackRowIndex is -1 whenever false is returned. Unlike SetPlayBackStatusIcon,
			// only the playlist name is checked here, not the target ID.
			bool findPlayback = false;
			playbackRowIndex = -1;
			if ( PlayerPanelInfo.IsReady )
			{
				// 表示モード別の判定
				switch ( fileListDataGridView.DisplayMode )
				{
				case DISPLAY_MODE.PC_ALLSONG:
				case DISPLAY_MODE.PC_PLAYLIST:
					// 再生中の曲情報とライブラリに差異があるか判定
					if ( !IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.PlaylistName ) )
					{
						return false;
					}
					break;

				case DISPLAY_MODE.TARGET_ALLSONG:
				case DISPLAY_MODE.TARGET_PLAYLIST:
					// ターゲットリストと選択中のリストに差異がある場合は結果に影響無しの為判定省略
					// 再生中の曲情報とプレイリストに差異があるか判定
					if ( !IsSamePlaylistName( PlayerPanelInfo.PlaylistName, _dbMaster.TargetPlaylistName ) )
					{
						return false;
					}
					break;
				}

				int playbackSongRowIndex = -1;
				playbackSongRowIndex = fileListDataGridView.GetRowIndexBySongId( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, true );
				if ( -1 != playbackSongRowIndex )
				{
					playbackRowIndex = playbackSongRowIndex;
					findPlayback = true;
				}
			}
			return findPlayback;
		}

		void UpdatePlaybackStatusIconInfoForPlaylistOrderChange( List< PlaylistRowOrderChaged > playlistOrderList, int playbackListId )
		{
			// A null list means there is nothing to update.
			if ( null == playlistOrderList )
			{
				return;
			}

			// row advances only for entries whose Selected is false, and that count is used as the
			// grid row index of the match. The loop stops at the first entry that matches the
			// playing song ID and list ID and is flagged as the playback song.
			int row = 0;
			foreach ( PlaylistRowOrderChaged order in playlistOrderList )
			{
				if ( !order.Selected )
				{
					if ( ( PlayerPanelInfo.SongID == order.SongId ) && ( playbackListId == order.ListSongId ) && order.PlaybackSong )
					{
						PlayerPanelInfo.ListSongId = ( int )fileListDataGridView.Rows[ row ].Cells[ "LISTSONG_ID" ].Value;
						// 再生中を表示に変更
						IxdavoDataGridView.PlayStatus playStatus = IxdavoDataGridView.PlayStatus.None;
						// Same state-to-icon mapping as the parameterless SetPlayBackStatusIcon.
						switch ( _musicPlayer.PlayState )
						{
						case PlayState.Pause:
						case PlayState.Playing:
							playStatus = IxdavoDataGridView.PlayStatus.Playing;
							break;
						case PlayState.FReverse:
						case PlayState.FForward:
							playStatus = IxdavoDataGridView.PlayStatus.Waiting;
							break;
						case PlayState.None:
						default:
							playStatus = IxdavoDataGridView.PlayStatus.None;
							break;
						}
						fileListDataGridView.SetPlayBackStatus( PlayerPanelInfo.TargetID, PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId, row, playStatus );
						break;
					}
					row++;
				}
			}
		}

		/// <summary>
		/// Sorting moves the playing row, so the icon is placed again before the new sort column
		/// and order are saved to user settings.
		/// </summary>
		private void FileListDataGridView_OnColumnSorted_EventHandler(object sender, EventArgs e)
		{
			// 再生中の曲表示アイコンをセット
			SetPlayBackStatusIcon();

			// データグリッドビューのソート状況を保存
			SetSortedColumnSetting();
		}

		/// <summary>
		/// データグリッドビューのソート状況をセットする
		/// </summary>
		private void SetSortedColumnToFileList()
		{
			// While the sort is locked, the saved column and order are not applied to the grid.
			if ( false == _lockfileListViewSort )
			{
				string columnName = _userSettingAccesser.SortedColumnName;
				int sortedOrder = _userSettingAccesser.SortedOrder;
				fileListDataGridView.SetSortedColumn( columnName, sortedOrder );
			}
		}

		/// <summary>
		/// データグリッドビューのソート状況を保存する
		/// </summary>
		private void SetSortedColumnSetting()
		{
			string columnName = null;
			int sortedOrder = 0;

			// Settings are overwritten only when the grid reports a sorted column; otherwise the
			// saved sort is kept.
			bool ret = fileListDataGridView.GetSortedColumn( ref columnName, ref sortedOrder );
			if ( ret )
			{
				_userSettingAccesser.SortedColumnName = columnName;
				_userSettingAccesser.SortedOrder = sortedOrder;
			}	
		}

		/// <summary>
		/// データグリッドビューのソート状況をクリアする
		/// </summary>
		private void ClearSortedColumnStting()
		{
			_userSettingAccesser.SortedColumnName = "";
			_userSettingAccesser.SortedOrder = 0;
		}

		/// <summary>
		/// データグリッドビューのソートをロック状態にする
		/// </summary>
		private void LockFileListViewSort()
		{
			_lockfileListViewSort = true;
		}

		/// <summary>
		/// データグリッドビューのソートをアンロック状態にする
		/// </summary>
		private void UnlockFileListViewSort()
		{
			_lockfileListViewSort = false;
		}

		/// <summary>
		/// 検索条件下にソートに関係する要因がない場合にソートをロックする
		/// </summary>
		private void LockFileListViewSortByConditions()
		{
			// Locks only when the grid has no sorted column, so a grid that is already sorted
			// stays unlocked.
			if ( null == fileListDataGridView.SortedColumn )
			{
				LockFileListViewSort();
			}
		}

		/// <summary>
		/// 曲の ZAP 設定をデータベースに保存する
		/// </summary>
		/// <param name="newZapTime">ZAP 設定値</param>
		/// <returns>設定失敗の場合は False</returns>
		private bool SetUserZapTimeToDataBase( string songId, int newZapTime )
		{
			bool ret = false;

			// Any exception from the database is shown in a message box and turned into false;
			// nothing is rethrown.
			try
			{
				// 更新前に DB の値を確認する
				int oldZapTime, oldZapTimeOption, oldZapPlaybackTime;
				this.GetZapTime( songId, out oldZapTime, out oldZapTimeOption, out oldZapPlaybackTime, MusicSommelierDataType.MusicSommelier );

				// ZAP 設定
				if ( newZapTime >= 0 )
				{
					int[] att = SongAttTableColumnName.MakeSongAttIntValue( 0, 0, newZapTime, 0 );
					_dbMaster.SetSongAtt( songId, 1001, 1, att, null );
					PlayerPanelInfo.IsUserZapSetting = true;
				}
				// ZAP 初期値
				else
				{
					_dbMaster.SetSongAtt( songId, 1001, 1, null, null );
					PlayerPanelInfo.IsUserZapSetting = false;
				}

				ret = true;
			}
			catch( Exception ex )
			{
				// 何らかのエラー
				MessageBox.Show( ex.Message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand );

				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// 曲の ZAP 再生位置をデータベースに保存する
		/// </summary>
		/// <param name="newZapPlaybackTime">ZAP 再生位置</param>
		/// <returns>設定失敗の場合は False</returns>
		private bool SetUserZapPlaybackTimeToDataBase( string songId, int newZapPlaybackTime )
		{
			bool ret = false;

			try
			{
				// ZAP 再生位置設定 (5, 6, 7, 8, 9, 10, 11, 12, ...)
				if ( 5 <= newZapPlaybackTime && newZapPlaybackTime <= 60 && newZapPlaybackTime != 30 )
				{
					int[] att = SongAttTableColumnName.MakeSongAttIntValue( 0, 0, 0, newZapPlaybackTime );
					// Same first two arguments as the ZAP setting, with 2 in the third place where
					// that write uses 1.
					_dbMaster.SetSongAtt( songId, 1001, 2, att, null );
				}
				// ZAP 再生位置初期値
				else
				{
					_dbMaster.SetSongAtt( songId, 1001, 2, null, null );
				}

				ret = true;
			}
			catch( Exception ex )
			{
				// 何らかのエラー
				MessageBox.Show( ex.Message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand );

				ret = false;
			}

			return ret;
		}

		#region PlayerPanel Control
		void SetFileNotFoundIcon( int rowIndex, bool fileNotFound )
		{
			// The same rowIndex is used on the filtered view and on the grid rows. A missing view
			// or an index at or past the view's count returns without changes.
			DataView myDataView = _dbMaster.FilteredView;
			if ( ( null == myDataView ) || ( myDataView.Count <= rowIndex ) )
			{
				return;
			}

			IxdavoDataGridView.PlayStatus newStatus = fileNotFound ? IxdavoDataGridView.PlayStatus.NotFound : IxdavoDataGridView.PlayStatus.None;

			DataRowView row = myDataView[ rowIndex ];
			// The status is written into the data row between BeginEdit and EndEdit so the edit is
			// committed; the image cell is then invalidated so the grid repaints it.
			row.BeginEdit();
			row[ "PLAY_STATUS" ] = ( int )newStatus;
			row.EndEdit();

			DataGridViewCell statusCell = fileListDataGridView.Rows[ rowIndex ].Cells[ "PLAY_STATUS_IMAGE" ];
			fileListDataGridView.InvalidateCell( statusCell );
		}

		/// <summary>
		/// プレイリストが削除された時は再生を停止する
		/// </summary>
		/// <param name="targetId"></param>
		void StopPlaybackAfterPlaylistDeleted( uint targetId, string playlistName )
		{
			// Stops only when the deleted playlist is the one the song came from. This uses plain
			// ==, so unlike IsSamePlaylistName a null name and an empty name don't match.
			if ( PlayerPanelInfo.IsReady &&
				 targetId == PlayerPanelInfo.TargetID &&
				 playlistName == PlayerPanelInfo.PlaylistName )
			{
				// ターゲットの場合のみ専用プレイリストが生成が解除されるので、
				// 楽曲が存在しなくなる時は終了
				ClearPlayerPanelInfo();
				UpdatePlaybackButtonEnabled();
			}
		}

		/// <summary>
		/// ターゲットが削除された時は再生を停止する
		/// </summary>
		/// <param name="targetId"></param>
		void StopPlaybackAfterTargetDeleted( uint targetId )
		{
			// Any song from the deleted target stops, whichever playlist it came from.
			if ( PlayerPanelInfo.IsReady &&
				 targetId == PlayerPanelInfo.TargetID )
			{
				// ターゲットが接続状態のまま販売対応した場合の対策として、
				// 楽曲が存在しなくなる時は終了
				ClearPlayerPanelInfo();
				UpdatePlaybackButtonEnabled();
			}
		}

		/// <summary>
		/// ダイナミックプレイリストに書き換えがあった場合に再生を停止する
		/// </summary>
		/// <param name="targetId"></param>
		void StopPlaybackAfterDynamincPlaylistChanged( uint targetId, string playlistName )
		{
			if ( PlayerPanelInfo.IsReady &&
				 targetId == PlayerPanelInfo.TargetID &&
				 playlistName == PlayerPanelInfo.PlaylistName )
			{
				// ダイナミックプレイリストに書き換えがあった場合に再生を停止する
				// 再生中の曲が書き換えによりプレイリストから外れる場合は再生停止

				DataTable dataTable = fileListDataGridView.DataSource as DataTable;
				if ( null != dataTable )
				{
					// Looks for the song's SONG_ID in the grid's table; when the rewritten list no
					// longer holds it, playback is cleared. A grid whose data source is not a
					// DataTable is left alone.
					DataRow[] findRow = dataTable.Select( String.Format( "SONG_ID = '{0}'", PlayerPanelInfo.SongID ) );

					if ( null == findRow || findRow.Length == 0 )
					{
						// 再生中の曲が書き換えによりプレイリストから外れているので、再生停止
						ClearPlayerPanelInfo();
						UpdatePlaybackButtonEnabled();
					}
				}
			}
		}

		public void PlaybackPlaylistNameChanged( uint targetId, string newPlaylistName, string oldPlaylistName )
		{
			if ( PlayerPanelInfo.IsReady &&
				 ( targetId == PlayerPanelInfo.TargetID ) &&
				 ( oldPlaylistName == PlayerPanelInfo.PlaylistName ) )
			{
				// Keeps the stored name in step with the rename, so the later playlist-name
				// comparisons still match the renamed list.
				PlayerPanelInfo.PlaylistName = newPlaylistName;
			}
		}

		/// <summary>
		/// 再生操作の終了に伴う周辺クリア
		/// </summary>
		void FinalizeMusicPlayer()
		{
			// ボリューム
			_userSettingAccesser.Volume = playerPanel_Volume.NowVolumeValue;
		}

		/// <summary>
		/// 同期時に再生中の場合は、一時停止する
		/// </summary>
		void PlaybackSuspendBeforeSynchronization()
		{
			// Only a playing song is paused, and _resumePlayback records that; a song already
			// paused or stopped is not started after synchronization.
			if ( PlayState.Playing == _musicPlayer.PlayState )
			{
				// 再開指示を有効にしてから一時停止する
				_resumePlayback = true;
				PlaybackProcedure();
			}
		}

		/// <summary>
		/// 同期後に再生を再開する
		/// </summary>
		void PlaybackResumeAfterSynchronization()
		{
			// The flag is cleared first, so a second resume call without a new suspend does
			// nothing.
			if ( _resumePlayback ) 
			{
				// 再開指示を無効にしてから再生を再開する
				_resumePlayback = false;
				PlaybackProcedure();
			}
		}

		/// <summary>
		/// 選択された行番号から再生を開始する
		/// </summary>
		/// <param name="rowIndex">行番号</param>
		void PlaybackStartByIndex( int rowIndex )
		{
			// A negative rowIndex does nothing. The player is reset only after the new row loads
			// Ok; a missing file leaves the current song untouched, while NoSong clears the player
			// and its info. The show-playing-song button is refreshed for every result.
			if ( 0 <= rowIndex )
			{
				// 再生曲をセット
				PlaybackSongReady retReady = UpdatePlayerPanelInfo( rowIndex, PlaybackSearchDirection.None );
				if ( PlaybackSongReady.Ok == retReady )
				{
					ResetPlayback();
					if ( SetMusicFileInfoForPlayback() )
					{
						PlaybackProcedure();
						UpdatePlaybackButtonEnabled();
					}
				}
				else if ( PlaybackSongReady.FileNotFount == retReady )
				{
					// ファイルが見つからない場合は何もしない
				}
				else if ( PlaybackSongReady.NoSong == retReady )
				{
					ResetPlayback();
					ClearPlayerPanelInfo();
					UpdatePlaybackButtonEnabled();
				}

				// 再生ビューボタンを更新
				UpdateShowPlaySongButtonEnabled();
			}
		}

		/// <summary>
		/// The icon is placed first, then the stop check may clear playback, and only then are the
		/// buttons refreshed so they reflect whether playback survived the new filter.
		/// </summary>
		void UpdatePlayerPanelDisplayForChangeFilteredView()
		{
			// 再生中の曲表示アイコンのセット
			SetPlayBackStatusIcon();

			// 条件下で再生中の曲が表示されない場合は再生停止
			StopPlaybackAfterRefreshView();

			// 再生ボタン更新
			UpdatePlaybackButtonEnabled();

			// 再生ビューボタンを更新
			UpdateShowPlaySongButtonEnabled();
		}

		void UpdatePlayerPanelDisplay( string songName, string artistName, string albumName, string duration, Image albumArt )
		{
			// 画像
			playerPanel_AlbumArt.AlbumArt = albumArt;

			// アーティスト名
			playerPanel_ArtistName.SetAlbumArtistName( albumName, artistName, default( ArtistAlbumDisplayTextType ) );

			// 曲名
			playerPanel_TrackName.DisplayText = songName;

			// 再生時間
			playerPanel_TimeBar.TimeEnd = Convert.ToInt32( duration );
			// duration is parsed with Convert.ToInt32, so a non-numeric string throws
			// FormatException; the current time restarts at 0.
			playerPanel_TimeBar.TimeNow = 0;
		}

		private void StopPlaybackAfterRefreshView()
		{
			if ( PlayerPanelInfo.IsReady )
			{
                // Builds a view of the song's source from its target ID and playlist name and
                // clears playback when the song is no longer in it.
                bool condtionDifference = false;
                PlaylistTypes type = PlaylistTypes.None;
                PlaylistSubTypes subType = PlaylistSubTypes.None;

                string playlistName = string.Empty;
				if ( !String.IsNullOrEmpty( PlayerPanelInfo.PlaylistName ) )
				{
					playlistName = PlayerPanelInfo.PlaylistName;
					if ( PlayerPanelInfo.TargetID != 0 )
					{
						// For a target song, a playlist whose type comes back as None is treated
						// as gone, and playback is cleared at once.
						PlaylistTypeInfo playlistTypeInfo = GetTargetPlaylistType( PlayerPanelInfo.TargetID, playlistName );
						if ( PlaylistTypes.None == playlistTypeInfo.PlaylistTypes )
						{
							ClearPlayerPanelInfo();
							UpdatePlaybackButtonEnabled();
							return;
						}
					}
				}

				// The view is temporary and disposed when the using block ends.
				using ( DataView filteredView = _dbMaster.CreateCustomFilteredView( PlayerPanelInfo.TargetID , playlistName, null, null ) )
				{
					if ( type == PlaylistTypes.Static )
					{
						// DataView.Find needs Sort set to the key columns beforehand and returns
						// -1 when no row matches; here both song ID and list-song ID must match.
						filteredView.Sort = String.Format( "{0},{1}", "SONG_ID", "LISTSONG_ID" );
						var index = filteredView.Find( new object[] { PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId } );

						// 同じ楽曲が見つからなかったら再生を中止、ただし楽曲削除によりリストから削除されているという状況が有り得ない為、終了
						if ( index < 0 )
						{
							condtionDifference = true;
						}
					}
					else if ( type == PlaylistTypes.Dynamic )
					{
						if ( subType == PlaylistSubTypes.WithLiveUpdate )
						{
							filteredView.Sort = "SONG_ID";
							var index = filteredView.Find( PlayerPanelInfo.SongID );
							if ( index < 0 )
							{
								condtionDifference = true;
							}
						}
						else
						{
							filteredView.Sort = String.Format( "{0},{1}", "SONG_ID", "LISTSONG_ID" );
							var index = filteredView.Find( new object[] { PlayerPanelInfo.SongID, PlayerPanelInfo.ListSongId } );
							if ( index < 0 )
							{
								condtionDifference = true;
							}
						}
					}
					else
					{
						// Searches by SONG_ID alone, so any entry of the same song keeps playback
						// going.
						filteredView.Sort = "SONG_ID";
						var index = filteredView.Find( new object[] { PlayerPanelInfo.SongID } );
						// 同じ楽曲が見つからなかったら再生を中止、ただし楽曲削除によりリストから削除されているという状況が有り得ない為、終了
						if ( index < 0 )
						{
							condtionDifference = true;
						}
					}

					// 条件差異により再生停止
					if ( condtionDifference )
					{
						ClearPlayerPanelInfo();
						UpdatePlaybackButtonEnabled();
					}
				}
			}
		}

		private void Playback_DoubleClick_EventHandler(object sender, EventArgs e)
		{
			// Double-click starts from the first row, and only when the grid has rows.
			if ( 0 < fileListDataGridView.Rows.Count )
			{
				// 先頭の曲から再生開始
				PlaybackStartByIndex( 0 );
			}
		}

		private void PlayerPanel_AlbumArt__AlbumArtChange_EventHandler(object sender, EventArgs e)
		{
			// Row selection is locked while the database is written. PICT_ID is built from the new
			// image, or set to null when the art was removed, and only the music-file part of the
			// playing song is updated.
			LockRowSelection();

			// ファイルリストで選択中の曲IDを対象にジャケット画像を反映
			uint targetId = PlayerPanelInfo.TargetID;
			string songId = PlayerPanelInfo.SongID;

			SongInfo updateInfo = new SongInfo();
			if ( null != playerPanel_AlbumArt.AlbumArt )
			{
				updateInfo.PICT_ID = PictureContents.FromImage( playerPanel_AlbumArt.AlbumArt );
			}
			else
			{
				updateInfo.PICT_ID = null;
			}

			IList<string> songIds = new List<string>();
			songIds.Add( songId );
			_dbMaster.UpdateSongs( targetId, songIds, UpdateSongsMask.MUSIC_FILE, updateInfo );

			UnlockRowSelection();
		}

		private void PlayerPanel_AlbumArt_DragEnter_EventHandler(object sender, DragEventArgs e)
		{
			// Drops are refused while no song is loaded, since there is no song to attach the art
			// to.
			if ( false == PlayerPanelInfo.IsReady )
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			e.Effect = playerPanel_AlbumArt.AlbumArtDragEnter( e );
		}

		private void PlayerPanel_AlbumArt_DragDrop_EventHandler(object sender, DragEventArgs e)
		{
			if ( PlayerPanelInfo.IsReady )
			{
				playerPanel_AlbumArt.AlbumArtDragDrop( e, Resources.String_MsgBox_NotSupportedFile );
			}
		}
		#endregion

		#region ターゲット情報パネル
		/// <summary>
		/// ターゲット情報パネルを初期化する
		/// </summary>
		private void InitilizeTargetInforPanel()
		{
			// ターゲット情報パネルを非表示化
			this.panelTargetInfo.Visible = false;
			// The file-list background fills the area while both info panels start hidden, each
			// docked to fill. Each call adds the click handlers again with +=, so this runs once
			// per form.
			this.panelFileListbackgroundPanel.Dock = DockStyle.Fill;

			// ターゲット情報パネルのドッキング解除
			this.panelTargetInfo.Dock = DockStyle.Fill;

			// ターゲット未登録ターゲット情報パネルの表示設定
			this.panelUnregistTargetInfo.Visible = false;
			this.panelUnregistTargetInfo.Dock = DockStyle.Fill;

			// アイコン変更ボタンにハンドラを接続
			this.buttonChangeIcon.Click += new EventHandler( ButtonChangeIcon_Click );

			// アップデートボタンにハンドラを接続
			this.syncExcuteButton.Click += new EventHandler( SyncButton_Click );

			// アップデート情報取り込みボタンにハンドラを接続
			this.buttonUpdateTargetInfo.Click += new EventHandler( ButtonUpdateTargetInfo_Click );

			// ターゲット未登録ターゲット情報パネルの各ボタンに処理を接続
			buttonUnregistTarget_Regist.Click += new EventHandler( ButtonUnregistTarget_Regist_Click );
			buttonUnregistTarget_CreateDatabase.Click += new EventHandler( ButtonUnregistTarget_CreateDatabase_Click );
		}

		/// <summary>
		/// アップデート要求情報削除ボタンのイベントハンドラ
		/// </summary>
		private void ButtonTargetInfo_DeleteUpdateInfo_Click( object sender, EventArgs e )
		{
			// 選択中のドライブを取得する
			IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();

			string driveLetter = string.Empty;
			ITargetDevice target = null;
			// A node without a drive letter is a registered device, whose drive comes from its
			// target folder.
			if ( string.IsNullOrEmpty( node.DriveLetter ) )
			{
				// A node without a drive letter must have its TargetID in TargetDevices, or the
				// lookup throws; target stays null only for a node that has a drive letter, which
				// this method treats as unregistered.
				target = _dbMaster.TargetDevices[ node.TargetID ];
				driveLetter = _managedPathContext.GetRealPath( target.TargetFolder );
			}
			else
			{
				driveLetter = node.DriveLetter;
			}

			// ドライブにアップデート要求ファイルが存在するか確認する
			String requestFilePath = MakeUpdateRequestFilePath( driveLetter );

			// ファイルが存在する場合は削除する
			if ( File.Exists( requestFilePath ) == true )
			{
				File.Delete( requestFilePath );
			}

			// A registered target keeps its node, with its icon and detail panel refreshed; the
			// node of an unregistered drive is removed from the tree once its request file is
			// gone.
			if ( target != null )
			{
				// 画像のセット
				libraryTargetTreeView.ChangeTargetInfo( node.TargetID, null, target.Icon.CreateBitmap(), null );

				// パネルに詳細情報のセット
				this.SetTargetInfo( node );
			}
			// ターゲット未登録の場合はノード削除
			else
			{
				libraryTargetTreeView.RemoveTarget( node.DriveLetter );
			}
		}

		/// <summary>
		/// アップデート情報取り込みボタンのイベントハンドラ
		/// </summary>
		private void ButtonTargetInfo_GetUpdateInfo_Click( object sender, EventArgs e )
		{
			// 選択中のドライブを取得する
			IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();

            string driveLetter = string.Empty;
			ITargetDevice target = null;
			if ( string.IsNullOrEmpty( node.DriveLetter ) )
			{
				target =  _dbMaster.TargetDevices[ node.TargetID ];
				driveLetter = _managedPathContext.GetRealPath( target.TargetFolder );
			}
			else
			{
				driveLetter = node.DriveLetter;
			}

			// ドライブにアップデート要求ファイルが存在するか確認する
			String requestFilePath = MakeUpdateRequestFilePath( driveLetter );
			// The request list is read before the update runs. The request file is deleted and the
			// tree changed only when execFlushupdate returns true; otherwise the file stays in
			// place.
			string[] tocRequestList = ReadTocRequest( driveLetter );

			// アップデートを実行する
			if ( execFlushupdate( tocRequestList, driveLetter ) == true )
			{
				// ファイルが存在する場合は削除する
				if ( File.Exists( requestFilePath ) == true )
				{
					File.Delete( requestFilePath );
				}

				if ( target != null )
				{	
					// 画像のセット
					libraryTargetTreeView.ChangeTargetInfo( node.TargetID , null , target.Icon.CreateBitmap(), null );

					// パネルに詳細情報のセット
					this.SetTargetInfo( node );
				}
				// ターゲット未登録の場合はノード削除
				else
				{
					libraryTargetTreeView.RemoveTarget( node.DriveLetter );
				}
			}
		}

		#endregion

		#region ターゲット未登録ターゲット情報パネル

		/// <summary>
		/// データベースだけ作成するボタンが押された時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonUnregistTarget_CreateDatabase_Click( object sender, EventArgs e )
		{
			// Passes the node's drive letter, its TargetID as text and its display name to the
			// wizard in database-only mode; the register handler below makes the same call in
			// registration mode after the target-limit check.
			IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();

			// ターゲット登録ウィザードの実行
			this.execTargetRegistWidzerd_USB(
				node.DriveLetter,
				node.TargetID.ToString() ,
				node.Text,
				ConfirmNewTargetOperationMode.CreateDataBaseOnlyWithoutResistration
			);
		}

		/// <summary>
		/// 登録を実行するボタンが押された時のイベントハンドラ
		/// </summary>
		private void ButtonUnregistTarget_Regist_Click( object sender, EventArgs e )
		{
			// ターゲットが制限数を超えている場合は登録を実行出来ない
			if ( !this.TargetsExceedsTheAllowedLimitMessageBox() )
			{
				// 制限を超えた上に同意しなかったので制御を戻す
				return;
			}

			// 選択中のドライブを取得する
			IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();

			// ドライブ情報から、ターゲットへの登録を実行する
			this.execTargetRegistWidzerd_USB(
				node.DriveLetter,
				node.TargetID.ToString() ,
				node.Text,
				ConfirmNewTargetOperationMode.ResisterTarget
			);
		}
		#endregion
	}
}
