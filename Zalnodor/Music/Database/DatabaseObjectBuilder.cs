/*
 * Creates database objects. It caches one ADO.NET provider factory that DatabaseUpdater and
 * TableAccessor reuse, and forwards setup and master-database creation to MasterDBObject3. It also
 * opens USB-device databases, creating the file first when asked.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

using Zalnodor.Music.File;
using Zalnodor.Music.Types;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// データベースオブジェクトを生成するためのクラス
    /// </summary>
    public static class DatabaseObjectBuilder
    {
        #region メンバー変数
        /// <summary>
        /// Created lazily by _InitProvider; null means the next GetProviderFactory call builds a
        /// new SQLiteFactory.
        /// </summary>
        private static DbProviderFactory _fact;
        private static string _providerName = "System.Data.SQLite";
        #endregion

        #region プロパティ
        public static string ProviderName
        {
            get
            {
                return _providerName;
            }
            set
            {
                _providerName = value;
                // Clearing the cache forces the next GetProviderFactory call to build a fresh
                // factory.
                _fact = null;
            }
        }
        #endregion

        #region メソッド

        private static void _InitProvider()
        {
            if (_fact == null)
            {
                _fact = new SQLiteFactory();
            }
        }

        public static DbProviderFactory GetProviderFactory()
        {
            _InitProvider();
            return _fact;
        }

        public static void Setup(DBInitParameter param)
        {
            MasterDBObject3.Setup(param);
        }

        public static IMasterDatabase2 CreateMasterDBObject2()
        {
            return MasterDBObject3.Create();
        }

        /// <summary>
        /// デバイス上のデータベースを開きます。
        /// forceCreateがtrueでファイルがない場合は作成してから開きます。
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="forceCreate"></param>
        /// <returns></returns>
        public static IUSBDatabase2 OpenUSBDatabase(ITargetDevice dev, bool forceCreate)
        {
            ManagedPathContext context = ManagedPathContext.Create();
            IUSBDatabase2 db = MasterDBObject3.CreateUSBDB();
            // Maps the device's managed path to a file system path. An empty result means it could
            // not be resolved and is reported as CannotOpen before any open is attempted.
            string realPath = context.GetRealPath2(dev.DatabaseFile);
            if (realPath == "")
            {
                throw new MusicDatabaseException(dev.DatabaseFile.ManagedPath, MusicDatabaseException.ErrorType.CannotOpen);
            }
            try
            {
                db.OpenDatabase(realPath);
            }
            catch (MusicDatabaseException ex)
            {
                if (!forceCreate)
                {
                    throw;
                }
                // Only a missing file is created; other open errors are rethrown even when
                // forceCreate is true.
                if (ex.errorType == MusicDatabaseException.ErrorType.FileNotFound)
                {
                    try
                    {
                        db.CreateDatabase(realPath);
                        db.OpenDatabase(realPath);
                    }
                    catch (Exception inner)
                    {
                        // Errors from the create-and-reopen step are wrapped as CannotOpen for the
                        // device's managed path, keeping the original message and exception as the
                        // inner cause.
                        throw new MusicDatabaseException(dev.DatabaseFile.ManagedPath, MusicDatabaseException.ErrorType.CannotOpen, inner.Message, inner);
                    }
                }
                else
                {
                    throw;
                }
            }
            return db;
        }

        public static IUSBDatabase2 CreateTmpUSBDatabase()
        {
            // The cast reaches OpenMemoryDatabase on the concrete type. It throws
            // InvalidCastException if CreateUSBDB returns any other implementation.
            MasterDBObject3 db = (MasterDBObject3)MasterDBObject3.CreateUSBDB();
            db.OpenMemoryDatabase();
            return db;
        }

        #endregion
    }
}
