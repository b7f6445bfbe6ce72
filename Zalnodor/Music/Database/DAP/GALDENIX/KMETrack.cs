/*
 * Track record of 68 bytes: sixteen 4-byte string-table offsets followed by a uint track number,
 * packed without padding.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct KMETrack
    {
        public STRING KmeTrackName;
        public STRING KmeSongFolderPath;
        public STRING KmeSongFileName;
        public STRING KmeSongID;
        public STRING KmeAlbumName;
        public STRING KmeArtistName;
        public STRING KmeGenreName;
        public STRING KmePictID;
        public STRING KmePictFolderPath;
        public STRING KmeArtFileName;
        public STRING LassoTrackID;
        public STRING LassoAlbumID;
        public STRING LassoArtistID;
        public STRING LassoGenreID;
        public STRING KmeYear;
        public STRING KmeComposerName;
        /// <summary>
        /// Comes after all sixteen offsets, so it starts at byte 64 of the record.
        /// </summary>
        public uint KmeTrackNo;
    }
}
