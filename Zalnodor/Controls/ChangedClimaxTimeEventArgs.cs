/*
 * Event data with the same shape as the playback-length arguments, but here the integer is the
 * jump-zone start position in seconds. It is set once in the constructor.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// IxdavoPlayTimeBarのジャンプゾーン変更イベント引数
    /// </summary>
    public class ChangedClimaxTimeEventArgs : EventArgs
    {
        private ClimaxTimeChangedAction _action;
        private int _value;

        public ChangedClimaxTimeEventArgs(ClimaxTimeChangedAction action, int value)
        {
            _action = action;
            _value = value;
        }

        public ClimaxTimeChangedAction Action
        {
            get { return _action; }
        }

        /// <summary>
        /// ジャンプゾーン開始位置（秒）
        /// </summary>
        public int ClimaxTime
        {
            get { return _value; }
        }
    }
}
