/*
 * Event data for a change in the jump-zone playback length. It pairs the kind of action with a
 * length in seconds, both set in the constructor and read-only afterwards.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// IxdavoPlayTimeBarのジャンプゾーン変更イベント引数
    /// </summary>
    public class ChangedClimaxPlaybackTimeEventArgs : EventArgs
    {
        private ClimaxTimeChangedAction _action;
        /// <summary>
        /// Length in seconds as passed in. Nothing here checks its range.
        /// </summary>
        private int _value;

        public ChangedClimaxPlaybackTimeEventArgs(ClimaxTimeChangedAction action, int value)
        {
            _action = action;
            _value = value;
        }

        public ClimaxTimeChangedAction Action
        {
            get { return _action; }
        }

        /// <summary>
        /// ジャンプゾーン再生時間（秒）
        /// </summary>
        public int ClimaxPlaybackTime
        {
            get { return _value; }
        }
    }
}
