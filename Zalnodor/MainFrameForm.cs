/*
 * Drives synchronization of the music library to the selected target device from the main form's
 * sync button. The button is enabled only when the database's current target resolves to a real
 * folder. The button's progress circle and tooltip come from a two-phase percentage.
 * ExecuteSynchronization runs its checks in order, pauses background analysis and playback,
 * registers the dialog callbacks, sets the processing flag and hands a value-type argument to
 * backgroundWorkerSync. A second click while a sync is running only raises _syncCancel, which is
 * written inside a lock on the form.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using Zalnodor.Common;
using Zalnodor.Controls;
using Zalnodor.Music.COM;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Utility;
using Zalnodor.Win32;
using AMG.Lasso;
using System.Web;
using System.Runtime.Serialization.Formatters.Soap;
using Zalnodor.Lasso;

namespace Zalnodor
{
	/// <summary>
	/// MainWindowForm
	/// </summary>
	public partial class MainFrameForm : Form, IMessageFilter
	{

		/// <summary>
		/// Created by IntializeSTABackgroundWorker on every sync run, just before RunWorkerAsync is
		/// called with the target arguments.
		/// </summary>
		private STABackgroundWorker backgroundWorkerSync;

		private Common.ConfirmDialogResult _confirmOverwriteDialogResult;
		private Common.ConfirmDialogResult _confirmWriteErrorDialogResult;
		private const string _bataVersionString = "";
		private const int C_DELETE_PROGRESS_ITEM_MIN_COUNT = 10;

		private bool _lockfileListViewSort;
		private bool _resumePlayback = false;

		///<summary>
		/// インポート系処理完了フラグを設定します。
		///
		/// <returns>インポート系処理完了フラグ</returns>
		///</summary>
		private bool _synchronousProcessing = false;


		/// <summary>
		/// リムーバブルインポート処理をキャンセルします。
		/// </summary>
		private bool _syncCancel = false;

		/// <summary>
		/// 並列処理を通過済みかどうか
		/// </summary>
		private bool _IsOnePassCompleted;

		private Timer _amazonTimer = null;

		/// <summary>
		/// オブジェクトを破棄するのに必要なデザイナ変数です。
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// ターゲット情報の管理フォルダパスをターゲット情報編集画面に渡すための情報。
		/// </summary>
		private IManagedFilePath _targetInfoManagedFolderPath;
		private uint _orgTargetId;
		private Image _orgIcon;
		private Music.Types.TargetExtendInfo _orgExtInfo;
		//フォーカスのあっているリストビューにてコンテキストメニューの操作を既に一度抜けているか
		private bool _fileListViewContextMenuCancel = false;

		//リストビューが抜けるたびに更新されてしまうので、それを防ぐフラグ
		private bool _fileListViewUpdateDisable = false;

		/// <summary>
		/// 最後に選択したターゲットノード
		/// </summary>
		private IxdavoLibraryTargetTreeNode _selectedTargetNode = null;

		/// <summary>
		/// 音楽再生
		/// </summary>
		private MusicPlayer _musicPlayer;

		/// <summary>
		/// 次曲再生
		/// </summary>
		private DelegateNextPlaybackSong _nextPlaybackSong;

		/// <summary>
		/// メインコントローラ
		/// </summary>
		private SplitContainerMainController _splitConMainController;

		/// <summary>
		/// スプラッシュ画面
		/// </summary>
		private Form _splash;
		private BackgroundWorker _backgroundWorkerSplash;

		/// <summary>
		/// Supplies both the device list and the id of the currently selected target (TargetDevice)
		/// that the sync button acts on.
		/// </summary>
		Music.Database.IMasterDatabase2 _dbMaster;
		private string _dbConnectionString;

		//ライブラリ検索対象
		private Common.SearchType _inputSearchType = SearchType.All;

		/// <summary>
		/// デバイス情報
		/// </summary>
		IDictionary<uint, ITargetDevice> _dbDevices;

		/// <summary>
		/// パス管理
		/// </summary>
		private ManagedPathContext _managedPathContext;

		/// <summary>
		/// ライブラリー表示フラグ
		/// </summary>
		private bool _selectedLibraryView = true;

		#region 外部プログラムアクセス時のエラー処理

		/// <summary>
		/// 外部プログラムアクセス時のエラー発生デリゲート
		/// </summary>
		/// <param name="iExtProgAccessErrorID">エラーID</param>
		public delegate void ExtProgAccessErrorDelegate(int iExtProgAccessErrorID);

		/// <summary>
		/// 外部プログラムアクセス時のエラー発生イベント
		/// </summary>
		public event ExtProgAccessErrorDelegate ExtProgAccessError;

		/// <summary>
		/// 外部プログラムアクセス時のエラー発生ハンドラ
		/// </summary>
		/// <param name="iExtProgAccessErrorID">エラーID</param>
		private void ExtProgAccessErrorHandler(int iExtProgAccessErrorID)
		{
			// The null check avoids invoking the event when nothing is subscribed, so an error ID
			// with no listeners is dropped silently.
			if (ExtProgAccessError != null)
			{
				ExtProgAccessError(iExtProgAccessErrorID);
			}
		}

		#endregion

		private Size _lastSize;
		private Point _lastLocation;

		private bool _updateTargetFreeSpace = false;

		private bool _updateNumberOfFilesDisplay;

		#region BackgroundAnalyze関連
		/// <summary>
		/// 分析モジュール
		/// </summary>
		private BackgroundAnalyze _backgroundAnalyzeModule;

		private ImageList _dragImage;

		#endregion

		/// <summary>
		/// Puts the sync button in its idle state: enablement follows the current target, and the
		/// progress is reset to 0 with the default tooltip, because enabled is false.
		/// </summary>
		private void InitializeSyncPanel()
		{
			this.UpdateSyncButtonEnabled();
			this.UpdateSyncPanelProgress(0, 0, false);
		}

		/// <summary>
		/// 同期ボタンの有効/無効を設定する
		/// </summary>
		private void UpdateSyncButtonEnabled()
		{
			// The button is enabled only when IsActiveTargetDevice finds the current target and
			// resolves it to a non-empty real path.
			if (IsActiveTargetDevice())
			{
				this.syncExcuteButton.Enabled = true;
			}
			else
			{
				this.syncExcuteButton.Enabled = false;
			}
		}

		/// <summary>
		/// インポート系処理完了フラグを設定します。
		///
		/// <returns>インポート系処理完了フラグ</returns>
		///</summary>
		private bool IsSynchronousProcessing
		{
			get
			{
				return _synchronousProcessing;
			}
			set
			{
				_synchronousProcessing = value;
			}
		}

		/// <summary>
		/// 選択ターゲットの情報を取得する
		/// </summary>
		/// <returns>
		/// <c>true</c> 有効なターゲット項目が存在する
		/// <c>false</c> 有効なターゲット項目が存在しない
		/// </returns>
		private bool IsActiveTargetDevice()
		{
			bool ret = false;
			// The device list is read fresh from the database on each call, rather than from the
			// cached _dbDevices field.
			ITargetDictionary tarDevs = _dbMaster.ReadDevices();

			ITargetDevice targetData;
			// Looks up the database's current TargetDevice id; an unknown id leaves ret false.
			bool f = ((IDictionary<uint, ITargetDevice>)tarDevs).TryGetValue(
				_dbMaster.TargetDevice, out targetData);

			if (f)
			{
				// 接続先ターゲットパスを取得できない場合は、オブジェクトが生成されているのにターゲットリストに表示されていない
				string path = _managedPathContext.GetRealPath(targetData.TargetFolder);
				// A null or empty real path counts the same as a missing device.
				if (path == null || path == "")
				{
					ret = false;
				}
				else
				{
					ret = true;
				}
			}
			return ret;
		}

		#region Syncパネルのプログレスバー

		/// <summary>
		/// Syncボタンの状態を制御する
		/// </summary>
		/// <param name="now"></param>
		/// <param name="max"></param>
		/// <param name="enabled"></param>
		private void UpdateSyncPanelProgress(int now, int max, bool enabled)
		{
			if (enabled)
			{
				// Clamps overshoot; for example now=120 and max=100 are treated as 100/100, which
				// shows 90% before the first pass and 100% after.
				if (now > max)
				{
					now = max;
				}

				// _IsOnePassCompleted picks the phase; ExecuteSynchronization resets it to false
				// at the start of every sync.
				int percentage = GetSyncProgressValue(now, max, _IsOnePassCompleted);
				string s = string.Format("{0}%", percentage);
				// プログレスサークルボタン表示
				this.syncExcuteButton.Percentage = percentage;
				this.toolTipMainFrame.SetToolTip(this.syncExcuteButton, s);

			}
			else
			{
				// プログレスサークルの初期化
				this.syncExcuteButton.Percentage = 0;
				// When disabled, the percentage is never computed, so the max=0 passed by
				// InitializeSyncPanel is never divided by.
				this.toolTipMainFrame.SetToolTip(this.syncExcuteButton, Properties.Resources.String_SyncButton);
			}
		}

		/// <summary>
		/// プログレスバーの表示数値を取得する
		/// 直列＋並列の場合、表示割合は50％固定
		/// </summary>
		/// <param name="now"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		private int GetProgressParcentage(int now, int max)
		{
			// Integer math over twice the maximum caps the result at 50; for example now=30 and
			// max=60 give 3000/120 = 25.
			return (100 * now) / (max * 2);
		}

		/// <summary>
		/// プログレスバーの表示割合を算出する
		/// </summary>
		/// <param name="now"></param>
		/// <param name="max"></param>
		/// <param name="isOnePathCompleted"> trueは並列の場合にAを通った状態を示す </param>
		/// <returns></returns>
		private int GetSyncProgressValue(int now, int max, bool isOnePathCompleted)
		{
			int ret = 0;
			if (isOnePathCompleted == false)
			{
				// The first pass fills 0 to 90%; for example now=50 and max=100 give 100*(0.5*0.9)
				// = 45.
				ret = (int)(100 * (((float)now / max) * 0.9));
			}
			else
			{
				// The second pass fills the last 10% on top of 90; for example now=50 and max=100
				// give 100*(0.05+0.9) = 95.
				ret = (int)(100 * ((((float)now / max) / (10f)) + 0.9));
			}
			return ret;
		}
		#endregion

		#region syncAbortButton_Click

		/// <summary>
		/// 同期中止ボタンを押したときの動作を設定する
		/// </summary>
		private void syncAbortButton_Click(object sender, EventArgs e)
		{
			// The cancel flag is only set here; the worker reacts to it, and the button itself is
			// disabled by ExecuteSynchronization.
			lock (this)
			{
				_syncCancel = true;
			}
		}
		#endregion

		#region SyncExcuteButton_Click_EventHandler

		/// <summary>
		/// Sync処理実行
		/// </summary>
		private void SyncExcuteButton_Click_EventHandler(object sender, EventArgs e)
		{
			ExecuteSynchronization(_dbMaster.TargetDevice, this.syncExcuteButton);
		}

		#endregion

		#region ExecuteSynchronization

		/// <summary>
		/// Sync処理を実行する
		/// </summary>
		/// <param name="targetId">TargetID</param>
		/// <param name="syncButton">同期ボタン</param>
		private void ExecuteSynchronization(uint targetId, IxdavoSyncButton syncButton)
		{
			// Id 0 is treated as no target selected, and nothing at all happens.
			if ( targetId == 0 || syncButton == null ) {
				return;
			}

			// 同期処理中の場合、クリックされたときにキャンセルにする
			if (IsSynchronousProcessing == true)
			{
				// 追加同期中断処理
				syncAbortButton_Click(this, EventArgs.Empty);
				// While a sync is running, a click turns into an abort request, and the button
				// stays disabled until the run finishes.
				syncButton.Enabled = false;
				return;
			}

			// The folder check runs before anything is suspended, so failing here leaves
			// background analysis and playback untouched.
			if (this.CheckTargetFolder(targetId).Equals(false))
			{
				return;
			}

			// Lassoバックルント解析停止
			BackgroundAnalyzeSuspend();
			// Both background analysis and the background FP work are paused before the device
			// size check.
			backgroundFP.Suspend();

			// Usbデバイスサイズをチェックする
			bool ret;
			// The capacity check runs after the background work is paused; on false the method
			// returns here.
			ret = TargetTotalSizeChecBoforeSynchronousProcessing(targetId);
			if (ret.Equals(false))
			{
				return;
			}

			// CrossFadeの効果を知らせるため
			if (!this.ComfirmCrossfadeSettings(targetId))
			{
				return;
			}

			// 同期の前に拡張情報を更新する
			UpdateExtInfoBeforeSynchronization();

			// 追加同期中断フラグ
			_syncCancel = false;

			// 追加並列処理を未完了に更新
			_IsOnePassCompleted = false;

			// 同期ボタンを停止中の表示に変更
			syncButton.Enabled = false;

			// Value-type argument, so only TargetId is set before it is boxed into RunWorkerAsync.
			SyncProcWorkerThreadArgs args;
			args.TargetId = targetId;

			// OnConfirmOverwriteShowDialogの再登録チェック
			if (this.OnConfirmOverwriteShowDialog == null)
			{
				// Handlers are added only when the event is empty, so repeated syncs do not stack
				// duplicate subscriptions to the same dialog method.
				OnConfirmOverwriteShowDialog += new ConfirmOverwriteShowDialogDelegate(this.ConfirmOverwriteShowDialog);
			}
			// OnConfirmSyncAbortShowDialogの再登録チェック
			if (this.OnConfirmSyncAbortShowDialog == null)
			{
				OnConfirmSyncAbortShowDialog += new ConfirmSyncAbortShowDialogDelegate(this.ConfirmSyncAbortShowDialog);
			}
			// OnConfirmSyncWriteErrorShowDialogの再登録チェック
			if (this.OnConfirmSyncWriteErrorShowDialog == null)
			{
				OnConfirmSyncWriteErrorShowDialog += new ConfirmSyncWriteErrorShowDialogDelegate(this.ConfirmWriteErrorShowDialog);
			}
			// OnIOErrorShowDialogの再登録チェック
			if (this.OnIOErrorShowDialog == null)
			{
				OnIOErrorShowDialog += new IOErrorShowDialogDelegate(this.SyncIOErrorShowDialog);
			}

			//追加処理中フラグ設定
			this.IsSynchronousProcessing = true;

			// 同期前に再生を一時停止する
			PlaybackSuspendBeforeSynchronization();

			// ウィンドウ状態更新
			ControlEnabledForSynchronousProcessing(false);

			// バックグラウンドワーカー
			IntializeSTABackgroundWorker();

			// FileSystemWatcherの停止
			StopTargetFileSystemWatcher();

			// 停止中にするボタン
			syncButton.Enabled = true;

			// 同期前のターゲット条件設定
			if (TargetConditionSettingBeforeSynchronize())
			{
				ITargetDevice mcInfo = _dbMaster.TargetDevices[targetId];

				Music.Types.TargetExtendInfo tmpInfo = this.GetTargetExtendInfo(mcInfo);
				// Only targets of model "08TOS" whose stored sync status is 0 get the recovery
				// step before syncing.
				if (tmpInfo.Sync_Stat == 0 && tmpInfo.ModelType == "08TOS")
				{
					string tmpRealMcPath = _managedPathContext.GetRealPath(mcInfo.TargetFolder);

					if (recoverV20Target(tmpRealMcPath)) //v2.0復旧処理
					{
						// Records the running assembly's version with status 1, so the next sync
						// skips this recovery.
						tmpInfo.Sync_Store(Assembly.GetExecutingAssembly().GetName().Version, 1);

						//メモリ上の不整合を修正
						SetTargetExtendInfo(mcInfo, tmpInfo);

						//復旧したので、リストアの必要性はなし→Status1に
						_dbMaster.UpdateDevice(mcInfo);
						// The corrected device is saved both to the database and to the config
						// file in the target's real folder, keeping the two consistent.
						this.WriteTargetDeviceConfigSetting(tmpRealMcPath, mcInfo);
					}
				}

				//前処理OKなので同期ボタン押下処理を実施 
				this.backgroundWorkerSync.RunWorkerAsync(args);
				// 同期ボタンのアニメーション開始
				syncButton.AnimationStart();
			}
			else
			{
				// 実施処理の終了/キャンセル処理を行う
				SyncRunWorkerCompleted(false, syncButton);
			}
		}

		#endregion
	}
}
