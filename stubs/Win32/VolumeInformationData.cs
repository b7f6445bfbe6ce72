// Stand-in for the Windows volume information API (kernel32.dll GetVolumeInformation).
// A folder on this machine stands for a player's drive: the values are computed from that folder.
using System.IO;

namespace Zalnodor.Win32.VolumeInformation
{
    /// <summary>
    /// ボリューム情報
    /// </summary>
    public class VolumeInformationData
    {
        /// <summary>
        /// ドライブ判定フラグ
        /// </summary>
        public enum GetDriveFlag
        {
            /// <summary>プレイヤー（zalnodor.dapフォルダを持つドライブ）</summary>
            ZALNODORDAP
        }

        /// <summary>
        /// プレイヤーのデータフォルダ名
        /// </summary>
        public const string DapFolderName = "zalnodor.dap";

        /// <summary>
        /// ボリュームシリアル（フォルダのフルパスから求める。同じフォルダは常に同じ値）
        /// </summary>
        public static uint GetVolumeSerialNumber(string rootPath)
        {
            string fullPath = Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar);
            // FNV-1a
            uint hash = 2166136261;
            foreach (char c in fullPath)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return hash;
        }

        /// <summary>
        /// ボリュームラベル（フォルダ名）
        /// </summary>
        public static string GetVolumeLabel(string rootPath)
        {
            string fullPath = Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar);
            return Path.GetFileName(fullPath);
        }

        /// <summary>
        /// 指定の種類のドライブか
        /// </summary>
        public static bool IsSupported(string rootPath, GetDriveFlag flag)
        {
            return Directory.Exists(Path.Combine(rootPath, DapFolderName));
        }
    }
}
