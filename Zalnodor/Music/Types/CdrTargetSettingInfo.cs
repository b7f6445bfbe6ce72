namespace Zalnodor.Music.Types
{
    /// <summary>
    /// CD-Rフォルダ登録ウィザードで設定された内容
    /// </summary>
    public class CdrTargetSettingInfo : TargetSettingInfo
    {
    }
}
