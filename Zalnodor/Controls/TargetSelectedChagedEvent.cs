/*
 * Event arguments for a change of the selected target device. Because the class derives from
 * CancelEventArgs, a handler can set Cancel. Drive letter, name, GUID and initialized flag come
 * from the constructor, while UserData is assigned afterwards.
 */
using System.ComponentModel;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ターゲットデバイス選択変更イベントの引数（Cancelで変更を取り消す）
    /// </summary>
    public class TargetSelectedChagedEvent : CancelEventArgs
    {
        private string _driveLetter;
        private string _targetName;
        private string _targetGuid;
        private bool _initialized;
        private object _userData;

        public TargetSelectedChagedEvent(string driveLetter, string targetName, string targetGuid, bool initialized)
        {
            _driveLetter = driveLetter;
            _targetName = targetName;
            _targetGuid = targetGuid;
            _initialized = initialized;
        }

        public object UserData
        {
            set { _userData = value; }
        }
    }
}
