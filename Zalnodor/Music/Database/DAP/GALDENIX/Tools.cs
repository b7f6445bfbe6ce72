/*
 * Turns a struct into its marshaled bytes by pinning a fresh array and copying the struct into it,
 * then writes those bytes to a stream.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    public static class Tools
    {
        /// <summary>
        /// 構造体をそのままのバイト列(リトルエンディアン)にします。
        /// </summary>
        public static byte[] ToBytes(object structure)
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            // Pinning keeps the array from moving while StructureToPtr writes through its address;
            // the finally block frees the handle even when marshaling throws.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return bytes;
        }

        public static void WriteAny(Stream stream, object structure)
        {
            byte[] bytes = ToBytes(structure);
            // Writes at the stream's current position and advances it by the struct's size, for
            // example 8 bytes for a LIST.
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
