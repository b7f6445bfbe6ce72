/*
 * Maps bitrates in kbps to profile GUIDs whose first field holds the bitrate, and reads that field
 * back from such a GUID.
 */
using System;

namespace Zalnodor.Music.File
{
    /// <summary>
    /// 標準エンコードプロファイル(ビットレートごとに一つ)の ID とビットレートの対応。
    /// ID はビットレート(kbps)を先頭に持つ GUID。
    /// </summary>
    public static class WmaEncoderBase
    {
        private static readonly int[] StandardBitrates = new int[] { 32, 48, 64, 96, 128, 160, 192, 256, 320 };

        /// <summary>
        /// 指定以下で一番近い標準ビットレートのプロファイル ID
        /// </summary>
        public static Guid GetStandardProfileIdByBitrate(int bitrate)
        {
            // Keeps the largest standard value not above the request, starting from the smallest:
            // 200 gives 192, 20 gives 32, 1000 gives 320.
            int standard = StandardBitrates[0];
            foreach (int b in StandardBitrates)
            {
                if (b <= bitrate)
                {
                    standard = b;
                }
            }
            return new Guid(standard, 0x574D, 0x4100, new byte[8]);
        }

        public static int GetBitrateByStandardProfileID(Guid profileId)
        {
            // Only the first four bytes, the GUID's first field, are read; the other fields are
            // not compared.
            return BitConverter.ToInt32(profileId.ToByteArray(), 0);
        }
    }
}
