/*
 * Runs the target-device information panel and the song list grid of the main form. Selecting a
 * target node fills the panel through SetTargetInfo, which records the device id, name, icon and
 * extended settings in the _org fields. Later the update button reads the edited controls back,
 * writes them onto the device and saves it through _dbMaster.UpdateDevice. UpdateExtInfo copies
 * only the setting checkboxes that are enabled, so the model-specific disabling in SetTargetInfo
 * decides which flags can change. The grid half adds hidden status columns, formats date and
 * status cells, and drives clicks, keys, context-menu state, the property dialogs and drag-drop.
 * Drag-drop either imports files from Explorer or rewrites the playlist order in the database and
 * then refreshes the view.
 */
using System;
using System.Xml.XPath;
using System.Threading;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Policy;
using System.Runtime.Serialization.Formatters.Soap;
using System.Data;
using System.Collections.Generic;
using Microsoft.Win32;
using Zalnodor.Controls;
using Zalnodor.Utility;
using Zalnodor.Music.Types;
using Zalnodor.Music.Database;
using Zalnodor.Music.Player;
using Zalnodor.Music.File;
using Zalnodor.Win32;

using Zalnodor.Music.Database.DAP;

namespace Zalnodor {
    public partial class MainFrameForm : System.Windows.Forms.Form , IMessageFilter
    {
        // =========================================
        // ターゲット情報
        // =========================================
        #region ターゲット情報
        // -----------------------------------------
        // ターゲット情報-ボタンクリックイベント
        // -----------------------------------------
        #region ButtonButtonUpdateTargetInfo_Click
        private void ButtonUpdateTargetInfo_Click(object sender, System.EventArgs e)
        {
            // メッセージ表示
            DialogResult result = MessageBox.Show("ターゲット情報を更新します。\r\nよろしいですか？",
                                                  ProductName,
                                                  MessageBoxButtons.OKCancel,
                                                  MessageBoxIcon.Question);

            // 変更時
            if (result == DialogResult.OK)
            {
                // ターゲット情報取得
                uint targetId = _orgTargetId;
                // The id comes from _orgTargetId, which SetTargetInfo sets when a node is
                // selected. The lookup can yield null, and then nothing is changed.
                ITargetDevice target = this._dbMaster.TargetDevices[targetId];

                // ターゲット情報有効時
                if (target != null)
                {
                    // ターゲット名前設定
                    textBoxTargetNameValue.Text = textBoxTargetNameValue.Text.Trim();
                    // The text was trimmed just above, so a name made only of spaces also counts
                    // as empty and is rejected.
                    if (!string.Empty.Equals(textBoxTargetNameValue.Text))
                    {
                        // The chained assignment updates the device and the _orgTargetName
                        // baseline at once.
                        target.TargetName = _orgTargetName = textBoxTargetNameValue.Text;
                    }
                    else
                    {
                        // An empty name is refused with an error message. The rest of the update
                        // (icon, settings, save) still runs.
                        MessageBox.Show(Zalnodor.Properties.Resources.String_NoTargetName,
                                        ProductName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);

                        // Puts the stored name back, so the tree view refresh below receives the
                        // old name and not the empty text.
                        textBoxTargetNameValue.Text = target.TargetName;
                    }

                    // ターゲットアイコン設定
                    _orgIcon = pictureBoxTargetIcon.BackgroundImage;
                    // The icon is always taken from the picture box, which ButtonChangeIcon_Click
                    // may have changed. It also becomes the new _orgIcon baseline.
                    target.Icon = Zalnodor.Music.Types.PictureContents.FromImage(_orgIcon);

                    // ターゲット表示ノードの内部情報を更新
                    this.libraryTargetTreeView.ChangeTargetInfo(targetId,
                                                                textBoxTargetNameValue.Text,
                                                                pictureBoxTargetIcon.BackgroundImage,
                                                                null);

                    // Builds the extended settings from the stored values plus the current enabled
                    // checkboxes.
                    TargetExtendInfo extInfo = UpdateExtInfo(target);

                    // The settings must be written onto the device object before UpdateDevice
                    // below, or the save would keep the old flags.
                    SetTargetExtendInfo(target, extInfo);


                    // データベース反映
                    this._dbMaster.UpdateDevice(target);

                    // The baseline is replaced only after the save, so it matches what is now
                    // stored.
                    _orgExtInfo = extInfo;
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts from the extended settings already stored on the device and overwrites only the
        /// flags whose checkbox is enabled. A disabled box keeps the stored value even if
        /// SetTargetInfo unchecked it. For example, for the "08TOS" model the album-art and
        /// Normalize boxes are disabled and unchecked, yet their stored flags pass through
        /// unchanged. In WinForms, Enabled also reads false while a parent such as
        /// groupBoxTargetCondition is disabled, so in that state all four flags keep their stored
        /// values.
        /// </summary>
        private TargetExtendInfo UpdateExtInfo(ITargetDevice targetDevice)
        {
            // 拡張情報更新
            TargetExtendInfo extInfo = GetTargetExtendInfo(targetDevice);

            // 指向性検知アルバムアート生成
            if (checkBoxSetting_AlbumArt.Enabled)
                extInfo.EnableAlbumArt = checkBoxSetting_AlbumArt.Checked;

            // Normalize 解析
            if (checkBoxSetting_Normalize.Enabled)
                extInfo.EnableNormalize = checkBoxSetting_Normalize.Checked;

            // 楽曲冒頭スキャン
            if (checkBoxSetting_IntroScan.Enabled)
                extInfo.EnableSabiIntroScan = checkBoxSetting_IntroScan.Checked;

            // TagInfo 情報更新
            if (checkBoxSetting_WriteTagInfo.Enabled)
                extInfo.EnableUpdateTag = checkBoxSetting_WriteTagInfo.Checked;

            // The caller must still apply the result with SetTargetExtendInfo and save it. This
            // method does not change the device.
            return extInfo;
        }

        #region ButtonButtonSync_Clickcc
        /// <summary>
        /// The sync button has no logic of its own and hands the click to the common sync handler
        /// with the same sender and args.
        /// </summary>
        private void SyncButton_Click(object sender, System.EventArgs e)
        {
            SyncExcuteButton_Click_EventHandler(sender, e);
        }
        #endregion
        #region UpdateExtInfoBeforeSynchronization
        /// <summary>
        /// Saves only the extended-setting checkboxes for the current target before a sync, through
        /// the same UpdateExtInfo, SetTargetExtendInfo and UpdateDevice sequence as the update
        /// button. It does not touch the name or icon and does not refresh _orgExtInfo.
        /// </summary>
        private void UpdateExtInfoBeforeSynchronization()
        {
            // Relies on _orgTargetId, set by SetTargetInfo, to pick the device.
            ITargetDevice target = this._dbMaster.TargetDevices[_orgTargetId];

            // Disabled checkboxes keep their stored values, as in ButtonUpdateTargetInfo_Click.
            TargetExtendInfo extInfo = UpdateExtInfo(target);

            // Must come before UpdateDevice so the new flags are included in the save.
            SetTargetExtendInfo(target, extInfo);

            // データベース反映
            this._dbMaster.UpdateDevice(target);
        }
        #endregion
        #region ButtonChangeIcon_Click
        /// <summary>
        /// Changes only the preview in the picture box. The device icon is written later, when
        /// ButtonUpdateTargetInfo_Click copies the picture box image onto the device.
        /// </summary>
        private void ButtonChangeIcon_Click(object sender, System.EventArgs e)
        {
            // The current image is passed in so the dialog can start from what is shown.
            Image currentImage = pictureBoxTargetIcon.BackgroundImage;

            // アイコン変更
            using (SelectIconForm form = new SelectIconForm(currentImage, false))
            {
                // ShowDialog is modal, so SelectedImage is read after the user closes the dialog
                // and before the using block disposes the form.
                DialogResult result = form.ShowDialog();

                // アイコン表示パネルの更新
                if (result == DialogResult.OK)
                {
                    // On Cancel the preview stays as it was.
                    pictureBoxTargetIcon.BackgroundImage = form.SelectedImage;
                }
            }
        }
        #endregion
        // -----------------------------------------
        // ターゲット情報-UIアップデートインタフェース
        // -----------------------------------------
        #region SetTargetInfo
        private void SetTargetInfo(IxdavoLibraryTargetTreeNode targetNode)
        {
            // ターゲットデバイス取得
            ITargetDevice target = this._dbMaster.TargetDevices[targetNode.TargetID];

            // If the node's id has no device, the panel keeps whatever it showed before and the
            // _org fields are not changed.
            if (target != null)
            {
                // Every later target handler works on this id, so it is set before anything else
                // reads it.
                _orgTargetId = targetNode.TargetID;

                // This snapshot feeds the model name, the model type checks and the initial
                // checkbox states below.
                _orgExtInfo = GetTargetExtendInfo(target);

                // TargetSize is treated as megabytes and turned into bytes for the display helper.
                uint size = target.TargetSize;
                // The 1024L factors force 64-bit arithmetic. For example, 4096 MB gives
                // 4,294,967,296 bytes, one more than a uint can hold.
                long usedSize = size * 1024L * 1024L;

                string strTotalSize;
                // The value shown is the device's whole size, formatted by MemorySizeUtility.
                strTotalSize = Zalnodor.Utility.MemorySizeUtility.ToDisplayString(usedSize);


                // アイコン設定
                _orgIcon = target.Icon.CreateBitmap();
                // A device with no stored icon data falls back to the built-in USB image.
                if (_orgIcon == null)
                {
                    _orgIcon = Zalnodor.Properties.CommonImageResource.usb_normal;
                }
                this.pictureBoxTargetIcon.BackgroundImage = _orgIcon;

                // モデル名
                labelTargetModelNameValue.Text = _orgExtInfo.ModelName;

                // ターゲット名
                _orgTargetName = target.TargetName;
                // _orgTargetName keeps the stored name, which is separate from the editable text
                // box.
                textBoxTargetNameValue.Text = _orgTargetName;

                // 全体サイズ
                labelTargetMediaSizeValue.Text = strTotalSize;

                this._targetInfoManagedFolderPath = target.TargetFolder;
                // forceUpdate is true because the panel may not be visible yet when a node is
                // first selected.
                this.UpdateTargetInfoFolderPath(true);
                // 同期ボタンの有効/無効を選択中のターゲットに合わせる
                this.UpdateSyncButtonEnabled();

                // 拡張設定
                this.groupBoxTargetCondition.Enabled = true;

                // 拡張設定-指向生検知アートワーク
                this.checkBoxSetting_AlbumArt.Checked = _orgExtInfo.EnableAlbumArt;
                // All four boxes are enabled here first. The model checks below then switch off
                // the ones a model does not allow.
                this.checkBoxSetting_AlbumArt.Enabled = true;

                // 拡張設定-Normalize 解析
                this.checkBoxSetting_Normalize.Checked = _orgExtInfo.EnableNormalize;
                // Each box is reset on every selection, so settings from the previously selected
                // device do not carry over.
                this.checkBoxSetting_Normalize.Enabled = true;

                // 拡張設定-サビ出し
                this.checkBoxSetting_IntroScan.Checked = _orgExtInfo.EnableSabiIntroScan;
                // The intro-scan box takes its state from EnableSabiIntroScan.
                this.checkBoxSetting_IntroScan.Enabled = true;

                // 拡張設定-タグ情報書き込み
                this.checkBoxSetting_WriteTagInfo.Checked = _orgExtInfo.EnableUpdateTag;
                // Tag writing is not disabled by any of the model-type branches below.
                this.checkBoxSetting_WriteTagInfo.Enabled = true;

                // Models that fail this check get the whole settings group disabled instead of
                // per-box rules.
                if (IsConditionalSettingAvailableModel(_orgExtInfo.ModelType))
                {
                    // ターゲット情報が出せて機種が08TOSの場合
                    if (_orgExtInfo.ModelType == "08TOS")
                    {
                        // 拡張設定-指向性検知アルバムアート・Normalize解析を無効化
                        this.checkBoxSetting_AlbumArt.Enabled = false;
                        // The box is shown unchecked, but because it is disabled UpdateExtInfo
                        // will not save this false.
                        this.checkBoxSetting_AlbumArt.Checked = false;
                        this.checkBoxSetting_Normalize.Enabled = false;
                        // Same for Normalize: it shows as off, and the stored value is kept.
                        this.checkBoxSetting_Normalize.Checked = false;
                    }
                    // ターゲット情報が出せて機種が09WWNの場合
                    else if (_orgExtInfo.ModelType == "09GALDENIX")
                    {
                        // 拡張設定-楽曲冒頭スキャン・Normalize解析を無効化
                        this.checkBoxSetting_IntroScan.Enabled = false;
                        // This branch matches the "09GALDENIX" model type string and blocks intro
                        // scan and Normalize.
                        this.checkBoxSetting_IntroScan.Checked = false;
                        this.checkBoxSetting_Normalize.Enabled = false;
                        // The album-art box stays enabled for this model.
                        this.checkBoxSetting_Normalize.Checked = false;
                    }
                    else if (_orgExtInfo.ModelType == string.Empty)
                    {
                        // With an empty model type, three boxes are disabled and only tag writing
                        // stays editable.
                        this.checkBoxSetting_AlbumArt.Enabled = false;
                        this.checkBoxSetting_AlbumArt.Checked = false;
                        this.checkBoxSetting_Normalize.Enabled = false;
                        this.checkBoxSetting_Normalize.Checked = false;
                        this.checkBoxSetting_IntroScan.Enabled = false;
                        // Any other accepted model type keeps all four boxes enabled.
                        this.checkBoxSetting_IntroScan.Checked = false;
                    }
                }
                else
                {
                    // Disabling the group also makes the checkboxes read as disabled, so
                    // UpdateExtInfo keeps every stored flag.
                    this.groupBoxTargetCondition.Enabled = false;
                }
            }
        }
        #endregion

        #region UpdateTargetInfoFolderPath（2011.11.28 iPod廃止対応に伴い引数追加）
        /// <summary>
        /// Shows the real path of the target folder, or a not-connected text when the stored
        /// managed path does not resolve. Without forceUpdate it does nothing while the panel is
        /// hidden.
        /// </summary>
        private void UpdateTargetInfoFolderPath(bool forceUpdate)
        {
            // 表示中もしくは強制アップデートの場合
            if (this.panelTargetInfo.Visible || forceUpdate)
            {
                // 表示中未接続判定
                string normalPath = _managedPathContext.GetRealPath(this._targetInfoManagedFolderPath);
                // Null and empty are both treated as a device that is not connected.
                if (normalPath == String.Empty || normalPath == null)
                {
                    // The not-connected text comes from resources.
                    this.textBoxTargetFolderPathValue.Text = Zalnodor.Properties.Resources.String_NotConnected;
                }
                else
                {
                    // Shows the resolved path.
                    this.textBoxTargetFolderPathValue.Text = normalPath;
                }
            }
        }
        #endregion

        #region UpdateTargetInfoTargetName
        /// <summary>
        /// Shows a new target name in the text box if the panel is visible. Null or empty names are
        /// ignored. _orgTargetName and the device are not changed.
        /// </summary>
        private void UpdateTargetInfoTargetName(string newTargetName)
        {
            // 名称空文字確認
            if (string.IsNullOrEmpty(newTargetName))
            {
                // An empty name would otherwise clear the text box.
                return;
            }

            // 表示中確認
            if (this.panelTargetInfo.Visible)
            {
                // ターゲット名更新
                textBoxTargetNameValue.Text = newTargetName;
            }
        }
        #endregion
        // -----------------------------------------
        // ターゲット情報-状態パネル切り替えイベント
        // -----------------------------------------
        #region TargetInfoPanelEnabledForSync
        private void TargetInfoPanelEnabledForSync(bool enabled)
        {
            // Called with false while syncing so the user cannot switch targets or edit and save
            // settings in the middle of a sync.
            this.libraryTargetTreeView.Enabled = enabled;

            // Blocks name and icon edits.
            this.groupBoxTargetInfo.Enabled = enabled;
            // Re-enabling with true turns the settings group back on even for models where
            // SetTargetInfo had disabled it.
            this.groupBoxTargetCondition.Enabled = enabled;

            // The update button is switched separately because it sits outside the two group
            // boxes.
            this.buttonUpdateTargetInfo.Enabled = enabled;
        }
        #endregion
        #region UnresgistTargetPanelVisibled
        /// <summary>
        /// Shows or hides the unregistered-target panel, changing Visible only when it differs from
        /// the request.
        /// </summary>
        private void UnresgistTargetPanelVisibled(bool visible,
                                                  IxdavoLibraryTargetTreeViewNodeType type)
        {
            // 表示要求判定
            if (visible)
            {
                // 再表示判定
                if (!this.panelUnregistTargetInfo.Visible)
                {
                    // Visible is set only when the panel is hidden, which avoids a redundant
                    // repaint.
                    this.panelUnregistTargetInfo.Visible = true;
                    // Refresh repaints at once instead of waiting for the message loop.
                    this.panelUnregistTargetInfo.Refresh();
                }
            }
            else
            {
                // 非表示判定
                if (this.panelUnregistTargetInfo.Visible)
                {
                    // Hiding needs no forced repaint.
                    this.panelUnregistTargetInfo.Visible = false;
                }
            }
        }
        #endregion
        #region Flash Updateの３項目チェック。
        /// <summary>
        /// Returns true only when a node is selected, its device exists in a fresh read of the
        /// devices, its folder resolves to a real path, and ReadTocRequest returns something for
        /// that path. Any failed step gives false.
        /// </summary>
        private bool IsIncludedFlashUpdateInfo()
        {
            // No selection means false.
            IxdavoLibraryTargetTreeNode node = this.libraryTargetTreeView.GetSelectedNode();

            // Every step below must succeed to return true.
            if (node != null)
            {
                // ReadDevices is used here instead of the TargetDevices indexer, and TryGetValue
                // gives false instead of a null device for an unknown id.
                ITargetDictionary targetDevices = this._dbMaster.ReadDevices();
                // Filled by TryGetValue below.
                ITargetDevice targetDevice = null;
                // Continues only when the id is known.
                if (targetDevices.TryGetValue(node.TargetID, out targetDevice))
                {
                    // An empty result means the device is not connected.
                    string managedFolderPath = this._managedPathContext.GetRealPath(targetDevice.TargetFolder);

                    // Only a connected device can have a request file to read.
                    if (string.IsNullOrEmpty(managedFolderPath) == false)
                    {
                        // The resolved path is the drive (folder) of the TOC request.
                        if (ReadTocRequest(managedFolderPath) != null)
                        {
                            // A request was found on the connected device.
                            return true;
                        }
                    }
                }
            }

            // Reached whenever any step above failed.
            return false;
        }
        #endregion

        #region UpdateFlashUpdateTargetAfterRemoveDeviceMesage
        /// <summary>
        /// After a device removal, walks the top-level nodes of the target tree. For each Target
        /// node whose folder no longer resolves and that is marked as a flash-update node, it
        /// resends the device's stored icon to the tree.
        /// </summary>
        private void UpdateFlashUpdateTargetAfterRemoveDeviceMesage(string driveLetter)
        {
            // Nodes holds only the root nodes, so child nodes are not visited.
            int nodeCount = this.libraryTargetTreeView.Nodes.Count;
            // Visits each root node once.
            for (int ctr = 0; ctr < nodeCount; ctr++)
            {
                // Every root node is cast to the tree's own node type.
                IxdavoLibraryTargetTreeNode node = (IxdavoLibraryTargetTreeNode)this.libraryTargetTreeView.Nodes[ctr];
                // Other node types are skipped.
                if (node.Type == IxdavoLibraryTargetTreeViewNodeType.Target)
                {
                    // Looks up the device for this node in the in-memory collection.
                    ITargetDevice targetDevice = this._dbMaster.TargetDevices[node.TargetID];
                    // An empty result means the device is gone.
                    string managedFolderPath = this._managedPathContext.GetRealPath(targetDevice.TargetFolder);
                    // Both conditions must hold, so nodes that are still connected, or not flagged
                    // for flash update, are left alone.
                    if (string.IsNullOrEmpty(managedFolderPath) && node.IsFlashUpdateNode)
                    {
                        // ターゲットノード表示情報を変更
                        this.libraryTargetTreeView.ChangeTargetInfo(node.TargetID,
                                                                    null,
                                                                    targetDevice.Icon.CreateBitmap(),
                                                                    null);
                    }
                }
            }
        }
        #endregion
        #endregion
        // ===========================================
        // ファイルリスト
        // ===========================================
        #region ファイルリスト
        // -------------------------------------------
        // ファイルリスト-初期化
        // -------------------------------------------
        #region InitializeFileListViewControl
        private void InitializeFileListViewControl(ManagedPathContext managedPathContext)
        {
            // 演奏ステータス・AMG Album art, AMG TRK LOOKUP
            this.fileListDataGridView.AddPlayStatusColumn();
            // The album-art status column is always added.
            this.fileListDataGridView.AddAlbumArtStatusColumn();
            // The track-lookup status column depends on the AMGEnabled application setting.
            if (Zalnodor.Properties.Settings.Default.AMGEnabled)
            {
                // Added only when that setting is on.
                this.fileListDataGridView.AddTrackLookupStatusColumn();
            }

            // プロパティ設定
            this.fileListDataGridView.DataGridManagedPathContext = managedPathContext;
            // The grid needs both the path context and the database, so these are set before any
            // data is loaded.
            this.fileListDataGridView.MasterDataBase = this._dbMaster;

            // 表示アイテムコンテキスト初期化
            IntilaizeDisplayItemContextMenu();

            // データグリッドイベントハンドル呑み込み.
            fileListDataGridView.OnEnterKeyDown += fileListDataGridView_OnEnterKeyDown;
            // The grid raises these custom events, which this form handles further down.
            fileListDataGridView.PlayStateColumnHeaderClick += fileListDataGridView_PlayStateColumnHeaderClick;

            // コンテキスト削除
            fileListContext.Items.RemoveByKey(fileListContext_AddPlaylistToTarget.Name);
            // The add-to-target item and its separator are removed by key so they never show in
            // this menu.
            fileListContext.Items.RemoveByKey(toolStripSeparator16.Name);

            // Must come after the other columns are added, because it appends its hidden columns
            // to the same grid.
            SetupShowStatusColumn();
        }

        /// <summary>
        /// Adds one hidden, data-bound text column per status field name. A middle-button
        /// double-click on the logo while Ctrl and Shift are held shows or hides all of them
        /// together. A CellFormatting hook turns DBNull, null and empty values in those columns
        /// into readable placeholders. The sCols list is captured by both lambdas, so they share
        /// the same names.
        /// </summary>
        void SetupShowStatusColumn()
        {
            // Each name is used as the header, the column name and the bound data property.
            IList<string> sCols = new string[]
            {
                "_AMG_TRK_STS",
                "_AMG_TRK_STS_SORT",
                "_AMG_TRK_ID",

                "_AMG_ART_STS",
                "_AMG_ART_ID",

                "_AMG_ALB_STS",
                "_AMG_ALB_ID",

                "_AMG_INF_TRK_STS",
                "_AMG_INF_TRK_NAM",

                "_AMG_INF_ART_STS",
                "_AMG_INF_ART_NAM",

                "_AMG_INF_ALB_STS",
                "_AMG_INF_ALB_NAM",
            };

            // Each column name gets one column.
            foreach (string s in sCols)
            {
                var C = new DataGridViewTextBoxColumn();
                // The header shows the raw field name.
                C.HeaderText = s;
                // Hidden until the logo gesture below turns it on.
                C.Visible = false;
                // The name lets the toggle and formatting lambdas find this column again.
                C.Name = s;
                // DataPropertyName binds the column to the data-source field of the same name.
                C.DataPropertyName = s;
                // Columns are appended at the end of the grid.
                this.fileListDataGridView.Columns.Add(C);
            }

            // Shows or hides all the status columns together.
            this.pictureBoxZalnodorLogo.DoubleClick += (sender, arg) =>
            {
                // The event's args are checked with as. Any args that are not mouse args end the
                // handler.
                var evnt = arg as MouseEventArgs;
                // Only the middle button counts.
                if (evnt == null || evnt.Button != MouseButtons.Middle) return;
                // Both Ctrl and Shift must be down. Other modifiers such as Alt are not checked.
                if ((ModifierKeys & (Keys.Control | Keys.Shift)) != (Keys.Control | Keys.Shift)) return;

                // Visits each status column added above.
                foreach (string s in sCols) 
                {
                    // The columns were added above with these names, so each lookup finds its
                    // column.
                    var C = this.fileListDataGridView.Columns[s];
                    // Flipping each column keeps them in step, since they all start hidden.
                    C.Visible = !C.Visible;
                }
            };

            // ステータス列データ置換
            // - 不正値: することなし
            // - DBNull: "(DBNull)" 置換
            // - null: "(null)"=置換
            // - Empty: "(Empty)" 置換
            this.fileListDataGridView.CellFormatting += (sender, arg) => 
            {
                // Header cells report -1 indexes and are skipped.
                if (arg.ColumnIndex < 0 || arg.RowIndex < 0) return;

                // Looks up the column for the cell.
                var C = this.fileListDataGridView.Columns[arg.ColumnIndex];
                // Cells in other columns keep their value.
                if (!sCols.Contains(C.Name)) return;
                // DBNull is tested first because it is an object and would not match the null
                // check.
                if (arg.Value is DBNull)
                {
                    // The placeholder replaces the DBNull value.
                    arg.Value = "(DBNull)";
                    return;
                }
                // A plain null gets its own placeholder.
                if (arg.Value == null) 
                {
                    // The placeholder replaces the null value.
                    arg.Value = "(null)";
                    return;
                }
                // Only strings are checked further.
                if (arg.Value is string) 
                {
                    // The value is known to be a string here.
                    var V = (string)arg.Value;
                    // Non-empty strings and values of other types are shown unchanged.
                    if (V == String.Empty)
                    {
                        // An empty string gets a visible placeholder.
                        arg.Value = "(Empty)";
                    }
                }
            };
        }

        #endregion

        // -------------------------------------------
        // ファイルリスト-イベントハンドラー呑み込み
        // -------------------------------------------
        #region FileListDataGridView_SelectionChanged_EventHandler
        void FileListDataGridView_SelectionChanged_EventHandler(object sender, EventArgs e)
        {
            // メインスレッドでないときは クロスアクセスエラー回避のために
            // メインスレッドによるはコールバックを行う.
            var currentThreadId = Thread.CurrentThread.ManagedThreadId;
            // The handler can run on a worker thread. In that case the work is queued to the UI
            // thread with BeginInvoke, which returns at once without waiting for it to finish.
            if (MainThreadID != currentThreadId)
            {
                // timerFileListSelect_Tick is called as an ordinary method with the grid as
                // sender. No timer is involved here.
                this.BeginInvoke(new EventHandler(timerFileListSelect_Tick),
                    new object[] { fileListDataGridView, new EventArgs() });
                // The direct call below runs only on the main thread.
                return;
            }
            
            // メインスレッドのとき
            timerFileListSelect_Tick(fileListDataGridView, new EventArgs());
        }
        #endregion

        #region FileListDataGridView_KeyDown_EventHadler
        void FileListDataGridView_KeyDown_EventHadler(object sender, KeyEventArgs e)
        {
            // The Delete key goes through the same availability check and handler as the context
            // menu's delete item.
            if (e.KeyCode == Keys.Delete && this.IsFileDeleteMenuAvailable())
            {
                // Reuses the menu handler with this form as sender.
                this.fileListContext_Delete_Click(this, new System.EventArgs());
            }
        }
        #endregion

        #region FileListDataGridView_CellMouseDown_EventHandler

        /// <summary>
        /// Left clicks on data rows return at once. Right clicks fix the selection and set
        /// _fileListViewContextMenuCancel, which fileListContext_Opening reads just afterwards.
        /// </summary>
        private void FileListDataGridView_CellMouseDown_EventHandler(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the left and right buttons are handled.
            if (e.Button.Equals(MouseButtons.Left))
            {
                // -----------------------------
                // 左クリック
                // -----------------------------

                // ヘッダ行ではない
                if (e.RowIndex.Equals(-1) == false)
                {
                    // シングルクリック
                    if (e.Clicks.Equals(1))
                    {
                        // Single left clicks are left to the grid's default handling.
                        return;
                    }

                    // ダブルクリック
                    if (e.Clicks.Equals(2))
                    {
                        // Double clicks are handled by the CellDoubleClick handler instead.
                        return;
                    }
                }
            }
            else if (e.Button.Equals(MouseButtons.Right))
            {
                // -----------------------------
                // 右クリック
                // -----------------------------
                if (e.RowIndex.Equals(-1) == false)
                {
                    // 選択範囲外の場合かつコントロール押下なしの場合は
                    // 一度選択をクリアして選択する
                    if (this.fileListDataGridView.Rows[e.RowIndex].Selected.Equals(false))
                    {
                        // Right-clicking an unselected row replaces the selection with that row,
                        // so the menu acts on it. Right-clicking a row that is already selected
                        // keeps a multi-row selection.
                        this.fileListDataGridView.ClearSelection();
                        // The clicked row becomes the only selection.
                        this.fileListDataGridView.Rows[e.RowIndex].Selected = true;
                        // Column -1 is the row header, which has no cell to make current.
                        if (e.ColumnIndex >= 0)
                        {
                            // Moves the current cell to the clicked cell.
                            this.fileListDataGridView.CurrentCell = this.fileListDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
                        }
                    }

                    // Right-clicking a data row lets the menu open.
                    _fileListViewContextMenuCancel = false;
                }
                else
                {
                    // Right-clicking the header row suppresses the menu.
                    _fileListViewContextMenuCancel = true;
                }
            }
        }
        #endregion

        #region FileListDataGridView_CellDoubleClick_EventHandler
        private void FileListDataGridView_CellDoubleClick_EventHandler(object sender, DataGridViewCellEventArgs e)
        {
            // Starts playback of the double-clicked row by its index.
            this.PlaybackStartByIndex(e.RowIndex);
        }
        #endregion

        /// <summary>
        /// Enterキーによるプレイバック
        /// </summary>
        /// <param name="sender">イベントの送信者</param>
        /// <param name="e">Event arguments</param>
        void fileListDataGridView_OnEnterKeyDown(object sender, EventArgs e)
        {
           // The grid's Enter key event starts playback through the shared helper.
           this.PlaybackByEnterKey();
        }

        /// <summary>
        /// Resets the artist, album and search filters so the whole list is shown, then reloads the
        /// database view in its play order. Sorting and row selection stay locked during the
        /// reload, and the finally block always unlocks them and re-enables drawing.
        /// </summary>
        void fileListDataGridView_PlayStateColumnHeaderClick(object sender, EventArgs e)
        {
            // The try/finally makes sure the locks are released even if the refresh throws.
            try
            {
                // Drawing is paused while the three filters are reset, so the grid is not
                // repainted after each one.
                DisableFileListViewUpdate(); //画面描写を遅延させる
                // Row selection is locked until the finally block.
                this.LockRowSelection();
                //アーティスト選択を先頭にする
                this.artistListBox.SelectedIndex = 0;
                //アルバム選択を先頭にする
                this.albumListBox.SelectedIndex = 0;
                //検索バーをクリアする
                this.SearchBar_DeleteButton_Click_EventHandler(this, EventArgs.Empty);
                // Drawing is turned back on before the refresh. The finally block enables it again
                // in case an exception skipped this line.
                EnableFileListViewUpdate(); //画面描写再開

                // Sorting is held off while the view reloads.
                LockFileListViewSort();
                // The view is reloaded from the database before the grid.
                this._dbMaster.RefreshView(); // playing_order 変更後はビューも更新する
                // The grid is rebuilt from the reloaded view.
                this.RefreshFileListView();
            }
            finally
            {
                // Runs even if an exception was thrown.
                UnlockRowSelection();
                // The sort setting is cleared only when the grid allows sorting.
                if (this.fileListDataGridView.IsSortAvailable == true)
                {
                    // Clears the grid's sort setting.
                    this.ClearSortedColumnStting();
                }
                // Guarantees drawing is enabled again.
                EnableFileListViewUpdate(); //画面描写再開
                // Releases the sort lock taken above.
                UnlockFileListViewSort();
            }
        }
        #region FileListDataGridView_CellFormatting_EventHandler
        /// <summary>
        /// Shows the three date columns as local short date and time, and shows the sync column as
        /// local time or a not-synchronized text.
        /// </summary>
        private void FileListDataGridView_CellFormatting_EventHandler(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The sender is the grid that raised the event.
            DataGridView grid = (DataGridView)sender;
            // Picks the column by the cell's column index.
            DataGridViewColumn column = grid.Columns[e.ColumnIndex];

            // These three columns share the same date formatting.
            if (column.Name == "FILE_CREATE_DATE"
                || column.Name == "MODIFIED"
                || column.Name == "CREATED")
            {
                // DBNull なら 空文字に置換する.
                if (e.Value is System.DBNull)
                {
                    // DBNull becomes an empty string so the string cast below works and the cell
                    // shows blank.
                    e.Value = string.Empty;
                }

                // Empty strings are left as they are.
                if ((string)e.Value != "")
                {
                    // Replaced with the local time text.
                    e.Value = GetLocalizedTime((string)e.Value);
                }
            }
            else if (column.Name == "SYNCHRONIZED")
            {
                // as string yields null for DBNull or any other non-string value, so those show
                // the not-synchronized text.
                if (string.IsNullOrEmpty(e.Value as string))
                {
                    // The text comes from resources.
                    e.Value = Zalnodor.Properties.Resources.String_Status_NotSynchronizedSong;
                }
                else
                {
                    // A time that fails to parse is shown as empty.
                    e.Value = GetLocalizedTime((string)e.Value);
                }
            }
        }

        /// <summary>
        /// Parses a "yyyy-MM-dd HH:mm:ss" value as UTC and converts it to local time in the current
        /// culture's short date and short time format. For example, with a local zone of UTC+9, a
        /// stored time of 15:00:00 shows as 00:00 on the next day. Any parse failure returns an
        /// empty string instead of throwing.
        /// </summary>
        string GetLocalizedTime(string timeValue)
        {
            // Stays empty unless parsing succeeds.
            string returnValue = string.Empty;
            // ParseExact throws on bad input, which the catch below turns into an empty result.
            try
            {
                // AssumeUniversal treats the text as UTC, and ToLocalTime then applies the
                // machine's time zone.
                DateTime localTime = DateTime.ParseExact(timeValue,
                                                         "yyyy'-'MM'-'dd' 'HH':'mm':'ss",
                                                         System.Globalization.DateTimeFormatInfo.InvariantInfo,
                                                         System.Globalization.DateTimeStyles.AssumeUniversal).ToLocalTime();
                // Date and time are joined with one space.
                returnValue = localTime.ToShortDateString() + " " + localTime.ToShortTimeString();
            }
            catch (Exception)
            {
                // Any parse or format failure gives an empty result.
                returnValue = "";
            }

            // Returns the formatted text, or an empty string.
            return returnValue;
        }
        #endregion

        #region FileListDataGridView_DragDrop_EventHandler
        /// <summary>
        /// Handles two kinds of drop. Files from Explorer are imported into the current playlist.
        /// Song IDs dragged inside the grid are moved to the drop row, and the new order is written
        /// to the database.
        /// </summary>
        private void FileListDataGridView_DragDrop_EventHandler(object sender, DragEventArgs e)
        {
            // ドロップされた データ形式 を取得
            if (this.fileListDataGridView.IsAcceptedDragDropFromExplore(e) == true)
            {
                // Only file-drop data leads to an import.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {// エクスプローラからドロップされた
                    // Files dropped from Explorer arrive as a string array.
                    string[] dropFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

                    // インポート実行
                    if (dropFiles != null)
                    {
                        // Activate brings the form to the front after a drop from another window.
                        this.Activate();
                        // 2012.10.08 曲インポート時にバックグラウンド解析を待機させる
                        this.BackgroundAnalyzeSuspend();

                        // The background worker is paused before the import.
                        this.backgroundFP.Suspend();
                        // Imports the files into the current playlist.
                        this.FileImportExecute(dropFiles,
                                               true,
                                               this._dbMaster.PlaylistName);
                        // If the background worker is still suspended after the import, only it is
                        // resumed. Otherwise background analysis is resumed instead, so only one
                        // of the two resume calls runs.
                        if (this.backgroundFP.IsSuspended)
                        {
                            // Resumes the background worker.
                            this.backgroundFP.Resume();
                        }
                        else
                        {
                            // 2012.10.08 曲インポート時にバックグラウンド解析を待機させる
                            this.BackgroundAnalyzeResume();
                        }
                    }
                }
            }
            else if (this.fileListDataGridView.IsAcceptedDragDropForPlaylistNumberChange(e) == true)
            {
                // The row where the dragged songs will be inserted.
                int dropStartRowIndex = this.fileListDataGridView.DropRowIndex;
                // The dragged songs' IDs, in drag order.
                string[] songIds = (string[])e.Data.GetData(DragDropDataFormats.SongID);

                // Nothing happens if no song IDs came with the drag.
                if (songIds != null)
                {
                    // Stays -1 unless the playing song is in the shown list.
                    int currPlayingIndex = -1;
                    // Fills currPlayingIndex with the playing row's index in the current order
                    // when that song is shown.
                    bool isPlayingSongExist = this.IsPlaybackSongInDisplayFileListView(ref currPlayingIndex);
                    // Counted before the loop below clears the selection, and used later to
                    // reselect the moved rows.
                    int selectedRowCount = this.fileListDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);

                    // songData is a snapshot of every row in the old order. selectedData holds
                    // copies of the selected rows.
                    List<PlaylistRowOrderChaged> songData = new List<PlaylistRowOrderChaged>();
                    List<PlaylistRowOrderChaged> selectedData = new List<PlaylistRowOrderChaged>();

                    // The two parallel lists build the new order. Each selected row leaves an
                    // empty-string placeholder so the drop index still refers to the old
                    // positions.
                    List<string> listSongIdsByNewOrder = new List<string>();
                    // Holds "true" for moved rows and "false" for the rest, and is used to find
                    // the moved rows after the refresh.
                    List<string> selectedFlagByNewOrder = new List<string>();

                    // Visits every row in the current order.
                    foreach (DataGridViewRow row in this.fileListDataGridView.Rows)
                    {
                        // Takes each row's song ID, list-song ID and selection flag.
                        PlaylistRowOrderChaged rowData
                            = new PlaylistRowOrderChaged((string)row.Cells["SONG_ID"].Value,
                                                         (int)row.Cells["LISTSONG_ID"].Value,
                                                         row.Selected);
                        // Marks the row of the song that is playing.
                        if (row.Index == currPlayingIndex)
                        {
                            // The flag goes with this row through the reorder.
                            rowData.PlaybackSong = true;      // 演奏中の曲
                        }
                        // Every row is added in its old order.
                        songData.Add(rowData);

                        // Selected rows are the ones being moved.
                        if (row.Selected == true)
                        {
                            // The copy is marked unselected, so it stands for the row at its new
                            // position.
                            var dest = rowData.Clone();
                            dest.Selected = false;
                            // Kept for the playback-icon update below.
                            selectedData.Add(dest);

                            // The placeholder keeps the moved row's old position until it is
                            // removed after the insert.
                            listSongIdsByNewOrder.Add(string.Empty);
                            // Selection is cleared so it can be rebuilt at the new position after
                            // the refresh.
                            row.Selected = false;
                            // A matching placeholder keeps both lists aligned.
                            selectedFlagByNewOrder.Add(string.Empty);
                        }
                        else
                        {
                            // Unselected rows keep their song ID in place.
                            listSongIdsByNewOrder.Add(row.Cells["SONG_ID"].Value.ToString());
                            // Unselected rows are marked "false".
                            selectedFlagByNewOrder.Add("false");
                        }
                    }

                    // Example: rows A, B, C, D, E with B and C dragged and a drop index of 4 gives
                    // [A, "", "", D, E], then [A, "", "", D, B, C, E] after the insert, and
                    // finally [A, D, B, C, E].
                    for (int i = 0; i < songIds.Length; i++)
                    {
                        // Inserts the dragged IDs in drag order at the drop position.
                        listSongIdsByNewOrder.Insert(dropStartRowIndex + i, songIds[i]);
                        // The flags list gets "true" at the same positions.
                        selectedFlagByNewOrder.Insert(dropStartRowIndex + i, "true");
                    }

                    // Each pass removes one placeholder from both lists, so they stay the same
                    // length and aligned.
                    while (listSongIdsByNewOrder.Remove(string.Empty))
                    {
                        // Both lists have placeholders at the same positions.
                        selectedFlagByNewOrder.Remove(string.Empty);
                    }

                    // A target id of 0 means the library playlist is being reordered, not a device
                    // playlist.
                    uint targetId = this._dbMaster.IsTargetSelected ? this._dbMaster.TargetDevice : 0;
                    // The playlist name is picked to match that target id.
                    string playlistName = (targetId == 0u) ? this._dbMaster.PlaylistName : this._dbMaster.TargetPlaylistName;
                    // Writes the full new song order for that playlist.
                    this._dbMaster.ReplacePlaylistSong(targetId, playlistName, listSongIdsByNewOrder);
                    
                    // The view must be reloaded after the order changes, before the grid is
                    // refreshed.
                    this._dbMaster.RefreshView(); // playing_order 変更後はビューも更新する
                    // The grid is rebuilt from the reloaded view.
                    this.RefreshFileListView();

                    // Rebuilds the selection on the moved rows.
                    if (selectedRowCount > 0)
                    {
                        // In the example the flags become [false, false, true, true, false]. The
                        // first "true" is at 2, so rows 2 and 3 are selected again.
                        int firstSelectedPosition = selectedFlagByNewOrder.IndexOf("true");
                        // Skipped if no "true" flag is found.
                        if (firstSelectedPosition >= 0)
                        {
                            // Keeps the current column when moving the current cell.
                            System.Windows.Forms.DataGridViewCell currCell;
                            // Its column index is reused on the new row.
                            currCell = this.fileListDataGridView.CurrentCell;
                            // The current cell moves to the first moved row.
                            this.fileListDataGridView.CurrentCell = this.fileListDataGridView.Rows[firstSelectedPosition].Cells[currCell.ColumnIndex];

                            // The moved rows are next to each other, so selectedRowCount rows from
                            // that position are reselected.
                            for (int i = 0; i < selectedRowCount; i++)
                            {
                                // Reselects each moved row.
                                this.fileListDataGridView.Rows[firstSelectedPosition + i].Selected = true;
                            }
                        }
                    }

                    // The playing-song icon is updated only if that song is in the list.
                    if (isPlayingSongExist == true)
                    {
                        int i = 0;
                        // Read before the inserts below, because currPlayingIndex is an index into
                        // the old order.
                        int listSongIdForPlaying = songData[currPlayingIndex].ListSongId;
                        // The unselected copies are placed at the drop index next to the
                        // originals, which are still flagged as selected.
                        foreach (PlaylistRowOrderChaged item in selectedData)
                        {
                            // The copies are inserted in order from the drop index.
                            songData.Insert(dropStartRowIndex + i, item);
                            
                            // Moves to the next insert position.
                            i++;
                        }
                        // Gets the combined list and the list-song ID of the playing song.
                        this.UpdatePlaybackStatusIconInfoForPlaylistOrderChange(songData,
                                                                                listSongIdForPlaying);
                    }
                }
            }
        }
        #endregion

        #region FileListDataGridView_DragEnter_EventHandler
        /// <summary>
        /// Files list drag-drop enter event handler
        /// </summary>
        /// <remarks>
        /// エクスプローラからのドラッグ＆ドロップを受け付ける条件を満たしている場合には、
        /// ドロップ効果を設定する。
        /// </remarks> 
        private void FileListDataGridView_DragEnter_EventHandler(object sender, DragEventArgs e)
        {
            // Only drags that IsAcceptedDragDropFromExplore accepts are given the Copy effect.
            // Other drags keep the effect they already have.
            if (this.fileListDataGridView.IsAcceptedDragDropFromExplore(e) == true)
            {
                // Copy is the effect for a file import.
                e.Effect = DragDropEffects.Copy;
            }
        }
        #endregion

        #region FileListDataGridView_DragOver_EventHandler
        /// <summary>
        /// Repeats the DragEnter check on every move over the grid, so the Copy effect is kept
        /// while moving.
        /// </summary>
        private void FileListDataGridView_DragOver_EventHandler(object sender, DragEventArgs e)
        {
            // Same acceptance check as DragEnter.
            if (this.fileListDataGridView.IsAcceptedDragDropFromExplore(e) == true)
            {
                // Keeps the Copy effect.
                e.Effect = DragDropEffects.Copy;
            }
        }
        #endregion
        // -------------------------------------------
        // ファイルリスト-コンテキストメニューイベント
        // -------------------------------------------
        #region FileListContext_Opening_EventHandler
        private void fileListContext_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An empty grid opens no menu.
            if (this.fileListDataGridView.Rows.Count < 1)
            {
                // Cancels the menu.
                e.Cancel = true;
                // Nothing else is set up.
                return;
            }

            // A menu with nothing selected is cancelled too.
            if (this.fileListDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) < 1)
            {
                // Cancels the menu.
                e.Cancel = true;
                // Nothing else is set up.
                return;
            }

