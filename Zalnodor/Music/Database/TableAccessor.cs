/*
 * Wraps one database table behind a lazily built data adapter and DataTable. The adapter selects
 * every column of the named table, a command builder derives its write commands, Fill and the
 * Table getter load rows, and Update writes changes back. Operations lock on the connection
 * object, the same monitor AutoOpenCloseTransaction3 takes. Changing Connection or TableName
 * disposes the cached adapter and table so they are rebuilt for the new target.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 1つのテーブルを操作するためのアクセスクラス
    /// </summary>
    public class TableAccessor : IDisposable
    {
        #region メンバー変数
        /// <summary>
        /// Shared by all instances and taken once from DatabaseObjectBuilder when the type
        /// initializes, so a later ProviderName change does not reach it.
        /// </summary>
        protected static DbProviderFactory _Fact;

        protected DbConnection _conn;
        protected DbDataAdapter _adapter;
        protected DbCommandBuilder _commandBuilder;
        protected string _tableName;
        protected DataTable _table;
        #endregion

        static TableAccessor()
        {
            _Fact = DatabaseObjectBuilder.GetProviderFactory();
        }

        public TableAccessor()
        {
        }

        public TableAccessor(DbConnection conn, string tableName)
        {
            _conn = conn;
            _tableName = tableName;
        }

        #region メソッド

        /// <summary>
        /// Virtual so a subclass can supply its own adapter or select command.
        /// </summary>
        protected virtual DbDataAdapter _createAdapter(DbConnection conn, string tableName)
        {
            DbDataAdapter adapter = _Fact.CreateDataAdapter();
            lock (conn)
            {
                adapter.SelectCommand = conn.CreateCommand();
                adapter.SelectCommand.CommandText = string.Format("select * from {0}", tableName);
            }
            return adapter;
        }

        protected DataTable _createTable(string tableName)
        {
            return new DataTable(tableName);
        }

        protected internal DbDataAdapter _getAdapter()
        {
            // Built on first use. Connection and TableName must both be set first, and any
            // previous command builder is disposed before a new one is attached.
            if (_adapter == null)
            {
                if (_conn == null)
                {
                    throw new InvalidOperationException(string.Format("Connectionを設定しないとこの操作はできません({0})", _tableName));
                }
                if (_tableName == null)
                {
                    throw new InvalidOperationException("TableNameを設定しないとこの操作はできません");
                }
                if (_commandBuilder != null)
                {
                    _commandBuilder.Dispose();
                }
                lock (_conn)
                {
                    _adapter = _createAdapter(_conn, _tableName);
                }
                // Attaching the command builder lets the adapter derive insert, update and delete
                // commands from the select, which Update relies on.
                _commandBuilder = _Fact.CreateCommandBuilder();
                _commandBuilder.DataAdapter = _adapter;
            }
            return _adapter;
        }

        public void Update()
        {
            lock (Connection)
            {
                // Reading Table fills it first if nothing was loaded, so an Update before any Fill
                // or edit writes no changes.
                _getAdapter().Update(Table);
            }
        }

        public void Fill()
        {
            if (_table == null)
            {
                _table = _createTable(_tableName);
            }
            else
            {
                // Reusing the existing DataTable keeps references held by callers valid; Clear
                // drops its rows and pending changes before the refill.
                _table.Clear();
            }
            lock (Connection)
            {
                _getAdapter().Fill(_table);
            }
        }

        /// <summary>
        /// Releases the builder, adapter and table but does not touch the connection. The accessor
        /// stays usable and rebuilds these on next access.
        /// </summary>
        public void Dispose()
        {
            if (_commandBuilder != null)
            {
                _commandBuilder.Dispose();
                _commandBuilder = null;
            }
            if (_adapter != null)
            {
                _adapter.Dispose();
                _adapter = null;
            }
            if (_table != null)
            {
                _table.Dispose();
                _table = null;
            }
        }

        #endregion

        #region プロパティ

        public DbConnection Connection
        {
            get
            {
                return _conn;
            }
            set
            {
                // Assigning the same connection is a no-op, so cached data survives.
                if (_conn == value)
                {
                    return;
                }
                Dispose();
                _conn = value;
            }
        }

        public string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                if (_tableName == value)
                {
                    return;
                }
                Dispose();
                _tableName = value;
            }
        }

        /// <summary>
        /// 初回アクセス時にテーブルを読み込みます。
        /// </summary>
        public DataTable Table
        {
            get
            {
                if (_table == null)
                {
                    if (_tableName == null)
                    {
                        throw new InvalidOperationException("TableNameを設定しないとこの操作はできません");
                    }
                    // Fills a local table first so a failing Fill leaves _table null and the next
                    // access retries.
                    DataTable table = _createTable(_tableName);
                    lock (Connection)
                    {
                        _getAdapter().Fill(table);
                    }
                    _table = table;
                }
                return _table;
            }
        }

        #endregion
    }
}
