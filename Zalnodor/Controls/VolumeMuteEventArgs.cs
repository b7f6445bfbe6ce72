/*
 * Event arguments for IxdavoVolume.MuteChanged, holding the mute state that was just assigned.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ミュート変更イベントの引数
    /// </summary>
    public class VolumeMuteEventArgs : EventArgs
    {
        private bool _mute;

        public VolumeMuteEventArgs(bool mute)
        {
            _mute = mute;
        }

        public bool Mute
        {
            get { return _mute; }
        }
    }
}
