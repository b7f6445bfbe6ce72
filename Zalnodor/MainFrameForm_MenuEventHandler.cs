/*
 * Groups helper logic of the main window that sits between its menus, toolbars and file grid and
 * the master music database held in _dbMaster. Idle events drive the recurring work: a pending
 * file-count refresh, a target free-space update and a fresh decision on which Edit menu items are
 * enabled. The song-adding helpers first reduce a filtered DataView to distinct SONG_IDs, then
 * hold the grid's row selection while they add those songs to a playlist or to a target's
 * all-songs list. Default smart playlists are built as property objects, stored as playlist
 * attributes and followed by a view refresh, while the playlist type and icon helpers read the
 * T_PLAYLIST table directly. The form also acts as a message filter that sends mouse-wheel
 * messages to the control under the cursor instead of the control that received them.
 */
namespace Zalnodor
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    using Zalnodor.Common;
    using Zalnodor.Controls;
    using Zalnodor.Music.Database;
    using Zalnodor.Music.File;
    using Zalnodor.Music.Types;
    using Zalnodor.Win32;

    #endregion using

    public partial class MainFrameForm : Form, IMessageFilter
    {
        #region - Private Methods -

        /// <summary>
        /// ターゲットデバイスのフリースペース更新処理
        /// </summary>
        private void UpdateRealTargetFreeArea()
        {
            // Nothing happens when the database has no target devices; otherwise the currently
            // selected target ID is the key for the device lookup.
            if (0 < _dbMaster.TargetDevices.Count)
            {
                // ターゲットデバイス取得
                uint targetId = _dbMaster.TargetDevice;
                ITargetDevice targetDev = _dbMaster.TargetDevices[targetId];

                // ターゲットが存在するかをチェック
                IManagedFilePath devFolder = targetDev.TargetFolder;
                // A null or empty real path for the target folder skips the whole update, so the
                // free-area query and the write-back run only when the folder resolves to a path.
                string devPath = _managedPathContext.GetRealPath(devFolder);
                if (devPath != null && devPath != String.Empty)
                {
                    // 利用可能なエリア
                    ulong freeArea = GetRealTargetFreeArea(targetDev);

                    // ターゲット拡張CFデータ
                    TargetExtendInfo extInfo = GetTargetExtendInfo(targetDev);

                    // ターゲットフリー容量がない場合、容量の上書き処理は行わない
                    if (extInfo.ModelName != null)
                    {
                        // 現在のデバイス利用可能なエリアと、実際の利用可能面積が異なる場合は更新する。
                        if (freeArea != extInfo.AvailableAreaSize)
                        {
                            // ハードディスクターゲットで、空きサイズが0の時の表示を対応する
                            //--容量の値を更新する
                            extInfo.AvailableAreaSize = freeArea + 1;
                            // The stored value is one more than the measured free area, so a
                            // measured 0 is written as 1 and 500 as 501. The extended info is
                            // written back to the device before UpdateDevice announces the change.
                            SetTargetExtendInfo(targetDev, extInfo);

                            // 更新を通知
                            _dbMaster.UpdateDevice(targetDev);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プレイリスト作成メニュー更新
        /// </summary>
        private void UpdateCreatePlaylistMenuEnabled()
        {
            // Only three node kinds enable playlist creation: the target's all-songs node, and a
            // playlist at top level or inside a playlist folder. Any other node, or no selection
            // at all, disables both menu items.
            IxdavoLibraryTargetTreeNode node = this.libraryTargetTreeView.GetSelectedNode();
            if (node != null)
            {
                if ((node.Type == IxdavoLibraryTargetTreeViewNodeType.AllSongsOfTarget)
                    || (node.Type == IxdavoLibraryTargetTreeViewNodeType.Playlist)
                    || (node.Type == IxdavoLibraryTargetTreeViewNodeType.PlaylistInPlaylistFolder))
                {
                    this.mainMenu_FileMenu_NewPlaylist.Enabled = true;
                    this.mainMenu_FileMenu_AutoPlaylist.Enabled = true;
                }
                else
                {
                    this.mainMenu_FileMenu_NewPlaylist.Enabled = false;
                    this.mainMenu_FileMenu_AutoPlaylist.Enabled = false;
                }
            }
            else
            {
                this.mainMenu_FileMenu_NewPlaylist.Enabled = false;
                this.mainMenu_FileMenu_AutoPlaylist.Enabled = false;
            }

            // The toolbar buttons copy the menu items' state, so menu and toolbar stay in step
            // whichever branch ran above.
            this.toolBar_NewPlaylist.Enabled = this.mainMenu_FileMenu_NewPlaylist.Enabled;
            this.toolBar_AutoPlaylist.Enabled = this.mainMenu_FileMenu_AutoPlaylist.Enabled;
        }

        #region - アイドル処理 -

        /// <summary>
        /// アイドルプロセスの初期化
        /// </summary>
        private void InitilaizeIdleProcess()
        {
            // アイドル処理を登録
            Application.Idle += new EventHandler(this.Application_Idle);
        }

        /// <summary>
        /// アイドル時のイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">データ</param>
        private void Application_Idle(object sender, EventArgs e)
        {
            // アイコンの検索数更新
            if (this.IsUpdateNumberOfFilesDisplay)
            {
                // The flag lets any number of update requests made between two idle passes
                // collapse into one redraw. It is cleared only after the update has run.
                this.UpdateNumberOfFilesDisplay();
                this.IsUpdateNumberOfFilesDisplay = false;
            }

            // Runs on every idle pass, after the pending count update and before the Edit menu
            // states are decided again.
            UpdateTargetFreeSpaceOnIldeProc();

            // 編集メニューの有効化判定
            EditMenu_EnableControl();
        }

        /// <summary>
        /// ファイル数表示の更新が行われているかのフラグを取得/設定する
        /// </summary>
        private bool IsUpdateNumberOfFilesDisplay
        {
            get
            {
                return this._updateNumberOfFilesDisplay;
            }
            set
            {
                this._updateNumberOfFilesDisplay = value;
            }
        }

        #endregion - アイドル処理 -

        #region - 絞り込みSong抽出処理用 -

        /// <summary>
        /// 指定されたSongTypeとフィルタ用リストよりSONG_IDを取得
        /// </summary>
        /// <param name="srcTargetId">取得対象のターゲットID</param>
        /// <param name="playlistName">取得対象のターゲットのプレイリスト名</param>
        /// <param name="artistName">取得対象のアーティスト名</param>
        /// <param name="albumName">取得対象のアルバム名</param>
        /// <returns>抽出対象のSONG_IDリスト</returns>
        private List<string> GetFilteredSongIdListByParameters(uint srcTargetId, string playlistName,
            string[] artistName, string[] albumName)
        {
            // 戻り値
            List<string> resultIds = new List<string>();

            // The view is disposed when the using block ends, so the IDs are copied out into plain
            // strings while it is still open.
            using (DataView view = this._dbMaster.CreateCustomFilteredView(srcTargetId, playlistName, artistName, albumName))
            {
                // The dictionary serves as a set with its capacity sized to the row count.
                // Duplicate SONG_IDs are kept once, in the order of their first row: rows with IDs
                // A, B, A give the list A, B.
                Dictionary<string, int> idChkDic = new Dictionary<string, int>(view.Count);

                // 抽出対象のSONG_IDを抽出
                for (int i = 0; i < view.Count; i++)
                {
                    // The cast requires the SONG_ID column to hold strings; a DBNull value in that
                    // column would make the cast throw.
                    string id = (string)view[i]["SONG_ID"];
                    if (!idChkDic.ContainsKey(id))
                    {
                        idChkDic.Add(id, 0);
                        resultIds.Add(id);
                    }
                }
            }
            return resultIds;
        }
        #endregion - 絞り込みSong抽出処理用 -

        /// <summary>
        /// アーティスト内の曲を追加する
        /// </summary>
        /// <param name="destTargetId">ドップ先のターゲットID</param>
        /// <param name="destPlaylistName">ドップ先のプレイリスト名</param>
        /// <param name="srcTargetId">ドラッグまたはコピー元のターゲットID</param>
        /// <param name="artistName">ドラッグまたはコピー元のアーティスト名</param>
        /// <param name="srcPlaylistName">ドラッグまたはコピー元のプレイリスト名</param>
        private void AddArtistSongsToTarget(uint destTargetId, string destPlaylistName, uint srcTargetId,
            string[] artistName, string srcPlaylistName)
        {
            // 対象となるSONG_IDリストを取得
            List<string> resultIds = this.GetFilteredSongIdListByParameters(srcTargetId, srcPlaylistName, artistName, null);
            // An empty filter result does nothing at all, and the row selection is never locked in
            // that case.
            if (0 < resultIds.Count)
            {
                // Lock and unlock bracket the add so the grid's row-selection state is held while
                // rows are inserted.
                this.LockRowSelection();

                // An empty destination name means the target's all-songs list; any other value,
                // including null, is passed on as a playlist name.
                if (destPlaylistName != string.Empty)
                {
                    // プレイリストにSONG_ID文字列群を追加
                    this.AddSongsToPlaylistForTarget(destTargetId, destPlaylistName, srcTargetId, resultIds.ToArray());
                }
                else
                {
                    // シーケンス番号を考慮したSONG_ID文字列群（すべての曲）を追加
                    this.AddSongsToAllSongsForTarget(destTargetId, srcTargetId, resultIds.ToArray());
                }

                // Clears the grid selection and restores its saved selection state, as described
                // in UnlockRowSelection.
                this.UnlockRowSelection();
            }
        }

        /// <summary>
        /// アルバム内の曲を追加する
        /// </summary>
        /// <param name="destTargetId">ドップ先のターゲットID</param>
        /// <param name="destPlaylistName">ドップ先のプレイリスト名</param>
        /// <param name="srcTargetId">ドラッグまたはコピー元のターゲットID</param>
        /// <param name="albumName">ドラッグまたはコピー元のアルバム名</param>
        /// <param name="srcPlaylistName">ドラッグまたはコピー元のプレイリスト名</param>
        private void AddAlbumSongsToTarget(uint destTargetId, string destPlaylistName, uint srcTargetId,
            string[] albumName, string srcPlaylistName)
        {
            // 対象となるSONG_IDリストを取得
            List<string> resultIds = this.GetFilteredSongIdListByParameters(srcTargetId, srcPlaylistName, null, albumName);
            // Same flow as the artist case above, with the album names as the only filter
            // criterion and the artist criterion passed as null.
            if (0 < resultIds.Count)
            {
                this.LockRowSelection();

                // An empty destination name again selects the all-songs list; anything else is
                // treated as a playlist name.
                if (destPlaylistName != string.Empty)
                {
                    // プレイリストにSONG_ID文字列群を追加
                    this.AddSongsToPlaylistForTarget(destTargetId, destPlaylistName, srcTargetId, resultIds.ToArray());
                }
                else
                {
                    // シーケンス番号を考慮したSONG_ID文字列群（すべての曲）を追加
                    this.AddSongsToAllSongsForTarget(destTargetId, srcTargetId, resultIds.ToArray());
                }

                this.UnlockRowSelection();
            }
        }

        /// <summary>
        /// キーワードをターゲットに追加する
        /// </summary>
        /// <param name="keywordID">キーワード検索用のID</param>
        /// <param name="keywordName">デフォルトのプレイリスト名</param>
        /// <param name="songIds">追加する曲のSONG_IDの配列</param>
        /// <returns>追加に成功したか？</returns>
        private bool AddKewordToTarget(uint targetId, string keywordID, string keywordName, string[] songIds,
            bool bLibraryAcitivate)
        {
            return false;
        }

        /// <summary>
        /// プレイリストをコピーする
        /// </summary>
        /// <param name="toTarget">コピー先のターゲットID</param>
        /// <param name="fromTarget">コピー元のターゲットID</param>
        /// <param name="playlistName">コピーするプレイリスト名</param>
        /// <param name="isPaste">貼り付け操作か</param>
        /// <returns>コピーに成功したか</returns>
        private bool CopyPlaylistToCurrentTarget(uint toTarget, uint fromTarget, string playlistName, bool isPaste)
        {
            // 戻り値
            bool result = false;

            /*
             * 作成済みの同名プレイリスト名を取得して、
             * もし既にユーザランドのプレイリスト数がMaxを超えていたら
             * エラーメッセージを出す
             */
            Dictionary<string, string> pljs = _dbMaster.GetAllPlaylistNames(toTarget);
            // Every playlist name on the destination counts toward the limit. Once the count
            // reaches the limit, an error is shown and false is returned before any copy and
            // without refreshing the tree.
            if (PlaylistDefines.MaxPlaylistAllowLimit <= pljs.Count)
            {
                MessageBox.Show(Properties.Resources.String_PlaylistExeedAllowLimit,
                    this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            /*
             * コピーしたプレイリストを保存
             */
            try
            {
                // CopyPlaylist reports failure through MusicRecordException. A duplicate name gets
                // its own message and every other error type the generic one; exception types
                // other than MusicRecordException are not caught here and reach the caller.
                _dbMaster.CopyPlaylist(toTarget, fromTarget, playlistName);
                result = true;
            }
            catch (MusicRecordException e)
            {
                string message = null;

                if (e.errorType == MusicRecordException.ErrorType.SamePlaylistName)
                {
                    message = Properties.Resources.String_SamePlaylistNameErrorForAddNewPlaylist;
                }
                else
                {
                    //その他、作成失敗
                    message = Properties.Resources.String_UnknownErrorForAddNewPlaylist;
                }

                MessageBox.Show(message, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = false;
            }


            // プレイリストが追加されたことを図るためにツリーを更新
            if (result && isPaste != false)
            {
                // Only a successful paste refreshes with the playlist name. A failed copy, or a
                // successful copy that is not a paste, refreshes the target without one.
                RefreshTargetPlaylist(toTarget, playlistName);
            }
            else
            {
                RefreshTargetPlaylist(toTarget);
            }

            return result;
        }

        /// <summary>
        /// 行の変更を禁止する
        /// </summary>
        private void LockRowSelection()
        {
            // Must be paired with UnlockRowSelection, which clears the selection and then releases
            // this lock.
            this.fileListDataGridView.LockRowSelectionChangingState();
        }

        /// <summary>
        /// 行の変更を許可する
        /// </summary>
        private void UnlockRowSelection()
        {
            //　アイテムの再選択を行うとアーティストの更新が走ってソートが行われるため
            //選択解除だけにする
            this.fileListDataGridView.ResetSelectedRow();

            // The selection is cleared first instead of being restored. Then the saved state is
            // rolled back and the lock released, in that order.
            this.fileListDataGridView.RollbackRowSelectionChangingState();
            this.fileListDataGridView.UnlockRowSelectionChangingState();
        }


        #region - プロパティーオートコンプリート用 -

        /// <summary>
        /// スマートプレイリストの作成/編集画面よりオートコンプリートで利用されるリストを生成するイベントのハンドラメソッド
        /// </summary>
        /// <param name="sender">Event SmartPlaylist_AutoCompleteDataRequested のSender</param>
        /// <param name="e">Event SmartPlaylist_AutoCompleteDataRequested のEventArgs</param>
        private void SmartPlaylist_AutoCompleteDataRequested(
            object sender,
            SmartPlaylistAutoCompleteDataRequestEventArgs e)
        {
            // 対象を選択
            AutoCompleteDataType dataType = AutoCompleteDataType.None;
            // Only six smart playlist rule targets have autocomplete data. Any other target leaves
            // the type as None, for which GetAutoCompleteData returns an empty list.
            switch (e.SmartPlaylistTarget)
            {
                case SmartPlaylistTarget.TARGET_ARTIST_NAME: dataType = AutoCompleteDataType.AritstName; break;
                case SmartPlaylistTarget.TARGET_ALBUM_NAME: dataType = AutoCompleteDataType.AlbumName; break;
                case SmartPlaylistTarget.TARGET_GENRE_NAME: dataType = AutoCompleteDataType.GenreName; break;
                case SmartPlaylistTarget.TARGET_PUBLISHER: dataType = AutoCompleteDataType.Publisher; break;
                case SmartPlaylistTarget.TARGET_WRITER_NAME: dataType = AutoCompleteDataType.WritterName; break;
                case SmartPlaylistTarget.TARGET_COMPOSER_NAME: dataType = AutoCompleteDataType.ComposerName; break;
            }

            // アイテムを生成
            e.AutoCompleteDataList = this.GetAutoCompleteData(dataType);
        }

        /// <summary>
        /// プロパティー項目でオートコンプリートに使うリストを返す
        /// </summary>
        /// <param name="autoCompleteType">要求するデータの種類</param>
        /// <returns>指定されたデータのリスト</returns>
        private List<string> GetAutoCompleteData(AutoCompleteDataType autoCompleteType)
        {
            // 戻り値
            List<string> retList = new List<string>();

            // マスタデータベースよりビュー作成
            using (DataView view = this._dbMaster.CreateCustomFilteredView(0, string.Empty, null, null))
            {
                // オートコンプリートで使うデータ種類で検索を行う
                string[] searchColumn = new string[] { string.Empty, string.Empty };
                // Each case sets the view's sort order and the column to read in one assignment.
                // ArtistAndComposer reads two columns but sorts by artist only, and any type not
                // listed leaves the column empty, so the result is an empty list.
                switch (autoCompleteType)
                {
                    case AutoCompleteDataType.SongName: view.Sort = searchColumn[0] = "SONG_NAME"; break;
                    case AutoCompleteDataType.AritstName: view.Sort = searchColumn[0] = "ARTIST_NAME"; break;
                    case AutoCompleteDataType.AlbumName: view.Sort = searchColumn[0] = "ALBUM_NAME"; break;
                    case AutoCompleteDataType.GenreName: view.Sort = searchColumn[0] = "GENRE_NAME"; break;
                    case AutoCompleteDataType.TrackNo: view.Sort = searchColumn[0] = "ALBUM_TRACK"; break;
                    case AutoCompleteDataType.Year: view.Sort = searchColumn[0] = "YEAR"; break;
                    case AutoCompleteDataType.Publisher: view.Sort = searchColumn[0] = "PUBLISHER"; break;
                    case AutoCompleteDataType.WritterName: view.Sort = searchColumn[0] = "WRITER_NAME"; break;
                    case AutoCompleteDataType.ComposerName: view.Sort = searchColumn[0] = "COMPOSER_NAME"; break;
                    case AutoCompleteDataType.ArtistAndComposer:
                        view.Sort = "ARTIST_NAME";
                        searchColumn[0] = "ARTIST_NAME"; searchColumn[1] = "COMPOSER_NAME";
                        break;
                }
                // The final Sort uses the default culture-sensitive string comparison. The view's
                // sort therefore only decides which spelling of a duplicate is met first and kept.
                if (!string.IsNullOrEmpty(searchColumn[0]))
                {
                    // 重複統合用のリスト
                    List<string> checkList = new List<string>();

                    // 検索を行う
                    int searchColumnCount = (string.IsNullOrEmpty(searchColumn[1])) ? 1 : 2;
                    // Values from every column read are merged into one list. Duplicates are
                    // detected on lower-cased text, so the first spelling in view order wins: rows
                    // Rock, rock, ROCK return only Rock. checkList.Contains scans the list, so the
                    // cost grows with the square of the number of distinct values.
                    for (int n = 0; n < view.Count; n++)
                    {
                        for (int m = 0; m < searchColumnCount; m++)
                        {
                            // ToString on a DBNull cell gives an empty string, so empty cells are
                            // dropped by the check that follows.
                            string item = view[n][searchColumn[m]].ToString();
                            if (!string.IsNullOrEmpty(item) && !checkList.Contains(item.ToLower()))
                            {
                                checkList.Add(item.ToLower());
                                retList.Add(item);
                            }
                        }
                    }

                    // 並べ替え
                    retList.Sort();
                }
            }

            // 結果の返却
            return retList;
        }

        /// <summary>
        /// プロパティーより発生したオートコンプリート要求への対応
        /// </summary>
        /// <param name="sender">Event NewEditForm_AutoCompleteDataRequested のSender</param>
        /// <param name="e">Event NewEditForm_AutoCompleteDataRequested のEventArgs</param>
        private void Property_AutoCompleteDataRequested(object sender, PropertyAutoCompleteDataRequestArgs e)
        {
            // Property dialogs ask for a data type directly, unlike the smart playlist path, which
            // first maps a rule target to a type.
            e.AutoCompleteDataList = this.GetAutoCompleteData(e.AutoCompleteDataType);
        }

        #endregion

        #region - デフォルトスマートプレイリスト作成 -

        /// <summary>
        /// 指定されたターゲットにデフォルトのスマートプレイリストを作成する
        /// </summary>
        /// <param name="target"></param>
        private void CreateDefaultPaylists(ITargetDevice target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // playlistNames and playlistTypes are parallel arrays: entry i of one belongs with
            // entry i of the other, so both must keep the same order and length.
            string[] playlistNames = new string[] {
                Zalnodor.Properties.Resources.String_DefaultPlaylist_LatestResisteredSongs,
                Zalnodor.Properties.Resources.String_DefaultPlaylist_LatestReleasedSongs,
                Zalnodor.Properties.Resources.String_DefaultPlaylist_FavariteSongs,
            };

            DefaultSmartPlaylistTypes[] playlistTypes = new DefaultSmartPlaylistTypes[]{
                DefaultSmartPlaylistTypes.LatestResisteredSongs,
                DefaultSmartPlaylistTypes.LatestReleasedSongs,
                DefaultSmartPlaylistTypes.FavariteSongs,
            };

            int index = 0;
            // index is advanced in a finally block. An exception from AddDefaultPlaylist still
            // propagates and ends the loop, leaving the remaining defaults uncreated.
            foreach (DefaultSmartPlaylistTypes t in playlistTypes)
            {
                SmartPlaylistProperty prop = this.GetSmartPlaylistProperty(target, t);

                try
                {
                    this.AddDefaultPlaylist(target.TargetID, playlistNames[index], prop);
                }
                finally
                {
                    index++;
                }
            }

            // When no target is selected yet, this target becomes the selection with an empty
            // playlist name before the view is refreshed.
            if (this._dbMaster.IsTargetSelected == false)
            {
                this._dbMaster.TargetDevice = target.TargetID;
                this._dbMaster.TargetPlaylistName = "";
            }

            this._dbMaster.RefreshView();
        }

        /// <summary>
        /// デフォルトのスマートプレイリストのプロパティを取得する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="playlistType"></param>
        /// <returns></returns>
        private SmartPlaylistProperty GetSmartPlaylistProperty(ITargetDevice target, DefaultSmartPlaylistTypes playlistType)
        {
            SmartPlaylistProperty prop = new SmartPlaylistProperty();

            // A type with no case falls through and returns a property holding only its
            // constructor defaults.
            switch (playlistType)
            {
                case DefaultSmartPlaylistTypes.LatestResisteredSongs:
                    {
                        prop.AndMatch = true;
                        prop.AutoUpdate = false;
                        prop.ExceedLimit = true;
                        prop.LimitType = SmartPlaylistLimitType.Songs;
                        // Keeps ten songs ordered by creation, with the order reversed, and no
                        // rules applied.
                        prop.LimitValue = 10;
                        prop.RandomSeed = 174842343;
                        prop.SortOrder = SmartPlaylistSortOrderType.Created;
                        prop.SortOrderReverce = true;
                        prop.UseRules = false;
                    }
                    break;

                case DefaultSmartPlaylistTypes.LatestReleasedSongs:
                    {
                        prop.AndMatch = true;
                        prop.AutoUpdate = false;
                        prop.ExceedLimit = true;
                        prop.LimitType = SmartPlaylistLimitType.Songs;
                        prop.LimitValue = 10;
                        prop.RandomSeed = 15052770;
                        prop.SortOrder = SmartPlaylistSortOrderType.Random;
                        prop.SortOrderReverce = false;
                        prop.UseRules = true;

                        SmartPlaylistRuleRecord rule = new SmartPlaylistRuleRecord();
                        {
                            // The rule compares the year field using After against the current
                            // year minus three; in year Y the stored value is the text of Y-3.
                            int year = DateTime.Now.Year - 3;

                            rule.DateUnit = SmartPlaylistDateUnit.Day;
                            rule.Operator = SmartPlaylistOperatorType.After;
                            rule.RandomSeed = 0;
                            rule.Target = SmartPlaylistTarget.TARGET_YEAR;
                            rule.UseCondition = true;
                            rule.Value = year.ToString();

                            prop.Rules.Add(rule);
                        }
                    }
                    break;

                case DefaultSmartPlaylistTypes.FavariteSongs:
                    {
                        prop.AndMatch = true;
                        prop.AutoUpdate = false;
                        prop.ExceedLimit = true;
                        prop.LimitType = SmartPlaylistLimitType.Songs;
                        prop.LimitValue = 10;
                        prop.RandomSeed = 0;
                        // Ten songs ordered by play count, with one rule that compares the play
                        // count using After against 3.
                        prop.SortOrder = SmartPlaylistSortOrderType.PlayCount;
                        prop.SortOrderReverce = false;
                        prop.UseRules = true;

                        SmartPlaylistRuleRecord rule = new SmartPlaylistRuleRecord();
                        {
                            rule.DateUnit = SmartPlaylistDateUnit.Day;
                            rule.Operator = SmartPlaylistOperatorType.After;
                            rule.RandomSeed = 0;
                            rule.Target = SmartPlaylistTarget.TARGET_PLAYCOUNT;
                            rule.UseCondition = true;
                            rule.Value = "3";

                            prop.Rules.Add(rule);
                        }
                    }
                    break;

                // CreateDefaultPaylists does not request this type, but it is still handled here
                // when asked for.
                case DefaultSmartPlaylistTypes.WakuwakuSongs:
                    {
                        prop.AndMatch = true;
                        prop.AutoUpdate = false;
                        prop.ExceedLimit = true;
                        prop.LimitType = SmartPlaylistLimitType.Songs;
                        prop.LimitValue = 10;
                        prop.RandomSeed = 1866335777;
                        prop.SortOrder = SmartPlaylistSortOrderType.Random;
                        prop.SortOrderReverce = false;
                        prop.UseRules = true;

                        SmartPlaylistRuleRecord rule = new SmartPlaylistRuleRecord();
                        {
                            rule.DateUnit = SmartPlaylistDateUnit.Day;
                            rule.Operator = SmartPlaylistOperatorType.Contains;
                            rule.RandomSeed = 0;
                            rule.Target = SmartPlaylistTarget.TARGET_KEYWORD;
                            rule.UseCondition = true;
                            rule.Value = "Picnic";

                            prop.Rules.Add(rule);
                        }
                    }
                    break;

                // Delegates to the transfer-list builder. That builder returns null when the
                // target's model type is empty, so this case can return null.
                case DefaultSmartPlaylistTypes.NotSynchronizedSongs:
                    {
                        // このプレイリストは、GetSmartPlaylistPropertyForWWNにて取得可能
                        prop = this.GetSmartPlaylistPropertyForGALDENIX(target);
                    }
                    break;
            }

            return prop;
        }

        /// <summary>
        /// WWNのトランスファーリストを作成
        /// </summary>
        /// <param name="target"></param>
        private void CreateDefaultPaylistsForGALDENIX(ITargetDevice target)
        {
            // Nothing is created, selected or refreshed when no property could be built for the
            // target.
            SmartPlaylistProperty prop = this.GetSmartPlaylistPropertyForGALDENIX(target);
            if (prop != null)
            {
                // The transfer list is requested under the String_DefaultPlaylist_TransferList
                // resource name.
                this.AddDefaultPlaylist(target.TargetID, Zalnodor.Properties.Resources.String_DefaultPlaylist_TransferList, prop);

                // ターゲットが選択されていないときは、選択する
                if (this._dbMaster.IsTargetSelected == false)
                {
                    this._dbMaster.TargetDevice = target.TargetID;
                    this._dbMaster.TargetPlaylistName = "";
                }

                this._dbMaster.RefreshView();
            }
        }

        private void AddDefaultPlaylist(uint targetId, string defaultPlaylistName, SmartPlaylistProperty prop)
        {
            // The name returned by CreateNewPlylist, not the requested default, is used for the ID
            // lookup and every later call.
            string playlistName = this.CreateNewPlylist(targetId, TreeViewPlaylistIcon.Dynamic, defaultPlaylistName);
            string playlistId = this._dbMaster.GetPlaylistID(targetId, playlistName);

            // Exceptions thrown inside this block are caught and discarded. Exceptions from
            // creating the playlist or looking up its ID, above the block, still reach the caller.
            try
            {
                int update;
                // The flag written to the attribute is 1 for an auto-updating playlist and 0
                // otherwise.
                if (prop.AutoUpdate)
                {
                    update = 1;
                }
                else
                {
                    update = 0;
                }

                // このプレイリストに関して、プロパティを登録する
                string attributeValue = SmartPlaylistFunction.ToString(prop);

                // For a playlist that does not auto-update, the attribute is first written with 1.
                // Then the songs the filtered view yields for this playlist are stored as its
                // fixed contents, and the attribute is finally rewritten with 0. An auto-updating
                // playlist gets an empty song list and keeps 1.
                if (prop.AutoUpdate == false)
                {
                    // プリセットプレイリスト名を先に登録する
                    this._dbMaster.SetPlaylistAtt(targetId, playlistId, 2002, 1, new int[] { 1 }, new string[] { attributeValue });

                    // 既存の曲を落し込む
                    List<string> songIds = new List<string>();
                    using (DataView view = this._dbMaster.CreateCustomFilteredView(targetId, playlistName, null, null))
                    {
                        for (int i = 0; i < view.Count; i++)
                        {
                            // Songs are copied in view order with no duplicate check, unlike
                            // GetFilteredSongIdListByParameters.
                            songIds.Add((string)view[i]["SONG_ID"]);
                        }
                    }

                    this._dbMaster.ReplacePlaylistSong(targetId, playlistName, songIds);
                }
                else
                {
                    this._dbMaster.ReplacePlaylistSong(targetId, playlistName, new string[] { });
                }

                // The last write stores the real update flag together with the same serialized
                // property text.
                this._dbMaster.SetPlaylistAtt(targetId, playlistId, 2002, 1, new int[] { update }, new string[] { attributeValue });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// WWN用のスマートプレイリストプロパティを生成
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private SmartPlaylistProperty GetSmartPlaylistPropertyForGALDENIX(ITargetDevice target)
        {
            TargetExtendInfo extInfo = GetTargetExtendInfo(target);

            // デバイスタイプが渡されていない場合は、何もしない
            if (String.IsNullOrEmpty(extInfo.ModelType))
            {
                // A target whose extended info has no model type gets no transfer-list property.
                return null;
            }

            // Sizes the list to 90% of the stored available area, then converts it to megabytes.
            // Above 99999 MB the limit is given in whole gigabytes, otherwise in whole megabytes,
            // both truncated: 150000 MB gives 146 GB, and 5000.7 MB gives 5000 MB.
            ulong availableInTarget = (ulong)(extInfo.AvailableAreaSize * 0.9);

            float availableMByte = Utility.MemorySizeUtility.ToMegabytes((long)availableInTarget);
            int limitSize = 0;
            SmartPlaylistLimitType limitType = default(SmartPlaylistLimitType);

            if (99999 < availableMByte)
            {
                limitSize = (int)(availableMByte / 1024);
                limitType = SmartPlaylistLimitType.GB;
            }
            else
            {
                limitSize = (int)availableMByte;
                limitType = SmartPlaylistLimitType.MB;
            }

            SmartPlaylistProperty result = new SmartPlaylistProperty();

            result.AndMatch = true;
            // Unlike the default lists, this one updates automatically and is ordered by
            // LatestSyncronized. Its single rule tests the last synchronized playlist name using
            // NotEqual against "-".
            result.AutoUpdate = true;
            result.ExceedLimit = true;
            result.LimitType = limitType;
            result.LimitValue = limitSize;
            result.RandomSeed = 0;
            result.SortOrder = SmartPlaylistSortOrderType.LatestSyncronized;
            result.SortOrderReverce = false;
            result.UseRules = true;

            SmartPlaylistRuleRecord rule = new SmartPlaylistRuleRecord();
            {
                rule.DateUnit = SmartPlaylistDateUnit.Day; //使われない
                rule.Operator = SmartPlaylistOperatorType.NotEqual;
                rule.RandomSeed = 0; //使われない
                rule.Target = SmartPlaylistTarget.TARGET_LAST_SYNC_PLAYLIST_NAME;
                rule.UseCondition = true;
                rule.Value = "-";

                result.Rules.Add(rule);
            }

            return result;
        }

        /// <summary>
        /// 指定されたプレイリストのアイコンを取得する
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="playlistName"></param>
        private TreeViewPlaylistIcon GetTargetPlaylistIcon(uint targetId, string playlistName)
        {
            // Static is returned when the row is missing or has neither field set. A positive
            // _CFD_ON takes precedence over a non-null _DYN_MOD.
            TreeViewPlaylistIcon icon = TreeViewPlaylistIcon.Static;

            // Reads T_PLAYLIST straight through the accessor instead of through the filtered views
            // used elsewhere.
            DataTable plTable = Music.Database._MasterDatabaseAccessor2.GetTable(this._dbMaster, "T_PLAYLIST");
            using (DataView view = new DataView())
            {
                view.Table = plTable;
                view.Sort = "TARGET_ID, PLAYLIST_NAME";

                // The key must follow the Sort column order, target first and then name; Find
                // returns -1 when no row matches.
                int index = view.Find(new object[] { (int)targetId, playlistName });
                if (0 <= index)
                {
                    DataRow plRow = view[index].Row;

                    // The unboxing cast needs _CFD_ON stored as Int32; a null value is checked
                    // first, and zero or negative values count as off.
                    if (!plRow.IsNull("_CFD_ON") && 0 < (int)plRow["_CFD_ON"])
                    {
                        icon = TreeViewPlaylistIcon.Crossfade;
                    }
                    else if (!plRow.IsNull("_DYN_MOD"))
                    {
                        icon = TreeViewPlaylistIcon.Dynamic;
                    }
                }
            }

            return icon;
        }

        /// <summary>
        /// ダイナミックプレイリストの曲が行に含まれているかをチェック
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool ContainsDynamicPlaylistSongs(DataGridViewRow row)
        {
            bool ret = false;
            // A null row throws before the display mode is checked.
            if (row == null) { throw new ArgumentNullException("row"); }

            if (this.fileListDataGridView.DisplayMode == DISPLAY_MODE.PLAYLIST)
            {
                // Only playlist display mode can return true. The _1 cell must hold a boxed int,
                // and the result is true when bit 0x08 is set.
                int f = (int)row.Cells["_1"].Value;
                if ((f & 0x08) > 0)
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// 指定されたプレイリストの種類を取得する
        /// </summary>
        /// <param name="targetId">ターゲットID</param>
        /// <param name="playlistName">プレイリスト名</param>
        /// <returns></returns>
        private PlaylistTypeInfo GetTargetPlaylistType(uint targetId, string playlistName)
        {
            // Target 0, or a null or empty name, returns None/None without a lookup; a name with
            // no matching row gives the same result.
            if (targetId == 0 || string.IsNullOrEmpty(playlistName))
            {
                return new PlaylistTypeInfo(PlaylistTypes.None, PlaylistSubTypes.None);
            }

            PlaylistTypes playlistType = PlaylistTypes.None;
            PlaylistSubTypes playlistSubType = PlaylistSubTypes.None;

            DataTable plTable = Music.Database._MasterDatabaseAccessor2.GetTable(this._dbMaster, "T_PLAYLIST");
            using (DataView view = new DataView())
            {
                view.Table = plTable;
                view.Sort = "TARGET_ID, PLAYLIST_NAME";

                int index = view.Find(new object[] { (int)targetId, playlistName });
                if (0 <= index)
                {
                    DataRow plRow = view[index].Row;

                    // Here the dynamic check comes first, unlike in the icon method: a row with a
                    // _DYN_MOD value and crossfade on is Dynamic here but gets the Crossfade icon
                    // there.
                    if (plRow.IsNull("_DYN_MOD"))
                    {
                        // 静的プレイリスト
                        playlistType = PlaylistTypes.Static;
                        if (!plRow.IsNull("_CFD_ON") && 0 < (int)plRow["_CFD_ON"])
                        {
                            // クロスフェードON
                            playlistSubType = PlaylistSubTypes.Crossfade;
                        }
                        else
                        {
                            // 通常のプレイリスト
                            playlistSubType = PlaylistSubTypes.Normal;
                        }
                    }
                    else
                    {
                        // 動的プレイリスト
                        playlistType = PlaylistTypes.Dynamic;

                        // _DYN_MOD values 0 and 1 map to the two sub types; any other value leaves
                        // the sub type None.
                        switch ((int)plRow["_DYN_MOD"])
                        {
                            case 0:
                                playlistSubType = PlaylistSubTypes.WithoutLiveUpdate;
                                break;

                            case 1:
                                playlistSubType = PlaylistSubTypes.WithLiveUpdate;
                                break;
                        }
                    }
                }
            }

            PlaylistTypeInfo info = new PlaylistTypeInfo(playlistType, playlistSubType);

            return info;
        }

        #endregion

        #region - クロスフェードプレイリスト確認　-

        /// <summary>
        /// クロスフェードプレイリスト確認用のイベントハンドラメソッド
        /// </summary>
        /// <param name="e">Event OptionSettingForm_OnCrossfadePlaylistType のEventArgs</param>
        private void OptionSettingForm_OnCrossfadePlaylistType(StaticPlaylistTypeEventArgs e)
        {
            PlaylistTypeInfo info = this.GetTargetPlaylistType(e.TargetID, e.PlaylistName);

            // Only a Static playlist counts; Dynamic and None, including a missing playlist,
            // report false.
            if (info.PlaylistTypes == PlaylistTypes.Static)
            {
                e.IsStaticPlaylist = true;
            }
            else
            {
                e.IsStaticPlaylist = false;
            }
        }

        #endregion

        #region - 編集メニュー制御 -

        /// <summary>
        /// ツールバー・メニューアイテムの有効化設定
        /// </summary>
        private void EditMenu_EnableControl()
        {
            // During synchronous processing every Edit item state is left to
            // EditMenuEnabledForSynchronousProcessing and the checks below are skipped. Because
            // this runs on each idle pass, the states are decided again once processing ends.
            if (this.IsSynchronousProcessing)
            {
                // 同期処理が起動する際は、編集系の制御を有効にしない
                this.EditMenuEnabledForSynchronousProcessing(false);
                return;
            }

            // コピー使用可能
            if (this.IsCopyMenuAvialable)
            {
                this.mainMenu_EditMenu_Copy.Enabled = true;
            }
            else
            {
                this.mainMenu_EditMenu_Copy.Enabled = false;
            }

            // 貼り付け使用可能
            if (this.IsPasteMenuAvialable)
            {
                this.mainMenu_EditMenu_Paste.Enabled = true;
            }
            else
            {
                this.mainMenu_EditMenu_Paste.Enabled = false;
            }

            // 切り取り(削除)使用可能
            if (this.IsDeleteMenuAvialable)
            {
                this.mainMenu_EditMenu_Delete.Enabled = true;
            }
            else
            {
                this.mainMenu_EditMenu_Delete.Enabled = false;
            }

            // プロパティ使用可能
            if (this.IsPropertyMenuAvailable)
            {
                // Property is the only Edit item here whose toolbar button is kept in step with
                // the menu.
                this.mainMenu_EditMenu_Property.Enabled = true;
                this.toolBar_Property.Enabled = true;
            }
            else
            {
                this.mainMenu_EditMenu_Property.Enabled = false;
                this.toolBar_Property.Enabled = false;
            }

            // 全て選択の許可
            if (this.IsSelectAllMenuAvailable)
            {
                this.mainMenu_EditMenu_SelectAll.Enabled = true;
            }
            else
            {
                this.mainMenu_EditMenu_SelectAll.Enabled = false;
            }
        }

        #endregion

        #region - コントロールに対するスクロールの転送 -

        /// <summary>
        /// アクティブフォーム上でのマウスホイールの動きを捉えて、
        /// マウスカーソルの下にある項目へ転送する
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            // ターゲットがマウスホイールのメッセージのみ
            if (m.Msg == Win32API.WM_MOUSEWHEEL)
            {
                // Wheel messages while another form is active are passed on unchanged by returning
                // false.
                Form activeForm = Form.ActiveForm;

                // アクティブフォーム上での出来事以外は処理しない
                if (this != activeForm)
                {
                    return false;
                }

                // メッセージの送出元がこのフォーム内ではないものは処理しない
                Control fromControl = Control.FromHandle(m.HWnd);
                // Messages for windows that have no Windows Forms control behind them are left
                // alone.
                if (fromControl == null)
                {
                    return false;
                }

                Control controlOnMouse = this;
                // For WM_MOUSEWHEEL the LParam carries the cursor position in screen coordinates,
                // X in the low word and Y in the high word, which Point(int) splits.
                Point screenPoint = new Point(m.LParam.ToInt32());
                Point inPoint = PointToClient(screenPoint);

                Control currentCtrl = controlOnMouse;
                // Descends from the form to the deepest visible, enabled child under the cursor,
                // converting the point into each child's client coordinates at every step.
                while ((currentCtrl = controlOnMouse.GetChildAtPoint(inPoint, GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Disabled)) != null)
                {
                    controlOnMouse = currentCtrl;
                    inPoint = currentCtrl.PointToClient(screenPoint);
                }

                //コントロールの取得の時点で、取得できない場合もあった
                if (null != controlOnMouse)
                {
                    // When the cursor is over the control that received the message, the method
                    // ends with false and that control handles the wheel itself.
                    if (fromControl != controlOnMouse)
                    {
                        // スクロールさせたい項目の場合はmouse wheelを転送
                        switch (controlOnMouse.GetType().Name)
                        {
                            // Matching is on the exact runtime type name, so a subclass with a
                            // different name takes the default branch.
                            case "IxdavoDataGridView":
                            case "IxdavoMultiSelectableListBox":
                            case "IxdavoLibraryTargetTreeView":
                            case "IxdavoVolume":
                                {
                                    // メッセージを差し替え
                                    Message lMsg = new Message();
                                    // A copy aimed at the control under the cursor is sent
                                    // synchronously with the original parameters, and true then
                                    // stops the original message.
                                    lMsg.Msg = m.Msg;
                                    lMsg.HWnd = controlOnMouse.Handle;
                                    lMsg.WParam = m.WParam;
                                    lMsg.LParam = m.LParam;

                                    // メッセージを送信する
                                    Win32API.SendMessage(lMsg.HWnd, lMsg.Msg, lMsg.WParam.ToInt32(), lMsg.LParam.ToInt32());

                                    // 取得したマウスホイールの意味を取り消す
                                    return true;
                                }

                            // Over any other control the wheel message is swallowed, so nothing
                            // scrolls.
                            default:
                                // ほかのコントロール上に移動させるとスクロールを
                                // 起こせなくなるようにする
                                return true;
                        }
                    }
                    else if (controlOnMouse == null)
                    {
                        // 取得できない場合はメッセージを取り消す
                        return true;
                    }
                }
            }

            // Any message that is not a mouse wheel always continues to its target.
            return false;
        }

        #endregion

        /// <summary>
        /// ファイルリスト、アーティストリスト、アルバムリストを更新するが、ターゲットツリーは更新しない
        /// </summary>
        private void RefreshViewWithoutTargetView()
        {
            // Refreshes without a reset, so the current artist and album selections are kept.
            RefreshViewWithoutTargetView(false);
        }

        private void RefreshViewWithoutTargetView(bool isReset)
        {
            // A reset clears both selections in the database before the lists are rebuilt, so the
            // rebuilt lists start with nothing selected.
            if (isReset)
            {
                _dbMaster.SelectArtists(null);
                this._dbMaster.SelectAlbums(null);
            }

            // Refresh order is artists, then albums, then the file list.
            this.RefreshArtistList(isReset);
            this.RefreshAlbumList(isReset);
            this.RefreshFileListView();
        }

        /// <summary>
        /// ファイルリストとアルバムリストを更新する
        /// </summary>
        private void RefreshFileListAndAlbumList()
        {
            // ファイルリスト、アルバムリストを再描画する。
            this.RefreshAlbumList();
            // The artist list is left as it is; only the album list and the file list are redrawn.
            this.RefreshFileListView();
        }

        #endregion
    }
}
