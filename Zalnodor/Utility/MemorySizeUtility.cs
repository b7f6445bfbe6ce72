namespace Zalnodor.Utility
{
    /// <summary>
    /// バイト数を表示用の文字列にするクラス
    /// </summary>
    public static class MemorySizeUtility
    {
        private static string _unitGB = "GB";
        private static string _unitMB = "MB";

        public static void Initialize(string unitGB, string unitMB)
        {
            _unitGB = unitGB;
            _unitMB = unitMB;
        }

        public static float ToMegabytes(long bytes)
        {
            return bytes / (1024f * 1024f);
        }

        /// <summary>
        /// 1GB以上はGB、それ未満はMBで小数1桁まで表します。
        /// </summary>
        public static string ToDisplayString(long bytes)
        {
            float mb = ToMegabytes(bytes);
            if (mb >= 1024f)
            {
                return string.Format("{0:0.0}{1}", mb / 1024f, _unitGB);
            }
            return string.Format("{0:0.0}{1}", mb, _unitMB);
        }
    }
}
