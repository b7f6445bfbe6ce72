/*
 * Eight-byte genre record holding string offsets for the ID and the name.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LassoGenre
    {
        public STRING Id;
        public STRING Name;
    }
}