            // The flag comes from the right-click in CellMouseDown. The item states below are
            // still set even when it cancels.
            e.Cancel = _fileListViewContextMenuCancel;


            // 選択中の曲の解析ステータスを取得。
            AnalzeStatus statusOfPlayBack = this.fileListDataGridView.GetSelectedRowAnalizeStatus();

            // Analysis can be requested for a single row only.
            if (this.fileListDataGridView.SelectedRows.Count == 1)
            {                

                // Of the four analysis states, only Analyzing disables the item.
                if (statusOfPlayBack == AnalzeStatus.NotAnalyze)
                {
                    // A song not yet analyzed can be requested.
                    this.fileListContext_AnalyzeRequest.Enabled = true;
                }
                else if (statusOfPlayBack == AnalzeStatus.Analyzing)
                {
                    // A song being analyzed cannot be requested again.
                    this.fileListContext_AnalyzeRequest.Enabled = false;
                }
                else if (statusOfPlayBack == AnalzeStatus.WaitingForAnalyze)
                {
                    // A waiting song can be requested.
                    this.fileListContext_AnalyzeRequest.Enabled = true;
                }
                else
                {
                    // All other states allow a request.
                    this.fileListContext_AnalyzeRequest.Enabled = true;
                }
                // A stored setting of 0 turns the item off whatever the analysis status is.
                int value = _userSettingAccesser.LoadBackgroundAnalysisSetting();
                if (value == 0)
                {
                    // Turns the item off.
                    this.fileListContext_AnalyzeRequest.Enabled = false;
                }
            }
            else if (this.fileListDataGridView.SelectedRows.Count > 1)
            {
                // More than one selected row disables the analysis request.
                this.fileListContext_AnalyzeRequest.Enabled = false;
            }

