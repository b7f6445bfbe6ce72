/*
 * Record of 18 bytes: four string offsets and a trailing ushort, with no padding after it because
 * of Pack = 1.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LassoToc
    {
        public STRING ID;
        public STRING AlbumID;
        public STRING KmePictFolderPath;
        public STRING KmeArtFileName;
        public ushort MediaNum;
    }
}
