/*
 * Album record of 92 bytes: nine string offsets, four ints and five lists, each list being an
 * offset and a count into another table.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LassoAlbum
    {
        public STRING Id;
        public STRING Title;
        public STRING TitleYomi;
        public STRING Performer;
        public STRING Genre;
        public STRING Language;
        public STRING ImageUrl;
        public STRING RelYear;
        public STRING KeyTitle;
        public int nMediaNum;
        public int nMediaCount;
        public int nConfidence;
        public int nPickFlag;
        public LIST Tracks;
        public LIST FirstTrackByMedia;
        /// <summary>
        /// Takes the LIST that WWNDB_CreaditsTable.Create returns for this album's credits.
        /// </summary>
        public LIST Credits;
        public LIST Styles;
        public LIST Tones;
    }
}
