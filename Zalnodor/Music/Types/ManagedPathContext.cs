/*
 * Converts between managed paths and real paths. A path on a removable volume is written as
 * "[key]/rest/", where the key is the volume label or, for an unlabelled volume, the drive root;
 * other paths are stored as given. Refresh snapshots the ready drives into a key-to-root map that
 * GetRealPath consults, so a context resolves only volumes connected at its last Refresh, and one
 * built with new has an empty map until Refresh runs. The GetManagedPath methods query the drives
 * directly and do not use the map.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 管理パスと実パスの変換を行うクラス。
    /// 取り外し可能なターゲットの管理パスは "[ボリューム名]/…" の形で、接続されているドライブから実パスを求めます。
    /// それ以外の管理パスは実パスそのものです。
    /// </summary>
    public class ManagedPathContext
    {
        private const char _managedSeparator = '/';
        private static Func<ITargetDevice, bool> _isRegisteredProduct;
        /// <summary>
        /// Volume key to root directory, compared case-insensitively and replaced whole by Refresh.
        /// </summary>
        private Dictionary<string, string> _volumeRoots = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// このプログラムが登録したデバイスに付ける製品名
        /// </summary>
        public static string RegisterdProductForDevice
        {
            get { return "Zalnodor"; }
        }

        public static void Setup(Func<ITargetDevice, bool> isRegisteredProduct)
        {
            _isRegisteredProduct = isRegisteredProduct;
        }

        public static ManagedPathContext Create()
        {
            ManagedPathContext ctx = new ManagedPathContext();
            ctx.Refresh();
            return ctx;
        }

        /// <summary>
        /// 接続されているドライブを読み直します。
        /// </summary>
        public void Refresh()
        {
            // A new map is filled and swapped in at the end, so the field holds a complete
            // snapshot throughout.
            Dictionary<string, string> roots = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (!drive.IsReady) continue;
                    string label = volumeKey(drive);
                    // When two drives share a label, the first one listed keeps the key.
                    if (!roots.ContainsKey(label))
                    {
                        roots.Add(label, drive.RootDirectory.FullName);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            _volumeRoots = roots;
        }

        /// <summary>
        /// 実パスを返します。解決できない場合はnullを返します。
        /// </summary>
        public string GetRealPath(IManagedFilePath path)
        {
            if (path == null || path.ManagedPath == null) return null;
            string managed = path.ManagedPath;
            if (managed.StartsWith("["))
            {
                int end = managed.IndexOf(']');
                // A bracket without a closing bracket, or a key for a volume not in the map, gives
                // null.
                if (end < 0) return null;
                string root;
                if (!_volumeRoots.TryGetValue(managed.Substring(1, end - 1), out root)) return null;
                // Leading separators are trimmed so Path.Combine does not treat the rest as rooted
                // and drop the drive root: with MYPLAYER mapped to E:\, "[MYPLAYER]/MyMusic/a.mp3"
                // becomes E:\MyMusic\a.mp3.
                string rest = managed.Substring(end + 1).TrimStart(_managedSeparator, '\\');
                return Path.Combine(root, toLocal(rest));
            }
            return toLocal(managed);
        }

        /// <summary>
        /// 実パスを返します。解決できない場合は""を返します。
        /// </summary>
        public string GetRealPath2(IManagedFilePath path)
        {
            string real = GetRealPath(path);
            return real ?? "";
        }

        /// <summary>
        /// 実パスから管理パスを得ます。取り外し可能なドライブ上のパスはボリューム名で表します。
        /// </summary>
        public IManagedFilePath GetManagedPath(string realPath)
        {
            string full = Path.GetFullPath(realPath);
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    // Only drives of type Removable get the bracket form; the first such drive
                    // holding the path wins.
                    if (drive.IsReady && drive.DriveType == DriveType.Removable
                        && isUnder(full, drive.RootDirectory.FullName))
                    {
                        return removablePath(drive, full);
                    }
                }
                catch (IOException)
                {
                }
            }
            // Paths on other drives keep the string as passed, not its full form.
            return new ManagedFilePath(realPath);
        }

        /// <summary>
        /// 取り外し可能なターゲットのルートの管理パスを得ます。
        /// </summary>
        public IManagedFilePath GetManagedPathForRemovableTarget(string realRoot)
        {
            string full = Path.GetFullPath(realRoot);
            DriveInfo found = null;
            // Any drive type counts here, not just removable ones, so a fixed drive also yields
            // the bracket form.
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    // the drive with the longest root that holds the path
                    if (drive.IsReady && isUnder(full, drive.RootDirectory.FullName)
                        && (found == null || drive.RootDirectory.FullName.Length > found.RootDirectory.FullName.Length))
                    {
                        found = drive;
                    }
                }
                catch (IOException)
                {
                }
            }
            if (found == null)
            {
                // No drive holds the path: the full path is stored as a plain managed path.
                return new ManagedFilePath(full);
            }
            IManagedFilePath result = removablePath(found, full);
            // Drives are reread so GetRealPath on this context can map the returned key using the
            // current drive list.
            Refresh();
            return result;
        }

        private static string volumeKey(DriveInfo drive)
        {
            string label = drive.VolumeLabel;
            // An empty label falls back to the root, such as E:\, giving "[E:\]/...", which
            // Refresh stores under the same key.
            return string.IsNullOrEmpty(label) ? drive.RootDirectory.FullName : label;
        }

        private static IManagedFilePath removablePath(DriveInfo drive, string full)
        {
            // Root E:\ and full path E:\Music\Pop give "[LABEL]/Music/Pop/"; the root itself gives
            // "[LABEL]/", so the result always ends in a slash.
            string rest = full.Substring(drive.RootDirectory.FullName.Length)
                .Replace(Path.DirectorySeparatorChar, _managedSeparator).Trim(_managedSeparator);
            string managed = string.Format("[{0}]{1}", volumeKey(drive), _managedSeparator);
            if (rest.Length > 0)
            {
                managed += rest + _managedSeparator;
            }
            return new ManagedFilePath(managed);
        }

        private static bool isUnder(string full, string root)
        {
            // Trimming the root's trailing separator lets the check require one right after it:
            // E:\Music2 is not under E:\Music, but E:\Music and E:\Music\a are; case is ignored.
            string r = root.TrimEnd(Path.DirectorySeparatorChar);
            return full.Equals(r, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(r + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private static string toLocal(string path)
        {
            // Both slash kinds become the platform separator, so stored paths may mix them.
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace(_managedSeparator, Path.DirectorySeparatorChar);
        }
    }
}
