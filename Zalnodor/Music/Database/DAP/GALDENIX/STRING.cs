/*
 * Four-byte reference to a string, given as its byte offset in the string table.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// 文字列表(StringTable)の中の位置
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct STRING
    {
        public uint Offset;
    }
}
