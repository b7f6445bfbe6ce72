/*
 * Upgrades and inspects SQLite music database files, opening them directly through
 * DatabaseObjectBuilder's provider factory. Both update methods copy a source file and run a fixed
 * list of cleanup statements inside one transaction. On any failure they delete what they wrote
 * and rethrow, and the backup variant also tries to restore the source.
 * UpdateDBVersioAndProductType writes version metadata and ignores errors. GetDBFormatVersion
 * reads that metadata back into a DBFormatVersion, which parses a dotted version into four
 * integers and compares versions part by part.
 */
using System;
using System.Data.Common;
using System.IO;

namespace Zalnodor.Music.Database
{
    using File = System.IO.File;

    /// <summary>
    /// データベースファイルのフォーマット更新を行うクラス
    /// </summary>
    public static class DatabaseUpdater
    {
        #region メソッド

        /// <summary>
        /// KME2形式のファイルをコピーしてKME3形式に更新します。
        /// 失敗した場合はコピー先のファイルを削除します。
        /// </summary>
        /// <param name="fileKME2"></param>
        /// <param name="fileKME3"></param>
        public static void UpdateKME2ToKME3(string fileKME2, string fileKME3)
        {
            if (!File.Exists(fileKME2))
            {
                // A default FileNotFoundException is built only to borrow its standard message, so
                // the thrown exception carries that message plus the missing file name.
                FileNotFoundException notFound = new FileNotFoundException();
                throw new FileNotFoundException(notFound.Message, fileKME2);
            }
            if (!Directory.Exists(Path.GetDirectoryName(fileKME3)))
            {
                throw new DirectoryNotFoundException();
            }
            // The copy overwrites an existing fileKME3. It sits outside the try, so a failed copy
            // propagates without the cleanup below.
            File.Copy(fileKME2, fileKME3, true);
            try
            {
                DbProviderFactory fact = DatabaseObjectBuilder.GetProviderFactory();
                using (DbConnection conn = fact.CreateConnection())
                {
                    conn.ConnectionString = string.Format("data source={0}", fileKME3);
                    conn.Open();
                    using (DbTransaction trans = conn.BeginTransaction())
                    {
                        // Order matters: the T_PLAYLISTATT delete finds its rows through playlists
                        // with a non-zero TARGET_ID, so it must run before those playlists are
                        // deleted or it would match nothing. The other statements drop song
                        // attributes and pictures no longer referenced by T_SONG_MASTER and clear
                        // all targets and target pictures. The last statement adds an ATT_ID 1004,
                        // ATT_SUB_ID 1 attribute with zero and empty values to every song that
                        // lacks one.
                        string[] sqls = new string[]
                        {
                            "delete from T_SONGATT where not exists(select * from T_SONG_MASTER m where m.SONG_ID = T_SONGATT.SONG_ID) ;",
                            "delete from T_SONG_TARGET ;",
                            "delete from T_PLAYLISTATT where exists(select * from T_PLAYLIST p where p.TARGET_ID <> 0 and p.PLAYLIST_ID = T_PLAYLISTATT.PLAYLIST_ID) ;",
                            "delete from T_PLAYLIST_SONG where TARGET_ID <> 0 ;",
                            "delete from T_PLAYLIST where TARGET_ID <> 0 ;",
                            "delete from T_TARGET ;",
                            "delete from T_TARGETPICT ;",
                            "delete from T_PICT where not exists(select * from T_SONG_MASTER m where m.PICT_ID = T_PICT.PICT_ID) ;",
                            "insert into T_SONGATT (SONG_ID, ATT_ID, ATT_SUB_ID,   INT_VALUE1, INT_VALUE2, INT_VALUE3, INT_VALUE4, INT_VALUE5,   STR_VALUE1, STR_VALUE2, STR_VALUE3, STR_VALUE4, STR_VALUE5)select SONG_ID, 1004, 1,  0, 0, 0, 0, 0, '', '', '','','' from T_SONG_MASTER where not exists(select * from T_SONGATT where SONG_ID=T_SONG_MASTER.SONG_ID and ATT_ID=1004 and ATT_SUB_ID=1) ;",
                        };
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            foreach (string sql in sqls)
                            {
                                cmd.CommandText = sql;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        trans.Commit();
                    }
                    // Runs after the commit, outside the transaction. It creates T_INFO from the
                    // resource script and stores "3.0" through the version format string, and a
                    // failure here still deletes fileKME3 in the catch below.
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = Properties.Resources.CreateTable_T_INFO;
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = string.Format(Properties.Resources.SetVersionSQLFmt, "3.0");
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                // Cleanup is best effort: a failing delete is ignored so the original exception is
                // the one rethrown.
                if (File.Exists(fileKME3))
                {
                    try
                    {
                        File.Delete(fileKME3);
                    }
                    catch (Exception)
                    {
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// バックアップを取ってからKME2形式のファイルを更新します。
        /// fileKME3が指定された場合はそちらにコピーしてから更新します。
        /// 失敗した場合は更新対象を削除し、バックアップから戻します。
        /// </summary>
        /// <param name="fileKME2"></param>
        /// <param name="fileKME3"></param>
        /// <param name="backupFileName"></param>
        /// <param name="formatVersion"></param>
        /// <param name="productType"></param>
        public static void UpdateFromKME2withBackup(string fileKME2, string fileKME3, string backupFileName, string formatVersion, string productType)
        {
            if (!File.Exists(fileKME2))
            {
                FileNotFoundException notFound = new FileNotFoundException();
                throw new FileNotFoundException(notFound.Message, fileKME2);
            }
            string backupDir = Path.GetDirectoryName(backupFileName);
            if (!Directory.Exists(backupDir))
            {
                // Creates the backup folder on demand, unlike UpdateKME2ToKME3, which requires its
                // destination folder to exist.
                Directory.CreateDirectory(backupDir);
            }
            string targetFile = fileKME2;
            File.Copy(fileKME2, backupFileName, true);
            if (!string.IsNullOrEmpty(fileKME3))
            {
                // This copy does not overwrite. An existing fileKME3 makes it throw before any
                // update runs, leaving the backup already written.
                File.Copy(fileKME2, fileKME3);
                targetFile = fileKME3;
            }
            try
            {
                DbProviderFactory fact = DatabaseObjectBuilder.GetProviderFactory();
                using (DbConnection conn = fact.CreateConnection())
                {
                    conn.ConnectionString = string.Format("data source={0}", targetFile);
                    conn.Open();
                    using (DbTransaction trans = conn.BeginTransaction())
                    {
                        // Narrower than the UpdateKME2ToKME3 cleanup: targets and playlists with
                        // their songs and attributes are kept. The attribute added to songs
                        // lacking it is ATT_ID 1001, ATT_SUB_ID 0.
                        string[] sqls = new string[]
                        {
                            "delete from T_SONGATT where not exists(select * from T_SONG_MASTER m where m.SONG_ID = T_SONGATT.SONG_ID) ;",
                            "delete from T_SONG_TARGET ;",
                            "delete from T_TARGETPICT ;",
                            "delete from T_PICT where not exists(select * from T_SONG_MASTER m where m.PICT_ID = T_PICT.PICT_ID) ;",
                            "insert into T_SONGATT (SONG_ID, ATT_ID, ATT_SUB_ID,   INT_VALUE1, INT_VALUE2, INT_VALUE3, INT_VALUE4, INT_VALUE5,   STR_VALUE1, STR_VALUE2, STR_VALUE3, STR_VALUE4, STR_VALUE5)select SONG_ID, 1001, 0,  0, 0, 0, 0, 0, '', '', '','','' from T_SONG_MASTER where not exists(select * from T_SONGATT where SONG_ID=T_SONG_MASTER.SONG_ID and ATT_ID=1001 and ATT_SUB_ID=0) ;",
                        };
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            foreach (string sql in sqls)
                            {
                                cmd.CommandText = sql;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        trans.Commit();
                    }
                }
            }
            catch (Exception)
            {
                // With no fileKME3, targetFile is fileKME2 itself, so the partly updated source is
                // deleted and the copy below restores it from the backup. With fileKME3 given,
                // only that copy is deleted; fileKME2 still exists, so the non-overwriting restore
                // copy throws and is ignored, leaving the source untouched.
                if (File.Exists(targetFile))
                {
                    try
                    {
                        File.Delete(targetFile);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (File.Exists(backupFileName))
                {
                    try
                    {
                        File.Copy(backupFileName, fileKME2);
                    }
                    catch
                    {
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// DBのフォーマットバージョンと製品種別を設定します。
        /// 失敗しても例外は投げません。
        /// </summary>
        /// <param name="dbfilePath"></param>
        /// <param name="formatVersion"></param>
        /// <param name="productType"></param>
        public static void UpdateDBVersioAndProductType(string dbfilePath, string formatVersion, string productType)
        {
            // Every exception, whether from a missing file or a failing statement, is swallowed,
            // so callers get no sign of failure.
            try
            {
                DbProviderFactory fact = DatabaseObjectBuilder.GetProviderFactory();
                using (DbConnection conn = fact.CreateConnection())
                {
                    conn.ConnectionString = string.Format("data source={0}", dbfilePath);
                    conn.Open();
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        // Both values are quote-escaped before being formatted into the resource
                        // SQL, and a null value is formatted as an empty string.
                        cmd.CommandText = string.Format(Properties.Resources.SetDBVersionAndProductType, _escapeSqlString(formatVersion), _escapeSqlString(productType));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// SQL文字列リテラルに埋め込むため、シングルクォートをエスケープします。
        /// </summary>
        private static string _escapeSqlString(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal; for
            // example, it's becomes it''s. Null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// DBのフォーマットバージョンを取得します。
        /// 取得できない場合はnullを返します。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static DBFormatVersion GetDBFormatVersion(string fileName)
        {
            if (!File.Exists(fileName))
            {
                FileNotFoundException notFound = new FileNotFoundException();
                throw new FileNotFoundException(notFound.Message, fileName);
            }
            DBFormatVersion version = null;
            try
            {
                DbProviderFactory fact = DatabaseObjectBuilder.GetProviderFactory();
                using (DbConnection conn = fact.CreateConnection())
                {
                    conn.ConnectionString = string.Format("data source={0}", fileName);
                    conn.Open();
                    // The transaction is never committed, so disposing it rolls back; only a
                    // select runs inside it.
                    using (conn.BeginTransaction())
                    {
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "select STR_VALUE1, STR_VALUE2 from T_DBATT where ((ATT_ID=1) and (ATT_SUB_ID=1))";
                            DbDataReader reader = cmd.ExecuteReader();
                            // If several rows match, the last one read wins, and with no rows the
                            // method returns null. An unparsable version string makes the
                            // DBFormatVersion constructor throw, and that exception leaves this
                            // method.
                            while (reader.Read())
                            {
                                // The as cast yields null for a non-text value such as DBNull.
                                // That null is then rejected by CovertToInteger, so the
                                // constructor throws ApplicationException.
                                string fullVersion = reader[0] as string;
                                string productType = reader[1] as string;
                                version = new DBFormatVersion(fullVersion, productType);
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return version;
        }

        #endregion

        /// <summary>
        /// DBのフォーマットバージョン
        /// </summary>
        public class DBFormatVersion
        {
            #region メンバー変数
            /// <summary>
            /// Always four parts: major, minor, build and revision, with missing parts left at
            /// zero.
            /// </summary>
            private int[] _version = new int[4];
            private string _productType = string.Empty;
            #endregion

            public DBFormatVersion()
                : this("0", string.Empty)
            {
            }

            public DBFormatVersion(string fullVersion)
                : this(fullVersion, string.Empty)
            {
            }

            public DBFormatVersion(string fullVersion, string productType)
            {
                if (!CovertToInteger(fullVersion, out _version))
                {
                    // Null, empty and unparsable strings are rejected here, so a constructed
                    // instance always holds a parsed four-part version.
                    throw new ApplicationException(string.Format("Database Format Version Error [{0}]", fullVersion));
                }
                if (!string.IsNullOrEmpty(productType))
                {
                    _productType = productType;
                }
            }

            #region プロパティ
            public int Major
            {
                get { return _version[0]; }
            }

            public int Minor
            {
                get { return _version[1]; }
            }

            public int Build
            {
                get { return _version[2]; }
            }

            public int Revision
            {
                get { return _version[3]; }
            }

            public string FullVersion
            {
                get { return CreateVersionString(_version[0], _version[1], _version[2], _version[3]); }
            }

            public string ProductType
            {
                get { return _productType; }
            }
            #endregion

            #region メソッド
            public int CompareTo(string compareVersion)
            {
                int[] compare = new int[4];
                // An unparsable argument throws ArgumentException instead of being compared.
                if (!CovertToInteger(compareVersion, out compare))
                {
                    throw new ArgumentException();
                }
                for (int i = 0; i < _version.Length; i++)
                {
                    int result = _version[i].CompareTo(compare[i]);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                return 0;
            }

            private string CreateVersionString(int major, int minor, int build, int revision)
            {
                return string.Format("{0}.{1}.{2}.{3}", major, minor, build, revision);
            }

            private bool CovertToInteger(string fullVersion, out int[] versions)
            {
                // Splits on dots and parses at most four parts. "3.0" gives 3,0,0,0, the fifth
                // part of "1.2.3.4.5" is ignored, and "3.x" fails; null or empty input returns
                // false.
                versions = new int[4];
                if (!string.IsNullOrEmpty(fullVersion))
                {
                    string[] parts = fullVersion.Split(new char[] { '.' });
                    if (versions != null)
                    {
                        for (int i = 0; i < parts.Length && i < versions.Length; i++)
                        {
                            if (!int.TryParse(parts[i], out versions[i]))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
            #endregion
        }
    }
}
