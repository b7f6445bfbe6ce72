// Stand-in for the Windows volume information API (kernel32.dll GetVolumeInformation) as extension methods.
// A folder on this machine stands for a player's drive: the values are computed from that folder.
using System.IO;

namespace Zalnodor.Win32.VolumeInformation
{
    /// <summary>
    /// ボリューム情報の拡張メソッド
    /// </summary>
    public static class VolumeInformationExtensions
    {
        public static bool VolumeSupport(this DriveInfo drive, VolumeInformationData.GetDriveFlag flag)
        {
            return drive.IsReady && VolumeInformationData.IsSupported(drive.RootDirectory.FullName, flag);
        }

        public static bool VolumeSupport(this DirectoryInfo root, VolumeInformationData.GetDriveFlag flag)
        {
            return VolumeInformationData.IsSupported(root.FullName, flag);
        }

        public static uint VolumeSerialNumber(this DirectoryInfo root)
        {
            return VolumeInformationData.GetVolumeSerialNumber(root.FullName);
        }

        public static string VolumeLabel(this DirectoryInfo root)
        {
            return VolumeInformationData.GetVolumeLabel(root.FullName);
        }
    }
}
