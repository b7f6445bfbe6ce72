/*
 * Event arguments built from a target name, which the constructor stores in a private field.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ターゲットデバイスのツールチップ表示イベントの引数
    /// </summary>
    public class TargerDeviceHoverToolTipEvent : EventArgs
    {
        private string _targetName;

        public TargerDeviceHoverToolTipEvent(string targetName)
        {
            _targetName = targetName;
        }
    }
}
