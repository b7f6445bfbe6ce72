/*
 * Builds the DataView settings and row plumbing behind the music library view. RowFilter strings
 * are composed from a container condition (target, playlist or sound-navigator category), an
 * optional keyword search over bit-selected columns and the selected artist and album names. A
 * caller's view is then pointed at the song master table or the playlist-song table. Song rows are
 * converted to and from ISongInfo, with attributes and pictures looked up through views sorted by
 * SONG_ID. updateSongsCore edits many songs with table updates suspended, then resumes and commits
 * the song, picture and attribute tables in one transaction, and normalizeDatabaseRecords deletes
 * rows no live song refers to.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Globalization;

using Zalnodor.Utility;
using Zalnodor.Music.Database.DataTables;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;

namespace Zalnodor.Music.Database
{
    #region MasterDBObject3
    /// <summary>
    /// マスターデータベースオブジェクト３
    /// </summary>
    public partial class MasterDBObject3 : IMasterDatabase2, IUSBDatabase2, IMasterDatabaseBase, IDisposable
    {
        #region Consts
        #endregion

        #region protected メソッド
        #region データビュー操作系
        #region setup
        /// <summary>
        /// Points the caller's view at a table and sets its sort and RowFilter for the given target
        /// and playlist. The container condition is combined with the artist, album and keyword
        /// refinement from finalFilterString. Target 0 reads the master song table; any other
        /// target reads the playlist-song table unless the named playlist is a smart playlist. The
        /// parsed SmartPlaylistProperty is returned only in the smart-playlist case and null
        /// otherwise, so callers can tell which kind of view they got.
        /// </summary>
        SmartPlaylistProperty setupDataViewParam(
            IDataViewParams view,
            uint targetID, string playlistName,
            string[] artistNames, string[] albumNames, SearchColumn searchColumn, string searchKeyword)
        {
            SmartPlaylistProperty sp = null;

            // お目当てのコンテナフィルタ
            string strContainerFilter = containerFilterString(targetID, playlistName);

            // 絞込み検索条件文生成
            string strFilter = finalFilterString(artistNames, albumNames, searchColumn, searchKeyword);

            // Target 0 shows the master song table whether or not a playlist name is given; the
            // name only changes the container condition, for example narrowing it to a
            // sound-navigator category.
            if (targetID == 0)
            {
                if (playlistName == string.Empty)
                {
                    // 隠し楽曲もみせるためにマスターを直にみせる。なお同期更新前はTARGET_ID＿NOがNULLなものが表示されたりする
                    view.Table = _T_SONG_MASTER.Table;
                    view.Sort = "ARTIST_NAME, ALBUM_NAME, ALBUM_TRACK";
                    view.RowFilter = TableUtilitiy.JoinConditions("and", new string[] { strContainerFilter, strFilter });
                }
                else
                {
                    view.Table = _T_SONG_MASTER.Table;
                    view.Sort = "ARTIST_NAME, ALBUM_NAME, ALBUM_TRACK";
                    view.RowFilter = TableUtilitiy.JoinConditions("and", new string[] { strContainerFilter, strFilter });
                }
            }
            else
            {
                // オフラインはそのままテーブル取得
                if (playlistName == string.Empty)
                {
                    // A device target without a playlist name reads the playlist-song table, and
                    // containerFilterString then restricts it to that target's default container.
                    view.Table = T_PLAYLIST_SONG.Table;
                    view.Sort = "ARTIST_NAME, ALBUM_NAME, ALBUM_TRACK";
                    view.RowFilter = TableUtilitiy.JoinConditions("and", new string[] { strContainerFilter, strFilter });
                }
                else
                {
                    // プレイリスト取得。
                    DataRow dr = getPlaylistTableRow(targetID, playlistName);

                    // Mode -1 stands for no dynamic settings. _DYN_MOD and _DYN_DAT are read only
                    // when _DYN_MOD is non-null, and only mode 1 is treated as a smart playlist;
                    // any other mode falls through to the static-playlist branch.
                    int mode = -1;
                    string data = string.Empty;
                    if (!dr.IsNull("_DYN_MOD"))
                    {
                        mode = (int)dr["_DYN_MOD"];
                        data = (string)dr["_DYN_DAT"];
                    }

                    if (mode == 1)
                    {
                        // scmart-playlist ("output active songs")
                        sp = SmartPlaylistFunction.FromString(data);

                        // A smart playlist is evaluated against the master table using the
                        // target-0 container condition, not the device's own container, so its
                        // songs come from the master library. The smart filter and the caller's
                        // refinement are added with 'and', and the sort order comes from the smart
                        // playlist settings.
                        string strContainerFilterM = containerFilterString(0, string.Empty);
                        string strFilterM = SmartPlaylistFunction.GenFilterString(sp);

                        view.Table = _T_SONG_MASTER.Table;
                        view.Sort = SmartPlaylistFunction.GenSortString(sp);
                        view.RowFilter = TableUtilitiy.JoinConditions("and", new string[] { strContainerFilterM, strFilterM, strFilter });
                    }
                    else
                    {
                        // 静的プレイリスト (or 旧デバイスのプレイリスト)
                        view.Table = T_PLAYLIST_SONG.Table;
                        // Static playlists keep their stored order by sorting on PLAYLIST_NO, with
                        // SONG_NAME breaking ties.
                        view.Sort = "PLAYLIST_NO, SONG_NAME";
                        view.RowFilter = TableUtilitiy.JoinConditions("and", new string[] { strContainerFilter, strFilter });
                    }
                }
            }

            return sp;
        }
        #endregion

        /// <summary>
        /// tell background to ...
        /// </summary>
        protected void safeInvoke(EventHandler ev)
        {
            // Raises ev with this instance as sender and an empty EventArgs, and does nothing when
            // there are no subscribers. If the delegate's target is an ISynchronizeInvoke that
            // needs invoking from another thread, the call is queued with BeginInvoke and returns
            // without waiting. Otherwise the handlers run synchronously on the calling thread.
            if (ev != null)
            {
                EventArgs e = new EventArgs();
                // Delegate.Target is the target of the last method in the invocation list, so with
                // several handlers the marshalling choice follows that last one.
                ISynchronizeInvoke target = ev.Target as ISynchronizeInvoke;
                if (target != null && target.InvokeRequired)
                {
                    target.BeginInvoke(ev, new object[] { this, e });
                }
                else
                {
                    ev(this, e);
                }
            }
        }
        #endregion

        #region タグ取得系
        /// <summary>
        /// Rebuilds _artistNames from the table behind _finalFilteredView, filtered only by the
        /// keyword search (filterString(false, false)), so the artist list is not narrowed by the
        /// current artist or album selection. The RowFilter of _finalFilteredView itself is not
        /// used: the temporary view gets its own filter and is disposed afterwards.
        /// </summary>
        protected void fillArtist()
        {
            using (DataView view = new DataView())
            {
                view.Table = _finalFilteredView.Table;
                view.RowFilter = filterString(false, false);
                view.Sort = "ARTIST_NAME";

                // The list is cleared first so it is replaced, not appended, and names are added
                // in the order of the collection getAllSpecifiedNames returns.
                _artistNames.Clear();
                foreach (string name in getAllSpecifiedNames(view, "ARTIST_NAME").Values)
                {
                    _artistNames.Add(name);
                }
            }
        }
        /// <summary>
        /// Like fillArtist, but the filter includes the selected artist names, so the album list
        /// shows only albums of the chosen artists and ignores the album selection itself. Example:
        /// with artists A and B selected and no keyword, only ALBUM_NAME values of rows whose
        /// ARTIST_NAME is A or B are listed.
        /// </summary>
        protected void fillAlbum()
        {
            using (DataView view = new DataView())
            {
                view.Table = _finalFilteredView.Table;
                view.RowFilter = filterString(true, false);
                view.Sort = "ALBUM_NAME";

                _albumNames.Clear();
                foreach (string name in getAllSpecifiedNames(view, "ALBUM_NAME").Values)
                {
                    _albumNames.Add(name);
                }
            }
        }
        #endregion

        /// <summary>
        /// おめあての(View管理対象の)TargetIDを取得する
        /// </summary>
        /// <returns></returns>
        protected uint getViewingTargetID()
        {
            // Returns 0, meaning the master library, when no target is selected, even if
            // _currentTergetID still holds a device ID.
            return (IsTargetSelected ? this._currentTergetID : 0);
        }

        /// <summary>
        /// おめあての(View管理対象の)プレイリスト名を取得する
        /// </summary>
        /// <returns></returns>
        protected string getViewingPlaylistName()
        {
            // Without a selected target the master-side _currentPlaylist is used, so the name
            // pairs with the ID that getViewingTargetID returns in the same state.
            return (IsTargetSelected ? _currentTargetPlaylist : _currentPlaylist);
        }

        /// <summary>
        /// プレイリストIDを得る
        /// </summary>
        /// <param name="targetID"></param>
        /// <param name="playlistName"></param>
        /// <returns></returns>
        private string getPlaylistID(uint targetID, string playlistName)
        {
            // Looks up the PLAYLIST_ID of a non-deleted playlist by target and exact name on
            // T_PLAYLIST's default view. The temporary RowFilter is set inside the SaveViewParam
            // using block, which scopes the change to this lookup. If several rows match, the
            // first in view order wins.
            DataTable dtResult = T_PLAYLIST.Table;
            DataView dv = dtResult.DefaultView;

            using (TableUtilitiy.SaveViewParam(dv))
            {
                // ビュー条件変更
                dv.RowFilter = string.Format("TARGET_ID={0} and PLAYLIST_NAME='{1}' and SYNC_ACTION <> {2}",
                    (int)targetID, TableUtilitiy.dbEsc(playlistName, false), (int)SyncAction.DELETE);

                // Example: targetID 3 and name Road give TARGET_ID=3 and PLAYLIST_NAME='Road' and
                // SYNC_ACTION <> the DELETE value, so a playlist marked for deletion is not found
                // and an empty string comes back instead.
                if (0 < dv.Count)
                {
                    return (string)dv[0]["PLAYLIST_ID"];
                }
                else
                {
                    return "";
                }
            }
        }
        #endregion

        #region 曲情報取得系
        /// <summary>
        /// T_SONGデータビュー
        /// </summary>
        /// <returns></returns>
        protected DataView getSongDataViewForFind()
        {
            // Lazily creates and caches a view over the song master table sorted by SONG_ID, the
            // key DataView.Find searches on. Later calls reuse the same view, so callers must not
            // change its sort.
            DataView view = _view_T_SONG_MASTER;
            if (view == null)
            {
                view = new DataView();
                ITableAccessor ta = _T_SONG_MASTER;
                view.Table = ta.Table;
                view.Sort = "SONG_ID";
                _view_T_SONG_MASTER = view;
            }
            return view;
        }
        /// <summary>
        /// 曲情報取得
        /// </summary>
        /// <param name="songID"></param>
        /// <returns></returns>
        protected int findSongByID(string songID)
        {
            // Returns the row index within the cached SONG_ID view, or -1 when no row has that ID.
            // The index is meaningful only for that view, not for the table's Rows collection.
            // Songs whose SYNC_ACTION is DELETE are still found, because the view has no row
            // filter.
            DataView view = getSongDataViewForFind();
            return view.Find(new string[] { songID });
        }


        /// <summary>
        /// Data Table行を曲情報に変換する
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        protected ISongInfo songFromRow(DataRow row)
        {
            // Copies every column of a song master row into a new SongInfo, resolving the picture
            // through findPicture and the attributes through findAttributes, so each call also
            // queries the picture and attribute tables.
            SongInfo retVal = new SongInfo();
            T_SONG_MASTER.Row song = new T_SONG_MASTER.Row(row);
            retVal.SONG_ID = song.SONG_ID;
            retVal.ALBUM_NAME = song.ALBUM_NAME;
            retVal.ALBUM_TRACK = song.ALBUM_TRACK;
            retVal.ARTIST_NAME = song.ARTIST_NAME;
            retVal.AUTHOR_NAME = song.AUTHOR_NAME;
            retVal.BIT_RATE = song.BIT_RATE;
            retVal.COMPOSER_NAME = song.COMPOSER_NAME;
            retVal.CONDUCTOR_NAME = song.CONDUCTOR_NAME;
            retVal.DESCRIPTION = song.DESCRIPTION;
            retVal.DURATION = song.DURATION;
            retVal.ENC_TYPE = song.ENC_TYPE;
            // FILE_DATE is stored as text in yyyy-MM-dd HH:mm:ss form and in UTC, the same format
            // songToRow writes. AssumeUniversal makes ParseExact return a local-kind time, and
            // ToUniversalTime turns it back into a UTC-kind value of the same instant. A stored
            // string in any other format makes ParseExact throw FormatException.
            retVal.FILE_DATE = DateTime.ParseExact(
                song.FILE_DATE, "yyyy'-'MM'-'dd' 'HH':'mm':'ss",
                DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal)
                .ToUniversalTime(); // convert into UTC
            // IMPORT_FOLDER holds the managed path that songToRow writes from
            // FILE_DIR.ManagedPath, so the two methods round-trip the directory.
            retVal.FILE_DIR = new ManagedFilePath(song.IMPORT_FOLDER);
            retVal.FILE_EXT = song.FILE_EXT;
            retVal.FILE_NAME = song.FILE_NAME;
            retVal.FILE_SIZE = song.FILE_SIZE;
            retVal.GENRE_NAME = song.GENRE_NAME;
            retVal.IS_PROTECTED = song.IS_PROTECTED;
            retVal.IS_VBR = song.IS_VBR;
            retVal.PICT_ID = findPicture(song.PICT_ID);
            retVal.PUBLISHER = song.PUBLISHER;
            retVal.SAMPLE_BIT = song.SAMPLE_BIT;
            retVal.SAMPLE_CH = song.SAMPLE_CH;
            retVal.SAMPLE_RATE = song.SAMPLE_RATE;
            retVal.SONG_NAME = song.SONG_NAME;
            retVal.USER_RATING = song.USER_RATING;
            retVal.WRITER_NAME = song.WRITER_NAME;
            retVal.YEAR = song.YEAR;
            retVal.SONGATT = findAttributes(retVal.SONG_ID);
            retVal.ALBUM_ARTIST_NAME = song.ALBUM_ARTIST_NAME;
            return retVal;
        }
        #endregion

        #region タグ取得操作系
        /// <summary>
        /// プレイリスト取得
        /// </summary>
        /// <param name="targetID"></param>
        /// <returns></returns>
        protected IList<string> readPlaylists(uint targetID)
        {
            // Returns the names of the target's playlists sorted by name, skipping rows whose
            // SYNC_ACTION is DELETE. The whole scan holds the instance lock, and the default view
            // of T_PLAYLIST is changed only inside the SaveViewParam scope. A target with no
            // playlists yields an empty list, never null.
            using (LockProc lockAction = Lock())
            {
                List<string> listResult = new List<string>();

                // データテーブルとビュー取得
                DataTable dtResult = T_PLAYLIST.Table;
                DataView dv = dtResult.DefaultView;

                // ビュー条件のみ保存
                using (TableUtilitiy.SaveViewParam(dv))
                {
                    // ビュー条件変更
                    dv.Sort = "PLAYLIST_NAME";
                    dv.RowFilter = string.Format("TARGET_ID={0}", (int)targetID);

                    // プレイリストのスキャン
                    for (int i = 0; i < dv.Count; ++i)
                    {
                        int nSyncAction = (int)dv[i]["SYNC_ACTION"];
                        if (nSyncAction != (int)SyncAction.DELETE)
                        {
                            listResult.Add((string)dv[i]["PLAYLIST_NAME"]);
                        }
                    }
                    return listResult;
                }
            }
        }

        /// <summary>
        /// アルバム＋アーティストでの３種固定条件に 任意のフィルタ条件を付加した文
        /// </summary>
        /// <param name="bArtist"></param>
        /// <param name="bAlbum"></param>
        /// <returns></returns>
        protected string filterString(bool bArtist, bool bAlbum)
        {
            // Builds the refinement filter from the current selection state. The keyword search
            // always applies, while the selected artist and album names are included only when the
            // matching flag is true; EMPTY_STRINGS makes finalFilterString leave that part out.
            return finalFilterString(
                bArtist ? _selectedArtistNames : EMPTY_STRINGS,
                bAlbum ? _selectedAlbumNames : EMPTY_STRINGS,
                _searchColumn,
                _searchKeyword);
        }
        protected string finalFilterString(
            string[] artistNames,
            string[] albumNames,
            SearchColumn searchColumn, string searchKeyword)
        {
            // Combines up to three parts with 'and': a parenthesised keyword search over the
            // columns picked by searchColumn's bits, an 'or' list of exact ARTIST_NAME matches and
            // an 'or' list of exact ALBUM_NAME matches. A part is left out when its name array is
            // null or empty, or when searchColumn is zero or the keyword is empty.
            List<string> col = new List<string>();
            if (searchColumn != 0 && searchKeyword != string.Empty)
            {
                List<string> colColumn = new List<string>();
                DataColumnCollection cols = _T_SONG_MASTER.Table.Columns;

                // Bit i of searchColumn selects the column at ordinal i of the song master table.
                // Example: value 5 (bits 0 and 2) with keyword rock yields (col0 like '%rock%' or
                // col2 like '%rock%') with the real column names. Each matched bit is cleared so
                // the loop stops once the mask is empty, and bits at or beyond the column count
                // are ignored.
                ulong mask = (ulong)searchColumn;
                ulong bit = 0x01UL;
                for (int i = 0; i < cols.Count; ++i)
                {
                    if (mask == 0) break;

                    DataColumn col2 = cols[i];
                    if ((mask & bit) != 0)
                    {
                        // String columns are matched directly with LIKE. Other types go through
                        // Convert to System.String, so a keyword such as 320 can also match a
                        // numeric column.
                        if (col2.DataType == typeof(string))
                        {
                            colColumn.Add(
                                string.Format("{0} like '%{1}%'",
                                cols[i].ColumnName, TableUtilitiy.dbEsc(searchKeyword, true)));
                        }
                        else
                        {
                            // 数字などの場合、型変換文
                            colColumn.Add(
                                string.Format("Convert({0}, 'System.String') like '%{1}%'",
                                cols[i].ColumnName, TableUtilitiy.dbEsc(searchKeyword, true)));
                        }
                        mask ^= bit;
                    }
                    bit <<= 1;
                }
                if (0 < colColumn.Count)
                {
                    col.Add(
                        string.Format("({0})",
                        string.Join(" or ", colColumn.ToArray())));
                }
            }

            // Artist names are matched exactly, not with LIKE, and several names are alternatives:
            // two names give ARTIST_NAME = 'A' and ARTIST_NAME = 'B' joined with 'or'.
            if (artistNames != null && 0 < artistNames.Length)
            {
                List<string> col2 = new List<string>();
                for (int i = 0; i < artistNames.Length; ++i)
                {
                    col2.Add(
                        string.Format("ARTIST_NAME = '{0}'",
                        TableUtilitiy.dbEsc(artistNames[i], false)));
                }
                col.Add(TableUtilitiy.JoinConditions("or", col2.ToArray()));
            }

            // Album names follow the same exact-match rule. The album group is combined with the
            // artist group by 'and', so a row must match one selected artist and one selected
            // album.
            if (albumNames != null && 0 < albumNames.Length)
            {
                List<string> col2 = new List<string>();
                for (int i = 0; i < albumNames.Length; ++i)
                {
                    col2.Add(
                        string.Format("ALBUM_NAME = '{0}'",
                        TableUtilitiy.dbEsc(albumNames[i], false)));
                }
                col.Add(TableUtilitiy.JoinConditions("or", col2.ToArray()));
            }

            string strFilter = TableUtilitiy.JoinConditions("and", col.ToArray());
            return strFilter;
        }


        /// <summary>
        /// コンテナフィルタ条件文を取得する
        /// </summary>
        /// <param name="targetID"></param>
        /// <param name="playlistName"></param>
        /// <returns></returns>
        protected string containerFilterString(uint targetID, string playlistName)
        {
            // Every container filter starts with the target ID and excludes rows marked for
            // deletion; the rest depends on whether the target is the master library (0) or a
            // device. Example: targetID 0 with an empty playlist name gives TARGET_ID = 0 and
            // SYNC_ACTION <> the DELETE value, that is, all live master songs.
            List<string> rows = new List<string>();
            rows.Add(string.Format("TARGET_ID = {0}", (int)targetID));
            rows.Add(string.Format("SYNC_ACTION <> {0}", (int)SyncAction.DELETE));

            if (targetID == 0)
            {
                string strSoundNavigator = string.Empty;

                // For the master library a playlist name selects a sound-navigator category. Each
                // category is recognised either by its localized resource name or by a fixed
                // identifier string, and GenerateSoundNavigator turns the matching
                // SmartPlaylistSelectableValue into an extra condition. The comparison is exact
                // and case-sensitive, so an identifier in different letter case does not match.
                if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_Keyword_Soft
                || playlistName == "6b543020-c34a-4a22-9b5e-1bb1accc5379")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.KME_Soft);
                }
                else
                    if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_Keyword_Standard
                    || playlistName == "ecd56503-4fab-4263-9772-8928fcdcf71c")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.KME_Standard);
                }
                else
                        if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_Keyword_Urban
                        || playlistName == "2814e8da-0cd1-4187-a24b-43c71f545a20")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.KME_Urban);
                }
                else
                            if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_Keyword_Powerful
                            || playlistName == "41232664-06ea-4e98-9a95-9bdf20a96821")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.KME_Powerful);
                }
                else
                                if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Silent
                                || playlistName == "4F2C8271-E0F4-4d4b-8ACD-AEFAD2F27A5C")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Silent);
                }
                else
                                    if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Simple
                                    || playlistName == "BD918FE2-5140-4cf7-BC4F-855140ECF1D2")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Simple);
                }
                else
                                        if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Velvety
                                        || playlistName == "FAAF5B76-8430-49f7-AF15-92D595E5FEC4")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Velvety);
                }
                else
                                            if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Calm
                                            || playlistName == "85409CED-F987-4295-AD00-26B3BA3C4C78")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Calm);
                }
                else
                                                if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Amber
                                                || playlistName == "4DF83C2C-4F41-45dd-9254-B9E8FACE6F24")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Amber);
                }
                else
                                                    if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Orthodox
                                                    || playlistName == "C1FB53F3-092B-425d-AA6F-98C2249D8C19")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Orthodox);
                }
                else
                                                        if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Upbeat
                                                        || playlistName == "0369906A-4BCF-4f67-ADF2-2A173DF3B6F3")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Upbeat);
                }
                else
                                                            if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Drift
                                                            || playlistName == "4023ABF8-B49B-4759-A4AA-2D422709F26F")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Drift);
                }
                else
                                                                if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Urban
                                                                || playlistName == "A22D02D1-8F6E-4a17-A493-D221E962A9BC")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Urban);
                }
                else
                                                                    if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Sync
                                                                    || playlistName == "1148BD46-C32D-4157-9931-D68D471E859C")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Sync);
                }
                else
                                                                        if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Sledge
                                                                        || playlistName == "059E1AB6-972D-454c-9F9A-8BAE94C36852")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Sledge);
                }
                else
                                                                            if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Powerful
                                                                            || playlistName == "9E286252-FA6D-4b1a-A614-4D7F49B337F0")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Powerful);
                }
                else
                                                                                if (playlistName == Zalnodor.Music.Database.Properties.Resources.String_SN_Crazy
                                                                                || playlistName == "28F7B455-F99D-4f9d-8B4C-EE38C2CFA696")
                {
                    strSoundNavigator = TableUtilitiy.GenerateSoundNavigator(SmartPlaylistSelectableValue.Crazy);
                }

                // A name that matches no category adds nothing, so the filter falls back to the
                // whole live master library rather than an empty result.
                if (strSoundNavigator != string.Empty)
                {
                    rows.Add(strSoundNavigator);
                }
            }
            else
            {
                // On a device, a named playlist is resolved to its PLAYLIST_ID. If the name is
                // unknown or marked deleted, getPlaylistID returns an empty string and no playlist
                // condition is added, so the view covers all of the target's live rows. An empty
                // name selects the target's default container from Const.GetDefaultContainerID.
                if (playlistName != "")
                {
                    string playlistID = getPlaylistID(targetID, playlistName);
                    if (playlistID != null && playlistID != "")
                    {
                        rows.Add(string.Format("PLAYLIST_ID = '{0}'", playlistID));
                    }
                }
                else
                {
                    // defaultな"MyMusic"コンテナを選択する。
                    rows.Add(string.Format("PLAYLIST_ID = '{0}'", Const.GetDefaultContainerID(targetID)));
                }
            }

            string strContainerFilter = TableUtilitiy.JoinConditions("and", rows.ToArray());
            return strContainerFilter;
        }
        #endregion

        #region 基本処理
        /// <summary>
        /// 使われていないレコードを整理する
        /// </summary>
        protected void normalizeDatabaseRecords()
        {
            // SONG_ID-->row
            Dictionary<string, DataRow> dic = new Dictionary<string, DataRow>();

            // 整理
            foreach (DataRow songRow in _T_SONG_MASTER.Table.Rows)
            {
                // Removes rows that no live song refers to. It first collects every song whose
                // SYNC_ACTION is not DELETE, keyed by SONG_ID; a duplicate SONG_ID among live
                // songs makes Dictionary.Add throw ArgumentException and stops the cleanup.
                int nSyncAction = (int)songRow["SYNC_ACTION"];
                if (nSyncAction != (int)SyncAction.DELETE)
                {
                    string song_id = (string)songRow["SONG_ID"];
                    dic.Add(song_id, songRow);
                }
            }

            // PLAYLIST_SONG, SONGATTは使わないSONG_IDを消す
            foreach (ITableAccessor ta in new ITableAccessor[] { T_PLAYLIST_SONG, T_SONGATT })
            {
                // Playlist-song and attribute rows whose SONG_ID is not a live song are deleted,
                // including rows of songs that are only marked for deletion. Rows are collected
                // first and deleted afterwards so the Rows collection is not changed while it is
                // being enumerated. The table is written back only when something was deleted.
                DataTable tbl = ta.Table;
                List<DataRow> rowsToDelete = new List<DataRow>();
                List<DataRow> rowsToKeep = new List<DataRow>();
                foreach (DataRow iRow in LoopContext.Counter(tbl.Rows))
                {
                    string song_id = (string)iRow["SONG_ID"];
                    if (dic.ContainsKey(song_id))
                    {
                        rowsToKeep.Add(iRow);
                    }
                    else
                    {
                        rowsToDelete.Add(iRow);
                    }
                }

                foreach (DataRow iRow in rowsToDelete)
                {
                    iRow.Delete();
                }

                if (0 < rowsToDelete.Count)
                {
                    using (BeginTrans())
                    {
                        ta.Update();
                    }
                }
            }

            // テーブルを整理
            // PICT_ID-->rowの辞書を作る
            Dictionary<string, DataRow> pictIDMap = new Dictionary<string, DataRow>();
            // A picture counts as used when at least one live song references its PICT_ID. An
            // empty PICT_ID means no picture and is not recorded, and only the first song per ID
            // is kept because just the key is needed later.
            foreach (DataRow kv in dic.Values)
            {
                string idPict = (string)kv["PICT_ID"];
                if (idPict != string.Empty)
                {
                    if (!pictIDMap.ContainsKey(idPict))
                    {
                        pictIDMap.Add(idPict, kv);
                    }
                }
            }

            // PICT_ID表使われてないPICT_IDを特定
            List<DataRow> rowsUnusePict = new List<DataRow>();
            // Every T_PICT row whose PICT_ID is absent from that map is deleted, so pictures
            // referenced only by songs marked DELETE are removed too.
            foreach (DataRow row in T_PICT.Table.Rows)
            {
                string pict_id = (string)row["PICT_ID"];
                // 使われてないPICT_ID
                if (!pictIDMap.ContainsKey(pict_id))
                {
                    rowsUnusePict.Add(row);
                }
            }
            // 使われてないPICT_IDを消し去る
            foreach (DataRow row in rowsUnusePict)
            {
                row.Delete();
            }

            // 変更があれば
            if (0 < rowsUnusePict.Count)
            {
                using (BeginTrans())
                {
                    T_PICT.Update();
                }
            }
        }

        /// <summary>
        /// Writes the fields of info selected by mask into a song master row through the
        /// T_SONG_MASTER.Row wrapper; fields whose bit is clear keep their stored value. It neither
        /// begins nor ends an edit nor saves anything, which is left to the caller, as
        /// updateSongsCore does with BeginEdit and EndEdit.
        /// </summary>
        public void songToRow(
            DataRow row,
            UpdateSongsMask mask,
            ISongInfo info)
        {
            T_SONG_MASTER.Row song = new T_SONG_MASTER.Row(row);
            ISongInfo pSetHere = info;

            if ((mask & UpdateSongsMask.MASK_ALBUM_NAME) != 0) song.ALBUM_NAME = pSetHere.ALBUM_NAME;
            if ((mask & UpdateSongsMask.MASK_ALBUM_TRACK) != 0) song.ALBUM_TRACK = pSetHere.ALBUM_TRACK;
            if ((mask & UpdateSongsMask.MASK_ARTIST_NAME) != 0) song.ARTIST_NAME = pSetHere.ARTIST_NAME;
            if ((mask & UpdateSongsMask.MASK_GENRE_NAME) != 0) song.GENRE_NAME = pSetHere.GENRE_NAME;
            // A null picture clears PICT_ID to an empty string, the value the rest of this code
            // treats as no picture.
            if ((mask & UpdateSongsMask.MASK_PICT_ID) != 0)
            {
                if (pSetHere.PICT_ID != null)
                    song.PICT_ID = pSetHere.PICT_ID.UniqueID;
                else
                    song.PICT_ID = string.Empty;
            }
            if ((mask & UpdateSongsMask.MASK_SONG_ID) != 0) song.SONG_ID = pSetHere.SONG_ID;
            if ((mask & UpdateSongsMask.MASK_SONG_NAME) != 0) song.SONG_NAME = pSetHere.SONG_NAME;
            if ((mask & UpdateSongsMask.MASK_USER_RATING) != 0) song.USER_RATING = pSetHere.USER_RATING;
            if ((mask & UpdateSongsMask.MASK_YEAR) != 0) song.YEAR = pSetHere.YEAR;
            // TARGET_FOLDER is recomputed whenever the artist or album bit is set, and always from
            // both info.ARTIST_NAME and info.ALBUM_NAME. Example: with only MASK_ARTIST_NAME set,
            // the ALBUM_NAME column stays unchanged but the folder is still built from info's
            // album. A null value there makes safeFileName throw.
            if ((mask & (UpdateSongsMask.MASK_ARTIST_NAME | UpdateSongsMask.MASK_ALBUM_NAME)) != 0)
                song.TARGET_FOLDER = genDirName(info.ARTIST_NAME, info.ALBUM_NAME);
            if ((mask & UpdateSongsMask.MASK_AUTHOR_NAME) != 0) song.AUTHOR_NAME = pSetHere.AUTHOR_NAME;
            if ((mask & UpdateSongsMask.MASK_BIT_RATE) != 0) song.BIT_RATE = pSetHere.BIT_RATE;
            if ((mask & UpdateSongsMask.MASK_COMPOSER_NAME) != 0) song.COMPOSER_NAME = pSetHere.COMPOSER_NAME;
            if ((mask & UpdateSongsMask.MASK_CONDUCTOR_NAME) != 0) song.CONDUCTOR_NAME = pSetHere.CONDUCTOR_NAME;
            if ((mask & UpdateSongsMask.MASK_DESCRIPTION) != 0) song.DESCRIPTION = pSetHere.DESCRIPTION;
            if ((mask & UpdateSongsMask.MASK_DURATION) != 0) song.DURATION = pSetHere.DURATION;
            if ((mask & UpdateSongsMask.MASK_ENC_TYPE) != 0) song.ENC_TYPE = pSetHere.ENC_TYPE;
            // Dates are converted to UTC and stored as text in the exact format that songFromRow
            // parses back.
            if ((mask & UpdateSongsMask.MASK_FILE_DATE) != 0)
                song.FILE_DATE = string.Format("{0:yyyy'-'MM'-'dd' 'HH':'mm':'ss}",
                pSetHere.FILE_DATE.ToUniversalTime());
            if ((mask & UpdateSongsMask.MASK_FILE_DIR) != 0) song.IMPORT_FOLDER = pSetHere.FILE_DIR.ManagedPath;
            if ((mask & UpdateSongsMask.MASK_FILE_EXT) != 0) song.FILE_EXT = pSetHere.FILE_EXT;
            if ((mask & UpdateSongsMask.MASK_FILE_NAME) != 0) song.FILE_NAME = pSetHere.FILE_NAME;
            if ((mask & UpdateSongsMask.MASK_FILE_SIZE) != 0) song.FILE_SIZE = pSetHere.FILE_SIZE;
            if ((mask & UpdateSongsMask.MASK_IS_PROTECTED) != 0) song.IS_PROTECTED = pSetHere.IS_PROTECTED;
            if ((mask & UpdateSongsMask.MASK_IS_VBR) != 0) song.IS_VBR = pSetHere.IS_VBR;
            if ((mask & UpdateSongsMask.MASK_PUBLISHER) != 0) song.PUBLISHER = pSetHere.PUBLISHER;
            if ((mask & UpdateSongsMask.MASK_SAMPLE_BIT) != 0) song.SAMPLE_BIT = pSetHere.SAMPLE_BIT;
            if ((mask & UpdateSongsMask.MASK_SAMPLE_CH) != 0) song.SAMPLE_CH = pSetHere.SAMPLE_CH;
            if ((mask & UpdateSongsMask.MASK_SAMPLE_RATE) != 0) song.SAMPLE_RATE = pSetHere.SAMPLE_RATE;
            if ((mask & UpdateSongsMask.MASK_WRITER_NAME) != 0) song.WRITER_NAME = pSetHere.WRITER_NAME;
            if ((mask & UpdateSongsMask.MASK_ALBUM_ARTIST_NAME) != 0) song.ALBUM_ARTIST_NAME = pSetHere.ALBUM_ARTIST_NAME;
        }
        /// <summary>
        /// Collects all attribute rows of a song under the instance lock. An unknown song gives an
        /// empty SongAttributes rather than null.
        /// </summary>
        protected ISongAttributes findAttributes(string songID)
        {
            using (LockProc lockAction = Lock())
            {
                SongAttributes retVal = new SongAttributes();

                DataView view = getSongAttForFind();
                int index = view.Find(songID);
                if (index < 0)
                {
                    return retVal;
                }
                // The scan walks forward from the index Find returned and stops at the first row
                // with another SONG_ID. This relies on getSongAttForFind sorting by SONG_ID, so
                // that a song's rows are adjacent.
                for (int i = 0; index + i < view.Count; ++i)
                {
                    DataRow row = view[index + i].Row;
                    if ((string)row["SONG_ID"] != songID) break;
                    SongAttribute att = new SongAttribute();

                    att.ATT_ID = (int)row["ATT_ID"];
                    att.ATT_SUB_ID = (int)row["ATT_SUB_ID"];

                    // Up to five integer and five string values are read, stopping at the first
                    // null column, so values after a gap are ignored. Example: INT_VALUE1 = 7,
                    // INT_VALUE2 null and INT_VALUE3 = 9 give an INT_VALUE list holding only 7.
                    for (int j = 1; j <= 5; ++j)
                    {
                        string strCol = string.Format("INT_VALUE{0}", j);
                        if (row.IsNull(strCol))
                        {
                            break;
                        }
                        att.INT_VALUE.Add((int)row[strCol]);
                    }

                    for (int j = 1; j <= 5; ++j)
                    {
                        string strCol = string.Format("STR_VALUE{0}", j);
                        if (row.IsNull(strCol))
                        {
                            break;
                        }
                        att.STR_VALUE.Add((string)row[strCol]);
                    }

                    retVal.Add(att);
                }

                return retVal;
            }
        }
        #endregion

        #region 楽曲情報更新
        /// <summary>
        /// 楽曲情報更新
        /// </summary>
        /// <param name="songIDs"></param>
        /// <param name="mask"></param>
        /// <param name="info"></param>
        public void updateSongsCore(IList<string> songIDs, UpdateSongsMask mask, ISongInfo info, bool bReCreate)
        {
            // An empty mask changes nothing, so the method returns before taking the lock or
            // touching any table.
            if (mask == 0)
            {
                // do nothing.
                return;
            }

            ITableAccessor accTable = _T_SONG_MASTER;

            using (LockProc lockAction = Lock())
            {
                try
                {
                    // KEY==VALUEなのでVALUEは使わない
                    Dictionary<string, string> mapPictIDs = new Dictionary<string, string>();

                    // Updates of the song, picture and attribute tables are suspended before any
                    // change, so the finally block can resume all three together inside one
                    // transaction. The new picture is added before the loop so that the songs
                    // written afterwards can refer to its ID.
                    accTable.SuspendUpdate();

                    T_PICT.SuspendUpdate();

                    T_SONGATT.SuspendUpdate();

                    // picture
                    if ((mask & UpdateSongsMask.MASK_PICT_ID) != 0 && info.PICT_ID != null)
                    {
                        addPicture(info.PICT_ID);
                    }

                    using (DataView songView = new DataView())
                    {
                        songView.Table = accTable.Table;
                        songView.Sort = "SONG_ID";

                        foreach (string songID in songIDs)
                        {
                            // find song.
                            int idx = songView.Find(songID);
                            // A song ID that is missing or marked DELETE throws
                            // MusicRecordException with RECORD_NOT_FOUND. The exception still
                            // passes through the finally block, which resumes and commits the
                            // changes already made to earlier songs in the list.
                            if (idx < 0)
                            {
                                throw new MusicRecordException(_databasePath, songView.Table.TableName, MusicRecordException.ErrorType.RECORD_NOT_FOUND, string.Format("SONG_ID='{0}' not found.", songID));
                            }
                            DataRowView song = songView[idx];
                            if ((int)song["SYNC_ACTION"] == (int)SyncAction.DELETE)
                            {
                                throw new MusicRecordException(_databasePath, songView.Table.TableName, MusicRecordException.ErrorType.RECORD_NOT_FOUND, string.Format("SONG_ID='{0}' not found.", songID));
                            }
                            // The old PICT_ID is read before songToRow overwrites it. When the
                            // picture changes, the old ID is remembered once, with repeats
                            // skipped, so it can be checked for deletion after all songs are
                            // updated. Example: three songs moving from picture P to Q record P
                            // only once.
                            string oldPictID = (string)song["PICT_ID"];

                            song.BeginEdit();

                            songToRow(song.Row, mask, info);

                            if ((mask & UpdateSongsMask.MASK_PICT_ID) != 0)
                            {
                                string newPictID = info.PICT_ID != null ? info.PICT_ID.UniqueID : string.Empty;
                                if (oldPictID != newPictID &&
                                    oldPictID != string.Empty &&
                                    !mapPictIDs.ContainsKey(oldPictID))
                                {
                                    mapPictIDs.Add(oldPictID, oldPictID);
                                }
                            }

                            // MODIFIED is stamped on every updated song. With bReCreate, CREATED
                            // gets the same value and the song's attributes are replaced by
                            // info.SONGATT, using the row's stored TARGET_ID converted from int to
                            // uint.
                            song["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
                            if (bReCreate)
                            {
                                song["CREATED"] = song["MODIFIED"];
                            }

                            // song attributes
                            if (bReCreate)
                            {
                                replaceAttributes((uint)(int)song["TARGET_ID"], songID, info.SONGATT);
                            }
                            song.EndEdit();

                            // 高速化のためにループ内で毎回Updateしない
                            accTable.Update();
                        }
                    }

                    // Old pictures are passed to deleteNoUsePicture only after the loop, when
                    // every song in the list already points at its new picture.
                    foreach (string strPictIDOld in mapPictIDs.Keys)
                    {
                        deleteNoUsePicture(strPictIDOld);
                    }
                }
                finally
                {
                    // 高速化のためにループ内で毎回Updateしない
                    using (IDbTransaction tx = BeginTrans())
                    {
                        // The tables are resumed in order: songs first, then pictures, then
                        // attributes. A failed write reaches the caller and nothing is committed.
                        accTable.ResumeUpdate(true);
                        T_PICT.ResumeUpdate(true);
                        T_SONGATT.ResumeUpdate(true);

                        tx.Commit();
                    }
                }
            }
        }
        #endregion

        #region ファイル操作
        /// <summary>
        /// Cuts a name to at most 35 characters before StringFunctions.SafeFileName makes it usable
        /// as a file name, so the final length depends on what SafeFileName changes. Example: a
        /// 50-character album title keeps its first 35 characters. A null name throws
        /// NullReferenceException at the length check.
        /// </summary>
        protected static string safeFileName(string name)
        {
            if (35 < name.Length)
            {
                name = name.Substring(0, 35);
            }
            name = StringFunctions.SafeFileName(name);
            return name;
        }
        /// <summary>
        /// Builds the relative folder MyMusic/artist/album/ with forward slashes and a trailing
        /// slash. Example: artist X and album Y give MyMusic/X/Y/, since SafeFileName is expected
        /// to leave such plain names unchanged.
        /// </summary>
        protected string genDirName(string artist, string album)
        {
            artist = safeFileName(artist);
            album = safeFileName(album);
            // MyMusic/artist/album/
            string folder = string.Format("{0}/{1}/{2}/",
                "MyMusic",
                artist, album);
            return folder;
        }

        /// <summary>
        /// Makes the song's stored attributes equal to atts, inside the instance lock and this
        /// method's own transaction. Each given attribute is written through setSongAttCore, then
        /// any stored row of the song whose ATT_ID-ATT_SUB_ID pair is not in atts is deleted. Two
        /// entries in atts with the same pair make Dictionary.Add throw ArgumentException before
        /// the commit.
        /// </summary>
        protected void replaceAttributes(uint targetID, string songID, ISongAttributes atts)
        {
            using (LockProc lockAction = Lock())
            using (IDbTransaction tx = BeginTrans())
            {
                // songID, att_id, att_sub_id
                Dictionary<string, int[]> existAtts = new Dictionary<string, int[]>();
                foreach (ISongAttribute att in atts)
                {
                    // The key joins the two IDs with a hyphen; for example, ATT_ID 3 and
                    // ATT_SUB_ID 1 give 3-1.
                    string key = string.Format("{0}-{1}", att.ATT_ID, att.ATT_SUB_ID);
                    existAtts.Add(key, new int[] { att.ATT_ID, att.ATT_SUB_ID });
                    // exec set process
                    setSongAttCore(songID, att.ATT_ID, att.ATT_SUB_ID, att.INT_VALUE, att.STR_VALUE);
                }

                // delete removed attributes
                using (DataView songAttDataView = new DataView())
                {
                    songAttDataView.Table = T_SONGATT.Table;
                    songAttDataView.Sort = "SONG_ID";
                    int index = songAttDataView.Find(songID);
                    // The index advances only past kept rows. A deleted row leaves the view,
                    // because a DataView by default shows only current rows, so the song's next
                    // row moves into the same index.
                    while (0 <= index && index < songAttDataView.Count)
                    {
                        DataRowView song = songAttDataView[index];
                        if (songID != (string)song["SONG_ID"]) break;
                        string key = string.Format("{0}-{1}", (int)song["ATT_ID"], (int)song["ATT_SUB_ID"]);
                        if (!existAtts.ContainsKey(key))
                        {
                            song.Delete();
                        }
                        else
                        {
                            ++index;
                        }
                    }
                }
                tx.Commit();
            }
        }
        #endregion
    }
    #endregion
}
