/*
 * Runs a music library kept in SQLite, either in a file or in memory, through one
 * MasterTableAccessor per table. OpenDatabase and OpenMemoryDatabase both end in attach. attach
 * stores the connection, path and opening thread, builds the accessors, copies each table's schema
 * defaults into its DataTable, and has defineExpressions add relations and computed columns.
 * CloseDatabase disposes and clears all of that again. Public operations hold Lock(), which nests
 * on one thread, and put multi-table writes inside BeginTrans. Song and playlist edits set
 * MODIFIED and SYNC_ACTION so a later device sync can see what changed, and TableSync merges two
 * sorted views. The class also keeps the displayed view's state (target, playlist, selected
 * artists and albums, search), which setupContainerView applies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

using Zalnodor.Music.File;

using Zalnodor.Music.Types;
using Zalnodor.Utility;

namespace Zalnodor.Music.Database
{
    using File = System.IO.File;

    /// <summary>
    /// MasterDBObject3のうち、どのパートにもなかったメンバー(生成、開閉、トランザクション、テーブルアクセサ)
    /// </summary>
    public partial class MasterDBObject3
    {
        #region テーブルアクセサ
        /// <summary>
        /// These stay null while no database is open: attach creates them and CloseDatabase
        /// disposes and clears them. Any member that reads a table before OpenDatabase or
        /// OpenMemoryDatabase therefore hits a null reference.
        /// </summary>
        internal MasterTableAccessor _T_SONG_MASTER;
        internal MasterTableAccessor T_PICT;
        internal MasterTableAccessor T_PLAYLIST;
        internal MasterTableAccessor T_PLAYLIST_SONG;
        internal MasterTableAccessor T_PLAYLISTATT;
        internal MasterTableAccessor T_SONGATT;
        internal MasterTableAccessor T_INFO;
        internal MasterTableAccessor T_TARGET;
        internal MasterTableAccessor T_DBATT;
        internal MasterTableAccessor T_WATCHFOLDER;
        #endregion

        /// <summary>
        /// 開いているファイル(メモリ上のデータベースでは":memory:")
        /// </summary>
        private string _databasePath;

        /// <summary>
        /// デバイス上のデータベース(スキーマはCreateStatementBasic)
        /// </summary>
        private bool _bUSBDatabase;

        /// <summary>
        /// メモリ上のデータベースは接続を閉じると消えるので、開いたままにします。
        /// </summary>
        private bool _bMemoryDatabase;

        #region 生成
        /// <summary>
        /// The parameters go into a static field that every instance shares. defineExpressions
        /// reads its EnableFunction during attach, so Setup has to run before any database is
        /// opened.
        /// </summary>
        public static void Setup(DBInitParameter param)
        {
            _initParam = param;
        }

        /// <summary>
        /// The returned object has no connection yet; OpenDatabase, OpenMemoryDatabase or
        /// CreateDatabase followed by OpenDatabase must come before any table access.
        /// </summary>
        public static IMasterDatabase2 Create()
        {
            return new MasterDBObject3();
        }

        /// <summary>
        /// In the shown code the device flag is read only by createSchema, where it picks
        /// CreateStatementBasic instead of CreateStatement.
        /// </summary>
        public static IUSBDatabase2 CreateUSBDB()
        {
            MasterDBObject3 db = new MasterDBObject3();
            db._bUSBDatabase = true;
            return db;
        }
        #endregion

        #region 開閉
        /// <summary>
        /// データベースファイルを開きます。ファイルがなければFileNotFound、データベースとして読めなければCannotOpenの
        /// MusicDatabaseExceptionを投げます。
        /// </summary>
        public void OpenDatabase(string path)
        {
            // The existence check comes before CloseDatabase, so a missing path throws while the
            // current database stays open.
            if (!File.Exists(path))
            {
                throw new MusicDatabaseException(path, MusicDatabaseException.ErrorType.FileNotFound);
            }
            // From here on the old database is closed. If the probe below fails, the object is
            // left with no database open.
            CloseDatabase();

            DbConnection conn = createConnection(path);
            try
            {
                // SQLite opens any file lazily; reading the version row proves it is our database.
                conn.Open();
                // The count itself is discarded. Only whether the query throws matters: a file
                // without a T_DBATT table fails here and is reported as CannotOpen.
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select count(*) from T_DBATT";
                    cmd.ExecuteScalar();
                }
                // The probe connection is closed again but not disposed, and attach keeps the same
                // object. setDefaultValues and the accessors open it when they need it.
                conn.Close();
            }
            catch (Exception ex)
            {
                // The connection is disposed before wrapping the error so the failed file is not
                // held open; the original exception stays available as the inner exception.
                conn.Dispose();
                throw new MusicDatabaseException(path, MusicDatabaseException.ErrorType.CannotOpen, ex.Message, ex);
            }
            // attach runs only after the probe succeeded, so the accessors and computed columns
            // are never built over a file that failed to open.
            attach(conn, path);
        }

        /// <summary>
        /// スキーマ(Resources.CreateStatement、デバイス用はCreateStatementBasic)を実行してファイルを作ります。
        /// 開くのはOpenDatabaseです。
        /// </summary>
        public void CreateDatabase(string path)
        {
            // The current database is not closed and the path is not checked; SQLite creates the
            // file if it is absent. The connection lives only for the schema run and is disposed
            // at the end of the using block.
            using (DbConnection conn = createConnection(path))
            {
                conn.Open();
                createSchema(conn);
                conn.Close();
            }
            // the pooled handle would keep the file open
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// メモリ上にデバイス用のデータベースを作って開きます。
        /// </summary>
        public void OpenMemoryDatabase()
        {
            // The old database is closed first, so the in-memory database replaces whatever was
            // open.
            CloseDatabase();
            DbConnection conn = createConnection(":memory:");
            // The connection is opened here and left open. An in-memory SQLite database exists
            // only while its connection is open, so closing it would lose the schema just created.
            conn.Open();
            createSchema(conn);
            _bMemoryDatabase = true;
            attach(conn, ":memory:");
        }

        /// <summary>
        /// CloseDatabase is safe to call on an object that was never opened or is already closed.
        /// OpenDatabase, OpenMemoryDatabase and Dispose all call it, and every step below tolerates
        /// null fields.
        /// </summary>
        public void CloseDatabase()
        {
            foreach (MasterTableAccessor ta in allAccessors())
            {
                // Before the first open every accessor is null, so allAccessors returns nulls that
                // must be skipped.
                if (ta != null)
                {
                    ta.Dispose();
                }
            }
            // Clearing every accessor makes a second CloseDatabase a no-op and makes any later
            // table access fail visibly instead of touching a disposed accessor.
            _T_SONG_MASTER = T_PICT = T_PLAYLIST = T_PLAYLIST_SONG = T_PLAYLISTATT = T_SONGATT = T_INFO = T_TARGET = T_DBATT = T_WATCHFOLDER = null;
            // Cached views were built over the old tables; dropping them makes their lazy creators
            // rebuild them against the next database.
            _view_T_SONG_MASTER = _view_T_SONG_TARGET = _view_T_SONGATT = _view_T_PLAYLISTATT = _view_T_INFO = null;
            if (_conn != null)
            {
                _conn.Dispose();
                _conn = null;
                // Clearing the pools releases any pooled SQLite handle, so the file can be moved
                // or deleted after closing.
                SQLiteConnection.ClearAllPools();
            }
            // Clearing the displayed view and the device cache makes FilteredView and
            // TargetDevices rebuild from the next database. The in-memory flag and the path are
            // reset too.
            _finalFilteredView = null;
            _targetDevices = null;
            _bMemoryDatabase = false;
            _databasePath = null;
            __tOpenedThread = null;
        }

        public void Dispose()
        {
            CloseDatabase();
        }

        private DbConnection createConnection(string path)
        {
            // The provider factory creates the connection object, and
            // SQLiteConnectionStringBuilder supplies the connection string, so the path, including
            // ":memory:", is quoted correctly as the data source.
            DbConnection conn = DatabaseObjectBuilder.GetProviderFactory().CreateConnection();
            SQLiteConnectionStringBuilder csb = new SQLiteConnectionStringBuilder();
            csb.DataSource = path;
            conn.ConnectionString = csb.ConnectionString;
            return conn;
        }

        private void createSchema(DbConnection conn)
        {
            // The schema and the version row go into one transaction. If either statement throws,
            // the transaction is disposed without Commit and neither change is kept.
            using (DbTransaction trans = conn.BeginTransaction())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.Transaction = trans;
                // The device flag chooses between the basic schema and the full schema. Both are
                // multi-statement scripts run by one ExecuteNonQuery.
                cmd.CommandText = _bUSBDatabase
                    ? Properties.Resources.CreateStatementBasic
                    : Properties.Resources.CreateStatement;
                cmd.ExecuteNonQuery();
                // SetVersionSQLFmt takes the current schema version as its {0} argument, which
                // records the version the file was created with.
                cmd.CommandText = string.Format(Properties.Resources.SetVersionSQLFmt, _CurrentSchemaVersion);
                cmd.ExecuteNonQuery();
                trans.Commit();
            }
        }

        private void attach(DbConnection conn, string path)
        {
            // The connection, path and opening thread are stored before the accessors are built,
            // so they are all set once attach finishes.
            _conn = conn;
            _databasePath = path;
            __tOpenedThread = Thread.CurrentThread;
            _T_SONG_MASTER = new MasterTableAccessor(conn, "T_SONG_MASTER");
            T_PICT = new MasterTableAccessor(conn, "T_PICT");
            T_PLAYLIST = new MasterTableAccessor(conn, "T_PLAYLIST");
            T_PLAYLIST_SONG = new MasterTableAccessor(conn, "T_PLAYLIST_SONG");
            T_PLAYLISTATT = new MasterTableAccessor(conn, "T_PLAYLISTATT");
            T_SONGATT = new MasterTableAccessor(conn, "T_SONGATT");
            T_INFO = new MasterTableAccessor(conn, "T_INFO");
            T_TARGET = new MasterTableAccessor(conn, "T_TARGET");
            T_DBATT = new MasterTableAccessor(conn, "T_DBATT");
            T_WATCHFOLDER = new MasterTableAccessor(conn, "T_WATCHFOLDER");
            // Resetting the device cache makes the next TargetDevices read load T_TARGET from the
            // newly attached database.
            _targetDevices = null;
            // Defaults are copied per table before defineExpressions adds computed columns. Only
            // columns found in the SQLite schema receive a default.
            foreach (MasterTableAccessor ta in allAccessors())
            {
                setDefaultValues(conn, ta);
            }
            // defineExpressions must run on freshly built accessors: it puts their tables into a
            // new DataSet, and a DataTable that already belongs to another DataSet cannot be
            // added.
            defineExpressions();
        }

        /// <summary>
        /// 新しい行の列にスキーマの既定値(DEFAULT)を入れます。Fillは既定値を読まないので、入れないと
        /// NOT NULLの列にnullが書かれます。デバイス用のデータベースにないテーブルは読みません。
        /// </summary>
        private static void setDefaultValues(DbConnection conn, MasterTableAccessor ta)
        {
            Dictionary<string, string> defaults = new Dictionary<string, string>();
            // bOpen is true when this method opened the connection itself and so must close it. A
            // connection that was already open, such as the in-memory one, is left open.
            bool bOpen = conn.State != ConnectionState.Open;
            if (bOpen)
            {
                conn.Open();
            }
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = string.Format("PRAGMA table_info({0})", ta.TableName);
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns without a DEFAULT clause are skipped, so their DataColumn
                        // default stays as it was.
                        if (!reader.IsDBNull(4))
                        {
                            defaults[reader.GetString(1)] = reader.GetString(4);
                        }
                    }
                }
            }
            if (bOpen)
            {
                conn.Close();
            }
            if (defaults.Count == 0)
            {
                return;
            }
            foreach (DataColumn col in ta.Table.Columns)
            {
                string text;
                if (defaults.TryGetValue(col.ColumnName, out text))
                {
                    if (col.DataType == typeof(string))
                    {
                        col.DefaultValue = text.Trim('\'');
                    }
                    else if (col.DataType == typeof(bool))
                    {
                        // Booleans are stored as integers: only the text "0" gives false, while
                        // "1" or any other text gives true.
                        col.DefaultValue = text != "0";
                    }
                    else
                    {
                        // Other types are converted with the invariant culture, so "0" becomes 0
                        // for an int column. Text that cannot be converted throws and aborts
                        // attach.
                        col.DefaultValue = Convert.ChangeType(text, col.DataType, CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// The array order matches the order in which attach builds the accessors. While no
        /// database is open it contains nulls.
        /// </summary>
        private MasterTableAccessor[] allAccessors()
        {
            return new MasterTableAccessor[] {
                _T_SONG_MASTER, T_PICT, T_PLAYLIST, T_PLAYLIST_SONG, T_PLAYLISTATT,
                T_SONGATT, T_INFO, T_TARGET, T_DBATT, T_WATCHFOLDER };
        }
        #endregion

        #region 表示中のビューの状態
        /// <summary>
        /// setupDataViewParamに渡せるDataView
        /// </summary>
        private class ParamsView : DataView, IDataViewParams
        {
        }

        /// <summary>
        /// Stays null until FilteredView or setupContainerView creates it, and CloseDatabase clears
        /// it. Once created it is reused, so references already handed out keep seeing refreshes.
        /// </summary>
        private ParamsView _finalFilteredView;
        private List<string> _artistNames = new List<string>();
        private List<string> _albumNames = new List<string>();
        /// <summary>
        /// These arrays never hold null: they start as EMPTY_STRINGS, and the select methods
        /// replace a null argument with it.
        /// </summary>
        private string[] _selectedArtistNames = EMPTY_STRINGS;
        private string[] _selectedAlbumNames = EMPTY_STRINGS;
        private SearchColumn _searchColumn;
        /// <summary>
        /// The string setters replace null with an empty string, so filters and comparisons built
        /// from these fields never see null.
        /// </summary>
        private string _searchKeyword = string.Empty;
        private string _currentPlaylist = string.Empty;
        private string _currentTargetPlaylist = string.Empty;

        public bool IsTargetSelected
        {
            get { return _bTargetSelected; }
        }

        /// <summary>
        /// 表示中のビューを、指定のターゲットとプレイリストの曲に合わせ、アーティストとアルバムの一覧を作り直します。
        /// </summary>
        private void setupContainerView(uint targetID, string playlistName)
        {
            // The existing view is kept and only its parameters are reset, so code holding
            // FilteredView sees the new filter without fetching the view again.
            if (_finalFilteredView == null)
            {
                _finalFilteredView = new ParamsView();
            }
            // The target, playlist, artist and album selection and the search are all applied in
            // one call. The artist and album lists are then rebuilt from the result, so they must
            // come after it.
            setupDataViewParam(_finalFilteredView, targetID, playlistName,
                _selectedArtistNames, _selectedAlbumNames, _searchColumn, _searchKeyword);
            fillArtist();
            fillAlbum();
        }

        /// <summary>
        /// ターゲットのすべての曲(既定のコンテナ)を表示します。
        /// </summary>
        private void setupTargetAllSongsView(uint targetID)
        {
            // An empty playlist name selects the device's default container, which holds every
            // song on that target.
            setupContainerView(targetID, string.Empty);
        }

        /// <summary>
        /// 指定のコンテナの曲のビューを作ります。ビューは呼び出し側がDisposeします。
        /// </summary>
        public DataView CreateCustomFilteredView(uint targetID, string playlistName, string[] artistNames, string[] albumNames)
        {
            using (this.Lock())
            {
                // A fresh view is created for each call, so it does not share state with the
                // displayed view.
                ParamsView view = new ParamsView();
                // Search column 0 and an empty keyword are passed instead of the current search
                // fields, so the displayed search does not narrow this view.
                SmartPlaylistProperty sp = setupDataViewParam(view, targetID, playlistName, artistNames, albumNames, 0, string.Empty);
                // When a smart playlist is over its limit, the caller gets a DataView over the
                // limited table instead of the ParamsView.
                if (sp != null && sp.ExceedLimit)
                {
                    return limitedView(view, sp);
                }
                return view;
            }
        }

        /// <summary>
        /// T_PLAYLISTの行(削除予定のものを除く)。なければnull。
        /// </summary>
        private DataRow getPlaylistTableRow(uint targetID, string playlistName)
        {
            // The name is escaped with dbEsc before it is put into the filter. Rows marked
            // SyncAction.DELETE are skipped, so a name still waiting to be deleted on a device can
            // be used again. Only the first match is returned.
            DataRow[] rows = T_PLAYLIST.Table.Select(string.Format(
                "TARGET_ID={0} and PLAYLIST_NAME='{1}' and SYNC_ACTION <> {2}",
                (int)targetID, TableUtilitiy.dbEsc(playlistName, false), (int)SyncAction.DELETE));
            return rows.Length > 0 ? rows[0] : null;
        }
        #endregion

        #region 曲・プレイリスト
        /// <summary>
        /// 曲情報を返します。なければnull。
        /// </summary>
        public ISongInfo FindSongByID(uint targetID, string songID)
        {
            using (this.Lock())
            {
                // findSongByID returns an index into getSongDataViewForFind, so the index must be
                // used with that same view. A negative result means the ID is not present.
                int index = findSongByID(songID);
                if (index < 0)
                {
                    return null;
                }
                return songFromRow(getSongDataViewForFind()[index].Row);
            }
        }

        public string GetPlaylistName(uint targetID, string playlistID)
        {
            return getPlaylistName(targetID, playlistID);
        }

        public IList<string> ReadPlaylistSong(uint targetID, string playlistName)
        {
            // The name is turned into PLAYLIST_ID first, because the song rows are keyed by ID,
            // not by name.
            return readPlaylistSongCore(targetID, getPlaylistID(targetID, playlistName));
        }

        public void SetPlaylistAtt(uint targetID, string playlistID, int attID, int subID, IList<int> intValues, IList<string> strValues)
        {
            setPlaylistAttCore(targetID, playlistID, attID, subID, intValues, strValues);
        }

        /// <summary>
        /// T_PLAYLISTATTの1行の値。行がない、または値がnullの項目は0と""です。
        /// </summary>
        public PlaylistAttTableInfo GetPlaylistTableInfo(uint targetID, string playlistID, int attID, int subID)
        {
            using (this.Lock())
            {
                PlaylistAttTableInfo info = new PlaylistAttTableInfo();
                // The row is found by its full key: target, playlist, attribute and sub-attribute.
                // Only the first match is used.
                DataRow[] rows = T_PLAYLISTATT.Table.Select(string.Format(
                    "TARGET_ID={0} and PLAYLIST_ID='{1}' and ATT_ID={2} and ATT_SUB_ID={3}",
                    (int)targetID, TableUtilitiy.dbEsc(playlistID, false), attID, subID));
                DataRow row = rows.Length > 0 ? rows[0] : null;
                info.INT_VALUE1 = intValue(row, "INT_VALUE1");
                info.INT_VALUE2 = intValue(row, "INT_VALUE2");
                info.INT_VALUE3 = intValue(row, "INT_VALUE3");
                info.INT_VALUE4 = intValue(row, "INT_VALUE4");
                info.INT_VALUE5 = intValue(row, "INT_VALUE5");
                info.STR_VALUE1 = strValue(row, "STR_VALUE1");
                info.STR_VALUE2 = strValue(row, "STR_VALUE2");
                info.STR_VALUE3 = strValue(row, "STR_VALUE3");
                info.STR_VALUE4 = strValue(row, "STR_VALUE4");
                info.STR_VALUE5 = strValue(row, "STR_VALUE5");
                return info;
            }
        }

        private static int intValue(DataRow row, string column)
        {
            // A missing row and a DBNull cell both give 0, so a playlist without this attribute
            // returns an all-zero, all-empty info.
            return (row == null || row.IsNull(column)) ? 0 : (int)row[column];
        }

        private static string strValue(DataRow row, string column)
        {
            return (row == null || row.IsNull(column)) ? string.Empty : (string)row[column];
        }

        /// <summary>
        /// プレイリストの曲の一覧が最後に変わった時刻(MODIFIEDの最大値)
        /// </summary>
        private string getPlaylistTableUpdateTime(uint targetID, string playlistID)
        {
            // latest starts as an empty string, which sorts before any MODIFIED value, so a
            // playlist with no song rows returns an empty string.
            string latest = string.Empty;
            foreach (DataRow row in T_PLAYLIST_SONG.Table.Select(string.Format(
                "TARGET_ID={0} and PLAYLIST_ID='{1}'", (int)targetID, TableUtilitiy.dbEsc(playlistID, false))))
            {
                string modified = (string)row["MODIFIED"];
                // The maximum is taken in ordinal string order of MODIFIED, so the result is the
                // latest time only as far as those strings sort chronologically.
                if (string.CompareOrdinal(latest, modified) < 0)
                {
                    latest = modified;
                }
            }
            return latest;
        }

        /// <summary>
        /// 曲の合計時間がクロスフェードの上限(秒)を超えるプレイリストのID
        /// </summary>
        private IList<string> getExceedLimitTotalTimePlaylist(uint targetID)
        {
            // The limit is 4800 seconds, which is 80 minutes. A playlist is reported only when its
            // total is strictly above it.
            const int limitSeconds = 4800;
            Dictionary<string, int> totals = new Dictionary<string, int>();
            DataView songs = getSongDataViewForFind();
            foreach (DataRow row in T_PLAYLIST_SONG.Table.Select(string.Format("TARGET_ID={0}", (int)targetID)))
            {
                string playlistID = (string)row["PLAYLIST_ID"];
                // A SONG_ID that is not in the song view contributes 0 seconds instead of failing.
                int index = songs.Find((string)row["SONG_ID"]);
                int duration = index < 0 ? 0 : (int)songs[index]["DURATION"];
                int total;
                // TryGetValue leaves total at 0 for a playlist's first row. For example, songs of
                // 3000 and 2000 seconds add up to 5000, which is above 4800, so the playlist is
                // listed.
                totals.TryGetValue(playlistID, out total);
                totals[playlistID] = total + duration;
            }
            List<string> result = new List<string>();
            foreach (KeyValuePair<string, int> pair in totals)
            {
                if (limitSeconds < pair.Value)
                {
                    result.Add(pair.Key);
                }
            }
            return result;
        }
        #endregion

        #region デバイス
        /// <summary>
        /// デバイスをT_TARGETに登録します。TargetIDは登録済みの最大値+1になります。
        /// </summary>
        public void AddDevice(ITargetDevice dev)
        {
            using (this.Lock())
            {
                DataTable table = T_TARGET.Table;
                // The new ID is one more than the largest ID present. IDs 1 and 3 give 4, and an
                // empty table gives 1, so 0 is never assigned; 0 is the value TargetDevice treats
                // as the library.
                int maxID = 0;
                foreach (DataRow r in table.Rows)
                {
                    maxID = Math.Max(maxID, (int)r["TARGET_ID"]);
                }
                // Only a StandardTargetDevice receives the new ID. Other implementations keep
                // their own TargetID, which is written as it is.
                StandardTargetDevice std = dev as StandardTargetDevice;
                if (std != null)
                {
                    std.TargetID = (uint)(maxID + 1);
                }
                DataRow row = table.NewRow();
                row["TARGET_ID"] = (int)dev.TargetID;
                row["CREATED"] = TableUtilitiy.CurrentDateTimeStr();
                deviceToRow(row, dev);
                table.Rows.Add(row);
                // 既定のコンテナ(デバイスのすべての曲)はPLAYLIST_ID=ターゲットIDで名前のないプレイリストです
                DataRow container = T_PLAYLIST.Table.NewRow();
                container["TARGET_ID"] = (int)dev.TargetID;
                container["PLAYLIST_ID"] = Const.GetDefaultContainerID(dev.TargetID);
                container["PLAYLIST_NAME"] = string.Empty;
                container["SYNC_ACTION"] = (int)SyncAction.Nothing;
                // The container reuses the target row's CREATED value, so the device and its
                // container get the same timestamp.
                container["CREATED"] = container["MODIFIED"] = row["CREATED"];
                T_PLAYLIST.Table.Rows.Add(container);
                // The target row and its default container are written in one transaction. If
                // either Update throws, the transaction is disposed without Commit and neither is
                // kept.
                using (IDbTransaction tx = BeginTrans())
                {
                    T_TARGET.Update();
                    T_PLAYLIST.Update();
                    tx.Commit();
                }
                // The cache is updated only if it was already loaded; otherwise the next
                // TargetDevices read loads from T_TARGET, which now contains the device.
                if (_targetDevices != null)
                {
                    _targetDevices[dev.TargetID] = dev;
                }
            }
            // The event is raised after the lock's using block has ended.
            safeInvoke(TargetInserted);
        }

        /// <summary>
        /// T_TARGETのデバイスの行を書き換えます。
        /// </summary>
        public void UpdateDevice(ITargetDevice dev)
        {
            using (this.Lock())
            {
                // The row is found by TargetID alone, so the device must already carry an ID that
                // AddDevice or ReadDevices gave it.
                DataRow[] rows = T_TARGET.Table.Select(string.Format("TARGET_ID={0}", (int)dev.TargetID));
                if (rows.Length == 0)
                {
                    throw new MusicRecordException(_databasePath, "T_TARGET", MusicRecordException.ErrorType.RECORD_NOT_FOUND,
                        string.Format("TARGET_ID={0} not found.", dev.TargetID));
                }
                deviceToRow(rows[0], dev);
                // Only T_TARGET changes, so this single Update needs no transaction.
                T_TARGET.Update();
                if (_targetDevices != null)
                {
                    _targetDevices[dev.TargetID] = dev;
                }
            }
            safeInvoke(TargetUpdated);
        }

        /// <summary>
        /// T_TARGETに登録されているデバイス
        /// </summary>
        public ITargetDictionary ReadDevices()
        {
            using (this.Lock())
            {
                // Every call builds a new dictionary from T_TARGET and replaces the cache. Devices
                // added to the cache some other way are therefore dropped.
                TargetDictionary result = new TargetDictionary();
                foreach (DataRow row in T_TARGET.Table.Rows)
                {
                    ITargetDevice dev = deviceFromRow(row);
                    result.Add(dev.TargetID, dev);
                }
                _targetDevices = result;
                return result;
            }
        }

        private void deviceToRow(DataRow row, ITargetDevice dev)
        {
            // TARGET_KIND is 1 for an ICDRDevice and 0 for anything else. deviceFromRow reads it
            // back to choose CreateCDRDevice or CreateUSBDevice.
            row["TARGET_KIND"] = dev is ICDRDevice ? 1 : 0;
            row["TARGET_FOLDER"] = dev.TargetFolder.ManagedPath;
            // Without an icon the cell is set to DBNull, which deviceFromRow turns back into a
            // null icon.
            row["ICON_IMAGE"] = dev.Icon != null ? (object)dev.Icon.Bytes : DBNull.Value;
            row["TARGET_NAME"] = dev.TargetName;
            // TargetSize is stored as an int column. In the default unchecked context a size above
            // int.MaxValue, such as 3,000,000,000, is stored as a negative number, and
            // deviceFromRow's (uint)(int) cast restores it.
            row["TARGET_SIZE"] = (int)dev.TargetSize;
            row["TARGET_PLAYER"] = dev.TargetPlayer;
            // Only the type's short name is recorded; deviceFromRow does not read this column.
            row["TARGET_CLASS"] = dev.GetType().Name;
            // A device that is not a StandardTargetDevice, or has no ExtendInfo, stores the XML of
            // a default TargetExtendInfo.
            row["EXTEND_PROPERTY"] = extendInfoToString(getTargetExtendInfo(dev));
            // MODIFIED is set on every write, both from AddDevice and from UpdateDevice.
            row["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
        }

        private ITargetDevice deviceFromRow(DataRow row)
        {
            IPictureContents icon = null;
            if (!row.IsNull("ICON_IMAGE"))
            {
                PictureContents pict = new PictureContents();
                pict.Bytes = (byte[])row["ICON_IMAGE"];
                icon = pict;
            }
            IManagedFilePath root = new ManagedFilePath((string)row["TARGET_FOLDER"]);
            string name = (string)row["TARGET_NAME"];
            uint size = (uint)(int)row["TARGET_SIZE"];
            // Only kind 1 yields a CD-R device; every other value yields a USB device. Both use
            // FileMask.Any, because no mask is stored in the row.
            StandardTargetDevice dev = (StandardTargetDevice)((int)row["TARGET_KIND"] == 1
                ? StandardTargetDevice.CreateCDRDevice(name, root, size, icon, FileMask.Any)
                : StandardTargetDevice.CreateUSBDevice(name, root, size, icon, FileMask.Any));
            dev.TargetID = (uint)(int)row["TARGET_ID"];
            dev.TargetPlayer = (string)row["TARGET_PLAYER"];
            // EXTEND_PROPERTY is cast to string, so a DBNull cell would fail here; only an empty
            // or null string falls back to defaults in extendInfoFromString.
            dev.ExtendInfo = extendInfoFromString((string)row["EXTEND_PROPERTY"]);
            return dev;
        }

        private TargetExtendInfo getTargetExtendInfo(ITargetDevice dev)
        {
            StandardTargetDevice std = dev as StandardTargetDevice;
            // A new default object is returned when there is none, so callers such as
            // writeConfigSettings can read its flags without a null check.
            return (std != null && std.ExtendInfo != null) ? std.ExtendInfo : new TargetExtendInfo();
        }

        private void setTargetExtendInfo(ITargetDevice dev, TargetExtendInfo info)
        {
            StandardTargetDevice std = dev as StandardTargetDevice;
            // Devices of other classes are ignored, because only StandardTargetDevice carries
            // ExtendInfo.
            if (std != null)
            {
                std.ExtendInfo = info;
            }
        }

        /// <summary>
        /// A new XmlSerializer is made on each call, and the XML is written to a string through a
        /// StringWriter.
        /// </summary>
        private static string extendInfoToString(TargetExtendInfo info)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TargetExtendInfo));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, info);
                return writer.ToString();
            }
        }

        private static TargetExtendInfo extendInfoFromString(string text)
        {
            // An empty or null column gives default settings instead of a deserialization error.
            if (string.IsNullOrEmpty(text))
            {
                return new TargetExtendInfo();
            }
            XmlSerializer serializer = new XmlSerializer(typeof(TargetExtendInfo));
            using (StringReader reader = new StringReader(text))
            {
                return (TargetExtendInfo)serializer.Deserialize(reader);
            }
        }
        #endregion

        #region 同期の下請け
        /// <summary>
        /// ビューの行を、同じ列(式の列は値だけ)を持つ新しいテーブルに写します。
        /// </summary>
        private DataTable CopyTable(DataView view)
        {
            // The copy uses TableUtilitiy.StandardRowCopy for each row.
            return CopyTableWithAction(view, new RowCopyDelegate(TableUtilitiy.StandardRowCopy));
        }

        private DataTable CopyTableWithAction(DataView view, RowCopyDelegate copy)
        {
            // Each new column gets only its name, type and default. Expressions, keys and
            // constraints are not carried over, so computed columns become plain columns holding
            // the values copied from the view.
            DataTable table = new DataTable(view.Table.TableName);
            foreach (DataColumn col in view.Table.Columns)
            {
                DataColumn newCol = new DataColumn(col.ColumnName, col.DataType);
                newCol.DefaultValue = col.DefaultValue;
                table.Columns.Add(newCol);
            }
            // Rows come from the view, so the copy keeps the view's filter and sort order.
            foreach (DataRowView rowView in view)
            {
                DataRow row = table.NewRow();
                copy(row, rowView.Row);
                table.Rows.Add(row);
            }
            // AcceptChanges marks every copied row Unchanged, so the copy starts with no pending
            // changes.
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// 同じ順に並んだ2つのビューを突き合わせ、syncをdstに合わせます(Addはdstの行を足し、Deleteはsyncの行を消し、
        /// Updateはdstの行で書き換えます)。何か変えたらtrueを返します。
        /// </summary>
        private bool TableSync(DataView sync, DataView dst, RowCompDelegate comp, RowCopyDelegate copy, bool bSongMaster)
        {
            // Changes are collected first and applied after the walk, because adding or deleting
            // rows in sync.Table while walking would shift the view positions i and j.
            List<DataRow> adds = new List<DataRow>();
            List<DataRow> deletes = new List<DataRow>();
            List<KeyValuePair<DataRow, DataRow>> updates = new List<KeyValuePair<DataRow, DataRow>>();
            int i = 0;
            int j = 0;
            // This is a merge walk. Both views must be sorted by the key that comp compares, or
            // rows are paired wrongly. Trace: sync [A, C] and dst [A, B, C] pair A with A, then C
            // before B gives Add B, then C with C, so one row is added.
            while (i < sync.Count || j < dst.Count)
            {
                // Once sync is used up, every remaining dst row is new and is added.
                if (sync.Count <= i)
                {
                    adds.Add(dst[j++].Row);
                    continue;
                }
                // Once dst is used up, every remaining sync row has no counterpart and is deleted.
                if (dst.Count <= j)
                {
                    deletes.Add(sync[i++].Row);
                    continue;
                }
                DataRow rowSync = sync[i].Row;
                DataRow rowDst = dst[j].Row;
                switch (comp(rowSync, rowDst))
                {
                    // Add moves only j, so the same sync row is compared with the next dst row.
                    case RowCompResult.Add:
                        adds.Add(rowDst);
                        j++;
                        break;
                    case RowCompResult.Delete:
                        deletes.Add(rowSync);
                        i++;
                        break;
                    case RowCompResult.Update:
                        updates.Add(new KeyValuePair<DataRow, DataRow>(rowSync, rowDst));
                        i++;
                        j++;
                        break;
                    // Any other result treats the pair as equal and moves past both rows
                    // unchanged.
                    default:
                        i++;
                        j++;
                        break;
                }
            }
            DataTable table = sync.Table;
            // Updates are applied before deletes and adds, while the paired sync rows are still
            // live.
            foreach (KeyValuePair<DataRow, DataRow> pair in updates)
            {
                copy(pair.Key, pair.Value);
            }
            foreach (DataRow row in deletes)
            {
                // Delete only marks rows that already existed; a row added and never saved is
                // removed from the table at once.
                row.Delete();
            }
            foreach (DataRow rowDst in adds)
            {
                // A new row starts from the column defaults set by setDefaultValues, and copy then
                // overwrites it from the dst row.
                DataRow row = table.NewRow();
                copy(row, rowDst);
                table.Rows.Add(row);
            }
            return 0 < adds.Count + deletes.Count + updates.Count;
        }

        /// <summary>
        /// 指定の曲が使う画像のT_PICTの行を持つテーブル
        /// </summary>
        private DataTable getTargetPicture(Dictionary<string, DataRow> songs)
        {
            // The dictionary is used as a set, so a picture shared by several songs is copied
            // once. Empty or null PICT_ID values are skipped.
            Dictionary<string, bool> pictIDs = new Dictionary<string, bool>();
            foreach (DataRow song in songs.Values)
            {
                string pictID = song.IsNull("PICT_ID") ? string.Empty : (string)song["PICT_ID"];
                if (pictID != string.Empty)
                {
                    pictIDs[pictID] = true;
                }
            }
            // Clone copies the schema without rows. ImportRow then copies the matching rows, and
            // AcceptChanges marks them Unchanged.
            DataTable table = T_PICT.Table.Clone();
            foreach (DataRow row in T_PICT.Table.Rows)
            {
                // Deleted rows are skipped first, because reading PICT_ID from a deleted row
                // throws.
                if (row.RowState != DataRowState.Deleted && pictIDs.ContainsKey((string)row["PICT_ID"]))
                {
                    table.ImportRow(row);
                }
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// 式の値を数値で返します(DBNullは0)。
        /// </summary>
        private long tableCompute(DataTable table, string expression, string filter)
        {
            // Compute returns DBNull when no row matches an aggregate, for example Sum over an
            // empty filter; that case returns 0.
            object value = table.Compute(expression, filter);
            return (value == null || value is DBNull) ? 0 : Convert.ToInt64(value);
        }

        /// <summary>
        /// 空になったサブフォルダを下から消します(path自身は残します)。
        /// </summary>
        private void deleteEmptySubFolder(string path)
        {
            // A missing or empty path is a no-op, so callers need not check first.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }
            // The walk is depth-first, so children are removed before their parent is checked. An
            // empty chain a/b/c under path is removed as c, then b, then a, in one call. path
            // itself is never deleted.
            foreach (string dir in Directory.GetDirectories(path))
            {
                deleteEmptySubFolder(dir);
                // Emptiness is checked after recursion, so a folder that held only empty
                // subfolders counts as empty.
                try
                {
                    if (Directory.GetFileSystemEntries(dir).Length == 0)
                    {
                        Directory.Delete(dir);
                    }
                }
                catch (IOException e)
                {
                    // An IOException, such as a folder in use, is logged and the walk continues.
                    // Other exception types, including UnauthorizedAccessException, are not
                    // caught.
                    ExceptionLog.Write(e, "deleteEmptySubFolder({0})", dir);
                }
            }
        }

        /// <summary>
        /// デバイスの管理フォルダにItemInfo.ini(機種と転送の設定)を書きます。
        /// </summary>
        private void writeConfigSettings(ManagedPathContext ctx, ITargetDevice dev)
        {
            // An empty result means the system folder could not be resolved to a real path, which
            // is reported as DirectoryNotFoundException.
            string folder = ctx.GetRealPath2(dev.SystemFolder);
            if (folder == string.Empty)
            {
                throw new DirectoryNotFoundException(dev.SystemFolder.ManagedPath);
            }
            // The folder is created if missing; CreateDirectory does nothing when it already
            // exists.
            Directory.CreateDirectory(folder);
            TargetExtendInfo info = getTargetExtendInfo(dev);
            // The file is overwritten rather than appended to, and written as UTF-16 with
            // StreamWriter's byte order mark.
            using (StreamWriter writer = new StreamWriter(Path.Combine(folder, "ItemInfo.ini"), false, System.Text.Encoding.Unicode))
            {
                writer.WriteLine("[ItemInfo]");
                writer.WriteLine("Name={0}", dev.TargetName);
                writer.WriteLine("ModelType={0}", info.ModelType);
                writer.WriteLine("ModelName={0}", info.ModelName);
                // Boolean settings are written as 1 or 0.
                writer.WriteLine("AlbumArt={0}", info.EnableAlbumArt ? 1 : 0);
                writer.WriteLine("Normalize={0}", info.EnableNormalize ? 1 : 0);
                writer.WriteLine("SabiIntroScan={0}", info.EnableSabiIntroScan ? 1 : 0);
                writer.WriteLine("UpdateTag={0}", info.EnableUpdateTag ? 1 : 0);
                writer.WriteLine("M3UPlaylist={0}", info.EnableM3UPlaylist ? 1 : 0);
            }
        }

        /// <summary>
        /// 最後に同期した時刻をT_DBATT(ATT_ID=2, ATT_SUB_ID=1)のSTR_VALUE1に記録します。
        /// </summary>
        internal void writeSyncInfo()
        {
            DataTable table = T_DBATT.Table;
            // The last-sync record is attribute 2, sub 1. It is created the first time and updated
            // after that, so the table keeps at most one such row.
            DataRow[] rows = table.Select("ATT_ID=2 and ATT_SUB_ID=1");
            DataRow row;
            if (rows.Length > 0)
            {
                row = rows[0];
            }
            else
            {
                row = table.NewRow();
                row["ATT_ID"] = 2;
                row["ATT_SUB_ID"] = 1;
                table.Rows.Add(row);
            }
            row["STR_VALUE1"] = TableUtilitiy.CurrentDateTimeStr();
            // Update writes at once, outside any transaction opened here.
            T_DBATT.Update();
        }

        /// <summary>
        /// 取り込んだときのフォルダ構成のままデバイスに置く(機種"ACDrive")
        /// </summary>
        internal class ImportPathSongPathTransrator : ISongFilePathTransrator
        {
            /// <summary>
            /// IMPORT_FOLDERからドライブ(ボリューム)の部分を除いた相対パス("/"区切り、末尾に"/")
            /// </summary>
            public string CnvTargetFolder(DataRow rSrc)
            {
                // Backslashes become forward slashes first, so the volume search and the trimming
                // below see only '/'.
                string folder = ((string)rSrc["IMPORT_FOLDER"]).Replace('\\', '/');
                // A folder starting with "[" ends its volume at the first "]", and any other
                // folder ends it at the first ":". For example, "C:\Music\Rock" becomes
                // "/Music/Rock", then "Music/Rock/". A root such as "C:\" gives an empty string.
                int volumeEnd = folder.StartsWith("[") ? folder.IndexOf(']') : folder.IndexOf(':');
                if (0 <= volumeEnd)
                {
                    // When neither marker is found, the folder is kept whole.
                    folder = folder.Substring(volumeEnd + 1);
                }
                folder = folder.Trim('/');
                return folder.Length == 0 ? string.Empty : folder + "/";
            }

            public string CnvTargetFile(DataRow rSrc)
            {
                // The device file name is the library file name unchanged.
                return (string)rSrc["FILE_NAME"];
            }

            public RowCompResult Comp(DataRow rDst, DataRow rSrc)
            {
                // SONG_ID is compared with the culture-sensitive String.CompareTo. A source ID
                // that sorts lower has no device row yet, so it is Add; a higher one means the
                // device row has no source, so it is Delete.
                int compResult = ((string)rSrc["SONG_ID"]).CompareTo((string)rDst["SONG_ID"]);
                if (compResult < 0)
                {
                    return RowCompResult.Add;
                }
                if (0 < compResult)
                {
                    return RowCompResult.Delete;
                }
                // For matching IDs, a change in MODIFIED, in the derived folder or in the file
                // name marks the row for rewriting.
                if ((string)rSrc["MODIFIED"] != (string)rDst["MODIFIED"]
                    || CnvTargetFolder(rSrc) != (string)rDst["TARGET_FOLDER"]
                    || CnvTargetFile(rSrc) != (string)rDst["FILE_NAME"])
                {
                    return RowCompResult.Update;
                }
                return RowCompResult.None;
            }

            public void SyncCopy(DataRow rDst, DataRow rSrc)
            {
                TableUtilitiy.StandardSyncCopy(rDst, rSrc);
            }
        }
        #endregion

        #region トランザクション・ロック
        /// <summary>
        /// 接続を開いてトランザクションを始めます。すでに開いている(外側のトランザクションの中、メモリ上のデータベース)
        /// ときは何もしないトランザクションになります。
        /// </summary>
        public IDbTransaction BeginTrans()
        {
            // Each call acquires a new LockProc and passes it, with the current connection, to the
            // transaction object.
            return new AutoOpenCloseTransaction3(this, Lock(), _conn);
        }

        /// <summary>
        /// このオブジェクトのロック(同じスレッドでは入れ子にできます)
        /// </summary>
        public LockProc Lock()
        {
            // Each call creates a new LockMe on this object. The caller must Dispose the returned
            // LockProc, usually with using, to release it.
            return new LockProc(new LockMe(this, "MasterDBObject3"));
        }
        #endregion

        #region 表示中のビュー(選択・検索)
        /// <summary>
        /// A null cache means the next TargetDevices read loads the devices from T_TARGET.
        /// </summary>
        private ITargetDictionary _targetDevices;

        /// <summary>
        /// 表示中の曲のビュー(初回はライブラリ全体)
        /// </summary>
        public DataView FilteredView
        {
            get
            {
                // The first read after opening or closing builds the view through
                // RefreshFilteredViewWithoutEvent.
                if (_finalFilteredView == null)
                {
                    RefreshFilteredViewWithoutEvent();
                }
                return _finalFilteredView;
            }
        }

        public IList<string> ArtistNames
        {
            // The lists are returned live, so a later refresh changes what callers already hold.
            get { return _artistNames; }
        }

        public IList<string> AlbumNames
        {
            get { return _albumNames; }
        }

        /// <summary>
        /// 表示中のターゲット(0はライブラリ)
        /// </summary>
        public uint TargetDevice
        {
            get { return _currentTergetID; }
            set
            {
                // The ID is stored even when the selection state stays the same.
                _currentTergetID = value;
                // Events fire only when switching between the library (0) and a device. Moving
                // from device 1 to device 2 raises neither TargetSelected nor TargetUnselected.
                bool bSelected = value != 0;
                if (bSelected != _bTargetSelected)
                {
                    _bTargetSelected = bSelected;
                    safeInvoke(bSelected ? TargetSelected : TargetUnselected);
                }
            }
        }

        public ITargetDictionary TargetDevices
        {
            get
            {
                // ReadDevices fills _targetDevices as a side effect, which is what this getter
                // returns.
                if (_targetDevices == null)
                {
                    ReadDevices();
                }
                return _targetDevices;
            }
        }

        public string PlaylistName
        {
            get { return _currentPlaylist; }
            // Null becomes an empty string, which is the default container's name.
            set { _currentPlaylist = value ?? string.Empty; }
        }

        public string TargetPlaylistName
        {
            get { return _currentTargetPlaylist; }
            set { _currentTargetPlaylist = value ?? string.Empty; }
        }

        public SearchColumn SearchColumn
        {
            get { return _searchColumn; }
            // Setting the column does not refresh the view; set it before SearchKeyword, whose
            // setter does refresh.
            set { _searchColumn = value; }
        }

        public string SearchKeyword
        {
            get { return _searchKeyword; }
            // The view is rebuilt on every assignment, even when the keyword has not changed.
            set { _searchKeyword = value ?? string.Empty; RefreshFilteredViewWithoutEvent(); }
        }

        /// <summary>
        /// 表示中のビューとアーティスト・アルバムの一覧を作り直します。
        /// </summary>
        public void RefreshView()
        {
            RefreshFilteredViewWithoutEvent();
        }

        public void SelectArtists(string[] names)
        {
            // A null argument clears the artist selection, and the view is rebuilt at once.
            _selectedArtistNames = names ?? EMPTY_STRINGS;
            RefreshFilteredViewWithoutEvent();
        }

        public void SelectAlbums(string[] names)
        {
            // A null argument clears the album selection, and the view is rebuilt at once.
            _selectedAlbumNames = names ?? EMPTY_STRINGS;
            RefreshFilteredViewWithoutEvent();
        }

        public IList<string> GetSelectedArtists()
        {
            // A copy is returned, so callers cannot change the stored selection.
            return new List<string>(_selectedArtistNames);
        }

        public IList<string> GetSelectedAlbums()
        {
            return new List<string>(_selectedAlbumNames);
        }

        /// <summary>
        /// スマートプレイリストの上限(曲数、時間、サイズ)を適用したビュー
        /// </summary>
        private static DataView limitedView(DataView view, SmartPlaylistProperty sp)
        {
            AutomaticLimitedTable.ILimitOperation op;
            // A Song limit caps the number of songs. Every other type caps a sum: DURATION for
            // minutes and hours, FILE_SIZE otherwise.
            if (sp.LimitType == SmartPlaylistLimitType.Song)
            {
                AutomaticLimitedTable.LimitCountOperation count = new AutomaticLimitedTable.LimitCountOperation();
                count.LimitCount = sp.LimitValue;
                op = count;
            }
            else
            {
                bool bTime = sp.LimitType == SmartPlaylistLimitType.Minutes || sp.LimitType == SmartPlaylistLimitType.Hours;
                AutomaticLimitedTable.LimitValueOperation value = new AutomaticLimitedTable.LimitValueOperation(bTime ? "DURATION" : "FILE_SIZE");
                switch (sp.LimitType)
                {
                    // Limits are converted into the column's unit with long arithmetic. For
                    // example, 30 minutes gives 1800 seconds and 700 megabytes gives 734,003,200
                    // bytes. Any other type is treated as gigabytes, so 3 gives 3,221,225,472,
                    // which would not fit in an int.
                    case SmartPlaylistLimitType.Minutes: value.LimitValue = sp.LimitValue * 60L; break;
                    case SmartPlaylistLimitType.Hours: value.LimitValue = sp.LimitValue * 3600L; break;
                    case SmartPlaylistLimitType.Megabytes: value.LimitValue = sp.LimitValue * 1024L * 1024L; break;
                    default: value.LimitValue = sp.LimitValue * 1024L * 1024L * 1024L; break;
                }
                op = value;
            }
            // The limited table reads from the original view, and a new DataView over it is what
            // the caller receives.
            AutomaticLimitedTable table = new AutomaticLimitedTable(view);
            table.LimitOperation = op;
            return new DataView(table);
        }
        #endregion

        #region 曲
        /// <summary>
        /// Casting -1L sets every bit, which selects every field in the mask; callers clear the
        /// bits they want to keep.
        /// </summary>
        private const UpdateSongsMask ALL_SONG_COLUMNS = unchecked((UpdateSongsMask)(-1L));

        /// <summary>
        /// 曲をライブラリに登録してSONG_IDを返します。同じファイルが登録済みなら、confirmが認めたときだけ
        /// その曲を書き換えて、そのSONG_IDを返します。targetIDがデバイスならその既定のコンテナにも入れます。
        /// </summary>
        public string AddSong_NoEvent(uint targetID, ISongInfo info, OverWriteConfirmDelegate confirm)
        {
            using (this.Lock())
            {
                string songID;
                // A song counts as the same when its IMPORT_FOLDER and FILE_NAME match, ignoring
                // rows marked SyncAction.DELETE. Both values are escaped before they go into the
                // filter.
                DataRow[] same = _T_SONG_MASTER.Table.Select(string.Format(
                    "IMPORT_FOLDER='{0}' and FILE_NAME='{1}' and SYNC_ACTION <> {2}",
                    TableUtilitiy.dbEsc(info.FILE_DIR.ManagedPath, false), TableUtilitiy.dbEsc(info.FILE_NAME, false), (int)SyncAction.DELETE));
                if (0 < same.Length)
                {
                    songID = (string)same[0]["SONG_ID"];
                    // Without a confirm delegate, or when it declines, the existing song is left
                    // untouched and its ID is still returned.
                    if (confirm != null && confirm(songFromRow(same[0]), info))
                    {
                        // The caller's info object is changed to carry the existing ID. The mask
                        // leaves out MASK_SONG_ID so the ID column itself is not rewritten.
                        info.SONG_ID = songID;
                        updateSongsCore(new string[] { songID }, ALL_SONG_COLUMNS & ~UpdateSongsMask.MASK_SONG_ID, info, true);
                    }
                }
                else
                {
                    // A new ID is made when none was given or the given one is already used. It is
                    // an uppercase GUID in "D" form, with hyphens and no braces.
                    if (string.IsNullOrEmpty(info.SONG_ID) || 0 <= findSongByID(info.SONG_ID))
                    {
                        info.SONG_ID = Guid.NewGuid().ToString("D").ToUpper();
                    }
                    songID = info.SONG_ID;
                    // The picture, the song row and its attributes are written in one transaction,
                    // so a failure leaves none of them.
                    using (IDbTransaction tx = BeginTrans())
                    {
                        addPicture(info.PICT_ID);
                        DataRow row = _T_SONG_MASTER.Table.NewRow();
                        songToRow(row, ALL_SONG_COLUMNS, info);
                        // Library songs are stored with TARGET_ID 0.
                        row["TARGET_ID"] = 0;
                        row["SYNC_ACTION"] = (int)SyncAction.Nothing;
                        row["CREATED"] = row["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
                        _T_SONG_MASTER.Table.Rows.Add(row);
                        _T_SONG_MASTER.Update();
                        if (info.SONGATT != null)
                        {
                            replaceAttributes(0, songID, info.SONGATT);
                        }
                        tx.Commit();
                    }
                }
                // A device target also gets the song in its default container, whether the song is
                // new, overwritten or left as it was. AddPlaylistSongs skips it if the container
                // already holds it.
                if (targetID != 0)
                {
                    AddPlaylistSongs(targetID, string.Empty, 0, new string[] { songID }, null);
                }
                return songID;
            }
        }

        public void UpdateSong(uint targetID, ISongInfo info, UpdateSongsMask mask)
        {
            // Wraps UpdateSongs for a single song, which is identified by info.SONG_ID.
            UpdateSongs(targetID, new string[] { info.SONG_ID }, mask, info);
        }

        /// <summary>
        /// 曲のタグを書き換えます。デバイスの同期が変更に気づくよう、T_PLAYLIST_SONGの行のMODIFIEDも曲に合わせます。
        /// </summary>
        public void UpdateSongs(uint targetID, IList<string> songIDs, UpdateSongsMask mask, ISongInfo info)
        {
            using (this.Lock())
            {
                updateSongsCore(songIDs, mask, info, false);
                // Stamping follows the update so the container rows pick up each song's new
                // MODIFIED value.
                stampPlaylistSongs(songIDs);
            }
        }

        /// <summary>
        /// ライブラリ(targetID=0)からは曲とその属性・プレイリストの行を、デバイスからはそのターゲットの
        /// プレイリスト(既定のコンテナを含む)の行を消します。
        /// </summary>
        public void DeleteSongs(uint targetID, IList<string> songIDs, ProgressDelegate progress)
        {
            // The lock is taken before the transaction, so no other thread can change the tables
            // between the row selection and the commit.
            using (this.Lock())
            using (IDbTransaction tx = BeginTrans())
            {
                // The dictionary is used as a set, which makes lookups fast and collapses
                // duplicate IDs.
                Dictionary<string, bool> ids = new Dictionary<string, bool>();
                foreach (string id in songIDs)
                {
                    ids[id] = true;
                }
                // An empty filter selects every row, so deleting from the library removes the song
                // from every target's playlists. A device target removes it only from that target.
                foreach (DataRow row in T_PLAYLIST_SONG.Table.Select(targetID == 0 ? string.Empty : string.Format("TARGET_ID={0}", (int)targetID)))
                {
                    if (ids.ContainsKey((string)row["SONG_ID"]))
                    {
                        row.Delete();
                    }
                }
                // Playlist rows are written first, before the song rows they refer to are removed.
                T_PLAYLIST_SONG.Update();
                if (targetID == 0)
                {
                    List<string> pictIDs = new List<string>();
                    int count = 0;
                    foreach (string id in songIDs)
                    {
                        int index = findSongByID(id);
                        if (0 <= index)
                        {
                            DataRow song = getSongDataViewForFind()[index].Row;
                            // PICT_ID is read before Delete, because values of a deleted row can
                            // no longer be read.
                            pictIDs.Add((string)song["PICT_ID"]);
                            foreach (DataRow att in T_SONGATT.Table.Select(string.Format("SONG_ID='{0}'", TableUtilitiy.dbEsc(id, false))))
                            {
                                att.Delete();
                            }
                            song.Delete();
                        }
                        // A progress callback that returns false stops the loop. Songs already
                        // deleted are still written and committed. The count includes IDs that
                        // were not found.
                        if (progress != null && !progress(++count, songIDs.Count))
                        {
                            break;
                        }
                    }
                    _T_SONG_MASTER.Update();
                    T_SONGATT.Update();
                    // Each collected picture is checked only after the song rows are written.
                    foreach (string pictID in pictIDs)
                    {
                        deleteNoUsePicture(pictID);
                    }
                }
                tx.Commit();
            }
        }

        /// <summary>
        /// 指定の曲のうち、そのターゲットのどのプレイリストにも入っていないものを消します。
        /// </summary>
        public void DeleteSpecifiedSongWhichIsNotPlaylist(uint targetID, IList<string> songIDs, ProgressDelegate progress)
        {
            using (this.Lock())
            {
                // The set holds every song that is in some named playlist of the target; the
                // default container is excluded, since every device song is in it.
                Dictionary<string, bool> inPlaylist = new Dictionary<string, bool>();
                foreach (DataRow row in T_PLAYLIST_SONG.Table.Select(string.Format(
                    "TARGET_ID={0} and PLAYLIST_ID <> '{1}'", (int)targetID, Const.GetDefaultContainerID(targetID))))
                {
                    inPlaylist[(string)row["SONG_ID"]] = true;
                }
                List<string> ids = new List<string>();
                foreach (string id in songIDs)
                {
                    if (!inPlaylist.ContainsKey(id))
                    {
                        ids.Add(id);
                    }
                }
                // DeleteSongs takes Lock() again, which nests on the same thread, and deletes only
                // the songs found in no named playlist.
                DeleteSongs(targetID, ids, progress);
            }
        }

        /// <summary>
        /// 登録済みのファイル(実際のパス)とその更新日時(UTC)
        /// </summary>
        public IDictionary<string, DateTime> GetFileDateTimeDictionary(ProgressDelegate progress)
        {
            using (this.Lock())
            {
                ManagedPathContext ctx = ManagedPathContext.Create();
                Dictionary<string, DateTime> result = new Dictionary<string, DateTime>();
                DataTable table = _T_SONG_MASTER.Table;
                int count = 0;
                foreach (DataRow row in table.Rows)
                {
                    // RowState is tested first, because reading SYNC_ACTION from a deleted row
                    // throws. Songs marked SyncAction.DELETE are left out.
                    if (row.RowState != DataRowState.Deleted && (int)row["SYNC_ACTION"] != (int)SyncAction.DELETE)
                    {
                        // The key is the resolved IMPORT_FOLDER joined with FILE_NAME. If two rows
                        // resolve to the same path, the later row's date is kept.
                        string path = Path.Combine(ctx.GetRealPath(new ManagedFilePath((string)row["IMPORT_FOLDER"])), (string)row["FILE_NAME"]);
                        // FILE_DATE must match "yyyy-MM-dd HH:mm:ss" exactly, or ParseExact throws
                        // FormatException. The value is read as UTC and returned with Kind Utc.
                        result[path] = DateTime.ParseExact((string)row["FILE_DATE"], "yyyy'-'MM'-'dd' 'HH':'mm':'ss",
                            DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    }
                    // The total passed to progress counts every row, including skipped ones, so
                    // progress reaches the full count.
                    if (progress != null && !progress(++count, table.Rows.Count))
                    {
                        break;
                    }
                }
                return result;
            }
        }

        public void SetSongAtt(string songID, int attID, int subID, IList<int> intValues, IList<string> strValues)
        {
            setSongAttCore(songID, attID, subID, intValues, strValues);
        }

        public DataTable GetSongAttTable()
        {
            // The live table is returned; callers' edits are not saved until the accessor's Update
            // runs.
            return T_SONGATT.Table;
        }

        public DataTable GetPlaylistAttTable()
        {
            return T_PLAYLISTATT.Table;
        }

        public DataTable GetTable(string tableName)
        {
            return _MasterDatabaseAccessor2.GetTable(this, tableName);
        }

        public IList<string> ReadWatchFolders()
        {
            using (this.Lock())
            {
                List<string> folders = new List<string>();
                foreach (DataRow row in T_WATCHFOLDER.Table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        // Deleted rows are skipped, because their values cannot be read.
                        folders.Add((string)row["FOLDER_PATH"]);
                    }
                }
                return folders;
            }
        }
        #endregion

        #region プレイリスト
        /// <summary>
        /// プレイリスト名→PLAYLIST_ID(既定のコンテナと削除予定のものを除く)
        /// </summary>
        public Dictionary<string, string> GetAllPlaylistNames(uint targetID)
        {
            using (this.Lock())
            {
                Dictionary<string, string> names = new Dictionary<string, string>();
                // The empty name is the default container, so it is not listed.
                foreach (string name in readPlaylists(targetID))
                {
                    if (name != string.Empty)
                    {
                        names[name] = getPlaylistID(targetID, name);
                    }
                }
                return names;
            }
        }

        public string GetPlaylistID(uint targetID, string playlistName)
        {
            return getPlaylistID(targetID, playlistName);
        }

        /// <summary>
        /// 空のプレイリストを作ります。同じ名前があればMusicRecordException(SameName)です。
        /// </summary>
        public void AddNewPlaylist(uint targetID, string playlistName)
        {
            using (this.Lock())
            {
                // The duplicate check ignores rows marked SyncAction.DELETE, as
                // getPlaylistTableRow does.
                if (getPlaylistTableRow(targetID, playlistName) != null)
                {
                    throw new MusicRecordException(_databasePath, "T_PLAYLIST", MusicRecordException.ErrorType.SameName,
                        string.Format("PLAYLIST_NAME='{0}' already exists.", playlistName));
                }
                DataRow row = T_PLAYLIST.Table.NewRow();
                row["TARGET_ID"] = (int)targetID;
                row["PLAYLIST_ID"] = Guid.NewGuid().ToString("D").ToUpper();
                row["PLAYLIST_NAME"] = playlistName;
                // Library playlists start as Nothing; device playlists start as Add so the next
                // sync creates them on the device.
                row["SYNC_ACTION"] = (int)(targetID == 0 ? SyncAction.Nothing : SyncAction.Add);
                row["CREATED"] = row["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
                T_PLAYLIST.Table.Rows.Add(row);
                // Only one table changes here, so no transaction is needed.
                T_PLAYLIST.Update();
            }
        }

        /// <summary>
        /// プレイリストの名前を変えます。新しい名前がすでにあればMusicRecordException(SameName)です。
        /// </summary>
        public void RenamePlaylist(uint targetID, string oldName, string newName)
        {
            using (this.Lock())
            using (IDbTransaction tx = BeginTrans())
            {
                // The new name is checked before the old one is found, so renaming a playlist to
                // its own name throws SameName.
                if (getPlaylistTableRow(targetID, newName) != null)
                {
                    throw new MusicRecordException(_databasePath, "T_PLAYLIST", MusicRecordException.ErrorType.SameName,
                        string.Format("PLAYLIST_NAME='{0}' already exists.", newName));
                }
                // A missing old name throws RECORD_NOT_FOUND inside the transaction, which is then
                // disposed without Commit.
                DataRow row = playlistRow(targetID, oldName);
                row["PLAYLIST_NAME"] = newName;
                markPlaylistChanged(row);
                T_PLAYLIST.Update();
                // The new name is copied onto the playlist's song rows, which carry PLAYLIST_NAME
                // too.
                stampPlaylist(targetID, (string)row["PLAYLIST_ID"], newName);
                tx.Commit();
            }
        }

        /// <summary>
        /// プレイリストとその曲・属性を消します。デバイスのプレイリストの行は次の同期で消えるよう印を付けます。
        /// </summary>
        public void DeletePlaylist(uint targetID, string playlistName)
        {
            using (this.Lock())
            using (IDbTransaction tx = BeginTrans())
            {
                DataRow row = playlistRow(targetID, playlistName);
                string playlistID = (string)row["PLAYLIST_ID"];
                // The filter uses PLAYLIST_ID alone, so both the song rows and the attribute rows
                // of this playlist are matched.
                string filter = string.Format("PLAYLIST_ID='{0}'", TableUtilitiy.dbEsc(playlistID, false));
                foreach (DataRow song in T_PLAYLIST_SONG.Table.Select(filter))
                {
                    song.Delete();
                }
                foreach (DataRow att in T_PLAYLISTATT.Table.Select(filter))
                {
                    att.Delete();
                }
                // Library playlists are removed outright. Device playlists are kept and marked
                // SyncAction.Delete, with a new MODIFIED, so a sync can remove them from the
                // device.
                if (targetID == 0)
                {
                    row.Delete();
                }
                else
                {
                    row["SYNC_ACTION"] = (int)SyncAction.Delete;
                    row["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
                }
                // Child rows are written before the playlist row, all inside one transaction.
                T_PLAYLIST_SONG.Update();
                T_PLAYLISTATT.Update();
                T_PLAYLIST.Update();
                tx.Commit();
            }
        }

        /// <summary>
        /// プレイリストを曲と属性ごと別のターゲットに写します。写し先に同じ名前があればMusicRecordException(SamePlaylistName)です。
        /// </summary>
        public void CopyPlaylist(uint toTarget, uint fromTarget, string playlistName)
        {
            using (this.Lock())
            using (IDbTransaction tx = BeginTrans())
            {
                if (getPlaylistTableRow(toTarget, playlistName) != null)
                {
                    throw new MusicRecordException(_databasePath, "T_PLAYLIST", MusicRecordException.ErrorType.SamePlaylistName,
                        string.Format("PLAYLIST_NAME='{0}' already exists.", playlistName));
                }
                string fromID = (string)playlistRow(fromTarget, playlistName)["PLAYLIST_ID"];
                // The source songs are read before the new playlist is created.
                IList<string> songIDs = readPlaylistSongCore(fromTarget, fromID);
                // AddNewPlaylist and AddPlaylistSongs take Lock() again on this thread and run
                // inside this transaction.
                AddNewPlaylist(toTarget, playlistName);
                // For a device target, AddPlaylistSongs also puts the copied songs into that
                // device's default container.
                AddPlaylistSongs(toTarget, playlistName, fromTarget, songIDs, null);
                string toID = getPlaylistID(toTarget, playlistName);
                foreach (DataRow att in T_PLAYLISTATT.Table.Select(string.Format("PLAYLIST_ID='{0}'", TableUtilitiy.dbEsc(fromID, false))))
                {
                    List<int> intValues = new List<int>();
                    List<string> strValues = new List<string>();
                    // Null cells are skipped, so each list holds only the non-null values, in slot
                    // order.
                    for (int i = 1; i <= 5; i++)
                    {
                        if (!att.IsNull("INT_VALUE" + i)) intValues.Add((int)att["INT_VALUE" + i]);
                        if (!att.IsNull("STR_VALUE" + i)) strValues.Add((string)att["STR_VALUE" + i]);
                    }
                    setPlaylistAttCore(toTarget, toID, (int)att["ATT_ID"], (int)att["ATT_SUB_ID"], intValues, strValues);
                }
                tx.Commit();
            }
        }

        /// <summary>
        /// プレイリスト(""はデバイスの既定のコンテナ)の末尾に曲を足します。デバイスの名前付きプレイリストに
        /// 足した曲は既定のコンテナにも入れます。既定のコンテナには同じ曲を二度入れません。
        /// </summary>
        public void AddPlaylistSongs(uint destTargetID, string playlistName, uint srcTargetID, IList<string> songIDs, ProgressDelegate progress)
        {
            using (this.Lock())
            {
                // Songs added to a named device playlist go into the default container first. The
                // inner call passes "", so it does not recurse again.
                if (destTargetID != 0 && playlistName != string.Empty)
                {
                    AddPlaylistSongs(destTargetID, string.Empty, srcTargetID, songIDs, null);
                }
                DataRow row = playlistRow(destTargetID, playlistName);
                string playlistID = (string)row["PLAYLIST_ID"];
                // Existing order is kept and new songs are appended. Named playlists accept
                // duplicates, but the container does not. For example, container [A, B] plus [B,
                // C] gives [A, B, C], while named [A, B] plus [B, C] gives [A, B, B, C].
                List<string> list = new List<string>(readPlaylistSongCore(destTargetID, playlistID));
                foreach (string id in songIDs)
                {
                    if (playlistName != string.Empty || !list.Contains(id))
                    {
                        list.Add(id);
                    }
                }
                // The whole list is written back, not just the new entries.
                replacePlaylistSongCore(destTargetID, playlistID, list, progress);
                markPlaylistChanged(row);
                T_PLAYLIST.Update();
                // After the song rows are replaced, the names and MODIFIED values are stamped on
                // them.
                stampPlaylist(destTargetID, playlistID, playlistName);
            }
        }

        /// <summary>
        /// プレイリストの曲を指定の順に並べ替えます(入れ替えます)。
        /// </summary>
        public void ReplacePlaylistSong(uint targetID, string playlistName, IList<string> songIDs)
        {
            using (this.Lock())
            {
                DataRow row = playlistRow(targetID, playlistName);
                string playlistID = (string)row["PLAYLIST_ID"];
                // The given list replaces the current songs completely, so IDs left out of it are
                // removed from the playlist.
                replacePlaylistSongCore(targetID, playlistID, songIDs, null);
                markPlaylistChanged(row);
                T_PLAYLIST.Update();
                stampPlaylist(targetID, playlistID, playlistName);
            }
        }

        public void DeletePlaylistSong(uint targetID, string playlistName, IList<int> listSongIDs)
        {
            using (this.Lock())
            {
                DataRow row = playlistRow(targetID, playlistName);
                // Only the playlist row is marked changed; unlike add and replace, the remaining
                // song rows are not restamped.
                deletePlaylistSongCore(targetID, (string)row["PLAYLIST_ID"], listSongIDs, null);
                markPlaylistChanged(row);
                T_PLAYLIST.Update();
            }
        }

        /// <summary>
        /// T_PLAYLISTの行。なければMusicRecordException(RECORD_NOT_FOUND)です。
        /// </summary>
        private DataRow playlistRow(uint targetID, string playlistName)
        {
            // Rows marked SyncAction.DELETE are not found, so editing a playlist that is waiting
            // for deletion throws RECORD_NOT_FOUND.
            DataRow row = getPlaylistTableRow(targetID, playlistName);
            if (row == null)
            {
                throw new MusicRecordException(_databasePath, "T_PLAYLIST", MusicRecordException.ErrorType.RECORD_NOT_FOUND,
                    string.Format("PLAYLIST_NAME='{0}' not found.", playlistName));
            }
            return row;
        }

        /// <summary>
        /// プレイリストの行に変更の時刻を付け、デバイスのものは次の同期で書き換わるようにします。
        /// </summary>
        private static void markPlaylistChanged(DataRow row)
        {
            row["MODIFIED"] = TableUtilitiy.CurrentDateTimeStr();
            // Only device playlists in state Nothing become Change. A playlist still in Add stays
            // Add, so it is still created at sync; library playlists (target 0) keep their state.
            if ((int)row["TARGET_ID"] != 0 && (int)row["SYNC_ACTION"] == (int)SyncAction.Nothing)
            {
                row["SYNC_ACTION"] = (int)SyncAction.Change;
            }
        }

        /// <summary>
        /// プレイリストの曲の行にプレイリスト名を入れ、既定のコンテナの行のMODIFIEDを曲のMODIFIEDに合わせます
        /// (同期はこれで曲の変更を見分けます)。
        /// </summary>
        private void stampPlaylist(uint targetID, string playlistID, string playlistName)
        {
            // The default container's ID comes from the target, so container rows are recognised
            // without a name check.
            bool bContainer = playlistID == Const.GetDefaultContainerID(targetID);
            string now = TableUtilitiy.CurrentDateTimeStr();
            DataView songs = getSongDataViewForFind();
            foreach (DataRow row in T_PLAYLIST_SONG.Table.Select(string.Format("PLAYLIST_ID='{0}'", TableUtilitiy.dbEsc(playlistID, false))))
            {
                // Rows of a named playlist get the current time. Container rows get their song's
                // MODIFIED, or keep their own when the song is not found.
                string modified = now;
                if (bContainer)
                {
                    int index = songs.Find((string)row["SONG_ID"]);
                    modified = index < 0 ? (string)row["MODIFIED"] : (string)songs[index]["MODIFIED"];
                }
                else if (row.RowState == DataRowState.Unchanged && (string)row["PLAYLIST_NAME"] == playlistName)
                {
                    // Rows of a named playlist that are unchanged and already carry the name are
                    // skipped, so only new or edited rows get a new time.
                    continue;
                }
                // Each value is assigned only when it differs, so rows that already match are not
                // changed by these lines.
                if ((string)row["PLAYLIST_NAME"] != playlistName) row["PLAYLIST_NAME"] = playlistName;
                if ((string)row["MODIFIED"] != modified) row["MODIFIED"] = modified;
                // Only newly added rows get CREATED; existing rows keep theirs.
                if (row.RowState == DataRowState.Added) row["CREATED"] = now;
            }
            T_PLAYLIST_SONG.Update();
        }

        /// <summary>
        /// 書き換えた曲の、デバイスの既定のコンテナの行のMODIFIEDを曲に合わせます。
        /// </summary>
        private void stampPlaylistSongs(IList<string> songIDs)
        {
            // Songs are found in the same view that findSongByID indexes, keyed by SONG_ID.
            DataView songs = getSongDataViewForFind();
            Dictionary<string, bool> ids = new Dictionary<string, bool>();
            foreach (string id in songIDs)
            {
                ids[id] = true;
            }
            foreach (DataRow row in T_PLAYLIST_SONG.Table.Rows)
            {
                // Deleted rows are skipped, because reading them throws. A row is stamped only if
                // its song is in the list and it sits in the default container of its own
                // TARGET_ID.
                if (row.RowState == DataRowState.Deleted || !ids.ContainsKey((string)row["SONG_ID"])
                    || (string)row["PLAYLIST_ID"] != Const.GetDefaultContainerID((uint)(int)row["TARGET_ID"]))
                {
                    continue;
                }
                int index = songs.Find((string)row["SONG_ID"]);
                // A song that is not found, or a row that already matches, is left as it is.
                if (0 <= index && (string)row["MODIFIED"] != (string)songs[index]["MODIFIED"])
                {
                    row["MODIFIED"] = songs[index]["MODIFIED"];
                }
            }
            T_PLAYLIST_SONG.Update();
        }
        #endregion

        #region 計算列
        /// <summary>
        /// The relation names are referenced by the Child(...) and Parent(...) expressions in
        /// defineExpressions.
        /// </summary>
        private const string REL_SONG_SONGATT = "REL_SONG_SONGATT";
        private const string REL_SONG_PLAYLISTSONG = "REL_SONG_PLAYLISTSONG";
        private const string REL_PLAYLISTSONG_SONGATT = "REL_PLAYLISTSONG_SONGATT";
        private const string REL_PLAYLIST_PLAYLISTATT = "REL_PLAYLIST_PLAYLISTATT";

        /// <summary>
        /// ビューが使う計算列を定義して付けます。曲の属性(T_SONGATT)とプレイリストの属性(T_PLAYLISTATT)の
        /// 1行をそれぞれ列にし(AMG 1004/1、分析 1001/0、クロスフェード 2001/1、スマートプレイリスト 2002/1)、
        /// T_PLAYLIST_SONGには曲の列をT_SONG_MASTERから引きます。
        /// </summary>
        private void defineExpressions()
        {
            // A DataRelation needs both tables in the same DataSet, so the five related tables are
            // collected in a new one.
            DataSet ds = new DataSet();
            foreach (MasterTableAccessor ta in new MasterTableAccessor[] { _T_SONG_MASTER, T_SONGATT, T_PLAYLIST, T_PLAYLIST_SONG, T_PLAYLISTATT })
            {
                ds.Tables.Add(ta.Table);
            }
            DataTable song = _T_SONG_MASTER.Table;
            DataTable listSong = T_PLAYLIST_SONG.Table;
            // false means no constraints are created, so song rows without attributes, and
            // playlist rows whose song or attributes are absent, are still allowed.
            ds.Relations.Add(new DataRelation(REL_SONG_SONGATT, song.Columns["SONG_ID"], T_SONGATT.Table.Columns["SONG_ID"], false));
            ds.Relations.Add(new DataRelation(REL_SONG_PLAYLISTSONG, song.Columns["SONG_ID"], listSong.Columns["SONG_ID"], false));
            ds.Relations.Add(new DataRelation(REL_PLAYLISTSONG_SONGATT, listSong.Columns["SONG_ID"], T_SONGATT.Table.Columns["SONG_ID"], false));
            ds.Relations.Add(new DataRelation(REL_PLAYLIST_PLAYLISTATT, T_PLAYLIST.Table.Columns["PLAYLIST_ID"], T_PLAYLISTATT.Table.Columns["PLAYLIST_ID"], false));

            // 属性の1行の値だけを持つ列(他の行はnull)
            string[,] songAtt = {
                { "_A1004_I1", "1004", "1", "INT_VALUE1" }, { "_A1004_I2", "1004", "1", "INT_VALUE2" }, { "_A1004_I3", "1004", "1", "INT_VALUE3" },
                { "_A1004_S1", "1004", "1", "STR_VALUE1" }, { "_A1004_S2", "1004", "1", "STR_VALUE2" }, { "_A1004_S4", "1004", "1", "STR_VALUE4" },
                { "_A1001_I1", "1001", "0", "INT_VALUE1" }, { "_A1001_I3", "1001", "0", "INT_VALUE3" }, { "_A1001_I4", "1001", "0", "INT_VALUE4" },
            };
            // Each entry is a column name, ATT_ID, ATT_SUB_ID and source column. For example,
            // _A1004_I1 becomes IIF(ATT_ID=1004 AND ATT_SUB_ID=1, INT_VALUE1, NULL), which is
            // typed int because its source starts with INT.
            for (int i = 0; i < songAtt.GetLength(0); i++)
            {
                T_SONGATT.TableDirect.Define(songAtt[i, 0], songAtt[i, 3].StartsWith("INT") ? typeof(int) : typeof(string),
                    string.Format("IIF(ATT_ID={0} AND ATT_SUB_ID={1}, {2}, NULL)", songAtt[i, 1], songAtt[i, 2], songAtt[i, 3]), null);
            }
            // The same pattern applies to playlist attributes: one column per wanted value, null
            // on every row except the matching attribute.
            T_PLAYLISTATT.TableDirect.Define("_P2002_I1", typeof(int), "IIF(ATT_ID=2002 AND ATT_SUB_ID=1, INT_VALUE1, NULL)", null);
            T_PLAYLISTATT.TableDirect.Define("_P2002_S1", typeof(string), "IIF(ATT_ID=2002 AND ATT_SUB_ID=1, STR_VALUE1, NULL)", null);
            T_PLAYLISTATT.TableDirect.Define("_P2001_I1", typeof(int), "IIF(ATT_ID=2001 AND ATT_SUB_ID=1, INT_VALUE1, NULL)", null);
            // Each attribute row holds only its own value and null elsewhere, so Max over a
            // playlist's attribute rows gives that value, or null when the playlist has no such
            // row.
            T_PLAYLIST.TableDirect.Define("_DYN_MOD", typeof(int), string.Format("Max(Child({0})._P2002_I1)", REL_PLAYLIST_PLAYLISTATT), null);
            T_PLAYLIST.TableDirect.Define("_DYN_DAT", typeof(string), string.Format("Max(Child({0})._P2002_S1)", REL_PLAYLIST_PLAYLISTATT), null);
            T_PLAYLIST.TableDirect.Define("_CFD_ON", typeof(int), string.Format("Max(Child({0})._P2001_I1)", REL_PLAYLIST_PLAYLISTATT), null);

            // T_PLAYLIST_SONGにない曲の列
            foreach (DataColumn col in song.Columns)
            {
                // Song columns that T_PLAYLIST_SONG lacks are read from the parent song. Columns
                // it already has, such as MODIFIED, keep its own values, which stampPlaylist
                // writes.
                if (!listSong.Columns.Contains(col.ColumnName))
                {
                    T_PLAYLIST_SONG.TableDirect.Define(col.ColumnName, col.DataType,
                        string.Format("Parent({0}).{1}", REL_SONG_PLAYLISTSONG, col.ColumnName), null);
                }
            }
            // Each pair maps a display column to an attribute column. Sources starting with
            // _A1004_S are strings, and the rest are ints.
            string[,] songCols = {
                { "_AMG_TRK_STS", "_A1004_I1" }, { "_AMG_ALB_STS", "_A1004_I2" }, { "_AMG_ART_STS", "_A1004_I3" },
                { "_AMG_TRK_ID", "_A1004_S1" }, { "_AMG_ART_ID", "_A1004_S2" }, { "_AMG_ALB_ID", "_A1004_S4" },
                { "_SOM_X", "_A1001_I1" }, { "_ZAP_S", "_A1001_I3" }, { "_ANA_F", "_A1001_I4" },
            };
            foreach (MasterTableAccessor ta in new MasterTableAccessor[] { _T_SONG_MASTER, T_PLAYLIST_SONG })
            {
                // Both relations join on SONG_ID, so a library row and a playlist row of the same
                // song show the same attribute values.
                string rel = ta == _T_SONG_MASTER ? REL_SONG_SONGATT : REL_PLAYLISTSONG_SONGATT;
                for (int i = 0; i < songCols.GetLength(0); i++)
                {
                    ta.TableDirect.Define(songCols[i, 0], songCols[i, 1].StartsWith("_A1004_S") ? typeof(string) : typeof(int),
                        string.Format("Max(Child({0}).{1})", rel, songCols[i, 1]), null);
                }
                // 分析の状態: 1001/0の行がない=分析できなかった、フラグがAnalyzed=分析済み、それ以外=未分析
                ta.TableDirect.Define("_SOM_STAT", typeof(int), string.Format(
                    "IIF(IsNull(_ANA_F, -1) = -1, 5, IIF(_ANA_F = {0}, 4, 1))", (int)AnalysisFlag.Analyzed), null);
                // ファイルリストが読む列: ライブラリの曲のID、再生状態(画面が書き込む列)
                ta.TableDirect.Define("MASTER_SONG_ID", typeof(string), "SONG_ID", null);
                // A null expression makes PLAY_STATUS a plain, writable column.
                ta.TableDirect.Define("PLAY_STATUS", typeof(int), null, null);
            }
            // ライブラリの曲はリスト内の曲IDを持たない
            _T_SONG_MASTER.TableDirect.Define("LISTSONG_ID", typeof(int), "0", null);
            // Every Define call comes first. SetAllExpression then applies them with
            // EnableFunction from Setup, starting with the attribute tables that the later tables
            // aggregate.
            foreach (MasterTableAccessor ta in new MasterTableAccessor[] { T_SONGATT, T_PLAYLISTATT, _T_SONG_MASTER, T_PLAYLIST_SONG, T_PLAYLIST })
            {
                ta.TableDirect.SetAllExpression(_initParam.EnableFunction);
            }
        }

        /// <summary>
        /// BeginTransと同じです。曲の計算列は外しません: 開いているビュー(バックグラウンド検索など)がその列で絞り込んでいます。
        /// </summary>
        public IDbTransaction BeginTrans2()
        {
            // Returns the same kind of transaction as BeginTrans, including its lock.
            return BeginTrans();
        }
        #endregion
    }
}
