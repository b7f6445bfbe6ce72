/*
 * One entry of the target list: drive letter, display text, icon, GUID string, initialized flag
 * and an arbitrary user object. The constructor copies all six arguments into public fields.
 */
using System.Drawing;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ターゲット一覧の1項目(ドライブ、表示名、アイコン、ボリュームの識別子)
    /// </summary>
    public class TargetDeviceListInfo
    {
        public string _driveLetter;
        public string _targetText;
        public Image _iconImage;
        public string _targetGuid;
        public bool _initialized;
        public object _userData;

        public TargetDeviceListInfo(string driveLetter, string targetText, Image iconImage, string targetGuid, bool initialized, object userData)
        {
            _driveLetter = driveLetter;
            _targetText = targetText;
            _iconImage = iconImage;
            _targetGuid = targetGuid;
            _initialized = initialized;
            _userData = userData;
        }
    }
}
