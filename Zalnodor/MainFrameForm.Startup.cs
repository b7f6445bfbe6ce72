/*
 * Starts the main window and holds the helpers it uses at startup and for target and playlist
 * setup. The constructor shows a splash form on a background worker, prepares the database layer,
 * path context and music player, builds the controls, runs InitializeApplication and every
 * delegate in _PartialInitializer, and then registers the form as a message filter. If any step
 * throws, the splash is cancelled and the exception is rethrown. InitializeApplication opens,
 * creates or migrates the database file before the device list is read. Other helpers restore and
 * save window placement, clamp splitters after a resize, create a target through a retrying wizard
 * loop, act on pending flash-update request files, and build unique playlist names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.XPath;
using Zalnodor.Common;
using Zalnodor.Controls;
using Zalnodor.DataManager;
using Zalnodor.DeviceManager;
using Zalnodor.Lasso;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Player;
using Zalnodor.Music.Types;
using Zalnodor.Properties;
using Zalnodor.Utility;
using Zalnodor.Win32;

namespace Zalnodor
{
    public partial class MainFrameForm : System.Windows.Forms.Form, IMessageFilter
    {
        #region constructor
        /// <summary>
        /// The order of steps matters here: the database builder and path context are set up before
        /// the objects that depend on them are created, the UI culture is set before
        /// InitializeComponent, and partial initializers run only after the controls and database
        /// are ready.
        /// </summary>
        public MainFrameForm()
        {
            // A static setting, so it is assigned before any object that builds cross-fade files
            // is created. The folder sits under the user's local application data.
            Music.File.CrossFadeFileBuilder.CrossFadeFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalnodor_Corporation", "KMEEX", "KmeCrossFade");

            //スプラッシュスクリーンを表示する
            SplashScreenShow();

            // Any failure during construction closes the splash and rethrows, so no half-built
            // form is returned.
            try
            {
                // Setup must run before CreateMasterDBObject2 below, which builds the master
                // database object that later calls such as OpenDatabase and ReadDevices use.
                DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));

                // The path context is configured with the IsRegisterdProduct value before
                // ManagedPathContext.Create is called a few lines below.
                ManagedPathContext.Setup(IsRegisterdProduct);
                _dbMaster = DatabaseObjectBuilder.CreateMasterDBObject2();

                //メディアプレイヤーオブジェクトを生成
                _musicPlayer = new Zalnodor.Music.Player.MusicPlayer();
                _managedPathContext = ManagedPathContext.Create();

                //コマンドライン引数を取得
                GetCommandLineStartUpArgs();

                //動的部分のコンポーネント初期化
                InitializeComponent();

                // These two designer-created menu items are hidden after InitializeComponent has
                // built them, so they never appear in the context menus.
                this.contextMenu_ArtistAlbum_SearchAlbum.Visible = false;
                this.webSearchAmazonToolStripMenuItem.Visible = false;

                // Minimum panel sizes are set before InitializeApplication and any window-position
                // restore can resize the form.
                InitializeSplitContainer();
                
                InitializeApplication();

                // Each registered delegate receives this form. They run after
                // InitializeApplication, so they see initialized controls and an open database.
                foreach (var subDelegate in _PartialInitializer)
                {
                    subDelegate(this);
                }

                // With a handler attached, the DataGridView no longer shows its default error
                // dialog for cell data errors, and this handler does nothing with them.
                fileListDataGridView.DataError += (sender1, arg1) => { return; };
            }
            catch(Exception)
            {
                // Cancels the splash worker, then rethrow keeps the original stack trace for the
                // caller.
                SplashScreenClose();
                throw;
            }

            //フィルター登録（IxdavoTextBoxCommandKeydonw()内で使用）
            Application.AddMessageFilter(this);
        }
        #endregion

        /// <summary>
        /// Creates and shows the splash form on a BackgroundWorker thread, separate from the form
        /// being constructed. _splash points to it while it is shown, and the worker runs until
        /// CancelAsync is requested.
        /// </summary>
        void SplashScreenShow()
        {

            _backgroundWorkerSplash = new BackgroundWorker();
            _backgroundWorkerSplash.WorkerSupportsCancellation = true;

            _backgroundWorkerSplash.DoWork += (sender, e) =>
            {
                var worker = (BackgroundWorker)sender;
                // The using block disposes the splash form once cancellation ends the loop.
                using (SplashScreenForm splash = new SplashScreenForm(
                    AssemblyInfoAccesser.ProductName,
                    AssemblyInfoAccesser.Version ?? "",
                    AssemblyInfoAccesser.Copyright))
                {
                    // The worker thread runs no message loop, so the form is painted by explicit
                    // Refresh calls, first here and then every 50 ms inside the loop.
                    splash.Show();
                    splash.Refresh();
                    _splash = splash;
                    // The loop polls CancellationPending, so after SplashScreenClose the splash
                    // closes within about one 50 ms sleep.
                    while (worker.CancellationPending.Equals(false))
                    {
                        Thread.Sleep(50);
                        splash.Refresh();
                    }
                }
                // Cleared after disposal so that no other code reaches a disposed splash form
                // through _splash.
                _splash = null;
            };

            // When the worker finishes, its reference is dropped. SplashScreenClose dereferences
            // this field, so it relies on the worker still being alive.
            _backgroundWorkerSplash.RunWorkerCompleted += (sender, e) =>
                {
                    _backgroundWorkerSplash = null;
                };

            _backgroundWorkerSplash.RunWorkerAsync();

        }
        void SplashScreenClose()
        {
            // Only requests cancellation; the worker's own loop notices the flag and closes the
            // form.
            _backgroundWorkerSplash.CancelAsync();
        }

        /// <summary>
        /// Auto-reset: each Set releases one waiting thread and the handle returns to unsignaled.
        /// It starts unsignaled.
        /// </summary>
        private EventWaitHandle _syncConfirmOverwriteWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// Same auto-reset behaviour as the handle above, kept separately for the sync-stop
        /// confirmation.
        /// </summary>
        private EventWaitHandle _syncConfirmSyncStopWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        
        /// <summary>
        /// KeyDownでは有効だが、KeyPressでは無効だとProgramatically
        /// textBox.Text = string.Emptyを実行するとエラーが出るためのフラグです。
        /// </summary>
        private bool _allowTextChanedEvent = true;

        /// <summary>
        /// LassoAnalize()（プレビュー再生前にバックグラウンドでアナライズする処理)用
        /// </summary>
        private string analyzingSongID = "";

        #region Lassoが使用可能かどうかの処理
        
        /// <summary>
        ///　Lassoの初期化情報を制御するクラス
        /// </summary>
        private LassoInit _lassoInit = new LassoInit();

        /// <summary>
        /// 背景解析対象となる曲を自動で探してくれるクラス
        /// </summary>
        private BackgroundFingerPrintAnalyzer backgroundFP = new BackgroundFingerPrintAnalyzer();

        #endregion

        /// <summary>
        /// 変更されたターゲット名
        /// </summary>
        private string _orgTargetName = string.Empty;

        /// <summary>
        /// Double-clicks on level-0 nodes (the target roots) are ignored; any deeper node starts
        /// playback through Playback_DoubleClick.
        /// </summary>
        private void libraryTargetTreeView_DoubleClick(object sender, EventArgs e)
        {
            if (libraryTargetTreeView.SelectedNode.Level != 0)
            {
                Playback_DoubleClick(sender, e);
            }
        }

        /// <summary>
        /// ライブラリの左に表示されているデータベース上に存在しているPlaylistに新たにPlaylistを作ります。
        /// </summary>
        private void CreateCdrFolder()
        {
            // MaxTargetAllowLimit以上なら
            if (!TargetsExceedsTheAllowedLimitMessageBox())
            {
                // falseで返ってきたので抜け
                return;
            }

            // The same wizard instance is reused across retries, so after RetrySetting it reopens
            // with the values the user already entered.
            using (CdrTargetInitWizardForm frm = new CdrTargetInitWizardForm(_dbMaster))
            {
                bool retry = true;
                // The loop repeats only when creation fails (a write failure or an exception) and
                // RetrySetting has been called. Cancelling the wizard or a successful creation
                // ends it.
                while (retry)
                {
                    if (frm.ShowDialog().Equals(DialogResult.OK))
                    {
                        //ターゲットに関する情報を取得
                        CdrTargetSettingInfo targetSettingInfo = frm.TargetSettingInfo;
                        //ターゲット機器のインスタンスを取得する
                        ITargetDevice newDevice = frm.CdrTargetDeviceInfo;

                        //デバイスのサポート機能オブジェクトを作成
                        TargetExtendInfo extInfo = new TargetExtendInfo();
                        // Model type and name come from the wizard. An empty model type selects
                        // the first branch of the conditional-settings block below.
                        extInfo.ModelType = targetSettingInfo.modelType;
                        extInfo.ModelName = targetSettingInfo.modelName;

                        // Only models that allow conditional settings get the condition dialog.
                        // Other models go to the else branch with their features turned off.
                        if (IsConditionalSettingAvailableModel(targetSettingInfo.modelType))
                        {
                            //コンフィグのサポート機能オブジェクトを作成
                            if (targetSettingInfo.modelType == string.Empty)
                            {
                                //KME3機の場合
                                extInfo.EnableAlbumArt = false;
                                // In this branch album art, normalize and the intro scan are off
                                // and tag update is on; the M3U flag is not set here.
                                extInfo.EnableNormalize = false;
                                extInfo.EnableSabiIntroScan = false;
                                extInfo.EnableUpdateTag = true;

                            }
                            else
                            {
                                //KME4機の場合
                                extInfo.EnableAlbumArt = true;
                                // In this branch album art, normalize and the intro scan are on,
                                // and M3U playlists are explicitly off.
                                extInfo.EnableNormalize = true;
                                extInfo.EnableSabiIntroScan = true;

                                //HDV-909,HDV-707専用の機能
                                extInfo.EnableM3UPlaylist = false;
                            }
                            //このターゲット用の機能オブジェクトが作成できたので、ターゲット設定条件を表示
                            TargetConditionFormBase dlg = TargetConditionFormBase.Create(newDevice, extInfo);
                            // The dialog edits this object. Its result is taken back only on OK;
                            // on any other result the defaults chosen above are kept.
                            dlg.ExtendInfo = extInfo;
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                extInfo = dlg.ExtendInfo;
                            }
                        }
                        else
                        {
                            // For models without conditional settings these features are turned
                            // off. EnableUpdateTag is not assigned in this branch.
                            extInfo.EnableAlbumArt = false;
                            extInfo.EnableNormalize = false;
                            extInfo.EnableSabiIntroScan = false;
                            extInfo.EnableSabiIntroScan = false;
                            extInfo.EnableM3UPlaylist = false;
                        }

                        //この時点でのドライブの残りサイズを更新
                        extInfo.AvailableAreaSize = GetRealTargetFreeArea(newDevice);

                        //機能オブジェクトをストアドプロシージャを介して、共通セットアップファイルに保存
                        extInfo.Sync_Store(Assembly.GetExecutingAssembly().GetName().Version, 1);

                        //機能オブジェクトを、ターゲットデバイスに設定
                        SetTargetExtendInfo(newDevice, extInfo);

                        // The wait cursor is restored in the finally block, whether creation
                        // succeeds or throws.
                        Cursor = System.Windows.Forms.Cursors.WaitCursor;

                        // MainFrameForm（親）が描画される前に無効化すると不整合を
                        // おこすのでステータスバーの更新完了を待つ
                        Win32API.PeekPaintMessage();

                        // Stays false only when the device and its tree node were created; the
                        // finally block uses it to end the retry loop.
                        bool fillRetry = false;

                        try
                        {
                            //ターゲットを作成する。
                            string targetFolderFullPath = _managedPathContext.GetRealPath(newDevice.TargetFolder);

                            //ターゲット詳細設定ファイルを作成する
                            bool isWrite = this.WriteTargetDeviceConfigSetting(targetFolderFullPath, newDevice);
                            // Only after the device config file is written is the device added to
                            // the database and shown in the tree. This keeps database and disk in
                            // step.
                            if (isWrite)
                            {
                                _dbMaster.AddDevice(newDevice);

                                // Begin/End update wraps the node addition and playlist refresh,
                                // so the tree redraws once.
                                libraryTargetTreeView.BeginUpdateTreeView();

                                libraryTargetTreeView.AddTargetNode(targetSettingInfo.targetName, newDevice.TargetID, targetSettingInfo.targetIcon,
                                                                    null, new FlashUpdateTargetUserData(false));

                                // 飛躍対応 機種判定文字列追加
                                if (newDevice.TargetPlayer != "HDV-909" && newDevice.TargetPlayer != "HDV-707")
                                {
                                    // Default playlists are created for every model string except
                                    // the two checked here.
                                    CreateDefaultPaylists(newDevice);
                                }
                                RefreshTargetPlaylist(newDevice.TargetID, null);
                                libraryTargetTreeView.EndUpdateTreeView();

                                // Selecting the new target's song list happens after
                                // EndUpdateTreeView, once the tree has been redrawn.
                                libraryTargetTreeView.SelectTargetAllSongs(newDevice.TargetID);
                            }
                            else
                            {
                                // The config write failed, so the wizard is prepared to be shown
                                // again with the user's entries.
                                fillRetry = true;
                                frm.RetrySetting();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from path resolution, writing or database insertion is
                            // shown to the user, and the wizard is offered again.
                            fillRetry = true;
                            MessageBox.Show(ex.Message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            frm.RetrySetting();
                        }
                        finally
                        {
                            Cursor = System.Windows.Forms.Cursors.Default;
                            // Success ends the loop; a failure leaves retry true, so the wizard
                            // reopens.
                            if (fillRetry.Equals(false))
                            {
                                retry = false;
                            }
                        }

                    }
                    else
                    {
                        //キャンセルが押されたので処理を抜ける
                        retry = false;
                    }
                }
            }
            // Runs after the loop whatever the outcome, so the create-playlist menu reflects the
            // current target count.
            UpdateCreatePlaylistMenuEnabled();
        }

        /// <summary>
        /// Deleteが押下された時の処理
        /// </summary>
        /// <param name="deleteNode"></param>
        private void LibraryTargetTreeView_DeleteKeyUp(IxdavoLibraryTargetTreeNode deleteNode)
        {
            DeleteNode(deleteNode);
        }

        /// <summary>
        /// フラッシュアップデート要求ファイルが存在した場合、ユーザーに要求ファイルの実行確認を促す
        /// </summary>
        /// <param name="node"></param>
        /// <returns>処理を続行するか</returns>
        private bool ConfirmFalshUpdateFormDisplay(IxdavoLibraryTargetTreeNode node)
        {
            //falseで返したら、それ以上処理をしなくなる
            bool needMoreProcess = false;

            // Returns false for a null node and for nodes that are not flash-update nodes. It
            // returns true when no request files are found. Once the dialog is shown, it returns
            // true only if the user answered Yes.
            if (node == null)
            {
                return false;
            }

            if (node.IsFlashUpdateNode == false)
            {
                //フラッシュアップデートが認識できるターゲットではない
                return false;
            }

            //ドライブ名の取得
            string driveName = node.DriveLetter;
            // For a target with no known drive letter, its real folder path is taken. If the
            // device is not found, driveName stays empty.
            if (string.IsNullOrEmpty(node.DriveLetter))
            {
                ITargetDevice tempDev;
                if(this._dbMaster.TargetDevices.TryGetValue(node.TargetID, out tempDev))
                {
                     string realFolderFullPath = _managedPathContext.GetRealPath(tempDev.TargetFolder);
                     // The full folder path, not a bare drive letter, is passed on to
                     // ReadTocRequest and MakeUpdateRequestFilePath in this case.
                     driveName = realFolderFullPath; //フォルダパスからドライブ文字列取得
                }
                
            }

            //TocRequestFileRecordのファイル群を取得する
            string[] files = ReadTocRequest(driveName);
            // A missing or empty request list means there is nothing to confirm, so the caller
            // continues.
            if (files == null || files.Length <= 0)
            {
                //要求ファイルが確認できなかった
                return true; //続行可
            }

            //要求ファイルとして認識されているファイルのフルパスを生成する
            string flashupdateRequestFileFullPath = MakeUpdateRequestFilePath(driveName);

            //要求ファイルがあるのでユーザーに確認を促す
            using (ConfirmFlushUpdateForm dlg = new ConfirmFlushUpdateForm())
            {
                // Any answer other than Yes leaves needMoreProcess false, so the caller stops.
                if (dlg.ShowDialog() == DialogResult.Yes)
                {
                    //YESだった場合
                    switch (dlg.OperationMode)
                    {
                        // The request file is deleted and the node updated only when
                        // execFlushupdate reports success; on failure nothing changes.
                        case ConfirmFlushUpdateOperationMode.Update:
                            //フラッシュアップデの実行
                            if (execFlushupdate(files, driveName))
                            {
                                //実行が成功の場合で、かつ。要求ファイルが残っている場合は要求ファイルを削除する
                                if (System.IO.File.Exists(flashupdateRequestFileFullPath) == true)
                                {
                                    System.IO.File.Delete(flashupdateRequestFileFullPath);
                                }

                                // An initialized target keeps its node, and it gets its device
                                // icon and a FlashUpdateTargetUserData built with false. An
                                // uninitialized one is removed from the tree by drive name.
                                if (node.Initialized == true)
                                {
                                    //既存ターゲットの場合は、左に表示されているターゲットの更新マーク情報を更新する

                                    ITargetDevice targetDevice = this._dbMaster.TargetDevices[node.TargetID];
                                    libraryTargetTreeView.ChangeTargetInfo(node.TargetID, null, targetDevice.Icon.CreateBitmap(), new FlashUpdateTargetUserData(false));
                                }
                                else
                                {
                                    //新規ターゲットの場合は、左のターゲットを削除する
                                    libraryTargetTreeView.RemoveTarget(driveName);
                                }
                            }
                            break;

                        // Pending leaves the request file on disk and only updates the node's icon
                        // and user data. Uninitialized targets show the unknown-device image.
                        case ConfirmFlushUpdateOperationMode.Pending:
                            if (node.Initialized == true)
                            {
                                ITargetDevice targetDevice = this._dbMaster.TargetDevices[node.TargetID];
                                libraryTargetTreeView.ChangeTargetInfo(node.TargetID, null, targetDevice.Icon.CreateBitmap(), new FlashUpdateTargetUserData(false));
                            }
                            else
                            {
                                libraryTargetTreeView.ChangeTargetInfo(node.TargetID, null, CommonImageResource.unknown_device, new FlashUpdateTargetUserData(false));
                            }
                            break;

                        // Delete removes the request file without running the update, then updates
                        // the node as in the Pending case.
                        case ConfirmFlushUpdateOperationMode.Delete:
                            
                            //FlashUpdateRequestファイルの削除
                            if (System.IO.File.Exists(flashupdateRequestFileFullPath) == true)
                            {
                                System.IO.File.Delete(flashupdateRequestFileFullPath);
                            }

                            if (node.Initialized == true)
                            {
                                ITargetDevice targetDevice = this._dbMaster.TargetDevices[node.TargetID];
                                libraryTargetTreeView.ChangeTargetInfo(node.TargetID, null, targetDevice.Icon.CreateBitmap(), new FlashUpdateTargetUserData(false));
                            }
                            else
                            {
                                libraryTargetTreeView.ChangeTargetInfo(node.TargetID, null, CommonImageResource.unknown_device, new FlashUpdateTargetUserData(false));
                            }
                            break;
                    }
                    // Set for every Yes answer, including when the update in the Update case did
                    // not succeed.
                    needMoreProcess = true;
                }
            }
            return needMoreProcess;
        }

        /// <summary> 選択されているターゲットノードが変わったかを調べる </summary>
        private bool IsSelectedNodeChanged
        {
            get
            {
                // Compares object references: a newly selected node, or a selection of null where
                // a node was stored, counts as a change.
                IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();
                if (_selectedTargetNode != node)
                {
                    return true;
                }
                return false;
            }
        }

        private List<OverflowPlaylistForm.PlaylistInfo> _otherPlaylistListForLibrary = new List<OverflowPlaylistForm.PlaylistInfo>();
        private List<OverflowPlaylistForm.PlaylistInfo> _otherPlaylistListForTarget = new List<OverflowPlaylistForm.PlaylistInfo>();
        private Point _displayItemContextMenuClickPoint = Point.Empty;

        /// <summary>
        /// データベースファイルのパス
        /// </summary>
        private string _localAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalnodor_Corporation", "KMEEX", "zalnodor.db");

        /// <summary>
        /// 旧バージョンのデータベースファイルのパス
        /// </summary>
        private string _localAppDataPathOld = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalnodor_Corporation", "zalnodor.db");

        private UserSettingAccesser _userSettingAccesser = new UserSettingAccesser();
        /// <summary>
        /// Starts true.
        /// </summary>
        private bool _initializingDeviceManager = true;
        private TargetDeviceFileSystemWatcher _targetFileSystemWatcher = new TargetDeviceFileSystemWatcher();

        /// <summary>
        /// 表示言語を設定する
        /// </summary>
        private void GetCommandLineStartUpArgs()
        {
            // Despite its name, this method reads no arguments. It fixes the UI culture to
            // Japanese, and it runs before InitializeComponent so the form's resources load for
            // that culture.
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture("ja");
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Device arrival and removal notices are passed on with their raw wParam and
                // lParam.
                case 0x0219: // WM_DEVICECHANGE
                    DeviceChangeWindowMessageHandler(m.WParam, m.LParam);
                    break;
                // The custom message carries its value in wParam, narrowed to int.
                case WM_USER_UPDATE_LIBRARY: // WM_USER + 1
                    UpUpdateLibraryUserMessaheHandler(m.WParam.ToInt32());
                    break;
            }
            // The base handler runs for every message, including the two handled above, so default
            // processing is kept.
            base.WndProc(ref m);
        }

        /// <summary>
        /// ユニットマスクから最初のドライブ文字を取得する
        /// </summary>
        private string FirstDriveFromMask(uint unitmask)
        {
            // Bit 0 stands for drive A, bit 1 for B, and so on. With mask 0x0C (binary 1100), bits
            // 0 and 1 are clear, the loop stops at index 2, and the result is "C".
            int index = 0;
            for (; index < 26; index++)
            {
                if ((unitmask & 1u) == 1u)
                {
                    break;
                }
                unitmask >>= 1;
            }
            return ((char)('A' + index)).ToString();
        }

        private void InitializeSplitContainer()
        {
            // The left panel keeps at least 198 pixels and the right at least 550, and the
            // splitter starts at the left minimum.
            splitContainer_MainFrame.Panel1MinSize = 198;
            splitContainer_MainFrame.Panel2MinSize = 550;
            splitContainer_MainFrame.SplitterDistance = 198;
            // The lower panel of the right-side split keeps at least 150 pixels and the upper at
            // least 80.
            splitContainer_NavigationFileListSplit.Panel1MinSize = 80;
            splitContainer_NavigationFileListSplit.Panel2MinSize = 150;
        }

        /// <summary>
        /// フォームのサイズ変更後にスプリッタの位置を補正する
        /// </summary>
        private void CheckSplitContainerSizeAfterFormSized()
        {
            // If the panels no longer fit the client width, the splitter is moved so the right
            // panel keeps its minimum. Example: width 900, distance 400, Panel2 width 550,
            // splitter 4 gives 954 > 900, so the distance becomes 900 − 550 = 350.
            if (ClientSize.Width > splitContainer_MainFrame.Panel2MinSize)
            {
                if (splitContainer_MainFrame.SplitterDistance + splitContainer_MainFrame.Panel2.Width + splitContainer_MainFrame.SplitterWidth > ClientSize.Width)
                {
                    splitContainer_MainFrame.SplitterDistance = ClientSize.Width - splitContainer_MainFrame.Panel2MinSize;
                }
            }

            // The same clamp is applied vertically to the inner split, using the right panel's
            // height in place of the client width.
            if (splitContainer_MainFrame.Panel2.Height > splitContainer_NavigationFileListSplit.Panel2MinSize)
            {
                int totalHeight = splitContainer_NavigationFileListSplit.SplitterDistance + splitContainer_NavigationFileListSplit.Panel2.Height + splitContainer_NavigationFileListSplit.SplitterWidth;
                if (totalHeight > splitContainer_MainFrame.Panel2.Height)
                {
                    splitContainer_NavigationFileListSplit.SplitterDistance = splitContainer_MainFrame.Panel2.Height - splitContainer_NavigationFileListSplit.Panel2MinSize;
                }
            }
        }

        private void InitializeApplication()
        {
            // Assigning the static renderer affects every tool strip in the application, not just
            // this form.
            ToolStripManager.Renderer = new IxdavoToolStripRenderer();

            // Unit label strings are handed to the formatting utilities before any size or bitrate
            // text is produced.
            MemorySizeUtility.Initialize(Resources.String_Unit_GB, Resources.String_Unit_MB);
            MusicFileInfoUtility.Initialize(Resources.String_Unit_kHz, Resources.String_Unit_kbps);

            openFileImportDialog.Title = Resources.String_FileOpneDlalogTitle;
            openFileImportDialog.Filter = Resources.String_FileImportFilter;
            folderImportBrowserDialog.Description = Resources.String_FolderOpenDlalogDiscription;
            folderImportBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

            DragDropDataFormats.Initialize(true);

            // These run in a fixed order; the database is opened and the device list read here,
            // before the analyzer, player and panel setup that follow.
            InitializeLibraryTargetView();
            InitializeArtistAlbumListBox();
            InitializeDataBase();
            InitializeBackgroundAnalizeModule();
            InitionalizeMusicPlayer();
            InitilalizeSearchStarButton();
            InitilizeTargetInforPanel();
        }

        /// <summary>
        /// 前回終了時のウィンドウ位置を復元する
        /// </summary>
        private void SetStartupWindowPosition()
        {
            // The saved placement is applied only when all four edges are nonzero. A rectangle
            // with any edge at 0, for example a window saved at the screen's left edge, leaves the
            // default position in place.
            Win32API.WINDOWPLACEMENT placement = _userSettingAccesser.LastWinPos;
            if (!placement.rcNormalPosition.top.Equals(0) && !placement.rcNormalPosition.left.Equals(0) &&
                !placement.rcNormalPosition.bottom.Equals(0) && !placement.rcNormalPosition.right.Equals(0))
            {
                // Width and height come from the saved edges: left 100 and right 1100 give a width
                // of 1000.
                int width = placement.rcNormalPosition.right - placement.rcNormalPosition.left;
                int height = placement.rcNormalPosition.bottom - placement.rcNormalPosition.top;
                Size = new Size(width, height);
                // _lastSize and _lastLocation are seeded from the restored values, so
                // SetWindowPosition saves the same rectangle if the window is never moved.
                _lastSize = Size;
                Location = new Point(placement.rcNormalPosition.left, placement.rcNormalPosition.top);
                _lastLocation = Location;

                // Show commands 2 and 3 restore minimized and maximized; any other value gives a
                // normal window.
                switch (placement.showCmd)
                {
                    case 2: // SW_SHOWMINIMIZED
                        WindowState = FormWindowState.Minimized;
                        break;
                    case 3: // SW_SHOWMAXIMIZED
                        WindowState = FormWindowState.Maximized;
                        break;
                    default:
                        WindowState = FormWindowState.Normal;
                        break;
                }
            }
        }

        /// <summary>
        /// 現在のウィンドウ位置を保存する
        /// </summary>
        private void SetWindowPosition()
        {
            // The rectangle is built from _lastLocation and _lastSize, not from the form's current
            // bounds.
            Win32API.WINDOWPLACEMENT placement = new Win32API.WINDOWPLACEMENT();
            // The Win32 WINDOWPLACEMENT structure requires its length field to be set to the
            // structure's size.
            placement.Length = Marshal.SizeOf(placement);
            placement.rcNormalPosition.top = _lastLocation.Y;
            placement.rcNormalPosition.bottom = _lastLocation.Y + _lastSize.Height;
            placement.rcNormalPosition.left = _lastLocation.X;
            placement.rcNormalPosition.right = _lastLocation.X + _lastSize.Width;

            // The three FormWindowState values map to show commands 3, 2 and 1, the same numbers
            // SetStartupWindowPosition reads back.
            switch (WindowState)
            {
                case FormWindowState.Maximized:
                    placement.showCmd = 3; // SW_SHOWMAXIMIZED
                    break;
                case FormWindowState.Minimized:
                    placement.showCmd = 2; // SW_SHOWMINIMIZED
                    break;
                case FormWindowState.Normal:
                    placement.showCmd = 1; // SW_SHOWNORMAL
                    break;
            }
            _userSettingAccesser.LastWinPos = placement;
        }

        /// <summary>
        /// QuickTimeがインストールされているかを確認する
        /// </summary>
        private void CheckCOMCompornentExist()
        {
            // When the player reports the component missing and the setting allows it, a notice is
            // shown, and OK stores false so it is not shown again. When the component is present
            // and the flag is off, the flag is reset to true, so a later absence is reported
            // again.
            if (_musicPlayer.IsQuickTimeAvailable.Equals(false))
            {
                if (Properties.Settings.Default.IsDisplayUnavailableQT.Equals(true))
                {
                    using (QuickTimeNotInstalledForm dlg = new QuickTimeNotInstalledForm())
                    {
                        if (dlg.ShowDialog().Equals(DialogResult.OK))
                        {
                            Properties.Settings.Default.IsDisplayUnavailableQT = false;
                            Properties.Settings.Default.Save();
                        }
                    }
                }
            }
            else if (Properties.Settings.Default.IsDisplayUnavailableQT.Equals(false))
            {
                Properties.Settings.Default.IsDisplayUnavailableQT = true;
                Properties.Settings.Default.Save();
            }
        }

        private void StartupPlayerPanelInfoDisplay()
        {
            // Clears the player panel with "0" as the only non-null value, then sets the playback
            // buttons for the empty state.
            UpdatePlayerPanelDisplay(null, null, null, "0", null);
            UpdatePlaybackButtonEnabled();
        }

        /// <summary>
        /// 一覧の表示項目情報を保存する
        /// </summary>
        private void FinalizeDiplayItemInfo()
        {
            // The Rating item is saved under the grid's start-image column rather than its own
            // stored column name.
            string startImageColumnName = fileListDataGridView.GetStartImageColumnName();

            List<DisplayItemInfo> visibleItems = new List<DisplayItemInfo>();
            List<DisplayItemInfo> hiddenItems = new List<DisplayItemInfo>();

            foreach (DisplayItemInfo item in _userSettingAccesser.Items)
            {
                // Each saved item is looked up by its stored column name, so the grid must contain
                // a column with that name.
                DataGridViewColumn column = fileListDataGridView.Columns[item.columnName];
                if (item.itemId.Equals(DisplayItemId.Rating))
                {
                    column = fileListDataGridView.Columns[startImageColumnName];
                }

                DisplayItemInfo info = new DisplayItemInfo();
                info.position = column.DisplayIndex;
                info.visible = column.Visible;
                info.width = column.Width;
                info.columnName = column.Name;
                info.columnHeaderText = column.HeaderText;
                info.itemId = item.itemId;

                if (column.Visible)
                {
                    visibleItems.Add(info);
                }
                else
                {
                    hiddenItems.Add(info);
                }
            }
            // Visible and hidden items are sorted separately. Positions are then renumbered with
            // all visible columns first: three visible and two hidden give positions 0–2 and 3–4.
            visibleItems.Sort();
            hiddenItems.Sort();

            //表示項目、非表示項目の順に並び順を振り直す
            List<DisplayItemInfo> sortedItems = new List<DisplayItemInfo>();
            int position = 0;
            foreach (DisplayItemInfo visibleItem in visibleItems)
            {
                DisplayItemInfo sortedItem = visibleItem;
                sortedItem.position = position;
                sortedItems.Add(sortedItem);
                position++;
            }
            foreach (DisplayItemInfo hiddenItem in hiddenItems)
            {
                DisplayItemInfo sortedItem = hiddenItem;
                sortedItem.position = position;
                sortedItems.Add(sortedItem);
                position++;
            }
            _userSettingAccesser.Items = sortedItems;
        }

        /// <summary>
        /// 新しいプレイリストを作成する
        /// </summary>
        /// <returns>作成したプレイリスト名（失敗時は空文字）</returns>
        private string CreateNewPlylist(uint targetId, TreeViewPlaylistIcon iconType, string defauleName)
        {
            bool isCreated = false;
            bool isExceeded = false;

            // The keys of this dictionary are the target's existing playlist names; they are used
            // both for the limit check and for finding a free name.
            Dictionary<string, string> playlistNames = _dbMaster.GetAllPlaylistNames(targetId);
            // The limit is checked against the number of existing names, so reaching
            // MaxPlaylistAllowLimit already blocks creation.
            if (playlistNames.Count >= PlaylistDefines.MaxPlaylistAllowLimit)
            {
                isExceeded = true;
            }

            if (isExceeded.Equals(true))
            {
                MessageBox.Show(Resources.String_PlaylistExeedAllowLimit, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }

            string newPlaylistName = CreateNewPlaylistName(playlistNames, defauleName);
            try
            {
                _dbMaster.AddNewPlaylist(targetId, newPlaylistName);
                isCreated = true;
            }
            catch (MusicRecordException ex)
            {
                string message = null;
                // A duplicate name gets its own message; every other record error gets a generic
                // one.
                if (ex.errorType == MusicRecordException.ErrorType.SameName)
                {
                    message = Resources.String_SamePlaylistNameErrorForAddNewPlaylist;
                }
                else
                {
                    message = Resources.String_UnknownErrorForAddNewPlaylist;
                }
                MessageBox.Show(message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            playlistNames.Clear();

            // An empty string tells callers that nothing was created, whether the limit was
            // reached or AddNewPlaylist failed.
            if (!isCreated)
            {
                return string.Empty;
            }
            return newPlaylistName;
        }

        private string CreateNewPlylist(uint targetId, TreeViewPlaylistIcon iconType)
        {
            // Same as the overload above, with the default new-playlist name from resources as the
            // base name.
            return CreateNewPlylist(targetId, iconType, Resources.String_NewPlaylistName);
        }

        /// <summary>
        /// 既存のプレイリスト名と重複しないプレイリスト名を作成する
        /// </summary>
        private string CreateNewPlaylistName(Dictionary<string, string> dictPlaylistName, string candidateName)
        {
            int number = 0;
            string playlistName = candidateName;
            // Existing names are the dictionary keys. Numbering
            // starts at 1, so "Name", "Name(1)" and "Name(2)" are used in turn.
            while (dictPlaylistName.ContainsKey(playlistName))
            {
                number++;
                playlistName = candidateName + "(" + number.ToString() + ")";
            }
            return playlistName;
        }

        /// <summary>
        /// データベースを開く（存在しない場合は作成する）
        /// </summary>
        private void InitializeDataBase()
        {
            //旧バージョンのデータベースがあれば移行する
            if (!System.IO.File.Exists(_localAppDataPath) && System.IO.File.Exists(_localAppDataPathOld))
            {
                // Migration runs only when the new file is missing and the old one exists. Its
                // directory is created first, so DatabaseUpdater can write the new file.
                string directoryName = Path.GetDirectoryName(_localAppDataPath);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
                DatabaseUpdater.UpdateKME2ToKME3(_localAppDataPathOld, _localAppDataPath);
            }

            // The local-application-data path is preferred. If no file exists there, a zalnodor.db
            // beside the executable is used instead, when present.
            _dbConnectionString = _localAppDataPath;
            if (!System.IO.File.Exists(_dbConnectionString))
            {
                string startupDbPath = Application.StartupPath;
                startupDbPath = Path.Combine(startupDbPath, "zalnodor.db");
                if (System.IO.File.Exists(startupDbPath))
                {
                    _dbConnectionString = startupDbPath;
                }
            }

            // If the file is missing, its directory is created and a new database is created and
            // opened. Any other database error is rethrown to the constructor, which closes the
            // splash.
            try
            {
                _dbMaster.OpenDatabase(_dbConnectionString);
            }
            catch (MusicDatabaseException ex)
            {
                if (ex.errorType == MusicDatabaseException.ErrorType.FileNotFound)
                {
                    if (!Directory.Exists(Path.GetDirectoryName(_dbConnectionString)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(_dbConnectionString));
                    }
                    _dbMaster.CreateDatabase(_dbConnectionString);
                    _dbMaster.OpenDatabase(_dbConnectionString);
                }
                else
                {
                    throw;
                }
            }

            // The device list is read only after the database is open, whether it was opened
            // directly or freshly created.
            _dbDevices = _dbMaster.ReadDevices();
        }
    }
}
