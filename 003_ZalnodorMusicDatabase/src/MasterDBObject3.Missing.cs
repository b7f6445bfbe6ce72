using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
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
        public static void Setup(DBInitParameter param)
        {
            _initParam = param;
        }

        public static IMasterDatabase2 Create()
        {
            return new MasterDBObject3();
        }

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
            if (!File.Exists(path))
            {
                throw new MusicDatabaseException(path, MusicDatabaseException.ErrorType.FileNotFound);
            }
            CloseDatabase();

            DbConnection conn = createConnection(path);
            try
            {
                // SQLite opens any file lazily; reading the version row proves it is our database.
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select count(*) from T_DBATT";
                    cmd.ExecuteScalar();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Dispose();
                throw new MusicDatabaseException(path, MusicDatabaseException.ErrorType.CannotOpen, ex.Message, ex);
            }
            attach(conn, path);
        }

        /// <summary>
        /// スキーマ(Resources.CreateStatement、デバイス用はCreateStatementBasic)を実行してファイルを作ります。
        /// 開くのはOpenDatabaseです。
        /// </summary>
        public void CreateDatabase(string path)
        {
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
            CloseDatabase();
            DbConnection conn = createConnection(":memory:");
            conn.Open();
            createSchema(conn);
            _bMemoryDatabase = true;
            attach(conn, ":memory:");
        }

        public void CloseDatabase()
        {
            foreach (MasterTableAccessor ta in allAccessors())
            {
                if (ta != null)
                {
                    ta.Dispose();
                }
            }
            _T_SONG_MASTER = T_PICT = T_PLAYLIST = T_PLAYLIST_SONG = T_PLAYLISTATT = T_SONGATT = T_INFO = T_TARGET = T_DBATT = T_WATCHFOLDER = null;
            _view_T_SONG_MASTER = _view_T_SONG_TARGET = _view_T_SONGATT = _view_T_PLAYLISTATT = _view_T_INFO = null;
            if (_conn != null)
            {
                _conn.Dispose();
                _conn = null;
                SQLiteConnection.ClearAllPools();
            }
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
            DbConnection conn = DatabaseObjectBuilder.GetProviderFactory().CreateConnection();
            SQLiteConnectionStringBuilder csb = new SQLiteConnectionStringBuilder();
            csb.DataSource = path;
            conn.ConnectionString = csb.ConnectionString;
            return conn;
        }

        private void createSchema(DbConnection conn)
        {
            using (DbTransaction trans = conn.BeginTransaction())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.Transaction = trans;
                cmd.CommandText = _bUSBDatabase
                    ? Properties.Resources.CreateStatementBasic
                    : Properties.Resources.CreateStatement;
                cmd.ExecuteNonQuery();
                cmd.CommandText = string.Format(Properties.Resources.SetVersionSQLFmt, _CurrentSchemaVersion);
                cmd.ExecuteNonQuery();
                trans.Commit();
            }
        }

        private void attach(DbConnection conn, string path)
        {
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
        }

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

        private ParamsView _finalFilteredView;
        private List<string> _artistNames = new List<string>();
        private List<string> _albumNames = new List<string>();
        private string[] _selectedArtistNames = EMPTY_STRINGS;
        private string[] _selectedAlbumNames = EMPTY_STRINGS;
        private SearchColumn _searchColumn;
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
            if (_finalFilteredView == null)
            {
                _finalFilteredView = new ParamsView();
            }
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
            setupContainerView(targetID, string.Empty);
        }

        /// <summary>
        /// 指定のコンテナの曲のビューを作ります。ビューは呼び出し側がDisposeします。
        /// </summary>
        public DataView CreateCustomFilteredView(uint targetID, string playlistName, string[] artistNames, string[] albumNames)
        {
            using (this.Lock())
            {
                ParamsView view = new ParamsView();
                setupDataViewParam(view, targetID, playlistName, artistNames, albumNames, 0, string.Empty);
                return view;
            }
        }

        /// <summary>
        /// T_PLAYLISTの行(削除予定のものを除く)。なければnull。
        /// </summary>
        private DataRow getPlaylistTableRow(uint targetID, string playlistName)
        {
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
            string latest = string.Empty;
            foreach (DataRow row in T_PLAYLIST_SONG.Table.Select(string.Format(
                "TARGET_ID={0} and PLAYLIST_ID='{1}'", (int)targetID, TableUtilitiy.dbEsc(playlistID, false))))
            {
                string modified = (string)row["MODIFIED"];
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
            const int limitSeconds = 4800;
            Dictionary<string, int> totals = new Dictionary<string, int>();
            DataView songs = getSongDataViewForFind();
            foreach (DataRow row in T_PLAYLIST_SONG.Table.Select(string.Format("TARGET_ID={0}", (int)targetID)))
            {
                string playlistID = (string)row["PLAYLIST_ID"];
                int index = songs.Find((string)row["SONG_ID"]);
                int duration = index < 0 ? 0 : (int)songs[index]["DURATION"];
                int total;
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
                int maxID = 0;
                foreach (DataRow r in table.Rows)
                {
                    maxID = Math.Max(maxID, (int)r["TARGET_ID"]);
                }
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
                T_TARGET.Update();
            }
        }

        /// <summary>
        /// T_TARGETのデバイスの行を書き換えます。
        /// </summary>
        public void UpdateDevice(ITargetDevice dev)
        {
            using (this.Lock())
            {
                DataRow[] rows = T_TARGET.Table.Select(string.Format("TARGET_ID={0}", (int)dev.TargetID));
                if (rows.Length == 0)
                {
                    throw new MusicRecordException(_databasePath, "T_TARGET", MusicRecordException.ErrorType.RECORD_NOT_FOUND,
                        string.Format("TARGET_ID={0} not found.", dev.TargetID));
                }
                deviceToRow(rows[0], dev);
                T_TARGET.Update();
            }
        }

        /// <summary>
        /// T_TARGETに登録されているデバイス
        /// </summary>
        public ITargetDictionary ReadDevices()
        {
            using (this.Lock())
            {
                TargetDictionary result = new TargetDictionary();
                foreach (DataRow row in T_TARGET.Table.Rows)
                {
                    ITargetDevice dev = deviceFromRow(row);
                    result.Add(dev.TargetID, dev);
                }
                return result;
            }
        }

        private void deviceToRow(DataRow row, ITargetDevice dev)
        {
            row["TARGET_KIND"] = dev is ICDRDevice ? 1 : 0;
            row["TARGET_FOLDER"] = dev.TargetFolder.ManagedPath;
            row["ICON_IMAGE"] = dev.Icon != null ? (object)dev.Icon.Bytes : DBNull.Value;
            row["TARGET_NAME"] = dev.TargetName;
            row["TARGET_SIZE"] = (int)dev.TargetSize;
            row["TARGET_PLAYER"] = dev.TargetPlayer;
            row["TARGET_CLASS"] = dev.GetType().Name;
            row["EXTEND_PROPERTY"] = extendInfoToString(getTargetExtendInfo(dev));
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
            StandardTargetDevice dev = (StandardTargetDevice)((int)row["TARGET_KIND"] == 1
                ? StandardTargetDevice.CreateCDRDevice(name, root, size, icon, FileMask.Any)
                : StandardTargetDevice.CreateUSBDevice(name, root, size, icon, FileMask.Any));
            dev.TargetID = (uint)(int)row["TARGET_ID"];
            dev.TargetPlayer = (string)row["TARGET_PLAYER"];
            dev.ExtendInfo = extendInfoFromString((string)row["EXTEND_PROPERTY"]);
            return dev;
        }

        private TargetExtendInfo getTargetExtendInfo(ITargetDevice dev)
        {
            StandardTargetDevice std = dev as StandardTargetDevice;
            return (std != null && std.ExtendInfo != null) ? std.ExtendInfo : new TargetExtendInfo();
        }

        private void setTargetExtendInfo(ITargetDevice dev, TargetExtendInfo info)
        {
            StandardTargetDevice std = dev as StandardTargetDevice;
            if (std != null)
            {
                std.ExtendInfo = info;
            }
        }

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
            return CopyTableWithAction(view, new RowCopyDelegate(TableUtilitiy.StandardRowCopy));
        }

        private DataTable CopyTableWithAction(DataView view, RowCopyDelegate copy)
        {
            DataTable table = new DataTable(view.Table.TableName);
            foreach (DataColumn col in view.Table.Columns)
            {
                DataColumn newCol = new DataColumn(col.ColumnName, col.DataType);
                newCol.DefaultValue = col.DefaultValue;
                table.Columns.Add(newCol);
            }
            foreach (DataRowView rowView in view)
            {
                DataRow row = table.NewRow();
                copy(row, rowView.Row);
                table.Rows.Add(row);
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// 同じ順に並んだ2つのビューを突き合わせ、syncをdstに合わせます(Addはdstの行を足し、Deleteはsyncの行を消し、
        /// Updateはdstの行で書き換えます)。何か変えたらtrueを返します。
        /// </summary>
        private bool TableSync(DataView sync, DataView dst, RowCompDelegate comp, RowCopyDelegate copy, bool bSongMaster)
        {
            List<DataRow> adds = new List<DataRow>();
            List<DataRow> deletes = new List<DataRow>();
            List<KeyValuePair<DataRow, DataRow>> updates = new List<KeyValuePair<DataRow, DataRow>>();
            int i = 0;
            int j = 0;
            while (i < sync.Count || j < dst.Count)
            {
                if (sync.Count <= i)
                {
                    adds.Add(dst[j++].Row);
                    continue;
                }
                if (dst.Count <= j)
                {
                    deletes.Add(sync[i++].Row);
                    continue;
                }
                DataRow rowSync = sync[i].Row;
                DataRow rowDst = dst[j].Row;
                switch (comp(rowSync, rowDst))
                {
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
                    default:
                        i++;
                        j++;
                        break;
                }
            }
            DataTable table = sync.Table;
            foreach (KeyValuePair<DataRow, DataRow> pair in updates)
            {
                copy(pair.Key, pair.Value);
            }
            foreach (DataRow row in deletes)
            {
                row.Delete();
            }
            foreach (DataRow rowDst in adds)
            {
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
            Dictionary<string, bool> pictIDs = new Dictionary<string, bool>();
            foreach (DataRow song in songs.Values)
            {
                string pictID = song.IsNull("PICT_ID") ? string.Empty : (string)song["PICT_ID"];
                if (pictID != string.Empty)
                {
                    pictIDs[pictID] = true;
                }
            }
            DataTable table = T_PICT.Table.Clone();
            foreach (DataRow row in T_PICT.Table.Rows)
            {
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
            object value = table.Compute(expression, filter);
            return (value == null || value is DBNull) ? 0 : Convert.ToInt64(value);
        }

        /// <summary>
        /// 空になったサブフォルダを下から消します(path自身は残します)。
        /// </summary>
        private void deleteEmptySubFolder(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }
            foreach (string dir in Directory.GetDirectories(path))
            {
                deleteEmptySubFolder(dir);
                try
                {
                    if (Directory.GetFileSystemEntries(dir).Length == 0)
                    {
                        Directory.Delete(dir);
                    }
                }
                catch (IOException e)
                {
                    ExceptionLog.Write(e, "deleteEmptySubFolder({0})", dir);
                }
            }
        }

        /// <summary>
        /// デバイスの管理フォルダにItemInfo.ini(機種と転送の設定)を書きます。
        /// </summary>
        private void writeConfigSettings(ManagedPathContext ctx, ITargetDevice dev)
        {
            string folder = ctx.GetRealPath2(dev.SystemFolder);
            if (folder == string.Empty)
            {
                throw new DirectoryNotFoundException(dev.SystemFolder.ManagedPath);
            }
            Directory.CreateDirectory(folder);
            TargetExtendInfo info = getTargetExtendInfo(dev);
            using (StreamWriter writer = new StreamWriter(Path.Combine(folder, "ItemInfo.ini"), false, System.Text.Encoding.Unicode))
            {
                writer.WriteLine("[ItemInfo]");
                writer.WriteLine("Name={0}", dev.TargetName);
                writer.WriteLine("ModelType={0}", info.ModelType);
                writer.WriteLine("ModelName={0}", info.ModelName);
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
                string folder = ((string)rSrc["IMPORT_FOLDER"]).Replace('\\', '/');
                int volumeEnd = folder.StartsWith("[") ? folder.IndexOf(']') : folder.IndexOf(':');
                if (0 <= volumeEnd)
                {
                    folder = folder.Substring(volumeEnd + 1);
                }
                folder = folder.Trim('/');
                return folder.Length == 0 ? string.Empty : folder + "/";
            }

            public string CnvTargetFile(DataRow rSrc)
            {
                return (string)rSrc["FILE_NAME"];
            }

            public RowCompResult Comp(DataRow rDst, DataRow rSrc)
            {
                int compResult = ((string)rSrc["SONG_ID"]).CompareTo((string)rDst["SONG_ID"]);
                if (compResult < 0)
                {
                    return RowCompResult.Add;
                }
                if (0 < compResult)
                {
                    return RowCompResult.Delete;
                }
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
            return new AutoOpenCloseTransaction3(this, Lock(), _conn);
        }

        /// <summary>
        /// このオブジェクトのロック(同じスレッドでは入れ子にできます)
        /// </summary>
        public LockProc Lock()
        {
            return new LockProc(new LockMe(this, "MasterDBObject3"));
        }
        #endregion
    }
}
