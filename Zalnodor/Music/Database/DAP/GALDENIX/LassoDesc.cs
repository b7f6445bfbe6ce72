/*
 * Sixteen-byte record of four string offsets: an ID and a name, plus a meta ID and a meta name.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LassoDesc
    {
        public STRING Id;
        public STRING Name;
        public STRING MetaId;
        public STRING MetaName;
    }
}
