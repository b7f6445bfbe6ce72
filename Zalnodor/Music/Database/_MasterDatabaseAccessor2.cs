/*
 * Looks up a master database table, or its data adapter, by table name through the accessors of
 * MasterDBObject3. Both methods return null when the database is not a MasterDBObject3 or the name
 * is unknown, and throw InvalidOperationException for T_SONG_TARGET. Names must match exactly,
 * including case.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// マスターDBのテーブル、アダプタをテーブル名で取得するためのクラス
    /// </summary>
    public static class _MasterDatabaseAccessor2
    {
        public static DataTable GetTable(IMasterDatabase2 db, string tableName)
        {
            MasterDBObject3 master = db as MasterDBObject3;
            if (master == null)
            {
                return null;
            }
            if (tableName == "T_SONG_MASTER")
            {
                // Table loads the rows on first access, so this call may run a query against the
                // database.
                return master._T_SONG_MASTER.Table;
            }
            if (tableName == "T_SONG_TARGET")
            {
                // Unlike an unknown name, which yields null, this table name always throws.
                throw new InvalidOperationException("T_SONG_TARGETは廃止しました");
            }
            if (tableName == "T_PLAYLIST")
            {
                return master.T_PLAYLIST.Table;
            }
            if (tableName == "T_PLAYLIST_SONG")
            {
                return master.T_PLAYLIST_SONG.Table;
            }
            if (tableName == "T_SONGATT")
            {
                return master.T_SONGATT.Table;
            }
            if (tableName == "T_TARGET")
            {
                return master.T_TARGET.Table;
            }
            if (tableName == "T_DBATT")
            {
                return master.T_DBATT.Table;
            }
            if (tableName == "T_PICT")
            {
                return master.T_PICT.Table;
            }
            if (tableName == "T_WATCHFOLDER")
            {
                return master.T_WATCHFOLDER.Table;
            }
            return null;
        }

        public static DbDataAdapter GetAdapter(IMasterDatabase2 db, string tableName)
        {
            MasterDBObject3 master = db as MasterDBObject3;
            if (master == null)
            {
                return null;
            }
            if (tableName == "T_SONG_MASTER")
            {
                // Returns the accessor's own cached adapter, so changes to it affect later Fill
                // and Update calls on that table. It throws InvalidOperationException if the
                // accessor has no connection or table name.
                return master._T_SONG_MASTER._getAdapter();
            }
            if (tableName == "T_SONG_TARGET")
            {
                throw new InvalidOperationException("T_SONG_TARGETは廃止しました");
            }
            if (tableName == "T_PLAYLIST")
            {
                return master.T_PLAYLIST._getAdapter();
            }
            if (tableName == "T_PLAYLIST_SONG")
            {
                return master.T_PLAYLIST_SONG._getAdapter();
            }
            if (tableName == "T_SONGATT")
            {
                return master.T_SONGATT._getAdapter();
            }
            if (tableName == "T_TARGET")
            {
                return master.T_TARGET._getAdapter();
            }
            if (tableName == "T_DBATT")
            {
                return master.T_DBATT._getAdapter();
            }
            if (tableName == "T_PICT")
            {
                return master.T_PICT._getAdapter();
            }
            if (tableName == "T_WATCHFOLDER")
            {
                return master.T_WATCHFOLDER._getAdapter();
            }
            return null;
        }
    }
}
