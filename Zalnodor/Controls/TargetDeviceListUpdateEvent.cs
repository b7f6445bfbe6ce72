/*
 * Event arguments holding a target's name, its GUID string and whether it was added or deleted;
 * all three are set only by the constructor.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ターゲットデバイスリスト更新イベントの引数
    /// </summary>
    public class TargetDeviceListUpdateEvent : EventArgs
    {
        private string _targetName;
        private string _targetGuid;
        private TargetDeviceListUpdateStatus _status;

        public TargetDeviceListUpdateEvent(string targetName, string targetGuid, TargetDeviceListUpdateStatus status)
        {
            _targetName = targetName;
            _targetGuid = targetGuid;
            _status = status;
        }
    }
}
