/*
 * Drives the main window's library/target tree, target devices, the startup library update, file
 * list helpers, column display settings, some menu actions and adding songs to target playlists.
 * Selecting a tree node sets _dbMaster's current target and playlist, refreshes the views and
 * panels, and flags the free-space display for an idle-time update. Volume arrival and removal
 * come from WM_DEVICECHANGE messages, mapped to folders listed in the ZALNODOR_DEVICES environment
 * variable, and from a startup scan of those folders. Most edits go through _dbMaster, followed by
 * RefreshView and a view refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Zalnodor.Common;
using Zalnodor.Controls;
using Zalnodor.DataManager;
using Zalnodor.Music.Database;
using Zalnodor.Music.Types;
using Zalnodor.Utility;
using Zalnodor.Win32.VolumeInformation;

namespace Zalnodor
{
    public partial class MainFrameForm : System.Windows.Forms.Form, IMessageFilter
    {
        #region ライブラリ・ターゲットツリー

        /// <summary>
        /// ライブラリ・ターゲットツリーの初期化(イベントとコンテキストメニュー)
        /// </summary>
        private void InitializeLibraryTargetView()
        {
            // Subscribes the tree's events to the handlers in this region and hands the tree two
            // callbacks, one for deciding drops and one for building drag data.
            libraryTargetTreeView.SetupControl("ライブラリ", "すべての曲");
            libraryTargetTreeView.AfterSelect += LibraryTargetTreeView_AfterSelect;
            libraryTargetTreeView.AfterLabelEdit += LibraryTargetTreeView_AfterLabelEdit;
            libraryTargetTreeView.DoubleClick += libraryTargetTreeView_DoubleClick;
            libraryTargetTreeView.DragDrop += LibraryTargetTreeView_DragDrop;
            libraryTargetTreeView.DeleteKeyUp += LibraryTargetTreeView_DeleteKeyUp;
            libraryTargetTreeView.IsAllowedDropMethod = IsAllowDropOnTreeView;
            libraryTargetTreeView.CreateDragDataMethod = CreateDragDataForTreeView;

            libraryTargetContextMenu.Opening += LibraryTargetContextMenu_Opening;
            libraryTargetContextMenu_Delete.Click += LibraryTargetContextMenu_Delete_Click;
            // Rename puts the selected node into label edit; the new text arrives in
            // LibraryTargetTreeView_AfterLabelEdit.
            libraryTargetContextMenu_Rename.Click += (s, e) => BeginEditSelectedNode();
            libraryTargetContextMenu_NewPlaylist.Click += mainMenu_FileMenu_NewPlaylist_Click;
            libraryTargetContextMenu_NewDynamicPlaylist.Click += mainMenu_FileMenu_AutoPlaylist_Click;
            libraryTargetContextMenu_WriteCDR.Click += (s, e) => SyncButton_Click(s, e);
            libraryTargetContextMenu_Property.Click += LibraryTargetContextMenu_Property_Click;
        }

        private void LibraryTargetContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Items are enabled by node type: delete and rename for targets and playlists, new
            // playlists for any node with a nonzero target ID, CD-R writing only for targets, and
            // properties for targets or dynamic playlists.
            IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();
            bool isTarget = node != null && node.Type == IxdavoLibraryTargetTreeViewNodeType.Target;
            bool isPlaylist = node != null && (node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist || node.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist);
            libraryTargetContextMenu_Delete.Enabled = isTarget || isPlaylist;
            libraryTargetContextMenu_Rename.Enabled = isTarget || isPlaylist;
            libraryTargetContextMenu_NewPlaylist.Enabled = node != null && node.TargetID > 0;
            libraryTargetContextMenu_NewDynamicPlaylist.Enabled = node != null && node.TargetID > 0;
            libraryTargetContextMenu_WriteCDR.Enabled = isTarget;
            // isPlaylist is true only for a non-null node, so node.TargetID is read only when node
            // exists.
            libraryTargetContextMenu_Property.Enabled = isTarget || (isPlaylist && GetTargetPlaylistType(node.TargetID, node.Text).PlaylistTypes == PlaylistTypes.Dynamic);
        }

        private void BeginEditSelectedNode()
        {
            TreeNode node = libraryTargetTreeView.SelectedNode;
            if (node != null)
            {
                node.BeginEdit();
            }
        }

        /// <summary>
        /// ツリーの選択ノードに合わせてファイルリストを切り替える
        /// </summary>
        private void LibraryTargetTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Ignores selections that are not tree nodes of this type and any selection while
            // _dbMaster is null.
            IxdavoLibraryTargetTreeNode node = e.Node as IxdavoLibraryTargetTreeNode;
            if (node == null || _dbMaster == null)
            {
                return;
            }
            // Only ID 0 or a registered target becomes the current target; nodes of unregistered
            // devices leave _dbMaster unchanged but still update the panels below.
            if (node.TargetID == 0 || _dbMaster.TargetDevices.ContainsKey(node.TargetID))
            {
                _dbMaster.TargetDevice = node.TargetID;
                bool isPlaylist = node.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist
                    || node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist;
                // An empty playlist name stands for the target's all-songs list, the same
                // convention AddSongsToAllSongsForTarget uses.
                _dbMaster.TargetPlaylistName = isPlaylist ? node.Text : string.Empty;
                _dbMaster.RefreshView();
                RefreshViewWithoutTargetView(IsSelectedNodeChanged);
            }
            if (_dbMaster.TargetDevices.ContainsKey(node.TargetID))
            {
                SetTargetInfo(node);
            }
            // 登録済みターゲットのノードではターゲット情報パネルを、未登録ターゲットのノードでは未登録パネルを、ファイルリストに替えて表示する
            panelTargetInfo.Visible = node.Type == IxdavoLibraryTargetTreeViewNodeType.Target && _dbMaster.TargetDevices.ContainsKey(node.TargetID);
            UnresgistTargetPanelVisibled(node.Type == IxdavoLibraryTargetTreeViewNodeType.UnresistTarget, node.Type);
            // Only raises a flag; the measurement runs later in UpdateTargetFreeSpaceOnIldeProc.
            UpdateTargetFreeSpace();
            UpdateCreatePlaylistMenuEnabled();
        }

        /// <summary>
        /// プレイリスト名・ターゲット名の変更
        /// </summary>
        private void LibraryTargetTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            IxdavoLibraryTargetTreeNode node = e.Node as IxdavoLibraryTargetTreeNode;
            // A null or empty label or unchanged text cancels the edit, so nothing is written for
            // a rename that changes nothing.
            if (node == null || string.IsNullOrEmpty(e.Label) || e.Label == node.Text)
            {
                e.CancelEdit = true;
                return;
            }
            try
            {
                if (node.Type == IxdavoLibraryTargetTreeViewNodeType.Target)
                {
                    ITargetDevice device = _dbMaster.TargetDevices[node.TargetID];
                    device.TargetName = e.Label;
                    _dbMaster.UpdateDevice(device);
                }
                else if (node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist || node.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist)
                {
                    // The old name is kept so the current playlist selection and playback can
                    // follow the playlist to its new name.
                    string oldName = node.Text;
                    _dbMaster.RenamePlaylist(node.TargetID, oldName, e.Label);
                    // The current playlist name is updated only when the renamed playlist is the
                    // one being shown.
                    if (_dbMaster.TargetDevice == node.TargetID && _dbMaster.TargetPlaylistName == oldName)
                    {
                        _dbMaster.TargetPlaylistName = e.Label;
                    }
                    PlaybackPlaylistNameChanged(node.TargetID, e.Label, oldName);
                }
                else
                {
                    e.CancelEdit = true;
                }
            }
            catch (MusicRecordException)
            {
                // A MusicRecordException from the rename is reported as the duplicate-name error;
                // the edit is cancelled and PostCancelLabelEdit receives the old text.
                e.CancelEdit = true;
                PostCancelLabelEdit(libraryTargetTreeView, node.Text);
                MessageBox.Show(Properties.Resources.String_SamePlaylistNameErrorForAddNewPlaylist, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LibraryTargetContextMenu_Delete_Click(object sender, EventArgs e)
        {
            DeleteNode(libraryTargetTreeView.GetSelectedNode());
        }

        private void LibraryTargetContextMenu_Property_Click(object sender, EventArgs e)
        {
            IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();
            // Only TargetPlaylist nodes reach the auto-playlist editor, and only when dynamic; any
            // other node with a nonzero target ID opens the target condition dialog below.
            if (node != null && node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
            {
                // プレイリストのプロパティはオートプレイリスト(属性2002)の条件
                if (GetTargetPlaylistType(node.TargetID, node.Text).PlaylistTypes == PlaylistTypes.Dynamic)
                {
                    EditAutoPlaylistProperty(node.TargetID, node.Text);
                }
                return;
            }
            if (node != null && node.TargetID > 0)
            {
                // The condition dialog edits the device's extend info; on OK the result is stored
                // on the device, saved through UpdateDevice and the info panel redrawn.
                ITargetDevice device = _dbMaster.TargetDevices[node.TargetID];
                using (TargetConditionFormBase f = TargetConditionFormBase.Create(device, GetTargetExtendInfo(device)))
                {
                    f.ExtendInfo = GetTargetExtendInfo(device);
                    if (f != null && f.ShowDialog(this) == DialogResult.OK)
                    {
                        SetTargetExtendInfo(device, f.ExtendInfo);
                        _dbMaster.UpdateDevice(device);
                        SetTargetInfo(node);
                    }
                }
            }
        }

        /// <summary>
        /// オートプレイリストの条件と名前を SmartPlaylistForm のプロパティモードで変更する
        /// </summary>
        private void EditAutoPlaylistProperty(uint targetID, string playlistName)
        {
            // Reads the playlist's stored conditions, lets the user edit them and the name,
            // renames first when the name changed, then stores the conditions under the final
            // name.
            SmartPlaylistProperty p;
            // setupDataViewParam と同じく、プレイリスト行の _DYN_DAT から条件を読む
            using (DataView view = new DataView(_MasterDatabaseAccessor2.GetTable(_dbMaster, "T_PLAYLIST"), null, "TARGET_ID, PLAYLIST_NAME", DataViewRowState.CurrentRows))
            {
                p = SmartPlaylistFunction.FromString((string)view[view.Find(new object[] { (int)targetID, playlistName })]["_DYN_DAT"]);
            }
            using (SmartPlaylistForm f = new SmartPlaylistForm(AutoplaylistEditMode.Propery, p))
            {
                f.PlaylistName = playlistName;
                f.AutoCompleteDataRequested += new SmartPlaylistAutoCompleteDataRequestEventHandler(SmartPlaylist_AutoCompleteDataRequested);
                if (f.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    // If the rename fails with a duplicate name, the method returns before the
                    // conditions are stored.
                    if (f.PlaylistName != playlistName)
                    {
                        _dbMaster.RenamePlaylist(targetID, playlistName, f.PlaylistName);
                        PlaybackPlaylistNameChanged(targetID, f.PlaylistName, playlistName);
                        // Later steps use the new name, so StoreAutoPlaylist writes to the renamed
                        // playlist.
                        playlistName = f.PlaylistName;
                    }
                }
                catch (MusicRecordException)
                {
                    MessageBox.Show(Properties.Resources.String_SamePlaylistNameErrorForAddNewPlaylist, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // 新規作成(mainMenu_FileMenu_AutoPlaylist_Click)と同じく登録する
                StoreAutoPlaylist(targetID, playlistName, p);
            }
        }

        /// <summary>
        /// ターゲット・プレイリストノードを削除する
        /// </summary>
        private void DeleteNode(IxdavoLibraryTargetTreeNode node)
        {
            // Only Target and TargetPlaylist nodes are passed on; every other type, Playlist
            // included, is ignored here.
            if (node == null)
            {
                return;
            }
            if (node.Type == IxdavoLibraryTargetTreeViewNodeType.Target
                || node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
            {
                LibraryTargetViewDeleteEventHandler(node);
            }
        }

        /// <summary>
        /// ターゲットのプレイリストノードを作り直す
        /// </summary>
        private void RefreshTargetPlaylist(uint targetId, string selectPlaylistName = null)
        {
            // Does nothing when the target has no node in the tree.
            IxdavoLibraryTargetTreeNode targetNode = libraryTargetTreeView.GetTargetNode(targetId);
            if (targetNode != null)
            {
                RefreshTargetPlaylist(targetNode, selectPlaylistName);
            }
        }

        private void RefreshTargetPlaylist(IxdavoLibraryTargetTreeNode targetNode, string selectPlaylistName)
        {
            uint targetId = targetNode.TargetID;
            // Rebuilds the target's playlist children between BeginUpdateTreeView and
            // EndUpdateTreeView: clears them, then re-adds every playlist name in current-culture
            // order.
            libraryTargetTreeView.BeginUpdateTreeView();
            libraryTargetTreeView.ClearNodes(targetNode);
            // Only the keys, the playlist names, are used here.
            List<string> names = new List<string>(_dbMaster.GetAllPlaylistNames(targetId).Keys);
            names.Sort(StringComparer.CurrentCulture);
            foreach (string name in names)
            {
                // Any icon kind other than Dynamic or Crossfade keeps the plain playlist icon.
                IxdavoLibraryTargetTreeViewNodeIconIndex iconIndex = IxdavoLibraryTargetTreeViewNodeIconIndex.Playlist;
                switch (GetTargetPlaylistIcon(targetId, name))
                {
                    case TreeViewPlaylistIcon.Dynamic: iconIndex = IxdavoLibraryTargetTreeViewNodeIconIndex.SmartPlaylist; break;
                    case TreeViewPlaylistIcon.Crossfade: iconIndex = IxdavoLibraryTargetTreeViewNodeIconIndex.CrossfadePlaylist; break;
                }
                libraryTargetTreeView.AddPlaylist(targetId, name, iconIndex);
            }
            libraryTargetTreeView.EndUpdateTreeView();
            // Selection runs after EndUpdateTreeView, on the rebuilt nodes; a null or empty name
            // skips selecting.
            if (!string.IsNullOrEmpty(selectPlaylistName))
            {
                libraryTargetTreeView.SelectPlaylist(targetId, selectPlaylistName);
            }
        }

        /// <summary>
        /// 未登録デバイスのノードを取り除く
        /// </summary>
        private void RemoveUnresisteredDeviceFromLibraryTargetTreeView(string drive)
        {
            // The existence check makes removal of a drive with no unregistered node a no-op.
            if (libraryTargetTreeView.IsExistUnregistTarget(drive))
            {
                libraryTargetTreeView.RemoveTarget(drive);
            }
        }

        #endregion

        #region ターゲットデバイス

        /// <summary>
        /// ターゲットの拡張情報。UpdateDevice/AddDevice で T_TARGET.EXTEND_PROPERTY に保存される。
        /// </summary>
        private TargetExtendInfo GetTargetExtendInfo(ITargetDevice device)
        {
            // The cast means any ITargetDevice that is not a StandardTargetDevice throws
            // InvalidCastException.
            return ((StandardTargetDevice)device).ExtendInfo;
        }

        public static void SetTargetExtendInfo(ITargetDevice device, TargetExtendInfo info)
        {
            ((StandardTargetDevice)device).ExtendInfo = info;
        }

        /// <summary>
        /// 機器設定(条件設定)ダイアログが使える機種か
        /// </summary>
        private static bool IsConditionalSettingAvailableModel(string modelType)
        {
            // Exact string matches only; any other model code, null included, gives false.
            return modelType == "08" || modelType == "09" || modelType == "08TOS" || modelType == "09GALDENIX";
        }

        /// <summary>
        /// 管理フォルダに機器設定を書き込む
        /// </summary>
        private bool WriteTargetDeviceConfigSetting(string basePath, ITargetDevice device)
        {
            // Any exception while writing is logged and turned into false, so callers see only
            // success or failure.
            try
            {
                WriteOnlyTargetDeviceConfigSetting(basePath, device);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionLog.Write(ex, "WriteTargetDeviceConfigSetting");
                return false;
            }
        }

        /// <summary>
        /// ターゲットの実際の空き容量
        /// </summary>
        private ulong GetRealTargetFreeArea(ITargetDevice device)
        {
            // Returns 0 when the folder cannot be resolved, does not exist, or the drive query
            // throws, so 0 also stands for an unknown free area.
            string path = _managedPathContext.GetRealPath(device.TargetFolder);
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return 0;
            }
            try
            {
                // DriveInfo needs a drive root, so the full path is reduced to its root first;
                // e.g. E:\MUSIC\ becomes E:\.
                return (ulong)new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// ターゲットに同期する曲のファイルサイズの合計
        /// </summary>
        private ulong GetTargetTotalSize(uint targetId)
        {
            // Sums FILE_SIZE over the target's rows; with no matching rows Compute returns DBNull,
            // which maps to 0.
            DataTable table = _MasterDatabaseAccessor2.GetTable(_dbMaster, "T_SONG_MASTER");
            object sum = table.Compute("SUM(FILE_SIZE)", "TARGET_ID = " + targetId.ToString());
            return sum == DBNull.Value ? 0UL : Convert.ToUInt64(sum);
        }

        private void UpdateTargetFreeSpace()
        {
            // Only raises a flag, so several requests before the next idle pass lead to a single
            // update.
            _updateTargetFreeSpace = true;
        }

        /// <summary>
        /// アイドル時に空き容量表示を更新する
        /// </summary>
        private void UpdateTargetFreeSpaceOnIldeProc()
        {
            if (!_updateTargetFreeSpace || _dbMaster == null)
            {
                return;
            }
            // The flag is cleared before the work, so each batch of requests triggers one update.
            _updateTargetFreeSpace = false;
            // Nothing is measured for the library (ID 0) or an unregistered target, and the info
            // panel is redrawn only when that target's node is selected.
            if (_dbMaster.TargetDevice > 0 && _dbMaster.TargetDevices.ContainsKey(_dbMaster.TargetDevice))
            {
                UpdateRealTargetFreeArea();
                IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetTargetNode(_dbMaster.TargetDevice);
                if (node != null && node.IsSelected)
                {
                    SetTargetInfo(node);
                }
            }
        }

        private void UpdateTargetFileSystemWatcher()
        {
            // Stopping first means the previous folder stops being watched even when no new one
            // starts, e.g. when the library or an unregistered target is current.
            StopTargetFileSystemWatcher();
            if (_dbMaster.TargetDevice > 0 && _dbMaster.TargetDevices.ContainsKey(_dbMaster.TargetDevice))
            {
                string path = _managedPathContext.GetRealPath(_dbMaster.TargetDevices[_dbMaster.TargetDevice].TargetFolder);
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                {
                    _targetFileSystemWatcher.StartWatcher(path);
                }
            }
        }

        private void StopTargetFileSystemWatcher()
        {
            _targetFileSystemWatcher.StopWatcher();
        }

        /// <summary>
        /// 登録済みターゲットをツリーに並べ、接続中の機器を調べる
        /// </summary>
        private void InitializeTargetDeviceManager()
        {
            // Free-area changes reported by the watcher only set the idle-time flag.
            _targetFileSystemWatcher.FreeAreaChanged += (s, e) => UpdateTargetFreeSpace();
            libraryTargetTreeView.BeginUpdateTreeView();
            // Registered targets are added in one batch update, each with its own icon or the
            // unknown-device image.
            foreach (ITargetDevice device in _dbMaster.TargetDevices.Values)
            {
                string root = _managedPathContext.GetRealPath(device.TargetFolder);
                // Trimming the trailing separator gives the same form as DeviceFolders returns and
                // DeviceArrived compares against.
                string drive = string.IsNullOrEmpty(root) ? null : root.TrimEnd(Path.DirectorySeparatorChar);
                libraryTargetTreeView.AddTargetNode(device.TargetName, device.TargetID, device.Icon != null ? device.Icon.CreateBitmap() : Properties.CommonImageResource.unknown_device, drive, null);
                RefreshTargetPlaylist(device.TargetID, null);
            }
            libraryTargetTreeView.EndUpdateTreeView();
            // After the tree is built, each listed device folder that exists is handled as if its
            // volume had just arrived, so registered ones get their status checked and unknown
            // ones are offered for registration.
            foreach (string folder in DeviceFolders())
            {
                if (Directory.Exists(folder))
                {
                    DeviceArrived(folder);
                }
            }
        }

        /// <summary>
        /// プレーヤーのドライブの代わりになるフォルダ(環境変数 ZALNODOR_DEVICES、':'区切り)
        /// </summary>
        private static string[] DeviceFolders()
        {
            // An unset variable gives an empty array; e.g. "/mnt/a:/mnt/b/" gives "/mnt/a" and
            // "/mnt/b", and empty entries such as those from "::" are dropped.
            string folders = Environment.GetEnvironmentVariable("ZALNODOR_DEVICES") ?? "";
            return Array.ConvertAll(folders.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries), f => Path.GetFullPath(f).TrimEnd(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Device-change event codes and the volume device type from the Windows DBT_* definitions.
        /// </summary>
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 0x0002;

        /// <summary>
        /// WM_DEVICECHANGE: ボリュームの接続・取り外し
        /// </summary>
        private void DeviceChangeWindowMessageHandler(IntPtr wParam, IntPtr lParam)
        {
            // Ignores everything but volume arrival or removal; in the broadcast header, offset 4
            // holds the device type and offset 12 the volume's unit mask.
            int eventType = wParam.ToInt32();
            if ((eventType != DBT_DEVICEARRIVAL && eventType != DBT_DEVICEREMOVECOMPLETE)
                || lParam == IntPtr.Zero || Marshal.ReadInt32(lParam, 4) != DBT_DEVTYP_VOLUME)
            {
                return;
            }
            // ユニットマスクの n 番目のビットは ZALNODOR_DEVICES の n 番目のフォルダ
            int index = FirstDriveFromMask((uint)Marshal.ReadInt32(lParam, 12))[0] - 'A';
            // An index past the end of the folder list ends handling without any change.
            if (index >= DeviceFolders().Length)
            {
                return;
            }
            // DeviceFolders is called again here, so the environment variable is read afresh on
            // each message.
            string drive = DeviceFolders()[index];
            // Refreshed before either branch, so the path lookups that follow, such as those in
            // DeviceArrived, use the updated context.
            _managedPathContext.Refresh();
            if (eventType == DBT_DEVICEARRIVAL)
            {
                DeviceArrived(drive);
            }
            else
            {
                RemoveUnresisteredDeviceFromLibraryTargetTreeView(drive);
                UpdateFlashUpdateTargetAfterRemoveDeviceMesage(drive);
                RefreshTargetInfoPanelOfSelectedNode();
            }
        }

        private void RefreshTargetInfoPanelOfSelectedNode()
        {
            IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetSelectedNode();
            // Redraws the info panel only when the selected node is a registered target.
            if (node != null && _dbMaster.TargetDevices.ContainsKey(node.TargetID))
            {
                SetTargetInfo(node);
            }
        }

        /// <summary>
        /// 接続されたドライブ: 登録済みなら表示を更新し、未登録なら登録を確認する
        /// </summary>
        private void DeviceArrived(string drive)
        {
            // A drive matches a registered target when the target folder's real path, trimmed of
            // its trailing separator, equals it ignoring case; the first match ends the method.
            foreach (ITargetDevice device in _dbMaster.TargetDevices.Values)
            {
                string root = _managedPathContext.GetRealPath(device.TargetFolder);
                if (!string.IsNullOrEmpty(root) && string.Equals(root.TrimEnd(Path.DirectorySeparatorChar), drive, StringComparison.OrdinalIgnoreCase))
                {
                    IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetTargetNode(device.TargetID);
                    // TOC更新要求ファイルがあればフラッシュアップデート対象にする
                    if (node != null && ReadTocRequest(drive) != null)
                    {
                        libraryTargetTreeView.ChangeTargetInfo(device.TargetID, null, Properties.CommonImageResource.FlashUpdateDevice, new FlashUpdateTargetUserData(true));
                        ConfirmFalshUpdateFormDisplay(node);
                    }
                    RefreshTargetInfoPanelOfSelectedNode();
                    return;
                }
            }
            // An unregistered drive already in the tree is neither added again nor asked about
            // again, so repeated arrival messages do not reopen the dialog.
            if (libraryTargetTreeView.IsExistUnregistTarget(drive))
            {
                return;
            }
            string label = VolumeInformationData.GetVolumeLabel(drive);
            // An empty or missing volume label falls back to the generic no-name text.
            string name = string.IsNullOrEmpty(label) ? Properties.Resources.String_NoTargetName : label;
            // The node is added before asking, so it stays in the tree as unregistered when the
            // user declines.
            libraryTargetTreeView.AddUnregistTarget(name, drive, VolumeInformationData.GetVolumeSerialNumber(drive), Properties.CommonImageResource.unknown_device);
            using (ConfirmTargetRegistrationForm f = new ConfirmTargetRegistrationForm())
            {
                if (f.ShowDialog(this) == DialogResult.Yes)
                {
                    // The serial number is read again here and passed as its string form.
                    execTargetRegistWidzerd_USB(drive, VolumeInformationData.GetVolumeSerialNumber(drive).ToString(), name, f.OperationMode);
                }
            }
        }

        #endregion

        #region ライブラリ更新(起動時)

        // WM_USER + 1 (0x0401) は Mono では WM_MOUSE_ENTER に使われているため、別の番号を使う
        private const int WM_USER_UPDATE_LIBRARY = 0x0400 + 0x0101;

        /// <summary>
        /// 起動後にライブラリの更新を行わせる(メッセージループに積む)
        /// </summary>
        private void PostMessageForUpdateLibrary()
        {
            // PostMessage と同じく、閉じられたウィンドウには何もしない
            if (!IsHandleCreated)
            {
                return;
            }
            // BeginInvoke queues the call on the UI message loop, and the queued call builds the
            // message and hands it straight to WndProc, so the update runs after the current work
            // instead of inside it.
            BeginInvoke(new MethodInvoker(() =>
            {
                Message m = Message.Create(Handle, WM_USER_UPDATE_LIBRARY, IntPtr.Zero, IntPtr.Zero);
                WndProc(ref m);
            }));
        }

        /// <summary>
        /// WM_USER+1: 起動時のライブラリ更新。ライブラリが空で監視フォルダも無いときは取り込みを確認する。
        /// </summary>
        private void UpUpdateLibraryUserMessaheHandler(int wParam)
        {
            // With watch folders configured the normal update runs; otherwise the user is asked
            // about importing only when CreateCustomFilteredView for target 0 returns no rows.
            if (0 < _dbMaster.ReadWatchFolders().Count)
            {
                mainMenu_ToolMenu_UpdateLibrary_Click(this, EventArgs.Empty);
            }
            else if (_dbMaster.CreateCustomFilteredView(0, string.Empty, null, null).Count == 0)
            {
                using (ConfirmStartupFileImportForm f = new ConfirmStartupFileImportForm(_userSettingAccesser))
                {
                    if (f.ShowDialog(this) == DialogResult.Yes)
                    {
                        mainMenu_ToolMenu_UpdateLibrary_Click(this, HDDScan.Empty);
                    }
                }
            }
        }

        #endregion

        #region ファイルリスト

        private void DisableFileListViewUpdate()
        {
            // The flag makes repeated disables suspend layout only once, so one
            // EnableFileListViewUpdate call resumes it.
            if (!_fileListViewUpdateDisable)
            {
                _fileListViewUpdateDisable = true;
                fileListDataGridView.SuspendLayout();
            }
        }

        private void EnableFileListViewUpdate()
        {
            if (_fileListViewUpdateDisable)
            {
                _fileListViewUpdateDisable = false;
                fileListDataGridView.ResumeLayout();
            }
        }

        private void UpdateNowTargetIdForFileListView()
        {
            fileListDataGridView.NowTargetID = _dbMaster.TargetDevice;
        }

        private void UpdateIsAllArtistAlbumSelected()
        {
            // An index of 0 or below, including -1 for no selection, counts as all, so the flag is
            // true only when neither list has a later item chosen.
            fileListDataGridView.IsSelectedAllAtristAndAlbbum =
                artistListBox.SelectedIndex <= 0 && albumListBox.SelectedIndex <= 0;
        }

        /// <summary>
        /// 曲数の表示
        /// </summary>
        private void UpdateNumberOfFilesDisplay(bool force = true)
        {
            // e.g. 42 rows produce the text "42 曲".
            int count = fileListDataGridView.Rows.Count;
            string text = count.ToString() + " 曲";
            // Taken together, the checks write the text only when the strip has an item and either
            // force is set or the text differs; an empty strip is never written.
            if (force || statusStrip_FileList.Items.Count == 0 || statusStrip_FileList.Items[0].Text != text)
            {
                if (statusStrip_FileList.Items.Count > 0)
                {
                    statusStrip_FileList.Items[0].Text = text;
                }
            }
        }

        private void UpdateFileListViewTitle(string title)
        {
            if (headerStrip_FileList.Items.Count > 0)
            {
                headerStrip_FileList.Items[0].Text = title;
            }
        }

        private void timerFileListSelect_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so each Start leads to one update of the
            // play button and edit menu.
            timerFileListSelect.Stop();
            UpdateShowPlaySongButtonEnabled();
            EditMenu_EnableControl();
        }

        private bool IsFileDeleteMenuAvailable()
        {
            // Deleting is unavailable while synchronous processing runs or when no row is
            // selected.
            return fileListDataGridView.SelectedRows.Count > 0 && !_synchronousProcessing;
        }

        private void fileListContext_Delete_Click(object sender, EventArgs e)
        {
            DeleteSelectedSongInfo();
        }

        /// <summary>
        /// 選択曲のお気に入り(星の数)を設定する
        /// </summary>
        private void FileListContext_Favarite_Click_EventHandler(object sender, EventArgs e)
        {
            // 「なし」は星の無い普通の項目なので、星の数は Tag("0"～"5") から読む
            ToolStripItem item = sender as ToolStripItem;
            if (item == null)
            {
                return;
            }
            List<string> songIds = fileListDataGridView.GetSelectedRowList();
            if (songIds.Count == 0)
            {
                return;
            }
            SongInfo info = new SongInfo();
            // int.Parse throws when a menu item's Tag is null or not a number, so every rating
            // item needs a numeric Tag string.
            info.USER_RATING = int.Parse((string)item.Tag);
            // The mask limits the write to USER_RATING, applied to all selected song IDs of the
            // target the list is showing.
            _dbMaster.UpdateSongs(fileListDataGridView.NowTargetID, songIds, UpdateSongsMask.USER_RATING, info);
            _dbMaster.RefreshView();
            RefreshFileListView();
        }

        private void fileListContext_AnalyzeRequest_Click(object sender, EventArgs e)
        {
            BackgroundAnalyzeResume();
        }

        /// <summary>
        /// 曲情報の取得(LookupSongsForm)
        /// </summary>
        private void fileListContext_LookupSong_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in fileListDataGridView.SelectedRows)
            {
                rows.Add(row);
            }
            if (rows.Count == 0)
            {
                return;
            }
            // Background fingerprinting and analysis stay suspended while the lookup dialog runs
            // and are resumed in finally, even if the dialog throws.
            backgroundFP.Suspend();
            BackgroundAnalyzeSuspend();
            try
            {
                using (LookupSongsForm f = new LookupSongsForm(_dbMaster, _userSettingAccesser, rows, new Zalnodor.Lasso.ForegroundFingerprintAnalyzer.FindSongDelegate(findSong), this.Handle))
                {
                    f.ShowDialog(this);
                }
                // The views and the player panel are refreshed whatever the dialog result was.
                _dbMaster.RefreshView();
                RefreshViewWithoutTargetView();
                UpdatePlayerPanelInfoByPropertySetting();
            }
            finally
            {
                BackgroundAnalyzeResume();
                backgroundFP.Resume();
            }
        }

        #endregion

        #region 表示項目(列)

        private void IntilaizeDisplayItemContextMenu()
        {
            // Each menu item's Tag holds its DisplayItemId; contextMenuDisplayItem_Click and
            // SetFileListViewColumnHeaderName match settings against these tags.
            contextMenuDisplayItem_Album.Tag = DisplayItemId.AlbumName;
            contextMenuDisplayItem_AnalysisState.Tag = DisplayItemId.AnalyzeStatus;
            contextMenuDisplayItem_Artist.Tag = DisplayItemId.ArtistName;
            contextMenuDisplayItem_BitRate.Tag = DisplayItemId.Bitrate;
            contextMenuDisplayItem_Comment.Tag = DisplayItemId.Comment;
            contextMenuDisplayItem_Composer.Tag = DisplayItemId.Composer;
            contextMenuDisplayItem_Duration.Tag = DisplayItemId.Duration;
            contextMenuDisplayItem_EncFormat.Tag = DisplayItemId.EncodeType;
            contextMenuDisplayItem_Favarite.Tag = DisplayItemId.Rating;
            contextMenuDisplayItem_FileCreatedDate.Tag = DisplayItemId.CreatedDay;
            contextMenuDisplayItem_FileName.Tag = DisplayItemId.FileName;
            contextMenuDisplayItem_FilePath.Tag = DisplayItemId.FilePath;
            contextMenuDisplayItem_Size.Tag = DisplayItemId.FileSize;
            contextMenuDisplayItem_Genre.Tag = DisplayItemId.GenreName;
            contextMenuDisplayItem_Publisher.Tag = DisplayItemId.Publisher;
            contextMenuDisplayItem_ResistDate.Tag = DisplayItemId.RegisterdDay;
            contextMenuDisplayItem_SamplingRate.Tag = DisplayItemId.SamplingRate;
            contextMenuDisplayItem_TrackNo.Tag = DisplayItemId.TrackNumber;
            contextMenuDisplayItem_Writter.Tag = DisplayItemId.SongWriter;
            contextMenuDisplayItem_Year.Tag = DisplayItemId.Year;
            contextMenuDisplayItem_AlbumArtStatus.Tag = DisplayItemId.AlbumArt;
            contextMenuDisplayItem_LastSyncDate.Tag = DisplayItemId.LastSyncDate;
            contextMenuDisplayItem_TrackLookupStatus.Tag = DisplayItemId.TrackLooupStatus;
        }

        private void contextMenuDisplayItem_Opening(object sender, CancelEventArgs e)
        {
            UpdateDisplayItemSettingContextMenu();
        }

        private void contextMenuDisplayItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            // Menu items without a DisplayItemId tag are ignored.
            if (menu == null || !(menu.Tag is DisplayItemId))
            {
                return;
            }
            // Flips visibility in the user settings for every entry with this ID, mirrors it in
            // the check mark, then reapplies visibility to all columns.
            foreach (DisplayItemInfo item in _userSettingAccesser.Items)
            {
                if (item.itemId.Equals(menu.Tag))
                {
                    item.visible = !item.visible;
                    menu.Checked = item.visible;
                }
            }
            UpdateFileListColumVisible();
        }

        private DataGridViewColumn GetDisplayItemColumn(DisplayItemInfo item)
        {
            // The rating column is looked up by GetStartImageColumnName instead of the setting's
            // column name; the name indexer returns null when no column matches, which callers
            // check.
            if (item.itemId.Equals(DisplayItemId.Rating))
            {
                return fileListDataGridView.Columns[fileListDataGridView.GetStartImageColumnName()];
            }
            return fileListDataGridView.Columns[item.columnName];
        }

        /// <summary>
        /// 設定に従い列の表示/非表示を切り替える
        /// </summary>
        private void UpdateFileListColumVisible()
        {
            foreach (DisplayItemInfo item in _userSettingAccesser.Items)
            {
                DataGridViewColumn column = GetDisplayItemColumn(item);
                if (column != null)
                {
                    column.Visible = item.visible;
                }
            }
        }

        /// <summary>
        /// 表示中の列の並び・幅・表示を取得する
        /// </summary>
        private List<DisplayItemInfo> GetDisplayedColumnInfo()
        {
            // Returns a snapshot read from the live columns; if any setting has no matching
            // column, the stored settings list is returned as it is instead of a partial list.
            List<DisplayItemInfo> list = new List<DisplayItemInfo>();
            foreach (DisplayItemInfo item in _userSettingAccesser.Items)
            {
                DataGridViewColumn column = GetDisplayItemColumn(item);
                if (column == null)
                {
                    return _userSettingAccesser.Items;
                }
                DisplayItemInfo info = new DisplayItemInfo();
                info.itemId = item.itemId;
                info.columnName = item.columnName;
                info.columnHeaderText = column.HeaderText;
                info.position = column.DisplayIndex;
                info.visible = column.Visible;
                info.width = column.Width;
                list.Add(info);
            }
            return list;
        }

        private void SetDisplayedColumnInfo(List<DisplayItemInfo> items)
        {
            // All columns are hidden first, then settings are applied in the order
            // DisplayItemInfo's default comparison gives.
            SetAllColumnUnvisible();
            List<DisplayItemInfo> sorted = new List<DisplayItemInfo>(items);
            sorted.Sort();
            foreach (DisplayItemInfo item in sorted)
            {
                DataGridViewColumn column = GetDisplayItemColumn(item);
                if (column == null)
                {
                    continue;
                }
                column.Visible = item.visible;
                // A width of 0 or less keeps the column's current width.
                if (item.width > 0)
                {
                    column.Width = item.width;
                }
                // each column in turn goes to the end (Mono's DisplayIndex setter does not shift the others as .NET does)
                column.DisplayIndex = fileListDataGridView.Columns.Count - 1;
            }
            SetFileListViewColumnHeaderName();
        }

        private void SetAllColumnUnvisible()
        {
            foreach (DataGridViewColumn column in fileListDataGridView.Columns)
            {
                column.Visible = false;
            }
            // The rating column is hidden with the rest, while SONG_NAME and unbound columns whose
            // names start with "_" are shown whatever the settings say.
            fileListDataGridView.Columns[fileListDataGridView.GetStartImageColumnName()].Visible = false;
            DataGridViewColumn title = fileListDataGridView.Columns["SONG_NAME"];
            if (title != null)
            {
                title.Visible = true;
            }
            foreach (DataGridViewColumn column in fileListDataGridView.Columns)
            {
                if (column.Name.StartsWith("_") && column.Name != "SONG_NAME" && column.DataPropertyName == string.Empty)
                {
                    column.Visible = true;
                }
            }
        }

        private void SetFileListViewColumnHeaderName()
        {
            foreach (DisplayItemInfo item in _userSettingAccesser.Items)
            {
                DataGridViewColumn column = GetDisplayItemColumn(item);
                // 列名は表示項目メニューの文字列(タイトルは常に表示でメニューがない)
                string headerText = item.itemId == DisplayItemId.Title ? Properties.Resources.String_FileListColumn_SongName : item.columnHeaderText;
                foreach (ToolStripItem menu in contextMenuDisplayItem.Items)
                {
                    if (item.itemId.Equals(menu.Tag) && !string.IsNullOrEmpty(menu.Text))
                    {
                        headerText = menu.Text;
                    }
                }
                if (column != null && !string.IsNullOrEmpty(headerText))
                {
                    column.HeaderText = headerText;
                }
            }
        }

        #endregion

        #region メニュー

        private void mainMenu_FileMenu_DropDownOpening(object sender, EventArgs e)
        {
            FileMenuEnabledForSynchronousProcessing(!_synchronousProcessing);
            UpdateCreatePlaylistMenuEnabled();
        }

        /// <summary>
        /// データベースの整理: ファイルが無くなった曲をライブラリから削除する
        /// </summary>
        private void mainMenu_FileMenu_CleanupDatabase_Click(object sender, EventArgs e)
        {
            DataTable songs = _MasterDatabaseAccessor2.GetTable(_dbMaster, "T_SONG_MASTER");
            List<string> missing = new List<string>();
            // Only library rows (TARGET_ID 0) are checked; a song counts as missing when its
            // import folder cannot be resolved or the file is absent from it.
            foreach (DataRow row in songs.Select("TARGET_ID = 0"))
            {
                string folder = _managedPathContext.GetRealPath(new ManagedFilePath((string)row["IMPORT_FOLDER"]));
                if (string.IsNullOrEmpty(folder) || !File.Exists(Path.Combine(folder, (string)row["FILE_NAME"])))
                {
                    missing.Add((string)row["SONG_ID"]);
                }
            }
            if (missing.Count == 0)
            {
                return;
            }
            // Nothing is asked when no song is missing; otherwise deletion needs a Yes.
            if (MessageBox.Show(Properties.Resources.String_DeleteMessage_Music, this.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            backgroundFP.Suspend();
            BackgroundAnalyzeSuspend();
            try
            {
                // The delete runs in one transaction committed at the end; if DeleteSongs throws,
                // Commit is skipped and the transaction is only disposed.
                using (IDbTransaction trans = _dbMaster.BeginTrans())
                {
                    _dbMaster.DeleteSongs(0, missing, null);
                    trans.Commit();
                }
                _dbMaster.RefreshView();
                RefreshViewWithoutTargetView(true);
            }
            finally
            {
                BackgroundAnalyzeResume();
                backgroundFP.Resume();
            }
        }

        /// <summary>
        /// 選択中のプレイリストを M3U ファイルに書き出す
        /// </summary>
        private void ExportPlaylistExecute()
        {
            string playlistName = _dbMaster.TargetPlaylistName;
            // Exports only when a playlist is current; the all-songs list, with its empty name,
            // exports nothing.
            if (string.IsNullOrEmpty(playlistName))
            {
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "M3U (*.m3u)|*.m3u";
                dialog.FileName = playlistName + ".m3u";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                uint targetId = _dbMaster.TargetDevice;
                DataTable songs = _MasterDatabaseAccessor2.GetTable(_dbMaster, "T_SONG_MASTER");
                // Writes extended M3U in UTF-8: a header, then for each song an #EXTINF line with
                // the DURATION value and "artist - title", followed by the file path; songs
                // missing from T_SONG_MASTER are skipped.
                using (StreamWriter writer = new StreamWriter(dialog.FileName, false, Encoding.UTF8))
                {
                    writer.WriteLine("#EXTM3U");
                    foreach (string songId in _dbMaster.ReadPlaylistSong(targetId, playlistName))
                    {
                        // Single quotes are doubled so the ID forms a valid DataTable filter
                        // literal; e.g. a'b becomes 'a''b'.
                        DataRow[] rows = songs.Select("SONG_ID = '" + songId.Replace("'", "''") + "'");
                        if (rows.Length == 0)
                        {
                            continue;
                        }
                        string folder = _managedPathContext.GetRealPath(new ManagedFilePath((string)rows[0]["IMPORT_FOLDER"]));
                        writer.WriteLine("#EXTINF:" + Convert.ToInt32(rows[0]["DURATION"]).ToString() + "," + rows[0]["ARTIST_NAME"] + " - " + rows[0]["SONG_NAME"]);
                        // An unresolved import folder leaves only the file name as the path.
                        writer.WriteLine(Path.Combine(folder ?? string.Empty, (string)rows[0]["FILE_NAME"]));
                    }
                }
            }
        }

        private void toolTipMainFrame_Popup(object sender, PopupEventArgs e)
        {
        }

        private void MainFrameForm_Activated(object sender, EventArgs e)
        {
            headerStrip_FileList.IsActive = true;
        }

        private void MainFrameForm_Deactivate(object sender, EventArgs e)
        {
            headerStrip_FileList.IsActive = false;
        }

        #endregion

        #region 曲の追加(ターゲット)

        /// <summary>
        /// ターゲットのプレイリストに曲を追加する。上限を超えるときは OverflowPlaylistForm で別のプレイリストを選ばせる。
        /// </summary>
        private void AddSongsToPlaylistForTarget(uint destTargetId, string destPlaylistName, uint srcTargetId, string[] songIds)
        {
            // Songs go first to the destination's all-songs list, a step skipped when source and
            // destination are the same target, and then to the playlist.
            AddSongsToAllSongsForTarget(destTargetId, srcTargetId, songIds);
            IList<string> current = _dbMaster.ReadPlaylistSong(destTargetId, destPlaylistName);
            // The current count plus all new songs is checked against the limit; e.g. if the limit
            // were 100, 98 present and 3 added gives 101 and leads to the choice below.
            if (PlaylistDefines.MaxPlaylistSongAllowLimit < current.Count + songIds.Length)
            {
                // The library or target list field is chosen by destTargetId, then cleared and
                // refilled with every other playlist of that target by name and ID.
                List<OverflowPlaylistForm.PlaylistInfo> others = destTargetId == 0 ? _otherPlaylistListForLibrary : _otherPlaylistListForTarget;
                others.Clear();
                foreach (KeyValuePair<string, string> pl in _dbMaster.GetAllPlaylistNames(destTargetId))
                {
                    if (pl.Key != destPlaylistName)
                    {
                        OverflowPlaylistForm.PlaylistInfo info = new OverflowPlaylistForm.PlaylistInfo();
                        info.text = pl.Key;
                        info.playlistId = pl.Value;
                        others.Add(info);
                    }
                }
                // With no other playlist to choose, the error is shown and nothing is added to any
                // playlist, though the all-songs step above has already run.
                if (others.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.String_PlaylistExeedAllowLimit, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                using (OverflowPlaylistForm f = new OverflowPlaylistForm(others))
                {
                    if (f.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    destPlaylistName = f.SelectedPlaylistName;
                }
            }
            // The songs are taken from the destination target itself here, the all-songs step
            // having run first.
            _dbMaster.AddPlaylistSongs(destTargetId, destPlaylistName, destTargetId, songIds, null);
            _dbMaster.RefreshView();
            RefreshViewWithoutTargetView();
            UpdateTargetFreeSpace();
        }

        /// <summary>
        /// ターゲットのすべての曲に曲を追加する
        /// </summary>
        private void AddSongsToAllSongsForTarget(uint destTargetId, uint srcTargetId, string[] songIds)
        {
            // Same source and destination returns without adding or refreshing.
            if (destTargetId == srcTargetId)
            {
                return;
            }
            _dbMaster.AddPlaylistSongs(destTargetId, string.Empty, srcTargetId, songIds, null);
            _dbMaster.RefreshView();
            RefreshViewWithoutTargetView();
            UpdateTargetFreeSpace();
        }

        #endregion
    }
}
