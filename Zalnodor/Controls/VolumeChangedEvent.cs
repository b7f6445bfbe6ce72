/*
 * Event arguments for IxdavoVolume.OnVolumeChanged, holding the volume after it has been clamped
 * to the slider's range.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 音量変更イベントの引数
    /// </summary>
    public class VolumeChangedEvent : EventArgs
    {
        private int _volumeValue;

        public VolumeChangedEvent(int volumeValue)
        {
            _volumeValue = volumeValue;
        }

        public int VolumeValue
        {
            get { return _volumeValue; }
        }
    }
}
