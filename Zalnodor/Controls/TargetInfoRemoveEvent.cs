/*
 * Event arguments for removing a target, holding its name and GUID string, which only the
 * constructor sets.
 */
using System;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ターゲット情報削除イベントの引数
    /// </summary>
    public class TargetInfoRemoveEvent : EventArgs
    {
        private string _targetName;
        private string _targetGuid;

        public TargetInfoRemoveEvent(string targetName, string targetGuid)
        {
            _targetName = targetName;
            _targetGuid = targetGuid;
        }
    }
}