            // ウェブ検索-(Amazon・Wikipedia)検索メニュー選択可能化
            if (this.fileListDataGridView.SelectedRows.Count == 1)
            {
                // Exactly one row is selected here.
                DataGridViewRow row = this.fileListDataGridView.SelectedRows[0];

                // Artist and album names are read from the selected row as strings.
                string artistName = (string)row.Cells["ARTIST_NAME"].Value;
                string albumName = (string)row.Cells["ALBUM_NAME"].Value;
                // The Amazon item needs both an artist and an album name. The Wikipedia item needs
                // only the artist.
                webSearchAmazonToolStripMenuItem.Enabled = artistName != string.Empty && albumName != string.Empty;
                webSearchWikipediaToolStripMenuItem.Enabled = artistName != string.Empty;
            }
            else
            {
                // Both web search items are off for a multi-row selection.
                this.webSearchAmazonToolStripMenuItem.Enabled = false;
                // The Wikipedia item is turned off too.
                this.webSearchWikipediaToolStripMenuItem.Enabled = false;
            }

            // お気に入り値チェック
            int selectedRowCount = this.fileListDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);

            // One row shows its own rating as the checked favorite item.
            if (selectedRowCount == 1)
            {
                DataGridViewRow row = this.fileListDataGridView.SelectedRows[0];
                // USER_RATING is read as an int.
                int userRating = (int)row.Cells["USER_RATING"].Value;

                // Checks the item for that rating.
                this.fileListContext_SetFavaritesMenuChecked(userRating);
            }
            else if (selectedRowCount > 1)
            {
                // -1 matches no case, so all favorite items end up unchecked for a multi-row
                // selection.
                this.fileListContext_SetFavaritesMenuChecked(-1);
            }

