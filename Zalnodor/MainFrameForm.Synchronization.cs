/*
 * Runs a sync of the music library to the selected device on a background worker and keeps the UI
 * thread in step with it. The worker stores sync state 3 on the device, deletes the player
 * database files, opens the device database, calls SyncToTarget with progress and problem
 * callbacks, runs the DAP transferor, and stores state 2 only on success. When the worker needs an
 * answer (overwrite, write error, I/O error), it raises a dialog event on the UI thread with
 * BeginInvoke and blocks on a shared wait handle that the dialog handler sets once the user has
 * answered. The completion handler then re-enables the controls that
 * ControlEnabledForSynchronousProcessing turned off and resumes analysis and playback. The file
 * also holds checks run before a sync starts: capacity, mount path, device count and a
 * confirmation for one model.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Compression;
using System.Collections.Generic;
using System.Resources;
using System.Diagnostics;
using System.Data.OleDb;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;

using Zalnodor;
using Zalnodor.PlatformInvoke;
using Zalnodor.DataManager;
using Zalnodor.Music.Database;
using Zalnodor.Music.Database.DAP;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;
using Zalnodor.Utility;
using Zalnodor.Controls;
using Zalnodor.Win32;
using System.Runtime.InteropServices.ComTypes;

namespace Zalnodor
{
	public partial class MainFrameForm : Form, IMessageFilter
	{
		private void backgroundWorkerSync_DoWork(object sender, DoWorkEventArgs e)
		{
			SyncProcWorkerThreadArgs syncArgs = (SyncProcWorkerThreadArgs)e.Argument;
			// The same-name setting is turned into the starting overwrite state here; the problem
			// handler carries it, so an "all" choice made in a dialog can apply to the rest of
			// this sync only.
			Common.ConfirmOverwriteState syncConfirmOverwriteState = InitialConfirmOverwriteState((Zalnodor.DataManager.TrnasSettingSameName)_userSettingAccesser.SameNameSetting);
			Zalnodor.DataManager.TrnasSettingNotTrnas caseOfNotTransferedSettting = (Zalnodor.DataManager.TrnasSettingNotTrnas)_userSettingAccesser.NotTransferSetting;
			ProgressDelegate cbProgressEvent = new ProgressDelegate(this.ReportSyncProgress);
			FileSyncProblemHandler problemHandler = new FileSyncProblemHandler { owner = this, syncConfirmOverwriteState = syncConfirmOverwriteState, caseOfNotTransferedSettting = caseOfNotTransferedSettting };
			FileSyncCallback cbCheckConfirmAnser = new FileSyncCallback(problemHandler.Handle);
			try
			{
				// シンクライブラリに渡すパラメータ設定
				ITargetDevice device = _dbMaster.TargetDevices[_dbMaster.TargetDevice];
				TargetExtendInfo extend = GetTargetExtendInfo(device);

				#region v1.2.1.0
				// Same condition that TargetConditionSettingBeforeSynchronize asks the user to
				// confirm: an "08TOS" device with Sync_Stat 0 is synced with RecoverSync set on
				// the master.
				bool recoverFlag = false;
				if ((extend.Sync_Stat == 0) && (extend.ModelType == "08TOS"))
				{
					recoverFlag = true;
				}
				#endregion

				string mountPath = _managedPathContext.GetRealPath(device.TargetFolder);

				if (String.IsNullOrEmpty(extend.RegisterdProduct))
				{
					// An empty registered product is filled in before the device record is saved
					// below.
					extend.RegisterdProduct = ManagedPathContext.RegisterdProductForDevice;
				}

				// State 3 is stored and saved before any transfer starts; it is replaced by 2 only
				// in the success block at the end, so a failed or thrown sync leaves 3 on the
				// device.
				extend.Sync_Store(Assembly.GetExecutingAssembly().GetName().Version, 3);
				SetTargetExtendInfo(device, extend);
				_dbMaster.UpdateDevice(device);

				WriteOnlyTargetDeviceConfigSetting(mountPath, device);

				// シンクライブラリのメイン関数呼び出し
				DAPTransferor dapTransferor = new DAPTransferor();
				// The player's database files are deleted before the sync; the device database
				// that the sync works on is kept, and the player files are written again after it.
				dapTransferor.DeleteDapDB(device);
				// The second argument is true; the database is disposed in the finally below even
				// when SyncToTarget throws.
				IUSBDatabase2 usbDb = DatabaseObjectBuilder.OpenUSBDatabase(device, true);
				try
				{
					if (recoverFlag)
					{
						MasterDBObject3 dbMaster3 = (MasterDBObject3)_dbMaster;
						// This cast assumes the master object is a MasterDBObject3 whenever the
						// recovery condition holds.
						dbMaster3.RecoverSync = true;
					}

					// Progress goes to ReportSyncProgress and per-file problems go to the handler
					// built above; a false result skips the DAP transfer and the state-2 update.
					bool result = _dbMaster.SyncToTarget(usbDb, device, cbProgressEvent, cbCheckConfirmAnser);
					if (result)
					{
						_IsOnePassCompleted = true;

						// Only "09GALDENIX" gets the info table from the master; every other model
						// is given the running assembly version instead.
						if (extend.ModelType == "09GALDENIX")
						{
							dapTransferor.Run(usbDb, device, cbProgressEvent, _dbMaster.GetInfoTable());
						}
						else
						{
							dapTransferor.Run(usbDb, device, cbProgressEvent, Assembly.GetExecutingAssembly().GetName().Version);
						}
					}
					e.Result = result;
				}
				finally
				{
					if (usbDb != null)
					{
						usbDb.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				// SyncIOExceptionError blocks this worker until the user closes the error box, if
				// a handler is attached; the result is then false.
				System.Diagnostics.Trace.WriteLine(ex.StackTrace);
				SyncIOExceptionError(ex.Message);
				e.Result = false;
			}
			// 同期処理に成功した場合はSyncStatを"成功":2にセットする。
			if (true.Equals(e.Result))
			{
				// Runs only when the sync returned true; the device is read again and state 2 is
				// stored and written the same way as state 3 above. A failure here still turns the
				// result to false.
				try
				{
					ITargetDevice device = _dbMaster.TargetDevices[_dbMaster.TargetDevice];
					TargetExtendInfo extend = GetTargetExtendInfo(device);
					extend.Sync_Store(Assembly.GetExecutingAssembly().GetName().Version, 2);
					SetTargetExtendInfo(device, extend);
					string mountPath = _managedPathContext.GetRealPath(device.TargetFolder);
					_dbMaster.UpdateDevice(device);
					WriteOnlyTargetDeviceConfigSetting(mountPath, device);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.StackTrace);
					SyncIOExceptionError(ex.Message);
					e.Result = false;
				}
			}
		}
		private void backgroundWorkerSync_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Each progress report sets the button enabled and repaints it after the panel update.
			syncExcuteButton.Enabled = true;
			SyncProcWorkerThreadProgressResult syncArgs = (SyncProcWorkerThreadProgressResult)e.UserState;
			this.UpdateSyncPanelProgress(syncArgs.Now, syncArgs.Max, true);
			syncExcuteButton.Invalidate();
		}
		private void backgroundWorkerSync_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The worker's result is unboxed as a bool; DoWork sets it on every path through its
			// try/catch.
			SyncRunWorkerCompleted((bool)e.Result, syncExcuteButton);
		}
		private void SyncRunWorkerCompleted(bool result, IxdavoSyncButton syncButton)
		{
			// UIスレッドよりバックグラウンド解析再開処理を呼び出す。
			if (backgroundFP.IsSuspended)
			{
				// A suspended background job is resumed; otherwise analysis is resumed through
				// BackgroundAnalyzeResume.
				backgroundFP.Resume();
			}
			else
			{
				this.BackgroundAnalyzeResume();
			}

			//同期ボタンを通常表示に
			syncButton.AnimationStop();

			// The completion box appears only when the sync returned true and no cancel is
			// pending; a cancelled or failed sync goes straight to the clean-up below.
			if (!_syncCancel && result.Equals(true))
			{
					// 同期完成メッセージ
					UpdateSyncPanelProgress(1, 1, true);
					Activate();
					MessageBox.Show(Zalnodor.Properties.Resources.String_SyncProc_Completed, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			_dbMaster.RefreshView();
			syncButton.Enabled = true;

			// Clears and hides the progress after the optional 1/1 display shown with the
			// completion message.
			UpdateSyncPanelProgress(0, 0, false);

			IsSynchronousProcessing = false;

			RefreshFileListView();

			// ターゲットデバイスの空き容量を更新する
			UpdateTargetFreeSpace();

			UpdateTargetFileSystemWatcher();

			ControlEnabledForSynchronousProcessing(true);

			// Playback is resumed last, after the controls are enabled again.
			PlaybackResumeAfterSynchronization();
		}

		#region ファイルの上書き確認ダイアログ
		/// <summary>
		/// nowState is passed by ref so a choice such as "all yes" changes the state for every
		/// later file in the same sync. AlwaysOverwrite and LatestOverwrite both return ReTransfer
		/// here without a dialog. Cancel and any unlisted state return StopSynchronous.
		/// </summary>
		private FileSyncAnswer SyncConfirmOverwrite(string filePath, ref Common.ConfirmOverwriteState nowState)
		{
			if (nowState.Equals(Common.ConfirmOverwriteState.AlwaysOverwrite))
			{
				return FileSyncAnswer.ReTransfer;
			}
			if (nowState.Equals(Common.ConfirmOverwriteState.AlwaysSkip))
			{
				return FileSyncAnswer.NoTransfer;
			}
			if (nowState.Equals(Common.ConfirmOverwriteState.LatestOverwrite))
			{
				return FileSyncAnswer.ReTransfer;
			}
			if (nowState.Equals(Common.ConfirmOverwriteState.StopAndDialog))
			{
				FileSyncAnswer answer = FileSyncAnswer.ReTransfer;
				// The result is reset to None before the dialog opens, so a dialog closed without
				// a choice falls to the default case of ChangeOverwriteState.
				this._confirmOverwriteDialogResult = Common.ConfirmDialogResult.None;
				ISynchronizeInvoke invoke = this.OnConfirmOverwriteShowDialog.Target as ISynchronizeInvoke;
				if (invoke != null && invoke.InvokeRequired)
				{
					// BeginInvoke is asynchronous; the wait below is what keeps the worker from
					// reading the result before the user answers.
					invoke.BeginInvoke(this.OnConfirmOverwriteShowDialog, new object[] { filePath });
				}
				else
				{
					this.OnConfirmOverwriteShowDialog(filePath);
				}

				// ConfirmOverwriteShowDialog sets this handle only after storing the dialog
				// result.
				this._syncConfirmOverwriteWaitHandle.WaitOne();
				// Example: AllNo gives NoTransfer and changes the state to AlwaysSkip, so the next
				// file returns NoTransfer at the top of this method with no dialog.
				nowState = ChangeOverwriteState(nowState, this._confirmOverwriteDialogResult, out answer);
				return answer;
			}
			return FileSyncAnswer.StopSynchronous;
		}
		private Common.ConfirmOverwriteState InitialConfirmOverwriteState(Zalnodor.DataManager.TrnasSettingSameName caseOfSamaFileNameSetting)
		{
			switch (caseOfSamaFileNameSetting)
			{
				case (Zalnodor.DataManager.TrnasSettingSameName.AlwaysOverwrite):
					return Common.ConfirmOverwriteState.AlwaysOverwrite;
				case (Zalnodor.DataManager.TrnasSettingSameName.LatestOverwrite):
					return Common.ConfirmOverwriteState.LatestOverwrite;
				case (Zalnodor.DataManager.TrnasSettingSameName.NotOverwrite):
					return Common.ConfirmOverwriteState.AlwaysSkip;
				case (Zalnodor.DataManager.TrnasSettingSameName.StopAndDialog):
				// StopAndDialog and any unknown setting both start in StopAndDialog, so an
				// unexpected value always leads to asking the user.
				default:
					return Common.ConfirmOverwriteState.StopAndDialog;
			}
		}
		private Common.ConfirmOverwriteState ChangeOverwriteState(Common.ConfirmOverwriteState nowState, Common.ConfirmDialogResult userSelect, out FileSyncAnswer answer)
		{
			switch (userSelect)
			{
				// Any unlisted result, including None, stops the sync and puts the state back to
				// StopAndDialog.
				default:
					nowState = Common.ConfirmOverwriteState.StopAndDialog;
					answer = FileSyncAnswer.StopSynchronous;
					break;
				case (Common.ConfirmDialogResult.Yes):
				// Yes, Overwrite and No answer for this file only and leave nowState unchanged.
				case (Common.ConfirmDialogResult.Overwrite):
					answer = FileSyncAnswer.ReTransfer;
					break;
				case (Common.ConfirmDialogResult.No):
					answer = FileSyncAnswer.NoTransfer;
					break;
				case (Common.ConfirmDialogResult.AllYes):
					answer = FileSyncAnswer.ReTransfer;
					nowState = Common.ConfirmOverwriteState.AlwaysOverwrite;
					break;
				case (Common.ConfirmDialogResult.AllNo):
					answer = FileSyncAnswer.NoTransfer;
					nowState = Common.ConfirmOverwriteState.AlwaysSkip;
					break;
				case (Common.ConfirmDialogResult.Cancel):
					answer = FileSyncAnswer.StopSynchronous;
					// Cancel stores the Cancel state, which SyncConfirmOverwrite maps to
					// StopSynchronous for any later call.
					nowState = Common.ConfirmOverwriteState.Cancel;
					break;
			}
			return nowState;
		}
		private event ConfirmOverwriteShowDialogDelegate OnConfirmOverwriteShowDialog;
		private void ConfirmOverwriteShowDialog(string overwriteFile)
		{
			using (var dialog = new ConfirmOverwiteForm(Zalnodor.Properties.Resources.String_ConfirmSyncOverwrite_FollowingAlreadyTransfered, overwriteFile))
			{
				dialog.ShowDialog(this);
				// The result is stored before the handle is set, so the waiting worker reads the
				// new value.
				_confirmOverwriteDialogResult = dialog.ConfirmOverwriteDialogResult;
			}
			this._syncConfirmOverwriteWaitHandle.Set();
		}
		#endregion

		#region ライトエラー時のエラー対応ダイアログ
		/// <summary>
		/// Continue skips the file without asking; StopAndDialog asks; any other setting stops the
		/// sync. Unlike the overwrite case, the setting is not changed by the answer.
		/// </summary>
		private FileSyncAnswer SyncConfirmWriteError(string filePath, Zalnodor.DataManager.TrnasSettingNotTrnas nowState, Exception exReason)
		{
			if (nowState.Equals(Zalnodor.DataManager.TrnasSettingNotTrnas.Continue))
			{
				return FileSyncAnswer.NoTransfer;
			}
			if (nowState.Equals(Zalnodor.DataManager.TrnasSettingNotTrnas.StopAndDialog))
			{
				FileSyncAnswer answer = FileSyncAnswer.ReTransfer;
				_confirmWriteErrorDialogResult = Common.ConfirmDialogResult.None;
				ISynchronizeInvoke invoke = this.OnConfirmSyncWriteErrorShowDialog.Target as ISynchronizeInvoke;
				if (invoke != null && invoke.InvokeRequired)
				{
					invoke.BeginInvoke(this.OnConfirmSyncWriteErrorShowDialog, new object[] { filePath, exReason });
				}
				else
				{
					this.OnConfirmSyncWriteErrorShowDialog(filePath, exReason);
				}

				// This waits on the same handle as the overwrite dialog;
				// ConfirmWriteErrorShowDialog sets it.
				this._syncConfirmOverwriteWaitHandle.WaitOne();
				if (_confirmWriteErrorDialogResult.Equals(Common.ConfirmDialogResult.Retry))
				{
					answer = FileSyncAnswer.ReTransfer;
				}
				else if (_confirmWriteErrorDialogResult.Equals(Common.ConfirmDialogResult.Abort))
				{
					answer = FileSyncAnswer.StopSynchronous;
				}
				else if (_confirmWriteErrorDialogResult.Equals(Common.ConfirmDialogResult.Ignore))
				{
					answer = FileSyncAnswer.NoTransfer;
				}
				else
				{
					// ダイアログ押下でエスケープした場合
					answer = FileSyncAnswer.ReTransfer;
				}
				return answer;
			}
			return FileSyncAnswer.StopSynchronous;
		}
		// エクセプション発生時のエラーメッセージ表示
		private FileSyncAnswer SyncIOExceptionError(string errorMessage)
		{
			// With no handler attached the method neither shows anything nor waits. It returns
			// ReTransfer in both cases.
			if (this.OnIOErrorShowDialog != null)
			{
				ISynchronizeInvoke syncInvoke = this.OnIOErrorShowDialog.Target as ISynchronizeInvoke;
				syncInvoke.BeginInvoke(this.OnIOErrorShowDialog, new object[] { errorMessage });
				// Waits on the stop handle, which SyncIOErrorShowDialog sets after the message box
				// closes.
				this._syncConfirmSyncStopWaitHandle.WaitOne();
			}
			return FileSyncAnswer.ReTransfer;
		}

		private event ConfirmSyncWriteErrorShowDialogDelegate OnConfirmSyncWriteErrorShowDialog;
		private void ConfirmWriteErrorShowDialog(string errorFile, Exception exReason)
		{
			string errorMessage = Zalnodor.Properties.Resources.String_SyncProc_WriteError;
			if (exReason != null)
			{
				// The exception message, when there is one, goes on its own line under the fixed
				// write-error text.
				errorMessage += "\n";
				errorMessage += exReason.Message;
			}
			using (var dialog = new ConfirmSyncFileWriteErrorForm(errorMessage, errorFile))
			{
				dialog.ShowDialog(this);
				_confirmWriteErrorDialogResult = dialog.ConfirmWriteErrorDialogResult;
			}
			this._syncConfirmOverwriteWaitHandle.Set();
		}
		#endregion

		#region シンク中断ダイアログ
		private event ConfirmSyncAbortShowDialogDelegate OnConfirmSyncAbortShowDialog;
		private void ConfirmSyncAbortShowDialog()
		{
			// No is the default button; choosing it clears _syncCancel under the lock so the sync
			// goes on, while Yes leaves the flag as it was.
			if (MessageBox.Show(this, Zalnodor.Properties.Resources.String_SyncProc_DoesAbortSyncProc,
				this.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2).Equals(DialogResult.No))
			{
				lock (this)
				{
					_syncCancel = false;
				}
			}
			// Set in both cases, so a worker waiting on the stop handle always wakes.
			this._syncConfirmSyncStopWaitHandle.Set();
		}
		#endregion

		#region エクセプション発生時ダイアログ
		private event IOErrorShowDialogDelegate OnIOErrorShowDialog;
		private void SyncIOErrorShowDialog(string errorMessage)
		{
			MessageBox.Show(this, errorMessage, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			// Set only after the modal box closes; this is what unblocks the worker in
			// SyncIOExceptionError.
			this._syncConfirmSyncStopWaitHandle.Set();
		}
		#endregion

		#region CDマウントパス未設定時のエラーダイアログ
		private bool CheckTargetFolder(uint targetId)
		{
			bool result = true;
			ITargetDevice tagetObj;
			ITargetDictionary TargetDevices = _dbMaster.ReadDevices();
			// A device id not found in the list is not an error: the method returns true and shows
			// nothing.
			if (TargetDevices.TryGetValue(targetId, out tagetObj).Equals(true))
			{
				// TargetFolderのパスが存在しない場合はエラー
				string mountPath = this._managedPathContext.GetRealPath(tagetObj.TargetFolder);
				// Only a null or empty real path fails the check; whether the path exists is not
				// tested here.
				if (mountPath == null || mountPath == "")
				{
					MessageBox.Show(Zalnodor.Properties.Resources.String_NoExistFolderPathForCDImage,
						this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					result = false;
				}
			}
			return result;
		}
		#endregion

		// Methods
		/// <summary>
		/// 同期処理中など、コンテンツ操作を禁止する必要がある場合に、コンテンツ操作に
		/// 関連したコントロールを非活性にする
		/// </summary>
		/// <param name="enabled">コンテンツ操作可能かどうか</param>
		private void ControlEnabledForSynchronousProcessing(bool enabled)
		{
			//入れ物(コンテンツが入っている場所を誘導できないから)を非活性に
			splitContainer_NavigationFileListSplit.Enabled = enabled;

			//ToolBarを非活性に
			toolBar_FileImport.Enabled = enabled;
			// toolBar_Property is also set by EditMenuEnabledForSynchronousProcessing below, with
			// the same value.
			toolBar_FolderImport.Enabled = enabled;
			toolBar_NewPlaylist.Enabled = enabled;
			toolBar_AutoPlaylist.Enabled = enabled;
			toolBar_OptionSetting.Enabled = enabled;
			toolBar_LibraryUpdate.Enabled = enabled;
			toolBar_Property.Enabled = enabled;

			//検索バーを非活性にする
			searchBar_SearchIcon.Enabled = enabled;
			searchBar_SelectedItemIcon.Enabled = enabled;
			searchBar_SelectItemList.Enabled = enabled;
			// The search text box is switched through its ControlEnabled property rather than
			// Enabled.
			searchBar_SearchText.ControlEnabled = enabled;

			//プレイヤーを非活性にする
			ixdavoPlayerPanel.Enabled = enabled;
			// Playback controls are off during a sync; PlaybackResumeAfterSynchronization runs
			// only after they are re-enabled.
			playerButtonPanel.Enabled = enabled; // 音量や再生コントロールの非活性対応

			//メニューを非活性
			FileMenuEnabledForSynchronousProcessing(enabled);
			EditMenuEnabledForSynchronousProcessing(enabled);
			PlayMenuEnabledForSynchronousProcessing(enabled);
			//表示メニュー(画面描画に関連)は隠すので非活性制御の必要なし
			ToolMenuEnabledForSynchronousProcessing(enabled);
			//ヘルプは不要

			// 登録解除/PortableSetting/UpdateForTheLatestVersionボタン/Subscribeボタンの
			// enabled制御
			TargetInfoPanelEnabledForSync(enabled);
		}
		// ファイルメニューのメニュー活性
		/// <summary>
		/// ファイルメニューの各サブメニューを活性化/非活性化する
		/// </summary>
		/// <param name="enabled">活性化の場合true</param>
		private void FileMenuEnabledForSynchronousProcessing(bool enabled)
		{
			// On enable the playlist menus are not forced on; UpdateCreatePlaylistMenuEnabled
			// decides their state, while on disable both are forced off.
			if (enabled == true)
			{
				this.UpdateCreatePlaylistMenuEnabled();
			}
			else
			{
				// 新規作成/自動作成の各ボタンを無効化する
				mainMenu_FileMenu_NewPlaylist.Enabled = false;
				mainMenu_FileMenu_AutoPlaylist.Enabled = false;
			}
			mainMenu_FileMenu_FileImport.Enabled = enabled;
			mainMenu_FileMenu_FolderImport.Enabled = enabled;
			mainMenu_FileMenu_ExportPlaylist.Enabled = enabled;
			mainMenu_FileMenu_CleanupDatabase.Enabled = enabled;
			// Every other entry here simply follows the flag.
			mainMenu_FileMenu_AddCdrFolder.Enabled = enabled;	// v1.1.3.2 CDRフォルダの取り込み
		}
		// 編集メニューのメニュー活性
		/// <summary>
		/// 編集メニューの各サブメニューを活性化/非活性化する
		/// </summary>
		/// <param name="enabled">活性化の場合true</param>
		private void EditMenuEnabledForSynchronousProcessing(bool enabled)
		{
			mainMenu_EditMenu_Copy.Enabled = enabled;
			mainMenu_EditMenu_Paste.Enabled = enabled;
			mainMenu_EditMenu_Property.Enabled = enabled; // 同期挟んで再度タグが書き換えられるのの対応
			toolBar_Property.Enabled = enabled;
			mainMenu_EditMenu_Delete.Enabled = enabled;
			mainMenu_EditMenu_SelectAll.Enabled = enabled;
		}
		// 再生メニューのメニュー活性
		/// <summary>
		/// 再生メニューの各サブメニューを活性化/非活性化する
		/// </summary>
		/// <param name="enabled">活性化の場合true</param>
		private void PlayMenuEnabledForSynchronousProcessing(bool enabled)
		{
			mainMenu_PlayMenu_Play.Enabled = enabled;
			mainMenu_PlayMenu_IntroSkipPlay.Enabled = enabled;
			mainMenu_PlayMenu_Next.Enabled = enabled;
			mainMenu_PlayMenu_Previous.Enabled = enabled;
			mainMenu_PlayMenu_VolumeDown.Enabled = enabled;
			mainMenu_PlayMenu_VolumeUp.Enabled = enabled;
			mainMenu_PlayMenu_VolumeMute.Enabled = enabled;
		}
		// ツールメニューのメニュー活性
		/// <summary>
		/// ツールメニューの各サブメニューを活性化/非活性化する
		/// </summary>
		/// <param name="enabled">活性化の場合true</param>
		private void ToolMenuEnabledForSynchronousProcessing(bool enabled)
		{
			// Only these two tool menu entries are controlled; the others keep their state during
			// a sync.
			mainMenu_ToolMenu_UpdateLibrary.Enabled = enabled;
			mainMenu_ToolMenu_OptionSetting.Enabled = enabled;
		}

		#region ターゲットサイズより同期対象容量が大きい場合はエラー
		// ターゲットサイズより同期対象容量が大きいか
		private bool TargetTotalSizeChecBoforeSynchronousProcessing(uint targetId)
		{
			bool result = true;

			// 同期対象容量の総和
			ulong syncTargetSize = GetTargetTotalSize(targetId);
			// ターゲットサイズ
			ITargetDictionary TargetDevices = this._dbMaster.ReadDevices();
			ITargetDevice device;
			bool success = TargetDevices.TryGetValue(targetId, out device);
			// An unknown device id leaves the result true, so the sync is not blocked by this
			// check.
			if (success)
			{
				// TargetSize is scaled by 1024 × 1024; for example 2048 gives 2,147,483,648, and a
				// sum of exactly that size still passes because the test is strict.
				ulong size = device.TargetSize * 1024UL * 1024UL;
				if (size < syncTargetSize)
				{
					string message = Zalnodor.Properties.Resources.String_WriteError_NoFreeAreaForWritting;
					MessageBox.Show(message, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					result = false;
				}
			}
			return result;
		}
		#endregion

		#region PeekTimerAndPaintMessageメソッド
		/// <summary>
		/// タイマー完了通知を受け取ると呼び出され、処理を行なう。
		/// </summary>
		private void PeekTimerAndPaintMessage()
		{
			// Removes and dispatches only WM_PAINT and WM_TIMER messages, keeping painting and
			// timers alive during a long UI-thread wait; input messages stay queued.
			const int WM_PAINT = 0x000F;
			const int WM_TIMER = 0x0113;
			Win32API.MSG message = new Win32API.MSG();
			// Paint is tried first on each pass, then timer; the loop ends only when both queues
			// are empty, so a steady stream of timers keeps it running.
			while (true)
			{
				if (Win32API.PeekMessage(ref message, 0, WM_PAINT, WM_PAINT, Win32API.PeekMsgOption.Remove) == false &&
					Win32API.PeekMessage(ref message, 0, WM_TIMER, WM_TIMER, Win32API.PeekMsgOption.Remove) == false)
				{
					break;
				}

				Win32API.DispatchMessage(ref message);
			}
		}
		#endregion

		#region イベントハンドラ
		/// <summary>
		/// BackgroundWorkerを初期化する。
		/// </summary>
		private void IntializeSTABackgroundWorker()
		{
			// The worker and its three handlers are created once; a later call does nothing, so
			// handlers are never attached twice.
			if (backgroundWorkerSync == null)
			{
				backgroundWorkerSync = new STABackgroundWorker();
				backgroundWorkerSync.DoWork += new DoWorkEventHandler(backgroundWorkerSync_DoWork);
				// BackgroundWorkerの処理完了時イベント追加
				backgroundWorkerSync.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerSync_RunWorkerCompleted);
				backgroundWorkerSync.ProgressChanged += new ProgressChangedEventHandler(backgroundWorkerSync_ProgressChanged);
			}
		}
		#endregion 
		/// <summary>
		/// 選択中デバイスの同期前設定確認を行います
		/// </summary>
		/// <returns>処理状態</returns>
		private bool TargetConditionSettingBeforeSynchronize()
		{
			// With no selected device in the list, nothing is asked and the sync does not start.
			if (!_dbMaster.TargetDevices.ContainsKey(_dbMaster.TargetDevice)) { return false; }

			ITargetDevice currentTargetDevice = _dbMaster.TargetDevices[_dbMaster.TargetDevice];
			TargetExtendInfo ExtendInfo = this.GetTargetExtendInfo(currentTargetDevice);

			// mモード＋同期未実行時はメッセージ表示
			if (ExtendInfo.Sync_Stat == 0 &&
				ExtendInfo.ModelType == "08TOS")
			{
				string message = Zalnodor.Properties.Resources.String_Confirm_PreviousMyMusicFolderWillBeDeleted;
				// Cancel stops the sync; OK lets DoWork proceed with RecoverSync set for this
				// device.
				if (MessageBox.Show(message, AssemblyInfoAccesser.ProductName,
					MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 接続できる機器数制限を超えていた場合メッセージを表示
		/// </summary>
		/// <returns>メッセージが表示される場合はFalse、しない場合はTrue</returns>
		private bool TargetsExceedsTheAllowedLimitMessageBox()
		{
			bool result = true;

			// 20台以上の場合、機器選択ダイアログを開く前にエラーメッセージを表示します
			if (this._dbMaster.TargetDevices.Count >= 20)
			{
				string message = Zalnodor.Properties.Resources.String_Message_TargetsExceedsTheAllowedLimit;
				MessageBox.Show(message, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				result = false;
			}

			return result;
		}

        /// <summary>
        /// QuickTimeが使用可能かどうかの状態を取得します。
        /// </summary>
        private bool IsQuickTimeAvailable
        {
            get
            {
                bool result = true;
                try
                {
                    // A zero return is followed by TerminateQTML; a non-zero return still counts
                    // as available, and only an exception makes the result false.
                    if (QTMLClient.InitializeQTML(0) == 0)
                    {
                        QTMLClient.TerminateQTML();
                    }
                }
                catch (Exception)
                {
                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// クロスフェードの選択中ターゲットへの適用可否を判定します
        /// </summary>
        private bool IsAvailableCrossfadeOnSelectedTarget()
        {
            #region ターゲットデータの検索
            // With no selected device in the list, crossfade is reported as unavailable.
            if (!_dbMaster.TargetDevices.ContainsKey(_dbMaster.TargetDevice)) { return false; }

            ITargetDevice currentTargetDevice = _dbMaster.TargetDevices[_dbMaster.TargetDevice];

            TargetExtendInfo extendInfo =
                this.GetTargetExtendInfo(currentTargetDevice);
            #endregion

            #region クロスフェードの適用可否の判定
            // Exact matches only; model types such as "08TOS" or "09GALDENIX" return false.
            if (extendInfo.ModelType == "08" ||
                extendInfo.ModelType == "09")
            {
                return true;
            }
            #endregion

            return false;
        }
	}
}
