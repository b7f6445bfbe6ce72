/*
 * Track record of 72 bytes: thirteen string offsets at bytes 0 to 51, then five ints starting at
 * byte 52, packed without padding.
 */
using System.Runtime.InteropServices;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LassoTrack
    {
        public STRING Id;
        public STRING Title;
        public STRING TitleYomi;
        public STRING Performer;
        public STRING Composer;
        public STRING Genre;
        public STRING Language;
        public STRING KeyTitle;
        public STRING Work;
        public STRING Part;
        public STRING Conductor;
        public STRING PerfDate;
        public STRING CompDate;
        /// <summary>
        /// The first of the five ints, at byte 52 of the record; the four after it follow in 4-byte
        /// steps.
        /// </summary>
        public int nTime;
        public int nConfidence;
        public int nMediaNum;
        public int nTrackNum;
        public int nPickFlag;
    }
}