            // 削除制御
            if (IsFileDeleteMenuAvailable())
            {
                // Enabled by the same check as the Delete key.
                this.fileListContext_Delete.Enabled = true;
            }
            else
            {
                // Turned off when deletion is not allowed.
                this.fileListContext_Delete.Enabled = false;
            }

            if (this.fileListDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0)
            {
                // Lookup is on while rows are selected.
                this.fileListContext_LookupSong.Enabled = true;
            }
            else
            {
                // Lookup is off without a selection.
                this.fileListContext_LookupSong.Enabled = false;
            }
        }

        /// <summary>
        /// Clears every favorite item and checks the one for ratings 0 to 5. Any other value leaves
        /// all items unchecked.
        /// </summary>
        private void fileListContext_SetFavaritesMenuChecked(int value)
        {
            // Every item in the favorites submenu is cast to ToolStripMenuItem.
            foreach (ToolStripMenuItem item in this.fileListContext_Favarite.DropDownItems)
            {
                // Clears the old check first.
                item.Checked = false;
            }

            // Each rating from 0 to 5 maps to one item.
            switch (value)
            {
                // Rating 0 checks the None item.
                case 0:
                    // Checks the None item.
                    this.fileListContext_Favarite_None.Checked = true;
                    // Done.
                    break;
                // Rating 1.
                case 1:
                    // Checks the one-star item.
                    this.fileListContext_Favarite_1.Checked = true;
                    // Done.
                    break;
                // Rating 2.
                case 2:
                    // Checks the two-star item.
                    this.fileListContext_Favarite_2.Checked = true;
                    // Done.
                    break;
                // Rating 3.
                case 3:
                    // Checks the three-star item.
                    this.fileListContext_Favarite_3.Checked = true;
                    // Done.
                    break;
                // Rating 4.
                case 4:
                    // Checks the four-star item.
                    this.fileListContext_Favarite_4.Checked = true;
                    // Done.
                    break;
                // Rating 5.
                case 5:
                    // Checks the five-star item.
                    this.fileListContext_Favarite_5.Checked = true;
                    // Done.
                    break;
            }
        }
        #endregion
        #region FileListContext_Property_Click_EventHandler
        /// <summary>
        /// Opens the single-song or multi-song property dialog depending on how many rows are
        /// selected, with background analysis paused. Afterwards the view is refreshed when the
        /// user confirmed or Lasso data was edited, and the finally block resumes background work
        /// even if the dialog throws.
        /// </summary>
        private void fileListContext_Property_Click(object sender, System.EventArgs e)
        {
            // Stays None until a dialog returns.
            DialogResult result = DialogResult.None;
            // The finally block below resumes background work even if the dialog throws.
            try
            {
                // Background analysis is paused while the dialog is open.
                BackgroundAnalyzeSuspend();

                // The background worker is paused as well.
                this.backgroundFP.Suspend();

                // プロパティ設定
                if (this.fileListDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) == 1)
                {
                    // The using block disposes the dialog after it closes.
                    using (PropertySettingForm dlg = new PropertySettingForm(this._dbMaster, this.fileListDataGridView, null))
                    {
                        // Add Lasso search function (2012/07/16)
                        dlg.AutoCompleteDataRequested += Property_AutoCompleteDataRequested;
                        // The web search menus inside the dialog use the artist and album names
                        // the dialog has selected.
                        dlg.contextMenuWebSearch_Album.Click += (senderObj, args) => { requestAmazonWithName(dlg.SelectedArtsitName, dlg.SelectedAlbumName); };
                        // The artist search opens Wikipedia with the selected artist name.
                        dlg.contextMenuWebSearch_Artist.Click += (senderObj, args) => { requestWikipediaWithName(dlg.SelectedArtsitName); };

                        // Modal, so the refresh below runs after the dialog closes.
                        result = dlg.ShowDialog();
                        // Confirming refreshes the player panel as well as the list.
                        if (result == DialogResult.OK)
                        {
                            // リスト表示更新
                            this.UpdatePlayerPanelInfoByPropertySetting();
                            // The view is reloaded before the grid is refreshed.
                            this._dbMaster.RefreshView();
                            // Refreshes the views other than the target view.
                            this.RefreshViewWithoutTargetView();
                        }
                        else if (dlg.IsLassoInfoEdited == true)
                        {
                            // Lasso edits made without OK refresh only the list, not the player
                            // panel.
                            this._dbMaster.RefreshView();
                            // Refreshes the views other than the target view.
                            this.RefreshViewWithoutTargetView();
                        }
                    }
                }
                else
                {
                    // Any selection count other than one opens the multi-song dialog.
                    using (MultiPropertySettingForm dlg = new MultiPropertySettingForm(this._dbMaster, this.fileListDataGridView, null))
                    {
                        // Add Lasso search function (2012/07/16)
                        dlg.AutoCompleteDataRequested += Property_AutoCompleteDataRequested;
                        // Modal.
                        result = dlg.ShowDialog();
                        // Unlike the single-song dialog, both OK and a Lasso edit lead to the full
                        // refresh, including the player panel.
                        if (result == DialogResult.OK || dlg.IsLassoInfoEdited == true)
                        {
                            // リスト表示更新
                            this.UpdatePlayerPanelInfoByPropertySetting();
                            // The view is reloaded before the grid is refreshed.
                            this._dbMaster.RefreshView();
                            // Refreshes the views other than the target view.
                            this.RefreshViewWithoutTargetView();
                        }
                    }
                }
            }
            finally
            {
                // As in the drop handler, the background worker is resumed if still suspended, and
                // otherwise background analysis is resumed.
                if (this.backgroundFP.IsSuspended)
                {
                    // Resumes the background worker.
                    this.backgroundFP.Resume();
                }
                else
                {
                    // Resumes background analysis.
                    this.BackgroundAnalyzeResume();
                }

            }
        }
        #endregion
        #endregion
    }
}
