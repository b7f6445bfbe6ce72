/*
 * Pushes one device's songs, playlists and crossfade files from this database to disk and records
 * the result in the passed database (usb). It first builds work tables from this database's rows
 * for the device. It then merges their song rows with usb's song table by SONG_ID, marking each
 * song Add, Change or Delete. Inside a transaction on each database it moves, copies and deletes
 * the audio files, rebuilds the crossfade files of playlists that need them, and writes songs,
 * attributes, playlists, playlist songs and pictures back into usb's tables. Progress and problem
 * callbacks let the caller cancel or answer Abort, Skip or Retry at each file step, and device
 * totals are stored on every exit.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

using Zalnodor.Music.File;
using Zalnodor.Music.Types;
using Zalnodor.Utility;

namespace Zalnodor.Music.Database {
    using File = System.IO.File;

    /// <summary>
    ///    ﾏｽﾀｰDBｵﾌﾞｼﾞｪｸﾄ 3rd minor
    /// </summary>
    public partial class MasterDBObject3 : IMasterDatabase2, IUSBDatabase2 , IDisposable {
        #region 機器同期
        /// <summary>
        /// 機器へ同期する
        /// </summary>
        /// <param name="dbUSBBase">対象となる機器のDB</param>
        /// <param name="dev">対象とする機器</param>
        /// <param name="progressCallback">ﾌﾟﾛｸﾞﾚｽ表示用の呼出し側提供のｺｰﾙﾊﾞｯｸ関数ﾃﾞﾘｹﾞｰﾄ</param>
        /// <param name="problemCallback">ﾌｧｲﾙｺﾋﾟｰﾛｰﾙﾊﾞｯｸ・ﾃﾞﾘｹﾞｰﾄ</param>
        /// <returns></returns>
        public virtual bool SyncToTarget(IUSBDatabase2 dbUSBBase, ITargetDevice dev , ProgressDelegate progressCallback , FileSyncCallback problemCallback) {
            // The recover flag is read once and cleared at once, so it only affects this call; its
            // only use below is the argument given to the translator built for the "08TOS" and
            // "09GALDENIX" models.
            bool bRecoverSync = RecoverSync;
            RecoverSync = false;
            DataTable dt = null;
            DataTable dtAtt = null;
            DataTable dtPlaylist = null;
            // The cast requires the passed database to be a MasterDBObject3 and throws
            // InvalidCastException otherwise; it runs before the try, so on that failure the
            // device-total finally block does not run. Below, usb's tables are the ones compared
            // against and written back to, while this object's tables supply the rows to push.
            MasterDBObject3 usb = (MasterDBObject3)dbUSBBase;
            try {

                #region init sync
                // Every later progress report goes through the wrapper's delegate, which replaces
                // the caller's one; a report that returns false ends the sync with false.
                SafetyCallback cb = new SafetyCallback(progressCallback);
                progressCallback = cb.progressCallback;
                int iTargetID = (int)dev.TargetID;

                // Row copier for the song and song attribute work tables: a standard column copy
                // followed by stamping this device's TARGET_ID, so every work row carries this
                // device's ID whatever the source row held.
                RowCopyDelegate customCopy = delegate(DataRow rowDst, DataRow rowSrc)
                {
                    TableUtilitiy.StandardRowCopy(rowDst, rowSrc);
                    rowDst["TARGET_ID"] = iTargetID;
                };
                // The song rows this database holds for the device, taken with an empty playlist
                // name, become the work table dt; the view is disposed once copied, and dt is the
                // table every later step edits and finally writes back from.
                using (DataView idView = CreateCustomFilteredView(dev.TargetID, string.Empty, null, null))
                {
                    dt = CopyTableWithAction(idView, customCopy);
                }

                DataView dvUSBTrack = new DataView();
                dvUSBTrack.Table = dt;

                // SONG_ID index of dt; Dictionary.Add throws ArgumentException if dt holds the
                // same SONG_ID twice, so song IDs must be unique per device. The index limits the
                // attribute copy below and is passed to getTargetPicture for the picture
                // write-back.
                Dictionary<string, DataRow> dictUSB = new Dictionary<string, DataRow>();
                foreach (DataRow rowUSB in dt.Rows) {
                    string sID = (string)rowUSB["SONG_ID"];
                    dictUSB.Add(sID, rowUSB);
                }

                #region DataTable作成
                // dtAtt gets only the name, type and default value of each T_SONGATT column,
                // giving it the source table's layout without its rows.
                dtAtt = new DataTable(T_SONGATT.Table.TableName);
                foreach (DataColumn col in T_SONGATT.Table.Columns) {
                    DataColumn newCol = new DataColumn();
                    newCol.ColumnName = col.ColumnName;
                    newCol.DataType = col.DataType;
                    newCol.DefaultValue = col.DefaultValue;
                    dtAtt.Columns.Add(newCol);
                }

                // Only attribute rows whose song is in dt are copied, each stamped with the device
                // ID by customCopy; AcceptChanges marks each new row Unchanged right after it is
                // added.
                foreach (DataRow rowAtt in T_SONGATT.Table.Rows) {
                    string sID = (string)rowAtt["SONG_ID"];
                    if (dictUSB.ContainsKey(sID)) {
                        DataRow newAtt = dtAtt.NewRow();
                        customCopy(newAtt, rowAtt);
                        dtAtt.Rows.Add(newAtt);
                        newAtt.AcceptChanges();
                    }
                }
                #endregion

                #region 作成されたプレイリストの情報を作る
                // Playlists of this device with any pending sync action; the count is part of the
                // progress total, and the same filter is set again before the playlist update loop
                // walks this view.
                DataView dvUSBPlaylist = new DataView();
                dvUSBPlaylist.Table = T_PLAYLIST.Table;
                dvUSBPlaylist.RowFilter = string.Format("TARGET_ID={0} and SYNC_ACTION<>{1}" , iTargetID , (int)SyncAction.Nothing);

                // Attribute rows of this device with ATT_ID 2001 and ATT_SUB_ID 1, which the steps
                // below read as crossfade settings: INT_VALUE1 enable, INT_VALUE2 overlap time,
                // INT_VALUE3 bitrate, INT_VALUE4 forced rebuild, INT_VALUE5 file size, STR_VALUE1
                // file path, STR_VALUE2 file write time, STR_VALUE3 playlist update time.
                DataView dvUSBPlaylistAtt = new DataView();
                dvUSBPlaylistAtt.Table = T_PLAYLISTATT.Table;
                dvUSBPlaylistAtt.RowFilter = string.Format(
                    "TARGET_ID={0} and ATT_ID={1} and ATT_SUB_ID={2}" , iTargetID
                    , 2001
                    , 1);

                // dtPlaylist copies this device's playlist-song rows, leaving out rows whose
                // PLAYLIST_ID equals the device ID as a string; song rows added to dt for deletion
                // get that same PLAYLIST_ID value in the merge below. The same filter is used
                // again when dtPlaylist is written back.
                using (DataView idView = new DataView())
                {
                    idView.Table = T_PLAYLIST_SONG.Table;
                    idView.RowFilter = string.Format("TARGET_ID={0} and PLAYLIST_ID<>'{0}'",iTargetID);
                    dtPlaylist = CopyTable(idView);
                }

                // Playlists whose _DYN_MOD is 1 get their song list built here from the custom
                // filter under the playlist's name and appended to dtPlaylist, so the
                // playlist-song write-back sends those generated lists to usb. Playlists marked
                // for deletion are left out.
                using (DataView idView = new DataView())
                {
                    #region DataView設定
                    idView.Table = T_PLAYLIST.Table;
                    idView.RowFilter = string.Format("TARGET_ID={0} and SYNC_ACTION<>{1}", iTargetID, (int)SyncAction.Delete);
                    #endregion
                    foreach (DataRowView idUSB in idView)
                    {
                        object oDYN_MOD = idUSB["_DYN_MOD"];
                        string sPlaylistName = (string)idUSB["PLAYLIST_NAME"];
                        string sPlaylistID = (string)idUSB["PLAYLIST_ID"];

                        // _DYN_MOD can be DBNull or null, and unboxing either to int would throw,
                        // so both are checked before the cast.
                        if (!(oDYN_MOD is DBNull) && oDYN_MOD != null && (int)oDYN_MOD == 1)
                        {
                            using (DataView vListSong = CreateCustomFilteredView(dev.TargetID, sPlaylistName, null, null))
                            {
                                for (int iRow = 0; iRow < vListSong.Count; iRow++)
                                {
                                    DataRowView rvListSong = vListSong[iRow];
                                    // Each generated row copies the view row and is then
                                    // renumbered, so LISTSONG_ID and PLAYLIST_NO both run from 1
                                    // in view order under the ID of the playlist being built; a
                                    // view of three songs gives 1, 2 and 3.
                                    DataRow rowNew = dtPlaylist.NewRow();
                                    TableUtilitiy.StandardRowCopy(rowNew, rvListSong.Row);

                                    #region PLAYLIST_SONGを動的プレイリスト作成用に調整する
                                    rowNew["TARGET_ID"] = iTargetID;
                                    rowNew["PLAYLIST_ID"] = idUSB["PLAYLIST_ID"];
                                    rowNew["LISTSONG_ID"] = iRow + 1;
                                    rowNew["PLAYLIST_NO"] = iRow + 1;
                                    #endregion
                                    dtPlaylist.Rows.Add(rowNew);
                                }
                            }
                        }
                    }
                }
                #endregion

                // One path context resolves every managed path for the rest of the sync; the retry
                // branches call Refresh on it and then recompute their paths.
                ManagedPathContext ctx = ManagedPathContext.Create();

                #region PCとTARGETの情報を比較してﾀｰｹﾞｯﾄIDの対象をマージしてSYNC_ACTIONをつける
                // Two-pointer merge over dt (dvUSBTrack) and usb's song table, both sorted by
                // SONG_ID. compSong returns Delete when usb's ID sorts after the work row's ID, so
                // the work row has no match yet, Add when it sorts before, and Update when IDs
                // match but MODIFIED differs. Existing rows only get SYNC_ACTION changed, so the
                // SONG_ID order of the view stays stable during the walk.
                using (DataView dvTargetSong = new DataView())
                {
                    dvUSBTrack.Sort = "SONG_ID";
                    dvTargetSong.Table = usb._T_SONG_MASTER.Table;
                    dvTargetSong.Sort = "SONG_ID";

                    bool bMarked = false;
                    int iTrack = 0;

                    RowCompDelegate compSong = delegate(DataRow rowSong, DataRow rowTarget)
                    {
                        RowCompResult result = RowCompResult.None;
                        string sSongID = (string)rowSong["SONG_ID"];
                        string sSongModified = (string)rowSong["MODIFIED"];
                        string sTargetID = (string)rowTarget["SONG_ID"];
                        string sTargetModified = (string)rowTarget["MODIFIED"];

                        if (sSongID == sTargetID)
                        {
                            if (sSongModified != sTargetModified)
                            {
                                result = RowCompResult.Update;
                            }
                        }
                        else if (0 < sTargetID.CompareTo(sSongID))
                        {
                            result = RowCompResult.Delete;
                        }
                        else
                        {
                            result = RowCompResult.Add;
                        }
                        return result;
                    };

                    // Example with work IDs A, C and usb IDs B, C: for B, A compares as Delete and
                    // is marked Add (iTrack 1); C then compares as Add, so a row copied from B is
                    // added with SYNC_ACTION Delete and iTrack becomes 2, landing on C again. For
                    // C, IDs and MODIFIED match, giving None and iTrack 3.
                    for (int iTarget = 0; iTarget < dvTargetSong.Count; iTarget++)
                    {
                        // Starting at Add means a usb row met after dt's rows are used up becomes
                        // a Delete row in dt.
                        RowCompResult res = RowCompResult.Add;

                        // ﾀｰｹﾞｯﾄに無い曲は追加対象
                        while (iTrack < dvUSBTrack.Count &&
                            (res = compSong(dvUSBTrack[iTrack].Row, dvTargetSong[iTarget].Row)) == RowCompResult.Delete)
                        {
                            DataRowView rvAdd = dvUSBTrack[iTrack];
                            rvAdd.BeginEdit();
                            rvAdd["SYNC_ACTION"] = (int)SyncAction.Add;
                            rvAdd.EndEdit();
                            bMarked = true;
                            iTrack++;
                            // Resetting res keeps the Add meaning when the loop stops because
                            // iTrack reached the end, since then the condition no longer calls
                            // compSong.
                            res = RowCompResult.Add;
                        }

                        switch (res)
                        {
                            case RowCompResult.None:
                                // Same ID and same MODIFIED: the work row keeps its current
                                // SYNC_ACTION and both pointers move on.
                                iTrack++;
                                break;

                            // The new row is copied from usb's song row, given this device's ID, a
                            // PLAYLIST_ID equal to the device ID string, and SYNC_ACTION Delete;
                            // EndEdit commits it into dt, where the SONG_ID sort places it before
                            // the current work row, so iTrack++ steps back onto the row just
                            // compared.
                            case RowCompResult.Add:
                                // PCに無い曲は削除対象
                                DataRowView rvDel = dvUSBTrack.AddNew();
                                TableUtilitiy.StandardRowCopy(rvDel.Row, dvTargetSong[iTarget].Row);
                                rvDel["TARGET_ID"] = iTargetID;
                                rvDel["PLAYLIST_ID"] = iTargetID.ToString();
                                rvDel["SYNC_ACTION"] = (int)SyncAction.Delete;
                                rvDel.EndEdit();
                                bMarked = true;
                                iTrack++;
                                break;

                            case RowCompResult.Update:
                                // A changed song keeps its work row, marked Change so its file is
                                // copied again.
                                DataRowView rvChange = dvUSBTrack[iTrack];
                                rvChange.BeginEdit();
                                rvChange["SYNC_ACTION"] = (int)SyncAction.Change;
                                rvChange.EndEdit();
                                bMarked = true;
                                iTrack++;
                                break;
                        }
                    }

                    // Work rows left after the last usb row have no counterpart in usb's table and
                    // are all marked Add.
                    for (; iTrack < dvUSBTrack.Count; iTrack++)
                    {
                        DataRowView rvAdd = dvUSBTrack[iTrack];
                        rvAdd.BeginEdit();
                        rvAdd["SYNC_ACTION"] = (int)SyncAction.Add;
                        rvAdd.EndEdit();
                        bMarked = true;
                    }

                    // AcceptChanges commits the marked actions and the added rows of dt as
                    // Unchanged; it is skipped when the walk changed nothing.
                    if (bMarked)
                    {
                        dvUSBTrack.Table.AcceptChanges();
                    }
                }
                #endregion

                #region 'プレイリストのクロスフェード処理
                // Folder for crossfade files on the device; old ones are deleted from it and built
                // ones copied into it near the end.
                string sPlaylistFolder = ctx.GetRealPath(dev.SystemFolder);

                // Model type and the tag-update setting come from the device's extended info; the
                // finally block fetches it again to store the song totals.
                TargetExtendInfo targetInfo = getTargetExtendInfo(dev);

                ISongFilePathTransrator filePathTransrator = null;
                // The path translator is chosen by model type: an empty string, "ACDrive", "08TOS"
                // or "09GALDENIX" each get their own translator. Every other model uses the V1_6
                // translator, which is built from the file mapping of the working table.
                if (targetInfo.ModelType == "")
                {
                    filePathTransrator = new ArtistAlbumSongFilePathTransrator();
                }
                else if (targetInfo.ModelType == "ACDrive")
                {
                    filePathTransrator = new ImportPathSongPathTransrator();
                }
                else if ((targetInfo.ModelType == "08TOS") || (targetInfo.ModelType == "09GALDENIX")) 
                {
                    // This translator gets the real target folder, usb's song table, dt, the
                    // device ID and the recover flag read at the start.
                    filePathTransrator = new SolvimexSongFilePathTransrator(
                        ctx.GetRealPath(dev.TargetFolder),
                        usb._T_SONG_MASTER.Table,
                        dt, iTargetID,
                        bRecoverSync);
                }
                else
                {
                    // Built from the ID-to-file mapping taken from dt for this device.
                    filePathTransrator = new V1_6SongFilePathTransrator(
                        V1_6SongFilePathTransrator.GetDictID2File_FromPlaylistSongTable(dev, dt));
                }

                // Same filter as when the view was created; the view is later refiltered per
                // playlist and set back to this filter before the copy loop.
                dvUSBPlaylistAtt.RowFilter = string.Format(
                    "TARGET_ID={0} and ATT_ID={1} and ATT_SUB_ID={2}"
                    , iTargetID
                    , 2001
                    , 1);

                // Stays null unless at least one playlist needs a rebuild; the build loop only
                // runs when totalCrossfadePhase is above 0, which can only happen after this
                // dictionary has been created.
                Dictionary<string, CrossFadeFileBuilder> playlistBuildList = null;
                List<string> targetCreateList = new List<string>();
                int totalCrossfadePhase = 0;
                // Maps the playlist ID to the old crossfade file name for playlists skipped
                // because they are empty or over the time limit; such a file is later deleted from
                // the playlist folder and not copied back.
                Dictionary<string, string> playlistOldFileNameDict = new Dictionary<string, string>();
                // IDs of this device's playlists whose total time passes the limit; none of these
                // gets a crossfade file in this sync.
                IList<string> exceedLimitTotalTimePlaylist = getExceedLimitTotalTimePlaylist((uint)iTargetID);

                if (0 < dvUSBPlaylistAtt.Count)
                {
                    Dictionary<string, string> newCrossfadeFileNameDict = new Dictionary<string, string>();
                    Dictionary<string, int> newCrossfadeFileOverlaapTimeDict = new Dictionary<string, int>();
                    Dictionary<string, Guid> newCrossfadeFileBitrateDict = new Dictionary<string, Guid>();

                    // クロスフェードファイルの作成し直しが必要なプレイリストを洗い出す
                    #region  Check and re-create check list

                    for (int i = 0; i < dvUSBPlaylistAtt.Count; i++)
                    {
                        DataRow rowPlaylistAtt = dvUSBPlaylistAtt[i].Row;

                        // マージ無効なら、処理不要
                        if ((int)rowPlaylistAtt["INT_VALUE1"] <= 0) continue;

                        FileInfo ifCrossfadeFile = null;

                        string sPlaylistID = (string)rowPlaylistAtt["PLAYLIST_ID"];
                        string sCrossfadeFile = (string)rowPlaylistAtt["STR_VALUE1"];
                        // The name is looked up because ReadPlaylistSong takes the playlist name,
                        // not its ID.
                        string sPlaylistName = GetPlaylistName((uint)iTargetID, sPlaylistID);

                        // プレイリストに登録された曲一覧の取得
                        IList<string> sSongList = ReadPlaylistSong((uint)iTargetID, sPlaylistName);

                        // 曲が一つもない場合、またはﾘｽﾄの合計時間が制限を超える場合は作成しない。
                        if ((sSongList.Count == 0) || exceedLimitTotalTimePlaylist.Contains(sPlaylistID))
                        {
                            // Dictionary.Add throws ArgumentException if the same playlist ID
                            // appears twice among these attribute rows.
                            playlistOldFileNameDict.Add(sPlaylistID, Path.GetFileName(sCrossfadeFile));
                            continue;
                        }

                        bool isCrossfadeFileCreateAgain = false;	// 新規作成必要可否

                        // Current update time of the playlist, compared with STR_VALUE3 to see
                        // whether the list changed since the last build.
                        string songListUpdateTime = getPlaylistTableUpdateTime(
                            (uint)iTargetID,
                            sPlaylistID);

                        int playlistOverlapTime = (int)rowPlaylistAtt["INT_VALUE2"];
                        // The stored bitrate in INT_VALUE3 is turned into an encoder profile ID
                        // for the builder; after a build, the file's profile ID is turned back
                        // into a bitrate for storage.
                        Guid playlistProfileID =
                            WmaEncoderBase.GetStandardProfileIdByBitrate(
                                (int)rowPlaylistAtt["INT_VALUE3"]);

                        if (sCrossfadeFile != string.Empty)
                        {
                            ifCrossfadeFile = new FileInfo(sCrossfadeFile);
                        }

                        // The first test that matches forces a rebuild, in this order: INT_VALUE4
                        // above 0, no file recorded, recorded file missing, playlist update time
                        // not equal to STR_VALUE3, no file info, UTC write time formatted by
                        // TimeFormat not equal to STR_VALUE2, size not equal to INT_VALUE5.
                        // Example: file present, both times equal, 1000 bytes on disk against 998
                        // stored, so it is rebuilt.
                        if ((int)rowPlaylistAtt["INT_VALUE4"] > 0)
                        {
                            // プレイリストで指定したクロスフェードファイルが入力ファイルに含まれている
                            // 強制作成
                            isCrossfadeFileCreateAgain = true;
                        }
                        else if (sCrossfadeFile == string.Empty)
                        {
                            // プレイリストで指定したクロスフェードファイルが無い
                            // 強制作成
                            isCrossfadeFileCreateAgain = true;
                        }
                        else if (!File.Exists(sCrossfadeFile))
                        {
                            // ファイルが存在しない
                            // 強制作成
                            isCrossfadeFileCreateAgain = true;
                        }
                        else if ((string)rowPlaylistAtt["STR_VALUE3"] != songListUpdateTime)
                        {
                            // プレイリストの曲一覧が更新された
                            // 強制作成
                            isCrossfadeFileCreateAgain = true;
                        }
                        else if (ifCrossfadeFile == null)
                        {
                            // 曲一覧に含まれる最終ファイルの最終更新日時が取得できない
                            // 強制作成
                            isCrossfadeFileCreateAgain = true;
                        }
                        else if (CrossFadeFileBuilder.TimeFormat(ifCrossfadeFile.LastWriteTimeUtc) != (string)rowPlaylistAtt["STR_VALUE2"])
                        {
                            // クロスフェードファイルの更新日時に相違がある
                            // 強制作成
                            isCrossfadeFileCreateAgain = true;
                        }
                        else if (ifCrossfadeFile.Length != (int)rowPlaylistAtt["INT_VALUE5"])
                        {
                            // クロスフェードファイルのサイズが相違する
                            // 強制作成
                            isCrossfadeFileCreateAgain = true;
                        }

                        if (isCrossfadeFileCreateAgain)
                        {
                            // A rebuild keeps the recorded file path, or gets a new name from the
                            // builder when none was stored; the three dictionaries carry path,
                            // overlap time and profile per playlist ID to the builder step.
                            targetCreateList.Add(sPlaylistID);

                            if (sCrossfadeFile == string.Empty)
                            {
                                sCrossfadeFile = CrossFadeFileBuilder.GetNewCrossFadeFileName();
                            }
                            newCrossfadeFileNameDict.Add(sPlaylistID, sCrossfadeFile);
                            newCrossfadeFileOverlaapTimeDict.Add(sPlaylistID, playlistOverlapTime);
                            newCrossfadeFileBitrateDict.Add(sPlaylistID, playlistProfileID);
                        }
                    }
                    #endregion

                    if (0 < targetCreateList.Count)
                    {
                        // Alias of the shared path context, used below to resolve each song's
                        // folder.
                        ManagedPathContext WORKaCtx = ctx;

                        playlistBuildList = new Dictionary<string, CrossFadeFileBuilder>();

                        // 再作成が必要なプレイリスト
                        foreach (string sPlaylistID in targetCreateList)
                        {
                            // The song list is read again; IDs with no song record, or whose file
                            // is not on disk, are left out, so a builder can get fewer input files
                            // than the playlist has entries, possibly none.
                            List<string> sFormerTrackList = new List<string>();

                            #region  作成用入力曲リスト取得
                            // プレイリストに登録された曲一覧の取得
                            string sPlaylistName = GetPlaylistName((uint)iTargetID, sPlaylistID);
                            IList<string> songs = ReadPlaylistSong((uint)iTargetID, sPlaylistName);

                            foreach (string songID in songs) {
                                ISongInfo sInfo = FindSongByID((uint)iTargetID , songID);
                                if (sInfo == null) continue;

                                string sRootFolder = WORKaCtx.GetRealPath(sInfo.FILE_DIR);

                                string sTrackFile = Path.Combine(sRootFolder, sInfo.FILE_NAME);

                                if (File.Exists(sTrackFile))
                                {
                                    sFormerTrackList.Add(sTrackFile);
                                }
                            }
                            #endregion

                            #region  クロスフェードビルダ登録
                            // ビルダ登録
                            CrossFadeFileBuilder builder = new CrossFadeFileBuilder();
                            // The builder gets the existing input files, the output path, the
                            // overlap time and the profile gathered for this playlist.
                            builder.InitializeForSynchronization(
                                sFormerTrackList,
                                newCrossfadeFileNameDict[sPlaylistID],
                                newCrossfadeFileOverlaapTimeDict[sPlaylistID],
                                newCrossfadeFileBitrateDict[sPlaylistID]);

                            // ﾌｪｰｽﾞの計算
                            totalCrossfadePhase += builder.GetProcessPhaseCount();

                            // Builders are held per playlist ID and only run later, after the
                            // playlist update step inside both transactions.
                            playlistBuildList.Add(sPlaylistID, builder);
                            #endregion
                        }

                        // The per-playlist settings are now held by the builders, so the lookup
                        // dictionaries are emptied and released.
                        newCrossfadeFileNameDict.Clear();
                        newCrossfadeFileOverlaapTimeDict.Clear();
                        newCrossfadeFileBitrateDict.Clear();

                        newCrossfadeFileNameDict = null;
                        newCrossfadeFileOverlaapTimeDict = null;
                        newCrossfadeFileBitrateDict = null;
                    }
                }
                #endregion

                #region Phaseを計算する
                // Progress total: one phase per work song row, per pending playlist and per
                // crossfade attribute row, plus each builder's phases. Example: 10 songs, 2
                // playlists, 3 attribute rows and 12 builder phases give 27. Rows skipped with
                // continue report no phase, and each report clamps at the total so the count never
                // passes it.
                int nTotalPhase = dvUSBTrack.Count + dvUSBPlaylist.Count + dvUSBPlaylistAtt.Count + totalCrossfadePhase;
                int nCurrentPhase = 0;
                #endregion
                #region ﾀｰｹﾞｯﾄを更新
                // Both databases open a transaction before any file work; the finally below
                // commits this one and then usb's on every exit from the try, including returns of
                // false and exceptions.
                IDbTransaction trans_sync = BeginTrans();
                IDbTransaction trans_pc = usb.BeginTrans();
                try {
                    // Every dt row carries this device's ID, so the filter keeps all of them; the
                    // sort is SYNC_ACTION ascending, then MODIFIED newest first.
                    dvUSBTrack.RowFilter = string.Format("TARGET_ID={0}",iTargetID);
                    dvUSBTrack.Sort = "SYNC_ACTION, MODIFIED desc";

                    // なぜかSYC_ACTION = 0 ⇒ 3の順番になる場合があるので、先に削除しておく削除しておく
                    DataRow[] usbTrackRows = new DataRow[dvUSBTrack.Count];
                    // The rows are copied into an array because the loops below change SYNC_ACTION
                    // and delete rows, which would move or drop rows in the sorted view while it
                    // is being walked.
                    for (int i = 0; i < dvUSBTrack.Count; i++)
                    {
                        usbTrackRows[i] = dvUSBTrack[i].Row;
                    }

                    // Indexes from usb.findSongByID are used directly as positions in dv1, so both
                    // must order usb's song table the same way.
                    DataView dv1 = usb.getSongDataViewForFind();
                    // First pass: removes a song's file from its old location before any copying.
                    // Add rows are skipped. For Delete rows the old file is always a candidate;
                    // for the others the translator's new path is compared with the path built
                    // from usb's record, ignoring case, and the old file is removed only when they
                    // differ.
                    foreach (DataRow row in usbTrackRows) {
                        string sPCPath = "";
                        string sRemoveTargetPath = "";

                        string sID = (string)row["SONG_ID"];
                        SyncAction act = (SyncAction)(int)row["SYNC_ACTION"];

                        switch (act) {
                            case SyncAction.Add:
                                continue;

                            case SyncAction.Delete:
                                break;

                            default:
                                string sManagedPath = string.Format(
                                    "{0}{1}{2}",
                                    dev.TargetFolder.ManagedPath,
                                    filePathTransrator.CnvTargetFolder(row),
                                    filePathTransrator.CnvTargetFile(row));

                                sRemoveTargetPath = ctx.GetRealPath2(
                                    new ManagedFilePath(sManagedPath));
                                break;
                        }

                        // The old location comes from usb's TARGET_FOLDER and FILE_NAME for the
                        // song; a song not in usb's table has no old file and is passed over.
                        int iIndex = usb.findSongByID(sID);
                        if (0 <= iIndex) {
                            string sManagedPath = string.Format(
                                "{0}{1}{2}",
                                dev.TargetFolder.ManagedPath,
                                dv1[iIndex]["TARGET_FOLDER"],
                                dv1[iIndex]["FILE_NAME"]);

                            sPCPath = ctx.GetRealPath2(
                                new ManagedFilePath(sManagedPath));
                        }

                        if (sPCPath != "") {
                            if ((act == SyncAction.Delete) || (sPCPath.ToUpper() != sRemoveTargetPath.ToUpper())) {
                                bool loopingDelete = false;
                                bool canDelete = false;

                                // Decides whether to delete: a missing file is passed over, a
                                // moved song's old file is deleted without asking, and a Delete
                                // row asks the callback. Retry means delete, Skip keeps the file,
                                // Abort ends the sync with false, and any other answer asks again.
                                while (true != loopingDelete) {
                                    try {
                                        if (File.Exists(sPCPath) == false) {
                                            canDelete = false;
                                            loopingDelete = true;
                                            break;
                                        }

                                        if (act != SyncAction.Delete)
                                        {
                                            canDelete = true;
                                            loopingDelete = true;
                                            break;
                                        }

                                        FileSyncAnswer ans = problemCallback(FileSyncProblem.Deleting, "", sPCPath, null);

                                        if (ans == FileSyncAnswer.Abort)
                                        {
                                            return false;
                                        }
                                        else if (ans == FileSyncAnswer.Skip)
                                        {
                                            canDelete = false;
                                            loopingDelete = true;
                                            break;
                                        }
                                        else if (ans == FileSyncAnswer.Retry)
                                        {
                                            canDelete = true;
                                            loopingDelete = true;
                                            break;
                                        }
                                    } catch (Exception e) {
                                        // If checking the file throws, the error is logged and the
                                        // callback asked; Abort and Skip act as above, while Retry
                                        // or any other answer runs the check again.
                                        ExceptionLog.Write(e, "SyncToTarget.FileDeleteCheck");

                                        FileSyncAnswer ans = problemCallback(FileSyncProblem.ExceptionOccurred, "", sPCPath, e);

                                        if (ans == FileSyncAnswer.Abort)
                                        {
                                            return false;
                                        }
                                        else if (ans == FileSyncAnswer.Skip)
                                        {
                                            canDelete = false;
                                            loopingDelete = true;
                                            break;
                                        }
                                    }
                                }

                                bool loopingFileDelete = false;
                                // Deletes the file, then removes parent folders left empty,
                                // stopping at the device target folder or the song folder.
                                // Example: deleting song.wma under Music\A\B with Music as the
                                // song folder removes B if empty, then A if empty, and stops at
                                // Music.
                                while ((canDelete == true) && (false == loopingFileDelete))
                                {
                                    try
                                    {
                                        File.Delete(sPCPath);
                                        loopingFileDelete = true;

                                        // Folder paths are compared in upper case, so a difference
                                        // in letter case alone does not keep the walk from
                                        // stopping at the root folders.
                                        string sRootFolder = ctx.GetRealPath2(dev.TargetFolder).ToUpper();
                                        string sSongFolder = ctx.GetRealPath2(dev.SongFolder).ToUpper();

                                        DirectoryInfo ifDir = Directory.GetParent(sPCPath);
                                        while ((sRootFolder != ifDir.FullName.ToUpper()) &&
                                            (sSongFolder != ifDir.FullName.ToUpper()))
                                        {
                                            // The climb stops at the first folder that still holds
                                            // files or subfolders.
                                            if (0 < ifDir.GetDirectories().Length ||
                                                0 < ifDir.GetFiles().Length)
                                            {
                                                break;
                                            }
                                            ifDir.Delete();
                                            ifDir = ifDir.Parent;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // A failure after File.Delete succeeded, such as while
                                        // removing a folder, has already set loopingFileDelete, so
                                        // the loop ends after the callback answers; a failure of
                                        // File.Delete itself is retried on Retry or any answer
                                        // other than Abort and Skip.
                                        ExceptionLog.Write(e, "SyncToTarget.FileDelete");

                                        FileSyncAnswer ans = problemCallback(FileSyncProblem.ExceptionOccurred, "", sPCPath, e);

                                        if (ans == FileSyncAnswer.Abort)
                                        {
                                            return false;
                                        }
                                        else if (ans == FileSyncAnswer.Skip)
                                        {
                                            canDelete = false;
                                            loopingFileDelete = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #region 機器ﾃｰﾌﾞﾙの削除
                    // Second pass walks the snapshot from the end, so rows come in descending
                    // SYNC_ACTION order and, within one action, oldest MODIFIED first. Each row
                    // has its file copied, is deleted along with its file, or is only stamped as
                    // synchronized.
                    for (int i_USB = usbTrackRows.Length - 1; 0 <= i_USB; i_USB--) {
                        DataRow row = usbTrackRows[i_USB];
                        // The song info built from the row is used for the usb lookup and as the
                        // tags written into the copied file.
                        ISongInfo sInfo = songFromRow(row);
                        string sTargetFolder = "";
                        int iIndex = usb.findSongByID(sInfo.SONG_ID);
                        // For songs usb already has, sTargetFolder becomes the full path where usb
                        // records the file; it stays empty for songs usb does not have.
                        if (0 <= iIndex) {
                            DataRowView rowV = dv1[iIndex];
                            string sFolder = (string)rowV["TARGET_FOLDER"];
                            string sFile = (string)rowV["FILE_NAME"];

                            // The existing device path is built from the PC record of the song. A
                            // trailing slash is dropped and slashes become the directory separator so
                            // the result can be compared directly with toFilePath.
                            string sManagedPath = string.Format(
                                "{0}/{1}",
                                ctx.GetRealPath(new ManagedFilePath(dev.TargetFolder.ManagedPath)), sFolder);
                            if (sManagedPath.EndsWith("/"))
                            {
                                sManagedPath = sManagedPath.Substring(0, sManagedPath.Length - 1);
                            }

                            sManagedPath = sManagedPath.Replace('/', Path.DirectorySeparatorChar);

                            sTargetFolder = Path.Combine(sManagedPath, sFile);
                        }
                        string sSongID = (string)row["SONG_ID"];
                        SyncAction act = (SyncAction)(int)row["SYNC_ACTION"];

                        string fromName = (string)row["FILE_NAME"];
                        string fromFolder = (string)row["IMPORT_FOLDER"];
                        //Targetのﾌｧｲﾙ名
                        string toName = filePathTransrator.CnvTargetFile(row);
                        //Targetのﾌｫﾙﾀﾞ
                        string toFolder = filePathTransrator.CnvTargetFolder(row);

                        string fromFolderPath = "";
                        string fromFilePath = "";
                        string toFolderPath = "";
                        string toFilePath = "";

                        // Builds the source path from IMPORT_FOLDER and FILE_NAME, and the
                        // destination from the device target folder plus the translator's folder
                        // and file name. Example: root E:\Dev and folder Artist/Album/ give
                        // E:\Dev/Artist/Album/, then E:\Dev/Artist/Album, then E:\Dev\Artist\Album
                        // with a backslash separator, joined with the file name. The retry
                        // branches call it again after ctx.Refresh.
                        SubDelegate initFromTo = delegate
                        {
                            fromFolderPath = ctx.GetRealPath(new ManagedFilePath(fromFolder));
                            fromFilePath = Path.Combine(fromFolderPath, fromName);

                            string sToFolder = string.Format(
                                "{0}/{1}",
                                ctx.GetRealPath(new ManagedFilePath(dev.TargetFolder.ManagedPath)), toFolder);
                            if (sToFolder.EndsWith("/"))
                            {
                                sToFolder = sToFolder.Substring(0, sToFolder.Length - 1);
                            }
                            toFolderPath = sToFolder.Replace('/', Path.DirectorySeparatorChar);
                            toFilePath = Path.Combine(toFolderPath, toName);
                        };

                        initFromTo();
                        // An unchanged song is still copied when usb's recorded path differs from
                        // the new destination or when the destination file is missing.
                        if (act == SyncAction.Nothing)
                        {
                            if (sTargetFolder != toFilePath)
                            {
                                act = SyncAction.Change;
                            }
                            else if (!File.Exists(toFilePath))
                            {
                                act = SyncAction.Change;
                            }
                        }
                        switch (act)
                        {
                            // Nothing to do on disk; only the SYNCHRONIZED time is stamped.
                            case SyncAction.Nothing:

                                row.BeginEdit();
                                row["SYNCHRONIZED"] = TableUtilitiy.CurrentDateTimeStr();
                                row.EndEdit();
                                break;

                            case SyncAction.Add:
                            case SyncAction.Change:

                                // Leaving with continue keeps the row's action as it is and
                                // reports no progress phase for it.
                                if (!File.Exists(fromFilePath)) continue; // ファイルがなければ訳にもたたないのでさようなら

                                bool canCopy = false;
                                bool isSuccess = false;

                                // The copy goes ahead without asking when the destination is
                                // absent, or when a changed song's destination is the path usb
                                // already records for it; an added song meeting an existing file,
                                // or a changed song whose destination is not its recorded path,
                                // asks the callback first.
                                if (File.Exists(toFilePath))
                                {
                                    if (act == SyncAction.Add)   // 新規曲
                                    {
                                        canCopy = false;
                                    }
                                    else if (sTargetFolder != toFilePath)   // 置き換え処理
                                    {
                                        canCopy = false;
                                    }
                                    else
                                    {
                                        canCopy = true;
                                    }
                                }
                                else
                                {
                                    canCopy = true;
                                }

                                if (canCopy == false)
                                {
                                    // Overwrite answers: Abort ends with false, Retry overwrites,
                                    // Skip keeps the existing file but counts the row as done, and
                                    // any other answer leaves the row untouched with no progress
                                    // phase.
                                    FileSyncAnswer ansOverwrite = problemCallback(FileSyncProblem.Overwriting, fromFilePath, toFilePath, null);
                                    switch (ansOverwrite)
                                    {
                                        case FileSyncAnswer.Abort:
                                            return false;

                                        case FileSyncAnswer.Retry:
                                            canCopy = true;
                                            break;

                                        case FileSyncAnswer.Skip:
                                            canCopy = false;
                                            isSuccess = true;
                                            break;

                                        default:
                                            continue;
                                    }
                                }

                                // canCopy is cleared at the top of each pass, so the loop repeats
                                // only when the failure callback answers Retry.
                                while (canCopy == true)
                                {
                                    try
                                    {
                                        canCopy = false;
                                        DirectoryInfo ifDir = new DirectoryInfo(toFolderPath);
                                        // The destination folder is created when missing, and
                                        // Refresh updates the cached info of the folder object.
                                        if (ifDir.Exists == false)
                                        {
                                            ifDir.Create();
                                            ifDir.Refresh();
                                        }

                                        // Copy overwrites any file at the destination; a read-only
                                        // copy would make a later File.Copy overwrite or
                                        // File.Delete on it throw, so that attribute is removed.
                                        File.Copy(fromFilePath, toFilePath, true);
                                        FileAttributes attr = File.GetAttributes(toFilePath);
                                        // targetへコピー任意後に、ReadOnlyにしない
                                        if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                        {
                                            File.SetAttributes(toFilePath, attr & ~FileAttributes.ReadOnly);
                                        }

                                        // A NotSupportedException from tag writing is ignored and
                                        // the copy still counts; any other error deletes the
                                        // copied file and rethrows into the copy-failure handling,
                                        // so the file does not stay after a failed tag write.
                                        if (targetInfo.EnableUpdateTag)
                                        {
                                            try
                                            {
                                                ISongFile songFile = SongFinder.GetSongFile(toFilePath);
                                                songFile.writeSongInfo(sInfo);
                                            }
                                            catch (System.NotSupportedException)
                                            {
                                            }
                                            catch (Exception e)
                                            {
                                                ExceptionLog.Write(e, "TagWriteError");
                                                try
                                                {
                                                    File.Delete(toFilePath);
                                                }
                                                catch (Exception er)
                                                {
                                                    ExceptionLog.Write(er, "DeleteFile@TagWriteError({0})", toFilePath);
                                                }
                                                throw;
                                            }
                                        }
                                        isSuccess = true;
                                    }
                                    catch (Exception e)
                                    {
                                        // Copy failure goes to the callback: Abort ends with
                                        // false, Retry refreshes the path context, recomputes both
                                        // paths and copies again, and any other answer leaves
                                        // isSuccess false and the row unchanged.
                                        ExceptionLog.Write(e, "SyncToTarget.FileCopy");
                                        FileSyncAnswer ans1 = problemCallback(FileSyncProblem.CopyFailed, fromFilePath, toFilePath, e);
                                        switch (ans1)
                                        {
                                            case FileSyncAnswer.Abort:
                                                return false;

                                            case FileSyncAnswer.Retry:
                                                ctx.Refresh();
                                                initFromTo();

                                                canCopy = true;

                                                break;
                                        }
                                    }
                                }

                                // On success, including an overwrite Skip, the work row is marked
                                // Nothing with a new SYNCHRONIZED time and the translator's
                                // SyncCopy updates usb's record of the song, adding one if absent;
                                // usb's song table is saved after each song while usb's
                                // transaction is open.
                                if (isSuccess)
                                {
                                    row.BeginEdit();
                                    row["SYNC_ACTION"] = (int)SyncAction.Nothing;
                                    row["SYNCHRONIZED"] = TableUtilitiy.CurrentDateTimeStr();
                                    row.EndEdit();

                                    int iSrcIndex = usb.findSongByID(sInfo.SONG_ID);
                                    if (0 <= iSrcIndex)
                                    {
                                        DataRow rowSrcNew = dv1[iSrcIndex].Row;

                                        rowSrcNew.BeginEdit();
                                        filePathTransrator.SyncCopy(rowSrcNew, row);
                                        rowSrcNew.EndEdit();
                                    }
                                    else
                                    {
                                        DataRow rowSrcNew = dv1.Table.NewRow();
                                        filePathTransrator.SyncCopy(rowSrcNew, row);
                                        dv1.Table.Rows.Add(rowSrcNew);
                                    }
                                    usb._T_SONG_MASTER.Update();
                                }
                                break;

                            // Deletion asks the callback only when the destination exists. Only
                            // Retry attempts the delete, and each failure asks again, refreshing
                            // paths on Retry; Abort ends with false, and any other answer keeps
                            // both file and row. When the file is already gone, the row is deleted
                            // at once.
                            case SyncAction.Delete:
                                bool canDelete = false;

                                if (File.Exists(toFilePath))
                                {
                                    FileSyncAnswer ans = problemCallback(FileSyncProblem.Deleting, "", toFilePath, null);
                                    while (ans == FileSyncAnswer.Retry)
                                    {
                                        try
                                        {
                                            File.Delete(toFilePath);
                                            ans = FileSyncAnswer.NotSelected;
                                            canDelete = true;
                                        }
                                        catch (Exception e)
                                        {
                                            ExceptionLog.Write(e, "SyncToTarget.FileDelete");
                                            ans = problemCallback(FileSyncProblem.ExceptionOccurred, "", toFilePath, e);
                                            if (ans == FileSyncAnswer.Retry)
                                            {
                                                ctx.Refresh();
                                                initFromTo();
                                            }
                                        }
                                    }

                                    if (FileSyncAnswer.Abort == ans)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    canDelete = true;
                                }

                                if (canDelete == true)
                                {
                                    // row.Delete marks the dt row Deleted; the AcceptChanges after
                                    // this loop drops it from the table.
                                    row.Delete();
                                }
                                break;
                        }

                        // One phase for each row that reaches this point; rows left by continue
                        // report none.
                        nCurrentPhase++;

                        if (nTotalPhase < nCurrentPhase) {
                            nCurrentPhase = nTotalPhase;
                        }

                        if (false == progressCallback(nCurrentPhase, nTotalPhase))
                        {
                            return false;
                        }
                    }
                    #endregion

                    #region 機器ﾃｰﾌﾞﾙのｺﾐｯﾄ
                    // AcceptChanges drops the rows marked Deleted and commits the edits in dt; the
                    // later foreach over dt.Rows reads every row, and reading a row still in the
                    // Deleted state would throw.
                    dt.AcceptChanges();
                    #endregion

                    #region PlayList の更新
                    // Walked from the end because each handled row leaves the view: a row set to
                    // Nothing no longer matches the filter and a deleted row drops out, so lower
                    // indexes stay valid. With MODIFIED newest first, the walk visits the oldest
                    // first.
                    dvUSBPlaylist.RowFilter = string.Format(
                        "TARGET_ID={0} and SYNC_ACTION<>{1}",
                        iTargetID,
                        (int)SyncAction.Nothing);

                    dvUSBPlaylist.Sort = "MODIFIED desc";

                    DataView dv2 = new DataView();
                    dv2.Table = dtPlaylist;
                    dv2.Sort = "PLAYLIST_ID";

                    for (int i = dvUSBPlaylist.Count - 1; 0 <= i; i--)
                    {
                        DataRow row = dvUSBPlaylist[i].Row;
                        SyncAction act = (SyncAction)(int)row["SYNC_ACTION"];
                        string sPlaylistNm = (string)row["PLAYLIST_NAME"];
                        string sPlaylistID = (string)row["PLAYLIST_ID"];

                        switch (act)
                        {
                            case SyncAction.Add:
                            case SyncAction.Change:

                                row.BeginEdit();
                                row["SYNC_ACTION"] = (int)SyncAction.Nothing;
                                row["SYNCHRONIZED"] = TableUtilitiy.CurrentDateTimeStr();
                                row.EndEdit();
                                break;

                            case SyncAction.Delete:
                                row.Delete();
                                break;
                        }

                        // T_PLAYLIST is saved after every playlist, so rows handled before a
                        // cancel have already been written when the transactions are committed.
                        T_PLAYLIST.Update();

                        nCurrentPhase++;

                        if (nTotalPhase < nCurrentPhase)
                        {
                            nCurrentPhase = nTotalPhase;
                        }

                        if (false == progressCallback(nCurrentPhase, nTotalPhase))
                        {
                            return false;
                        }
                    }
                    #region プレイリスト内でクロスフェード曲に更新があったものを追加
                    // Runs each builder registered earlier. Both handlers are attached before its
                    // work starts; the progress handler adds phases to the shared count and sets
                    // the cancel flag when the progress callback returns false, and the builder
                    // reads that flag through the cancel delegate.
                    if (0 < totalCrossfadePhase) {
                        #region 新規作成

                        // キャンセルされたかどうか
                        bool crossfadeCancel = false;

                        foreach (string playlistID in playlistBuildList.Keys) {

                            CrossFadeFileBuilder builder = playlistBuildList[playlistID];
                            // These locals are declared inside the loop, so each builder's
                            // handlers count and flag only that builder's own progress and
                            // completion.
                            int crossfadePhaseCount = 0;
                            bool completed = false;

                            bool doWorkResult = false;

                            builder.ProgressChanged +=
                                new CrossFadeFileBuilder.ProgressChangedEventHandler(delegate
                                {
                                    crossfadePhaseCount++;
                                    nCurrentPhase++;
                                    if (nTotalPhase < nCurrentPhase)
                                    {
                                        nCurrentPhase = nTotalPhase;
                                    }
                                    if (false == progressCallback(nCurrentPhase, nTotalPhase))
                                    {
                                        crossfadeCancel = true;
                                    }
                                });

                            // 終了ハンドラ
                            builder.DoWorkCompleted +=
                                new CrossFadeFileBuilder.DoWorkCompletedEventHandler(delegate
                                {
                                    completed = true;
                                });

                            // 作成実行
                            doWorkResult = builder.DoWorkForSynchronization(
                                new MediaConverterPeekUserCancel(delegate
                                {
                                    return crossfadeCancel;
                                })
                            );

                            // キャンセルされたかどうか
                            if (crossfadeCancel)
                            {
                                // A cancel during any build ends the sync with false, and builders
                                // not yet run are never started.
                                return false;
                            }

                            // クロスフェードの作成が正常に終了された場合
                            if ((completed) && (doWorkResult != false))
                            {
                                // After a completed build the attribute row is rewritten with INT
                                // values enable 1, overlap, bitrate, forced 0 and size, and STR
                                // values file name, write time and playlist update time, which are
                                // exactly what the next sync's rebuild checks compare against.
                                CrossFadeFileInfo info = builder.GetCrossFadeFileInfo();

                                string songListUpdateTime = getPlaylistTableUpdateTime(
                                    (uint)iTargetID,
                                    playlistID);

                                int bitrate = WmaEncoderBase.GetBitrateByStandardProfileID(info.ProfileID);
                                List<int> PlaylistAttSyncActionIntList = new List<int>();
                                List<string> PlaylistAttSyncActionStrList = new List<string>();

                                // When the check after creation fails, the file name and write
                                // time are stored empty, so the next sync finds no recorded file
                                // and forces a rebuild.
                                if (builder.ComfirmCrossfadeFileAfterCreated())
                                {
                                    // 入力ファイルが含まれる
                                    // クロスフェード実行
                                    PlaylistAttSyncActionIntList.Add(1);
                                    PlaylistAttSyncActionIntList.Add(info.OverlapTime);
                                    PlaylistAttSyncActionIntList.Add(bitrate);
                                    PlaylistAttSyncActionIntList.Add(0);// INT_VALUE4:入力曲入りマージファイル
                                    PlaylistAttSyncActionIntList.Add((int)info.FileSize);

                                    PlaylistAttSyncActionStrList.Add(info.FileName);
                                    PlaylistAttSyncActionStrList.Add(info.LastUpdate);
                                    PlaylistAttSyncActionStrList.Add(songListUpdateTime);	// プレイリスト編集日時
                                    PlaylistAttSyncActionStrList.Add(string.Empty);
                                    PlaylistAttSyncActionStrList.Add(string.Empty);
                                }
                                else
                                {
                                    // クロスフェード未実行
                                    PlaylistAttSyncActionIntList.Add(1);
                                    PlaylistAttSyncActionIntList.Add(info.OverlapTime);
                                    PlaylistAttSyncActionIntList.Add(bitrate);
                                    PlaylistAttSyncActionIntList.Add(0);// INT_VALUE4:入力曲入りマージファイル
                                    PlaylistAttSyncActionIntList.Add((int)info.FileSize);

                                    PlaylistAttSyncActionStrList.Add(string.Empty);
                                    PlaylistAttSyncActionStrList.Add(string.Empty);
                                    PlaylistAttSyncActionStrList.Add(songListUpdateTime);	// プレイリスト編集日時
                                    PlaylistAttSyncActionStrList.Add(string.Empty);
                                    PlaylistAttSyncActionStrList.Add(string.Empty);
                                }

                                SetPlaylistAtt(
                                    (uint)iTargetID,
                                    playlistID,
                                    2001,
                                    1,
                                    PlaylistAttSyncActionIntList,
                                    PlaylistAttSyncActionStrList);
                            }
                            else
                            {
                                // A failed or unfinished build deletes its output and keeps the
                                // enable flag, overlap and bitrate, but clears file name, time and
                                // size while keeping the old STR_VALUE3; the empty STR_VALUE1
                                // forces a rebuild on the next sync.
                                builder.DeleteCrossfadeFile();

                                // プレイリストにクロスフェード曲のemptyを登録
                                PlaylistAttTableInfo playlistAttTableInfo = GetPlaylistTableInfo(
                                    (uint)iTargetID,
                                    playlistID,
                                    2001,
                                    1);

                                List<int> PlaylistAttSyncActionIntList = new List<int>();
                                List<string> PlaylistAttSyncActionStrList = new List<string>();

                                PlaylistAttSyncActionIntList.Add(playlistAttTableInfo.INT_VALUE1);
                                PlaylistAttSyncActionIntList.Add(playlistAttTableInfo.INT_VALUE2);
                                PlaylistAttSyncActionIntList.Add(playlistAttTableInfo.INT_VALUE3);
                                PlaylistAttSyncActionIntList.Add(0);    // INT_VALUE4:入力曲入りマージファイル
                                PlaylistAttSyncActionIntList.Add(0);

                                PlaylistAttSyncActionStrList.Add(string.Empty);
                                PlaylistAttSyncActionStrList.Add(string.Empty);
                                PlaylistAttSyncActionStrList.Add(playlistAttTableInfo.STR_VALUE3);
                                PlaylistAttSyncActionStrList.Add(string.Empty);
                                PlaylistAttSyncActionStrList.Add(string.Empty);

                                SetPlaylistAtt(
                                    (uint)iTargetID,
                                    playlistID,
                                    2001,
                                    1,
                                    PlaylistAttSyncActionIntList,
                                    PlaylistAttSyncActionStrList);
                            }
                        }
                        #endregion
                    }
                    #endregion

                    #region クロスフェードファイルの削除
                    // Walks usb's attribute rows with TARGET_ID 0 and the crossfade IDs, and looks
                    // up this database's row for the same playlist with no TARGET_ID condition.
                    // The file named in usb's STR_VALUE1 is deleted from the playlist folder when
                    // this database has no such row, MODIFIED differs, crossfade is off, or the
                    // playlist was skipped above.
                    DataView vwCrossFadeFiles = new DataView();
                    vwCrossFadeFiles.Table = usb.T_PLAYLISTATT.Table;
                    vwCrossFadeFiles.RowFilter = string.Format(
                        "TARGET_ID={0} and ATT_ID={1} and ATT_SUB_ID={2}",
                        0,
                        2001,
                        1);

                    for (int i = vwCrossFadeFiles.Count - 1; 0 <= i; i--)
                    {
                        bool isNeededDeleteFile = false;

                        DataRow row = vwCrossFadeFiles[i].Row;
                        string sPlaylistID = (string)row["PLAYLIST_ID"];
                        // Only the file name part of the stored path is kept, and it is joined
                        // with the playlist folder before deletion.
                        string sOldFileName = Path.GetFileName((string)row["STR_VALUE1"]);

                        dvUSBPlaylistAtt.RowFilter = string.Format(
                            "PLAYLIST_ID='{0}' and ATT_ID={1} and ATT_SUB_ID={2}",
                            sPlaylistID,
                            2001,
                            1);
                        if (0 < dvUSBPlaylistAtt.Count)
                        {
                            DataRowView rowPlaylri = dvUSBPlaylistAtt[0];

                            if ((string)rowPlaylri["MODIFIED"] != (string)row["MODIFIED"])
                            {
                                isNeededDeleteFile = true;
                            }
                            else if ((int)rowPlaylri["INT_VALUE1"] == 0)
                            {
                                isNeededDeleteFile = true;
                            }
                            else
                            {
                                string sFileName = string.Empty;
                                if (playlistOldFileNameDict.TryGetValue(sPlaylistID, out sFileName))
                                {
                                    isNeededDeleteFile = true;
                                }
                            }
                        }
                        else
                        {
                            isNeededDeleteFile = true;
                        }

                        if (isNeededDeleteFile)
                        {
                            string sFilePath = Path.Combine(sPlaylistFolder, sOldFileName);
                            if (File.Exists(sFilePath))
                            {
                                File.Delete(sFilePath);
                            }
                        }
                    }
                    // The filter goes back to this device's crossfade rows for the copy step,
                    // which also reports the attribute-row phases counted in the total.
                    dvUSBPlaylistAtt.RowFilter = string.Format(
                        "TARGET_ID={0} and ATT_ID={1} and ATT_SUB_ID={2}",
                        iTargetID,
                        2001,
                        1);

                    for (int i = dvUSBPlaylistAtt.Count - 1; 0 <= i; i--)
                    {
                        DataRowView row = dvUSBPlaylistAtt[i];
                        bool isCrossfadeEnable = ((int)row["INT_VALUE1"] > 0) ? true : false;
                        // For enabled playlists that were not skipped, the built file named in
                        // STR_VALUE1 is copied into the playlist folder under the same file name,
                        // only when no file of that name is there yet; an empty or null STR_VALUE1
                        // copies nothing.
                        if (isCrossfadeEnable)
                        {
                            string sCrossFaderFile = string.Empty;
                            string sPlaylistID = (string)row["PLAYLIST_ID"];
                            if (!playlistOldFileNameDict.TryGetValue(sPlaylistID, out sCrossFaderFile))
                            {
                                string sBuildedFileNameFullPath = (string)row["STR_VALUE1"];
                                if (!(sBuildedFileNameFullPath == "" || sBuildedFileNameFullPath == null))
                                {
                                    string sBuildedFileName = Path.GetFileName(sBuildedFileNameFullPath);
                                    string sSourceFileNameFullPath = Path.Combine(sPlaylistFolder, sBuildedFileName);
                                    if (!File.Exists(sSourceFileNameFullPath))
                                    {
                                        File.Copy(sBuildedFileNameFullPath, sSourceFileNameFullPath);
                                    }
                                }
                            }
                        }

                        // One phase per attribute row, whether or not a file was copied.
                        nCurrentPhase++;

                        if (nTotalPhase < nCurrentPhase)
                        {
                            nCurrentPhase = nTotalPhase;
                        }

                        if (false == progressCallback(nCurrentPhase, nTotalPhase))
                        {
                            return false;
                        }
                    }
                    #endregion

                    #endregion

                    #region ﾌｧｲﾙ関連
                    #region 機器ﾃｰﾌﾞﾙから PC側のテーブルへの反映

                    #region 一括のexpression指定削除
                    // Expressions on usb's song and playlist-song tables are cleared for the bulk
                    // write-back; the finally restores any that are cleared, using
                    // _initParam.EnableFunction, even if a write-back throws.
                    try
                    {
                        if (usb._T_SONG_MASTER.TableDirect._bSetExpression)
                        {
                            usb._T_SONG_MASTER.TableDirect.ClearAllExpression();
                        }

                        if (usb.T_PLAYLIST_SONG.TableDirect._bSetExpression)
                        {
                            usb.T_PLAYLIST_SONG.TableDirect.ClearAllExpression();
                        }

                        #region SYNCHRONIZEDだけを書き戻す
                        // The two views are reused for every table: masterDst holds the rows to
                        // send and masterSync the rows of the table being written, each sorted on
                        // the key the comparer reads.
                        DataView masterDst = new DataView();
                        DataView masterSync = new DataView();

                        // ｶﾗﾑ検査ｵﾌﾞｼﾞｪｸﾄを用意して置きます
                        RowChecker filenameChecker = null;

                        // SYNCHRONIZED times from dt are copied into this database's own song
                        // table for the songs it holds, found by SONG_ID through the sorted view
                        // and changed only when they differ; the table is then saved.
                        masterSync.Table = _T_SONG_MASTER.Table;
                        masterSync.Sort = "SONG_ID";

                        foreach (DataRow targetRow in dt.Rows)
                        {
                            string songID = (string)targetRow["SONG_ID"];
                            int srcIndex = masterSync.Find(songID);
                            if (0 <= srcIndex)
                            {
                                DataRowView srcRow = masterSync[srcIndex];
                                string str1 = (string)targetRow["SYNCHRONIZED"];
                                string str2 = (string)srcRow["SYNCHRONIZED"];
                                if (str1 != str2)
                                {
                                    srcRow.BeginEdit();
                                    srcRow["SYNCHRONIZED"] = str1;
                                    srcRow.EndEdit();
                                }
                            }
                        }

                        _T_SONG_MASTER.Update();

                        // usb's song table is brought in line with dt: comp reports Update when
                        // MODIFIED differs or usb's TARGET_FOLDER or FILE_NAME differ from the
                        // translator's output for the dt row, Delete when dt's ID sorts after
                        // usb's, and Add when it sorts before; the translator's SyncCopy copies
                        // rows. This call alone passes true as the last argument.
                        masterDst.Table = dt;
                        masterDst.RowFilter = string.Format("TARGET_ID={0}", iTargetID);
                        masterDst.Sort = "SONG_ID";

                        masterSync.Table = usb._T_SONG_MASTER.Table;
                        masterSync.RowFilter = "";
                        masterSync.Sort = "SONG_ID";

                        // delegate生成を1回にしておきます
                        RowCompDelegate comp = delegate(DataRow rowSync, DataRow rowDst)
                        {
                            RowCompResult result = RowCompResult.None;
                            string sSyncID = (string)rowSync["SONG_ID"];
                            string sDstID = (string)rowDst["SONG_ID"];

                            if (sSyncID == sDstID)
                            {
                                if (((string)rowSync["MODIFIED"] != (string)rowDst["MODIFIED"]) ||
                                    ((string)rowSync["TARGET_FOLDER"] != filePathTransrator.CnvTargetFolder(rowDst)) ||
                                    ((string)rowSync["FILE_NAME"] != filePathTransrator.CnvTargetFile(rowDst)))
                                {
                                    result = RowCompResult.Update;
                                }
                            }
                            else if (0 < sDstID.CompareTo(sSyncID))
                            {
                                result = RowCompResult.Delete;
                            }
                            else
                            {
                                result = RowCompResult.Add;
                            }
                            return result;
                        };
                        // usb's song table is saved only when TableSync returns true, and the same
                        // holds for each table after it.
                        if (TableSync(masterSync, masterDst, comp, new RowCopyDelegate(filePathTransrator.SyncCopy),true))
                        {
                            usb._T_SONG_MASTER.Update();
                        }
                        #endregion

                        #region Songattの反映
                        // Song attributes in dtAtt go to usb's T_SONGATT, keyed and sorted by
                        // SONG_ID, ATT_ID and ATT_SUB_ID; the RowChecker gets those key columns
                        // and MODIFIED as the column to compare.
                        masterDst.Table = dtAtt;
                        masterDst.RowFilter = string.Format("TARGET_ID={0}", iTargetID);
                        masterDst.Sort = "SONG_ID, ATT_ID, ATT_SUB_ID";

                        masterSync.Table = usb.T_SONGATT.Table;
                        masterSync.RowFilter = "";
                        masterSync.Sort = "SONG_ID, ATT_ID, ATT_SUB_ID";

                        filenameChecker = new RowChecker(
                            new string[] { "SONG_ID", "ATT_ID", "ATT_SUB_ID" },
                            new string[] { "MODIFIED" });

                        comp = new RowCompDelegate(filenameChecker.Comp);
                        if (TableSync(masterSync, masterDst, comp, new RowCopyDelegate(TableUtilitiy.StandardSyncCopy), false))
                        {
                            usb.T_SONGATT.Update();
                        }
                        #endregion

                        #region Playlistの反映
                        // This database's playlist rows for the device go to usb's T_PLAYLIST,
                        // keyed by PLAYLIST_ID and compared by MODIFIED.
                        masterDst.Table = T_PLAYLIST.Table;
                        masterDst.RowFilter = string.Format("TARGET_ID={0}", iTargetID);
                        masterDst.Sort = "PLAYLIST_ID";

                        masterSync.Table = usb.T_PLAYLIST.Table;
                        masterSync.RowFilter = "";
                        masterSync.Sort = "PLAYLIST_ID";

                        filenameChecker = new RowChecker(
                            new string[] { "PLAYLIST_ID" },
                            new string[] { "MODIFIED" });

                        comp = new RowCompDelegate(filenameChecker.Comp);
                        if (TableSync(masterSync, masterDst, comp, new RowCopyDelegate(TableUtilitiy.StandardSyncCopy), false))
                        {
                            usb.T_PLAYLIST.Update();
                        }
                        #endregion

                        #region Playlist_songの反映
                        // dtPlaylist, including the dynamic playlist rows built at the start, goes
                        // to usb's T_PLAYLIST_SONG under the same PLAYLIST_ID exclusion used when
                        // it was copied; rows are compared by PLAYLIST_NO, SONG_ID and
                        // PLAYLIST_NAME.
                        masterDst.Table = dtPlaylist;
                        masterDst.RowFilter = string.Format("TARGET_ID={0} and PLAYLIST_ID<>'{0}'",iTargetID);
                        masterDst.Sort = "PLAYLIST_ID, LISTSONG_ID";

                        masterSync.Table = usb.T_PLAYLIST_SONG.Table;
                        masterSync.RowFilter = "";
                        masterSync.Sort = "PLAYLIST_ID, LISTSONG_ID";

                        filenameChecker = new RowChecker(
                            new string[] { "PLAYLIST_ID" , "LISTSONG_ID" },
                            new string[] { "PLAYLIST_NO" , "SONG_ID" , "PLAYLIST_NAME" });

                        comp = new RowCompDelegate(filenameChecker.Comp);
                        if (TableSync(masterSync, masterDst, comp, new RowCopyDelegate(TableUtilitiy.StandardSyncCopy), false))
                        {
                            usb.T_PLAYLIST_SONG.Update();
                        }

                        #endregion

                        #region PlaylistAttの反映
                        // This device's playlist attributes, including the crossfade rows
                        // rewritten during the build step, go to usb's T_PLAYLISTATT.
                        masterDst.Table = T_PLAYLISTATT.Table;
                        masterDst.RowFilter = string.Format("TARGET_ID={0}",iTargetID);
                        masterDst.Sort = "PLAYLIST_ID, ATT_ID, ATT_SUB_ID";

                        masterSync.Table = usb.T_PLAYLISTATT.Table;
                        masterSync.RowFilter = "";
                        masterSync.Sort = "PLAYLIST_ID, ATT_ID, ATT_SUB_ID";

                        filenameChecker = new RowChecker(
                            new string[] { "PLAYLIST_ID","ATT_ID","ATT_SUB_ID" },
                            new string[] { "MODIFIED" });

                        comp = new RowCompDelegate(filenameChecker.Comp);
                        if (TableSync(masterSync, masterDst, comp, new RowCopyDelegate(TableUtilitiy.StandardSyncCopy), false))
                        {
                            usb.T_PLAYLISTATT.Update();
                        }
                        #endregion

                        #region ﾋﾟｸﾁｬﾃｰﾌﾞﾙの書き戻し(追悼:iTune)
                        // Picture rows for the songs indexed in dictUSB go to usb's T_PICT, keyed
                        // by PICT_ID.
                        masterDst.Table = getTargetPicture(dictUSB);
                        masterDst.RowFilter = "";
                        masterDst.Sort = "PICT_ID";

                        masterSync.Table = usb.T_PICT.Table;
                        masterSync.RowFilter = "";
                        masterSync.Sort = "PICT_ID";

                        filenameChecker = new RowChecker(
                            new string[] { "PICT_ID" },
                            new string[] { "MODIFIED" });

                        comp = new RowCompDelegate(filenameChecker.Comp);
                        if (TableSync(masterSync, masterDst, comp, new RowCopyDelegate(TableUtilitiy.StandardSyncCopy), false))
                        {
                            usb.T_PICT.Update();
                        }
                        #endregion

                        usb.normalizeDatabaseRecords();

                    }
                    finally
                    {
                        if (false == usb._T_SONG_MASTER.TableDirect._bSetExpression)
                        {
                            usb._T_SONG_MASTER.TableDirect.SetAllExpression(_initParam.EnableFunction);
                        }
                       
                        if (false == usb.T_PLAYLIST_SONG.TableDirect._bSetExpression)
                        {
                            usb.T_PLAYLIST_SONG.TableDirect.SetAllExpression(_initParam.EnableFunction);
                        }
                    }
                    #endregion

                    // ItemInfo.ini　書き込み
                    try
                    {
                        // A failure writing the device settings is logged and reported, but the
                        // callback's answer is not used and the sync goes on.
                        writeConfigSettings(ctx, dev );
                    }
                    catch (Exception e)
                    {
                        ExceptionLog.Write(e, "SyncToTarget.WriteConfigure");
                        problemCallback(FileSyncProblem.WroteConfigure, "", "", e);
                    }

                    // Both databases write their sync info before the transactions are committed.
                    writeSyncInfo();
                    usb.writeSyncInfo();
                    #endregion
                    #endregion

                }
                finally
                {
                    // Commit order is this database, then usb; the inner finally disposes both
                    // transactions even if a commit throws.
                    try
                    {
                        trans_sync.Commit();
                        trans_pc.Commit();
                    }
                    finally
                    {
                        trans_sync.Dispose();
                        trans_pc.Dispose();
                    }
                }

                #endregion

                #region SongFolder以下 の空フォルダ痕跡を削除
                // Runs only when the block above finished without returning, so it is skipped
                // whenever the sync returns false early.
                deleteEmptySubFolder(ctx.GetRealPath2(dev.SongFolder));
                #endregion
                #endregion
            }finally{
                #region 最終同期日時を組込む
                // Runs on every exit after the cast, including returns of false and exceptions:
                // the device's extended info is fetched again, given the row count and summed
                // FILE_SIZE of usb's song table, and stored through UpdateDevice.
                TargetExtendInfo targetInfo = getTargetExtendInfo(dev);
                targetInfo.TotalSongCount = usb._T_SONG_MASTER.Table.Rows.Count;
                targetInfo.TotalSongFileSize = tableCompute(usb._T_SONG_MASTER.Table, "SUM(FILE_SIZE)", string.Empty) + 1;

                setTargetExtendInfo(dev, targetInfo);
                UpdateDevice(dev);
                #endregion

                // The three work tables are disposed here, after every write-back that reads them.
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }

                if (dtAtt != null)
                {
                    dtAtt.Dispose();
                    dtAtt = null;
                }

                if (dtPlaylist != null)
                {
                    dtPlaylist.Dispose();
                    dtPlaylist = null;
                }
            }
            // true only when every step ran to the end; each Abort answer or cancel returns false
            // from inside the try.
            return true;
        }
        #endregion

    }
}
