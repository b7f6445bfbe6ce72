/*
 * Holds a Monitor lock on the given object from construction until Dispose, so a using block
 * scopes the lock to its body.
 */
using System;
using System.Threading;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 生成時にロックを取得し、Disposeで解放するクラス
    /// </summary>
    internal class LockMe : IDisposable
    {
        private object _db;
        private string _lockName;

        public LockMe(object db, string lockName)
        {
            _db = db;
            _lockName = lockName;
            Monitor.Enter(_db);
        }

        /// <summary>
        /// ロックを取得できなかった場合はnullを返します。
        /// </summary>
        public static LockMe TryLock(object db, string lockName)
        {
            bool entered = false;
            try
            {
                // TryEnter and the constructor each enter once and finally exits once, so the
                // returned LockMe holds exactly one entry, released by its Dispose. When the lock
                // is busy, null is returned without blocking.
                entered = Monitor.TryEnter(db);
                if (entered)
                {
                    return new LockMe(db, lockName);
                }
                return null;
            }
            finally
            {
                if (entered)
                {
                    Monitor.Exit(db);
                }
            }
        }

        public void Dispose()
        {
            Monitor.Exit(_db);
            _db = null;
        }
    }
}
