/*
 * Event data carrying a seek position in whole seconds, set in the constructor and read back
 * through SeekTime.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// IxdavoPlayTimeBarのイベント引数
    /// </summary>
    public class DragTimeBarEventArgs : EventArgs
    {
        private int _value;

        public DragTimeBarEventArgs(int value)
        {
            _value = value;
        }

        /// <summary>
        /// シーク位置（秒）
        /// </summary>
        public int SeekTime
        {
            get { return _value; }
        }
    }
}
