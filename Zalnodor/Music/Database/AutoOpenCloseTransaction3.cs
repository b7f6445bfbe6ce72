/*
 * Wraps a connection in a transaction whose lifetime matches this object. The constructor opens
 * the connection and begins the transaction, and Commit or Rollback ends it and closes the
 * connection. Dispose rolls back anything still pending, then releases the lock object handed in.
 * Every step that touches the connection locks on the connection instance itself, the same monitor
 * TableAccessor takes, so work on a shared connection is serialized.
 */
using System;
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 生成時に接続を開いてトランザクションを開始し、
    /// Commit/Rollbackで接続を閉じるトランザクション
    /// </summary>
    internal class AutoOpenCloseTransaction3 : IDbTransaction, IDisposable
    {
        #region メンバー変数
        private MasterDBObject3 _db;
        /// <summary>
        /// Held for the whole life of the transaction and disposed only in Dispose, so callers must
        /// dispose this object even after a commit.
        /// </summary>
        private IDisposable _oLock;
        private IDbConnection _conn;
        private bool bOpen;
        private IDbTransaction _trans;
        #endregion

        public AutoOpenCloseTransaction3(MasterDBObject3 db, IDisposable oLock, IDbConnection conn)
            : this(oLock, conn)
        {
            _db = db;
        }

        public AutoOpenCloseTransaction3(IDisposable oLock, IDbConnection conn)
        {
            _oLock = oLock;
            _conn = conn;
            lock (_conn)
            {
                // Failures here are swallowed. If Open throws, bOpen stays false and _trans stays
                // null. If only BeginTransaction throws, the connection stays open with no
                // transaction, and Commit then does nothing.
                try
                {
                    _conn.Open();
                    bOpen = true;
                    try
                    {
                        _trans = conn.BeginTransaction();
                    }
                    catch (Exception)
                    {
                        _trans = null;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void Commit()
        {
            lock (_conn)
            {
                if (_trans != null)
                {
                    _trans.Commit();
                    _trans = null;
                    if (bOpen)
                    {
                        _conn.Close();
                        bOpen = false;
                    }
                }
            }
        }

        public IDbConnection Connection
        {
            get
            {
                return _conn;
            }
        }

        public IsolationLevel IsolationLevel
        {
            get
            {
                if (_trans != null)
                {
                    return _trans.IsolationLevel;
                }
                throw new InvalidOperationException();
            }
        }

        public void Rollback()
        {
            lock (_conn)
            {
                // The provider rollback is skipped when the transaction reports no connection, but
                // the state is still cleared and the connection closed either way.
                if (_trans != null && _trans.Connection != null)
                {
                    _trans.Rollback();
                }
                _trans = null;
                if (bOpen)
                {
                    _conn.Close();
                    bOpen = false;
                }
            }
        }

        public void Dispose()
        {
            if (_trans != null)
            {
                Rollback();
            }
            _conn = null;
            _oLock.Dispose();
            _oLock = null;
        }
    }
}
