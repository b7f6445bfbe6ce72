/*
 * Artist record of 60 bytes: five string offsets, then five lists of offset and count, packed
 * without padding.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LassoArtist
    {
        public STRING Id;
        public STRING Name;
        public STRING NameYomi;
        public STRING KeyName;
        public STRING Genre;
        public LIST Styles;
        public LIST Tones;
        public LIST SimilarArtists;
        public LIST Followers;
        public LIST Influences;
    }
}
