/*
 * Derives a per-user identifier by MD5-hashing the local application data folder path. It caches
 * the result in a static field under a lock, so concurrent tasks compute it only once.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Zalnodor.Lasso {
    internal static class CurrentUserInformation {

        private static object lockObj = new object();
        private static string _userNameHash = string.Empty;

        public static string GetUserInfoHash() {
            string result = string.Empty;
            lock (lockObj) {
                if (string.IsNullOrEmpty(_userNameHash)) {
                    string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    byte[] data = Encoding.Default.GetBytes(folder);
                    byte[] userInfo = new MD5CryptoServiceProvider().ComputeHash(data);
                    // BitConverter gives 16 hex pairs joined by dashes, 47 characters in all, so
                    // the cache is never empty again.
                    result = _userNameHash = BitConverter.ToString(userInfo);
                } else {
                    result = _userNameHash;
                }
            }
            return result;
        }
    }
}
