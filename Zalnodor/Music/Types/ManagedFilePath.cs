/*
 * Wraps one managed path string, returned unchanged by ManagedPath and ToString, and derives a
 * case-insensitive hash ID from it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 管理パス
    /// </summary>
    [Serializable]
    public class ManagedFilePath : IManagedFilePath
    {
        private string _managedPath;

        public ManagedFilePath(string managedPath)
        {
            _managedPath = managedPath;
        }

        public string ManagedPath
        {
            get { return _managedPath; }
        }

        /// <summary>
        /// 管理パスから求めたID(大文字小文字を区別しない)
        /// </summary>
        public string UniqueID
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    // Upper-casing first makes "[player]/a" and "[PLAYER]/A" hash alike; the MD5
                    // bytes become 32 upper-case hex digits once the dashes are removed.
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_managedPath.ToUpperInvariant()));
                    return BitConverter.ToString(hash).Replace("-", "");
                }
            }
        }

        public override string ToString()
        {
            return _managedPath;
        }
    }
}
