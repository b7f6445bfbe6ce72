using System.Diagnostics;

namespace Zalnodor.Utility
{
    /// <summary>
    /// 生成またはResetからの経過ミリ秒(Environment.TickCountの桁あふれの影響を受けない)
    /// </summary>
    public class SafeTick
    {
        private Stopwatch _watch = Stopwatch.StartNew();

        public int TickCount
        {
            get { return (int)_watch.ElapsedMilliseconds; }
        }

        public void Reset()
        {
            _watch.Reset();
            _watch.Start();
        }
    }
}
