/*
 * Event data carrying a single flag, set in the constructor, that tells the handler whether the
 * hover tooltip should be shown.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// IxdavoPlayTimeBarのイベント引数
    /// </summary>
    public class ClimaxPositionGaugeHoverEventArgs : EventArgs
    {
        private bool _value;

        public ClimaxPositionGaugeHoverEventArgs(bool value)
        {
            _value = value;
        }

        /// <summary>
        /// ツールチップを表示するか
        /// </summary>
        public bool ToolTipDisplayed
        {
            get { return _value; }
        }
    }
}
