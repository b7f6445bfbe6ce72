using System;
using System.Diagnostics;

namespace Zalnodor.Utility
{
    /// <summary>
    /// 捕まえた例外をトレースに記録するクラス
    /// </summary>
    public static class ExceptionLog
    {
        public static void Write(Exception e, string where, params object[] args)
        {
            string place = (args != null && args.Length > 0) ? string.Format(where, args) : where;
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}", DateTime.Now, place, e));
        }

        public static void Write(string message)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, message));
        }
    }
}
