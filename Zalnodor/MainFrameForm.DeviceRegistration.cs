/*
 * Handles the main window's library and target tree: it deletes a target playlist or all of a
 * target's songs, registers a newly attached USB drive as a target, and handles drag and drop onto
 * the tree. Deletion and file-drop imports pause the background workers first and resume them
 * afterwards. Registration runs a setup wizard and builds the device and its extended settings in
 * makeUSBTargetInfo. It then writes the device configuration to the drive, and only after that
 * adds the device to the database and the tree; a pending update-request file read by
 * ReadTocRequest can change the icon the device gets. Drag data is packed by
 * CreateDragDataForTreeView, checked against the hovered node by IsAllowDropOnTreeView and
 * IsAllowDropToPlaylist, and applied by DropToLibraryTargetView, which paste also uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Zalnodor.Music.Types;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Utility;
using Zalnodor.Win32;
using Zalnodor.Lasso;
using Zalnodor.Controls;
using Zalnodor.Common;

namespace Zalnodor
{
    public partial class MainFrameForm : Form, IMessageFilter
    {
        /// <summary>
        /// Deletes either one target playlist or every song and playlist of a target, depending on
        /// the node type, after asking the user to confirm. Every database change happens between
        /// suspending and resuming the background workers, so they never run against half-deleted
        /// data. A null node does nothing.
        /// </summary>
        private void LibraryTargetViewDeleteEventHandler(IxdavoLibraryTargetTreeNode node)
        {
            if(node!=null)
            {
                try{
                    // Both workers are paused before the first dialog; the outer finally resumes
                    // them even when the user cancels or a deletion throws.
                    backgroundFP.Suspend();
                    BackgroundAnalyzeSuspend();
					
					// Starts as an empty array so that a non-playlist node skips the "also delete
					// songs" question, because Count stays 0.
					IList<string> playlistSongs = new string[0];

                    string deleteMessage;
                    if(node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
                    {
                        deleteMessage = Zalnodor.Properties.Resources.String_DeleteMessage_Playlist;

                        // The songs are read before anything is deleted, because once the playlist
                        // has been removed they can no longer be looked up by its name.
                        playlistSongs = _dbMaster.ReadPlaylistSong(node.TargetID, node.Text);
                    }
                    else
                    {
                        deleteMessage = Zalnodor.Properties.Resources.String_DoYouWantToDeleteAllMusic;
                    }

                    if(System.Windows.Forms.MessageBox.Show(deleteMessage,
                                                            this.ProductName,
                                                            MessageBoxButtons.OKCancel,
                                                            MessageBoxIcon.Question).Equals(DialogResult.OK))
                    {
                        // The second question is only asked when the playlist actually holds
                        // songs. Answering No empties the list, so only the playlist itself is
                        // removed and its songs stay on the target.
                        if (playlistSongs.Count > 0)
                        {
                            if (System.Windows.Forms.MessageBox.Show(Zalnodor.Properties.Resources.String_DeleteMessage_PlaylistSongDeleteFromTarget,
                                                                    this.ProductName,
                                                                    MessageBoxButtons.YesNo,
                                                                    MessageBoxIcon.Question) == DialogResult.No)
                            {
                                playlistSongs.Clear();
                            }
                        }

                        // PeekPaintMessage lets the window repaint the area uncovered by the
                        // closed dialogs before the long deletion blocks the UI thread.
                        Cursor = Cursors.WaitCursor;
                        Win32API.PeekPaintMessage();

                        if(node.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
                        {
                            // The name is captured first, because the tree node and
                            // TargetPlaylistName can change during the refresh steps below.
                            string deletePlaylistName = node.Text;

                            try{
                                //次に選択されるプレイリストを決定する
                                if (node.NextNode != null)
                                {
                                    // The playlist to show next is picked before the deletion. The
                                    // next sibling wins; otherwise the previous sibling is used
                                    // when the node's index is above 1; otherwise no playlist is
                                    // selected. Example: deleting the last playlist at index 3
                                    // selects the one at index 2.
                                    _dbMaster.TargetPlaylistName = node.NextNode.Text;
                                }
                                else
                                {
                                    if (node.Index > 1)
                                    {
                                        _dbMaster.TargetPlaylistName = node.PrevNode.Text;
                                    }
                                    else
                                    {
                                        _dbMaster.TargetPlaylistName = "";
                                    }
                                }

                                //削除するプレイリストがクリップボードプレイリストの場合、そのNOを保持する
                                UpdateClipboardPlaylistInfoAfterDeletePlaylist(node.TargetID, _dbMaster.GetPlaylistID(node.TargetID, deletePlaylistName));

                                //プレイリストの削除
                                _dbMaster.DeletePlaylist(node.TargetID, deletePlaylistName);

                                // This runs only if the user chose to delete the playlist's songs
                                // from the target as well; the method name indicates that songs
                                // still used by another playlist are excluded.
                                if (playlistSongs.Count > 0)
                                {
                                    uint targetID = node.TargetID;
                                    // Small batches are deleted directly on the UI thread with a
                                    // progress callback that does nothing but return true. At or
                                    // above C_DELETE_PROGRESS_ITEM_MIN_COUNT items, a wait dialog
                                    // is shown instead.
                                    if (playlistSongs.Count < C_DELETE_PROGRESS_ITEM_MIN_COUNT)
                                    {
                                        _dbMaster.DeleteSpecifiedSongWhichIsNotPlaylist(targetID,
                                            playlistSongs,
                                            delegate(int nPhase, int nTotalPhase) {
                                                return true;
                                            });
                                    }
                                    else
                                    {
                                        // The deletion runs inside the dialog's Shown handler, so
                                        // the wait message is already on screen. DoEvents in the
                                        // callback keeps the dialog painting between phases, and
                                        // frm.Close makes ShowDialog return to this method.
                                        WaitModalForm frm = new WaitModalForm();
                                        frm.Text = this.ProductName;
                                        frm.Label.Text = Zalnodor.Properties.Resources.String_Message_Wait;
                                        frm.Shown += delegate(System.Object sender, System.EventArgs e)
                                        {
                                            frm.Label.Text = Zalnodor.Properties.Resources.String_Message_Wait;
                                            _dbMaster.DeleteSpecifiedSongWhichIsNotPlaylist(targetID,
                                                playlistSongs,
                                                delegate(int nPhase, int nTotalPhase) {
                                                    
                                                    Application.DoEvents();
                                                    
                                                    return true;
                                                });
                                            // 終了する
                                            frm.Close();
                                        };
                                        frm.ShowDialog(this);
                                    }
                                }
                            }
                            finally {
                                //プレイリストの削除後はターゲットの空き容量情報を更新する
                                UpdateTargetFreeSpace();
                                // The finally block resets the free-space display and the cursor
                                // even when a deletion throws. The view refresh after it is
                                // skipped in that case.
                                Cursor = Cursors.Default;
                            }

                            //プレイバック中や一時停止中の場合、停止させる
                            StopPlaybackAfterPlaylistDeleted(node.TargetID, deletePlaylistName);
                            //表示情報の更新
                            _dbMaster.RefreshView();
                            // The tree view is left out of this general refresh and rebuilt only
                            // for the affected target, with the next playlist chosen above.
                            RefreshViewWithoutTargetView();
                            //ターゲット情報を更新
                            RefreshTargetPlaylist(libraryTargetTreeView.GetTargetNode(node.TargetID), _dbMaster.TargetPlaylistName);
                        }
                        else
                        {
                            //先頭のリストビューの行を先に選択することにより表示される列の情報を更新する
                            GetDisplayedColumnInfo();
                            
                            //表示部分が実楽曲とDB内容にずれないように0スタートにしてから逆順で削除していく。
                            List<string> deleteSongIds = new List<string>();
                            // Every row shown in the grid is collected, so "delete all" removes
                            // exactly what the all-songs view currently lists, not a fresh
                            // database query.
                            for(int i=0; i<fileListDataGridView.Rows.Count; ++i)
                            {
                                string songid = (string)fileListDataGridView.Rows[i].Cells["SONG_ID"].Value;
                                deleteSongIds.Add(songid);
                            }
                            // The list is reversed so the songs are deleted from the last
                            // displayed row to the first, which keeps the rows still to be deleted
                            // at their indexes while the display shrinks.
                            deleteSongIds.Reverse();
                            if(deleteSongIds.Count>0)
                            {
                                // Before deleting, the grid scrolls to the top and moves the
                                // current cell to row 0, keeping the column the user was in.
                                int item_index=0;
                                DataGridViewCell last_current_cell=fileListDataGridView.CurrentCell;
                                fileListDataGridView.FirstDisplayedScrollingRowIndex=item_index;
                                fileListDataGridView.CurrentCell=fileListDataGridView.Rows[item_index].Cells[last_current_cell.ColumnIndex];
                            }

                            // The same threshold as for playlist songs decides between a direct
                            // call and a modal wait dialog with DoEvents pumping.
                            if (deleteSongIds.Count < C_DELETE_PROGRESS_ITEM_MIN_COUNT) {
                                _dbMaster.DeleteSongs(node.TargetID,
                                    deleteSongIds,
                                    delegate(int nPhase, int nTotalPhase) {
                                        return true;
                                    });

                            } else {
                                WaitModalForm frm = new WaitModalForm();

                                frm.Text = this.ProductName;
                                frm.Label.Text = Zalnodor.Properties.Resources.String_Message_Wait;
                                frm.Shown += delegate(System.Object sender, System.EventArgs e)
                                {
                                    _dbMaster.DeleteSongs(node.TargetID,
                                        deleteSongIds,
                                        delegate(int nPhase, int nTotalPhase)
                                        {

                                            Application.DoEvents();

                                            return true;
                                        });
                                    // 終了する
                                    frm.Close();
                                };                                                                        
                                frm.ShowDialog(this);
                            }
                            
                            // The clipboard bookkeeping receives the same list of IDs that was
                            // just deleted, so copied entries that point to removed songs can be
                            // dropped.
                            UpdateClipboardMusicInfoAfterDeleteMusic(node.TargetID, deleteSongIds);
                            
                            #region plist clear
                            //---------------------------------------
                            // プレイリスト削除
                            //---------------------------------------
                            List<string> deleteList = new List<string>();
                            // After the songs are gone, every playlist node under this target is
                            // deleted. The names are gathered from the tree first, so removing
                            // playlists cannot disturb the loop over the tree's child nodes.
                            IxdavoLibraryTargetTreeNode parent = libraryTargetTreeView.GetTargetNode(node.TargetID);
                            if(parent != null && parent.TargetID == node.TargetID)
                            {
                                for(int i=0, n=parent.Nodes.Count; i < n; ++i)
                                {
                                    IxdavoLibraryTargetTreeNode child = (IxdavoLibraryTargetTreeNode)parent.Nodes[i];
                                    if(child.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
                                    {
                                        deleteList.Add(child.Text);
                                    }
                                }

                                // The selected playlist name is cleared before any deletion, so it
                                // never names a playlist that no longer exists.
                                _dbMaster.TargetPlaylistName = "";
                                // All playlist deletions share one transaction. Commit is reached
                                // only if every DeletePlaylist call returns; if one throws, the
                                // transaction is only disposed in the finally block.
                                IDbTransaction tr = _dbMaster.BeginTrans();
                                try {
                                    foreach(string deletePlaylistName in deleteList)
                                    {
                                        //削除するプレイリストがクリップボードプレイリストの場合、そのNOを保持する
                                        UpdateClipboardPlaylistInfoAfterDeletePlaylist(node.TargetID, _dbMaster.GetPlaylistID(node.TargetID, deletePlaylistName));
                                        _dbMaster.DeletePlaylist(node.TargetID, deletePlaylistName);
                                    }
                                    tr.Commit();

                                } finally {
                                    if (tr != null) tr.Dispose();
                                }
                                
                                StopPlaybackAfterTargetDeleted(node.TargetID);
                                
                                //表示情報の更新
                                _dbMaster.RefreshView();
                                RefreshViewWithoutTargetView();

                                // BeginUpdateTreeView and EndUpdateTreeView wrap the rebuild so
                                // the tree redraws once. Afterwards the target's all-songs node is
                                // selected, because no playlist is left to select.
                                libraryTargetTreeView.BeginUpdateTreeView();
                                RefreshTargetPlaylist(parent, null);
                                libraryTargetTreeView.EndUpdateTreeView();
                                libraryTargetTreeView.SelectTargetAllSongs(parent.TargetID);
                                UpdateTargetFreeSpace();
                            }
                            //---------------------------------------
                            #endregion

                            Cursor = Cursors.Default;
                        }
                    }
                }
                finally {
                    // Resumes backgroundFP if it is still suspended; only when it is not does the
                    // method call BackgroundAnalyzeResume instead.
                    if(backgroundFP.IsSuspended) backgroundFP.Resume();
                    else                         BackgroundAnalyzeResume();
                }
            }
        }
        /// <summary>
        /// ドライブ文字からTOC更新要求ファイルのパスを作る
        /// </summary>
        /// <param name="chDrive"></param>
        /// <returns></returns>
        private static String MakeUpdateRequestFilePath(string chDrive)
        {
            // This builds a fixed path at the root of the drive (or player folder), for example
            // "E:" gives E:\zalnodor.dap\dbupdaterequest.xml.
            return Path.Combine(chDrive + Path.DirectorySeparatorChar, "zalnodor.dap", "dbupdaterequest.xml");
        }
        /// <summary>
        /// TOC更新要求を読む
        /// </summary>
        /// <returns>更新要求されたTOCの配列</returns>
        /// <param name="chDrive"></param>
        private static String[] ReadTocRequest(string chDrive)
        {
            // A missing file returns null without logging. Callers only test for non-null, so an
            // existing file with no TOC entries, which yields an empty array, still counts as a
            // request.
            String path = MakeUpdateRequestFilePath(chDrive);
            if(!File.Exists(path)) return null;
            try
            {
                List<String> result = new List<string>();
                XmlDocument xmlDoc = new XmlDocument();
                // With no XmlResolver, Load does not fetch external DTDs or entities that the file
                // refers to.
                xmlDoc.XmlResolver = null;
	            xmlDoc.Load(path);
                // Only the text children of /DbUpdateRequest/TOCRequest/TOC elements are read.
                // Each value is trimmed and blanks are skipped: TOC elements holding " A1 " and "
                // " yield { "A1" }.
                foreach(XmlNode xmlSrcfile in xmlDoc.SelectNodes( "/DbUpdateRequest/TOCRequest/TOC/text()" ))
				{
					String toc = xmlSrcfile.Value.Trim();
                    if(toc != String.Empty)
                    {
                        result.Add(toc);
                    }
				}
                return result.ToArray();
            }
            catch(Exception e)
            {
                // Any load or parse error is logged and reported as null, the same as a missing
                // file.
                ExceptionLog.Write(e, "ReadTocRequest");
                return null;
            }
        }

        /// <summary>
        /// Returns false only when the drive is not ready or the wizard is cancelled. In every
        /// other case it returns true, including when writing the configuration fails or an
        /// exception is caught and shown.
        /// </summary>
        private bool execTargetRegistWidzerd_USB( string sDriveLetter , string sVolumeSerial , string sTargetName ,ConfirmNewTargetOperationMode operationMode)
        {
            bool result = true;

            // 指定ドライブ情報存在確認
            DriveInfo driveInfo = new DriveInfo( sDriveLetter );
            if( ! driveInfo.IsReady ) {
                // The default message of DriveNotFoundException is reused as the text the user
                // sees.
                string message = new DriveNotFoundException().Message;
                MessageBox.Show(message , this.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Hand );
                _managedPathContext.Refresh();
                // 登録済み情報更新
                RemoveUnresisteredDeviceFromLibraryTargetTreeView(driveInfo.RootDirectory.Name.Substring(0, 2));
                return false;
            }

            switch ( operationMode )
            {
                case ConfirmNewTargetOperationMode.ResisterTarget:
                    {
                        TargetSettingInfo targetSettingInfo;
                        // The wizard shows the volume serial, the proposed name and the total and
                        // free sizes as display strings. The settings it returns are copied out
                        // before the using block disposes it.
                        using (TargetInitWizardForm wz = new TargetInitWizardForm(sVolumeSerial, sTargetName, MemorySizeUtility.ToDisplayString(driveInfo.TotalSize), MemorySizeUtility.ToDisplayString(driveInfo.TotalFreeSpace)) )
                        {
                            if(wz.ShowDialog() != DialogResult.OK)
                            {
                                return false;
                            }

                            targetSettingInfo = wz.TargetSettingInfo;
                        }
                        
                        try
                        {
                            // makeUSBTargetInfo may open a second, model-specific settings dialog
                            // before it returns.
                            ITargetDevice newDevice = makeUSBTargetInfo(targetSettingInfo, driveInfo, sDriveLetter, _managedPathContext);
                            var targetExtendInfo = GetTargetExtendInfo(newDevice);
                            // Refresh repaints the form after the dialogs close and before the
                            // wait cursor is set for the slow steps.
                            this.Refresh();
                            Cursor = Cursors.WaitCursor;

                            String sTargetFolder;
                            Boolean bSuccess;
                            try
                            {
                                sTargetFolder = _managedPathContext.GetRealPath(newDevice.TargetFolder);

                                // The device configuration must be written to the target folder
                                // first; only when that succeeds is the device added to the
                                // database and the tree.
                                bSuccess = WriteTargetDeviceConfigSetting(sTargetFolder, newDevice);
                                if (bSuccess)
                                {
                                    _dbMaster.AddDevice(newDevice); // 登録
                                    Image targetImage = targetSettingInfo.targetIcon;
                                    //もし、TOC更新要求ファイルがあった場合には
                                    //そのターゲットを登録するのに使用するDevice画像をいたずらする
                                    if (ReadTocRequest(sTargetFolder) != null)
                                    {
                                        // uint.Parse requires the serial to be a decimal string. A
                                        // parse failure here, after AddDevice, lands in the catch
                                        // below as a message box.
                                        IxdavoLibraryTargetTreeNode node = libraryTargetTreeView.GetTargetNode(uint.Parse(sVolumeSerial));
                                        if (node != null && node.IsFlashUpdateNode)
                                        {
                                            targetImage = Zalnodor.Properties.CommonImageResource.FlashUpdateDevice;
                                        }
                                    }
                                    // The tree entry is keyed by the drive letter, the numeric
                                    // serial and the new target ID, and shows the icon chosen
                                    // above.
                                    libraryTargetTreeView.TargetRegistration(sDriveLetter, uint.Parse(sVolumeSerial), newDevice.TargetID, targetSettingInfo.targetName,targetImage); // ターゲットリストビューへ登録

                                    libraryTargetTreeView.BeginUpdateTreeView();
                                    // Default playlists are skipped for model type "09GALDENIX".
                                    if (targetExtendInfo.ModelType != "09GALDENIX") CreateDefaultPaylists(newDevice);      // 規定プレイリストのセットアップ
                                    // The playlists are refreshed inside the tree's update
                                    // bracket, so the nodes for the default playlists appear in a
                                    // single redraw.
                                    RefreshTargetPlaylist(newDevice.TargetID , null);
                                    libraryTargetTreeView.EndUpdateTreeView();

                                    libraryTargetTreeView.SelectTargetAllSongs(newDevice.TargetID);

                                    // ターゲット登録された順にfilesystemwatcher設定しなおさないと機能しなくなる
                                    UpdateTargetFileSystemWatcher();

                                    UpdateTargetFreeSpace();
                                    // Free space and the sync button are updated last, once the
                                    // new target is present in the database and the tree.
                                    UpdateSyncButtonEnabled();
                                }
                            }
                            finally
                            {
                                Cursor = Cursors.Default;
                            }
                        }
                        catch(Exception exception)
                        {
                            MessageBox.Show( exception.Message , this.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Hand );
                        }

                        // A failure to write the configuration leaves everything unregistered and
                        // only ends the wait cursor.
                        break;
                    }
                case ConfirmNewTargetOperationMode.CreateDataBaseOnlyWithoutResistration:
                    {
                        // This mode writes a database to the drive without registering it.
                        // Background analysis is paused for the run and resumed in the finally
                        // block.
                        BackgroundAnalyzeSuspend();
                        try
                        {
                            using (var form = new DataBaseOutputProgressForm(sDriveLetter))
                            {
                                // The error callback builds one message: the exception text, or a
                                // generic error when there is no exception, followed by a blank
                                // line and the file path when one is given. It shows the message
                                // and always answers FileSyncAnswer.Error.
                                FileSyncCallback func = delegate(FileSyncProblem fsProblem, string readFile, string writeFile, Exception exception)
                                {
                                    var fp = new StringWriter();
                                    if (exception != null)
                                    {
                                        fp.WriteLine(exception.Message);
                                    }
                                    else
                                    {
                                        // Example: with no exception and the read file "E:\a.mp3",
                                        // the message is the generic error text, an empty line,
                                        // then "E:\a.mp3".
                                        fp.WriteLine(Zalnodor.Properties.Resources.String_Message_ErrorHasOccurred);
                                    }
                                    if (readFile != null && readFile != string.Empty)
                                    {
                                        fp.WriteLine();
                                        fp.WriteLine(readFile);
                                    }
                                    fp.Flush();
                                    string message = fp.ToString();
                                    MessageBox.Show(this, message, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return FileSyncAnswer.Error;
                                };
                                // The drive's entry is removed from the tree only when Run reports
                                // success.
                                if (form.Run(_managedPathContext, func))
                                {
                                    libraryTargetTreeView.RemoveTarget(sDriveLetter);
                                }
                            }
                        }
                        finally
                        {
                            BackgroundAnalyzeResume();
                        }
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Builds the device record for a removable drive and attaches its extended settings. For
        /// models that support conditional settings it preloads defaults by model type and lets the
        /// user edit them in a dialog; other models get every optional feature off.
        /// </summary>
        private static ITargetDevice makeUSBTargetInfo( TargetSettingInfo setupInfo, DriveInfo driveInfo, string sDriveLetter, ManagedPathContext _managedPathContext)
        {
            // Shifting by 20 turns bytes into whole MiB, dropping any remainder: 8,000,000,000
            // bytes gives 7629.
            uint totalSizeMB = (uint)(driveInfo.TotalSize >> 20);
            IManagedFilePath targetAccessPath = _managedPathContext.GetManagedPathForRemovableTarget(sDriveLetter);
            ITargetDevice result = StandardTargetDevice.CreateUSBDevice(
                setupInfo.targetName,
                targetAccessPath,
                totalSizeMB,
                PictureContents.FromImage(setupInfo.targetIcon),
                setupInfo.mediaFormatMask);
            // The model name is stored both as the device's player name and in the extended info.
            result.TargetPlayer = setupInfo.modelName;

            // 拡張情報作成
            TargetExtendInfo extendInfo = new TargetExtendInfo();
            extendInfo.RegisterdProduct = ManagedPathContext.RegisterdProductForDevice;
            extendInfo.ModelType = setupInfo.modelType;
            extendInfo.ModelName = setupInfo.modelName;

            // Later checks override earlier ones. "08TOS" turns off the Sabi intro scan;
            // "09GALDENIX" sets album art on, normalize off, scan off and tag update on; an empty
            // model type turns all three off with tag update on. M3U playlists always start off.
            if( IsConditionalSettingAvailableModel( setupInfo.modelType ) )
            {
                extendInfo.EnableAlbumArt = true;
                extendInfo.EnableNormalize = true;

                // SABI設定
                if (setupInfo.modelType == "08TOS")
                {
                    //強制的に SABI_scan を Disable に設定
                    extendInfo.EnableSabiIntroScan = false;

                }
                else
                {
                    //デフォルト値は「有効」とする
                    extendInfo.EnableSabiIntroScan = true;
                }
                if( setupInfo.modelType == "09GALDENIX" )
                {
                    extendInfo.EnableAlbumArt=true;
                    extendInfo.EnableNormalize = false;
                    extendInfo.EnableSabiIntroScan=false;
                    extendInfo.EnableUpdateTag = true;
                }
                
                if( setupInfo.modelType == string.Empty )
                {
                    extendInfo.EnableAlbumArt=false;
                    extendInfo.EnableNormalize= false;
                    extendInfo.EnableSabiIntroScan=false;
                    extendInfo.EnableUpdateTag = true;
                }
                extendInfo.EnableM3UPlaylist = false;

                // Cancelling this dialog keeps the defaults set above; OK replaces them with the
                // dialog's copy.
                TargetConditionFormBase frm = TargetConditionFormBase.Create(result, extendInfo);
                frm.ExtendInfo = extendInfo;
                if( frm.ShowDialog() == DialogResult.OK ) {
                    extendInfo = frm.ExtendInfo;
                }
            }
            else
            {
                // 従来どおり全て OFF
                extendInfo.EnableAlbumArt = false;
                extendInfo.EnableNormalize = false;
                extendInfo.EnableSabiIntroScan = false;
                extendInfo.EnableM3UPlaylist = false;

            }

            // The available free space is recorded at registration time, after any dialogs have
            // closed.
            extendInfo.AvailableAreaSize = (UInt64)driveInfo.AvailableFreeSpace;
            // The running assembly's version is stored with the sync information.
            extendInfo.Sync_Store(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, 1);

            // 拡張情報設定
            SetTargetExtendInfo(result, extendInfo);

            return result;
        }

        /// <summary>
        /// Decides whether the dragged data may be dropped on the hovered node. Formats are tested
        /// in a fixed order and only the first one present is judged, so data carrying both a file
        /// list and tree data is judged as a file drop.
        /// </summary>
        private Boolean IsAllowDropOnTreeView(DragEventArgs e , TreeNode hitTreeNode)
        {
            IxdavoLibraryTargetTreeNode destNode = hitTreeNode as IxdavoLibraryTargetTreeNode;
            if(destNode == null) return false;
            
            // Files from outside can only be dropped on shared-playlist or all-songs nodes.
            if(e.Data.GetDataPresent(DataFormats.FileDrop)==true)
            {
                if(destNode.Type == IxdavoLibraryTargetTreeViewNodeType.SharedPlaylist || destNode.Type == IxdavoLibraryTargetTreeViewNodeType.AllSongs)
                {
                    return true;
                }
            }
            else
            if(e.Data.GetDataPresent(DragDropDataFormats.LibraryTargetDragNode)==true)
            {
                IxdavoLibraryTargetTreeNode srcNode = (IxdavoLibraryTargetTreeNode)e.Data.GetData(DragDropDataFormats.LibraryTargetDragNode);

                // Dragging tree nodes within one target is refused. Across targets, an all-songs
                // node may go to a local or target all-songs node, and a target playlist only to
                // the local all-songs node.
                if(destNode.TargetID != srcNode.TargetID)
                {
                    switch(srcNode.Type){
                    case IxdavoLibraryTargetTreeViewNodeType.AllSongs:
                        switch(destNode.Type){
                        case IxdavoLibraryTargetTreeViewNodeType.LocalAllSongs:
                        case IxdavoLibraryTargetTreeViewNodeType.TargetAllSongs:
                            return true;
                        }
                        break;

                    case IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist:
                        switch(destNode.Type){
                        case IxdavoLibraryTargetTreeViewNodeType.LocalAllSongs:
                            return true;
                        }
                        break;
                    }
                }
            }
            else if (e.Data.GetDataPresent(DragDropDataFormats.ArtistName)) {
                // Artist and album drags follow the same rules as song drags: all-songs nodes of
                // another target, or a playlist node that accepts drops by type.
                DragDropDataArtistAlbum dd = (DragDropDataArtistAlbum)e.Data.GetData(DragDropDataFormats.ArtistName);

                switch (destNode.Type) {
                case IxdavoLibraryTargetTreeViewNodeType.LocalAllSongs:
                case IxdavoLibraryTargetTreeViewNodeType.TargetAllSongs:
                    if (destNode.TargetID != dd.TaregetID)
                        return true;
                    break;

                case IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist:
                    if (IsAllowDropToPlaylist(destNode, dd.TaregetID))
                        return true;
                    break;
                }
            
            }
            else if (e.Data.GetDataPresent(DragDropDataFormats.AlbumName)) {
                DragDropDataArtistAlbum dd = (DragDropDataArtistAlbum)e.Data.GetData(DragDropDataFormats.AlbumName);

                switch (destNode.Type) {
                case IxdavoLibraryTargetTreeViewNodeType.LocalAllSongs:
                case IxdavoLibraryTargetTreeViewNodeType.TargetAllSongs:
                    if (destNode.TargetID != dd.TaregetID)
                        return true;
                    break;

                case IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist:
                    if (IsAllowDropToPlaylist(destNode, dd.TaregetID))
                        return true;
                    break;
                }
            
            }
            else if (e.Data.GetDataPresent(DragDropDataFormats.SongID) &&
                     e.Data.GetDataPresent(DragDropDataFormats.TargetId))
            {
                // The target ID was stored as a uint by CreateDragDataForTreeView, and this
                // unboxing cast requires exactly that type.
                uint srcTargetID = (uint)e.Data.GetData(DragDropDataFormats.TargetId);

                switch(destNode.Type){
                    
                    case IxdavoLibraryTargetTreeViewNodeType.LocalAllSongs:
                    case IxdavoLibraryTargetTreeViewNodeType.TargetAllSongs:
                    if( destNode.TargetID != srcTargetID )
                    {
                        return true;
                    }
                    break;

                    case IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist:
                    // For a playlist node, acceptance is decided by the playlist's type alone,
                    // without comparing target IDs.
                    if(IsAllowDropToPlaylist(destNode,srcTargetID))
                    {
                        return true;
                    }
                    break;
                }

            }

            return false;
        }

        /// <summary>
        /// Accepts only target-playlist nodes whose playlist is static, or dynamic with the
        /// WithoutLiveUpdate subtype. Every other type, and every other node type, returns false.
        /// </summary>
        private bool IsAllowDropToPlaylist(IxdavoLibraryTargetTreeNode destNode, uint srcTargetId)
        {
            if(destNode.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
            {
                // The type is looked up by the node's target ID and display text, so it depends on
                // the tree text matching the stored playlist name.
                PlaylistTypeInfo playlistType = GetTargetPlaylistType(destNode.TargetID, destNode.Text);
                    
                if(playlistType.PlaylistTypes ==PlaylistTypes.Static)
                {
                    //ターゲットのプレイリストにドロップの場合
                    //固有プレイリストにはドロップしない
                    return true;
                }
                else if(playlistType.PlaylistTypes == PlaylistTypes.Dynamic && playlistType.PlaylistSubTypes == PlaylistSubTypes.WithoutLiveUpdate) {
                    //普通のプレイリストの場合はドロップを許可する
                    return true;
                }
            }
            return false;
        }
                
        // ドラッグの起点となるデータ作成
        private DataObject CreateDragDataForTreeView(ItemDragEventArgs e)
        {
            // Packs the dragged tree node for drag and drop. The target ID is always stored next
            // to the node, because the drop code unboxes it unconditionally.
            DataObject dObj;
            
            // 診断用の起点ツリー情報取得
            IxdavoLibraryTargetTreeNode dragNode = (IxdavoLibraryTargetTreeNode)(e).Item;

            // ドラッグ用動的情報作成
            dObj = new DataObject();
            
            // ツリー情報作成
            dObj.SetData(DragDropDataFormats.TargetId, dragNode.TargetID);
            // The node object itself travels in the data object, so a drop inside this process can
            // read its Type and TargetID directly.
            dObj.SetData(DragDropDataFormats.LibraryTargetDragNode, dragNode);

            // ドラッグ元がプレイリストの場合、プレイリストIDもツリー情報として渡す
            if(dragNode.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
            {
                // Playlists are also identified by ID, so the drop side can look up the name again
                // through GetPlaylistName.
                string playlistID = _dbMaster.GetPlaylistID(dragNode.TargetID, dragNode.Text);
                dObj.SetData(DragDropDataFormats.TargetPlaylist, playlistID);
            }

            return dObj;
        }
        
        /// <summary>
        /// Resolves the node under the mouse when the drop happens and hands the data to
        /// DropToLibraryTargetView. A drop on empty space is ignored.
        /// </summary>
        private void LibraryTargetTreeView_DragDrop(object sender , DragEventArgs e)
        {
            IxdavoLibraryTargetTreeView srcTreeview = (IxdavoLibraryTargetTreeView)sender;

            // マウスの位置をスクリーン座標からクライアント座標に
            System.Drawing.Point dragPoint = srcTreeview.PointToClient(new System.Drawing.Point(e.X, e.Y));

            // TreeViewIcon 内のマウスの現在位置の TreeNode を取得
            TreeViewHitTestInfo dragNodeInfo = srcTreeview.HitTest(dragPoint.X, dragPoint.Y);
            // HitTest needs client coordinates, while DragEventArgs gives screen coordinates, so
            // the point is converted first.
            if (dragNodeInfo.Node == null) return;
            
            IxdavoLibraryTargetTreeNode dropNode = (IxdavoLibraryTargetTreeNode)dragNodeInfo.Node;

            DropToLibraryTargetView(dropNode, e.Data, false);
        }
        
        
        /// <summary>
        /// Applies dropped or pasted data to a tree node, checking formats in the same order as
        /// IsAllowDropOnTreeView. isPaste is only passed on to the playlist copy.
        /// </summary>
        private void DropToLibraryTargetView(IxdavoLibraryTargetTreeNode dropNode, 
                                            IDataObject dropDataObject,
                                            Boolean isPaste)
        {
            //FileList表示時のサンプルドラッグ
            //ドロップされた場合はドロップ先の指定で判断する
            if(dropDataObject.GetDataPresent(DataFormats.FileDrop) == true){

                //表示及びドロップに失敗した場合はドラッグ中のオブジェクトの削除を行うために失敗画像を出す
                string[] filePathNames = (string[]) dropDataObject.GetData(DataFormats.FileDrop);
                
                //強制実行
                backgroundFP.Suspend();
                // File imports pause the background workers like deletion does. The resume is not
                // in a finally block, so an exception from the import skips it.
                BackgroundAnalyzeSuspend();
                FileImportExecute(filePathNames,true,null);

                if(backgroundFP.IsSuspended) backgroundFP.Resume();
                else                         BackgroundAnalyzeResume();

            }else if(dropDataObject.GetDataPresent(DragDropDataFormats.LibraryTargetDragNode) == true)
            {
                IxdavoLibraryTargetTreeNode dragNode = (IxdavoLibraryTargetTreeNode)dropDataObject.GetData(DragDropDataFormats.LibraryTargetDragNode);
                uint localTargetID = (uint)dropDataObject.GetData(DragDropDataFormats.TargetId);
                    
                // Dropping an all-songs node copies the song IDs the grid shows right now, after a
                // Yes/No question whose default is No. An empty grid does nothing.
                if(dragNode != null && dragNode.Type == IxdavoLibraryTargetTreeViewNodeType.AllSongs)
                {
                    if(fileListDataGridView.Rows.Count > 0)
                    {
                        //ソートされていないときはリストビューの記憶をドラッグに渡す
                        if(MessageBox.Show(Zalnodor.Properties.Resources.String_AllSongsCopy_IsOk,
                                            this.ProductName,
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button2).Equals(DialogResult.Yes)){

                            Win32API.PeekPaintMessage();
                            string[] songIDs = fileListDataGridView.GetSongIds();
                            AddSongsToAllSongsForTarget(dropNode.TargetID, 0 ,songIDs);
                        }
                    }
                }
                else
                {
                    // Any other tree node is treated as a playlist and located through the
                    // playlist ID packed by CreateDragDataForTreeView.
                    string playlistID = (string)dropDataObject.GetData(DragDropDataFormats.TargetPlaylist);
                    string playlistName = _dbMaster.GetPlaylistName(localTargetID,playlistID);
                    CopyPlaylistToCurrentTarget(dropNode.TargetID, localTargetID ,playlistName  ,isPaste);
                }
            }
            
            else if (dropDataObject.GetDataPresent(DragDropDataFormats.ArtistName)) {

                DragDropDataArtistAlbum dd = (DragDropDataArtistAlbum)dropDataObject.GetData(DragDropDataFormats.ArtistName);
                // The name stays empty unless the drop lands on a target playlist, so the songs go
                // to the target's library rather than into a playlist.
                String tarPl = String.Empty;
                if (dropNode.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
                    tarPl = dropNode.Text;
                AddArtistSongsToTarget(dropNode.TargetID,
                                       tarPl,
                                       dd.TaregetID,
                                       dd.ArtistName,
                                       dd.PlaylistName);



                // Dropping on the playlist that is already selected fires no selection event, so
                // the grid is refreshed here by hand.
                if (dropNode.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist && dropNode.IsSelected) {

                    //表示情報の更新
                    _dbMaster.RefreshView();

                    //DnD完了後に動的Playlistを作っていた場合にDataGridViewの更新がかからないので、強制かける。
                    RefreshFileListView();
                }
            }
            else if (dropDataObject.GetDataPresent(DragDropDataFormats.AlbumName)) {

                DragDropDataArtistAlbum dd = (DragDropDataArtistAlbum)dropDataObject.GetData(DragDropDataFormats.AlbumName);
                String tarPl = String.Empty;
                if (dropNode.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
                    tarPl = dropNode.Text;
                AddAlbumSongsToTarget(dropNode.TargetID,
                                      tarPl,
                                      dd.TaregetID,
                                      dd.AlbumName,
                                      dd.PlaylistName);


                // The refresh rule for album drops is the same as for artist drops: only a
                // selected playlist node is redrawn here.
                if (dropNode.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist && dropNode.IsSelected) {

                    //表示情報の更新
                    _dbMaster.RefreshView();

                    //DnD完了後に動的Playlistを作っていた場合にDataGridViewの更新がかからないので、強制かける。
                    RefreshFileListView();
                }
            }
            else if (dropDataObject.GetDataPresent(DragDropDataFormats.SongID) &&
                     dropDataObject.GetDataPresent(DragDropDataFormats.TargetId))
            {
                // The song IDs come as a string array, and the source target ID, stored as a uint,
                // is unboxed.
                string[] songIDs = (string[]) dropDataObject.GetData(DragDropDataFormats.SongID);
                uint localTargetID = (uint) dropDataObject.GetData(DragDropDataFormats.TargetId);

                if(dropNode.Type == IxdavoLibraryTargetTreeViewNodeType.TargetPlaylist)
                {
                    // A playlist node receives the songs into that playlist; any other node adds
                    // them to the target's all-songs library.
                    AddSongsToPlaylistForTarget(dropNode.TargetID, dropNode.Text, localTargetID, songIDs);

                    //プレイリストの表示更新
                    //ツリー選択イベントが発生しないのでfileListView更新する
                    if(dropNode == this.libraryTargetTreeView.GetSelectedNode()) {
                        //表示情報の更新
                        _dbMaster.RefreshView();
                        // The grid is refreshed only when the drop target is the selected node,
                        // since other nodes are rebuilt when the user selects them.
                        RefreshViewWithoutTargetView();
                    }
                }else
                {
                    AddSongsToAllSongsForTarget(dropNode.TargetID, localTargetID, songIDs);
                }
            }
        }
    }
}
