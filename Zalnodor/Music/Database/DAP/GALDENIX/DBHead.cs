/*
 * Header record of 64 bytes with no padding: two uints, two arrays fixed by the marshaler at four
 * ushorts each, and 40 reserved bytes (4+4+8+8+40).
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// ファイルの先頭(64バイト)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DBHead
    {
        public uint Signature;
        public uint Version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] ApplicationVersion1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] ApplicationVersion2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] Reserved;
    }
}
