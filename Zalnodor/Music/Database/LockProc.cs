/*
 * Wraps the lock object that Lock() returns so callers can release it with using. Dispose forwards
 * to the wrapped lock only once and then drops it, so a second Dispose does nothing.
 */
using System;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// Lock()が返すロック。Disposeで解放します(同じスレッドでは入れ子にできます)。
    /// </summary>
    public sealed class LockProc : IDisposable
    {
        private IDisposable _lock;

        internal LockProc(IDisposable oLock)
        {
            _lock = oLock;
        }

        public void Dispose()
        {
            if (_lock != null)
            {
                _lock.Dispose();
                _lock = null;
            }
        }
    }
}
