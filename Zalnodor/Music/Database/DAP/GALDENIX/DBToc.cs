/*
 * Table of contents written as fifteen consecutive uints with no padding, 60 bytes in all; each
 * field holds the byte position of one table in the file.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// 各表の位置(ファイル先頭からのバイト数、60バイト)。表のない項目は0です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DBToc
    {
        /// <summary>
        /// Field order fixes every byte position, so moving one field shifts all the fields after
        /// it.
        /// </summary>
        public uint OwnSize;
        public uint KmeTrack;
        public uint KmePlaylist;
        public uint KmePlaylistTrack;
        public uint StringTable;
        public uint StringList;
        public uint LassoTrack;
        public uint LassoAlbum;
        public uint LassoAlbumTracks;
        public uint LassoCredits;
        public uint LassoArtist;
        public uint LassoGenre;
        public uint LassoDesc;
        public uint LassoToc;
        public uint LassoTrackIndices;
    }
}
