/*
 * Public fields gathered by the registration wizard, defaulting to empty strings, no icon and
 * FileMask.Any.
 */
using System.Drawing;
using Zalnodor.Music.File;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// ターゲット登録ウィザードで設定された内容
    /// </summary>
    public class TargetSettingInfo
    {
        public string targetName = string.Empty;
        public Image targetIcon;
        public string modelType = string.Empty;
        public string modelName = string.Empty;
        public FileMask mediaFormatMask = FileMask.Any;
    }
}
