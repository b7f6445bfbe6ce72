// Stand-in for the request types of the AMG LASSO SDK (AMG.Lasso: Request, TrackRequest,
// AlbumTracksRequest, AlbumRequest, PerformerRequest, PerformerType, Track, Album, Performer,
// CdToc). They only carry what Engine.LookupXml answers from the local catalogue.
using System;
using System.Globalization;

namespace AMG.Lasso
{
    public abstract class Request
    {
        public CultureInfo Language { get; set; }
    }

    public class TrackRequest : Request
    {
        internal readonly Fingerprint Fingerprint;
        internal readonly Track Track;

        public TrackRequest(Fingerprint fp) { Fingerprint = fp; }
        public TrackRequest(Track track) { Track = track; }
    }

    public class AlbumTracksRequest : Request
    {
        internal readonly Track[] Tracks;

        public AlbumTracksRequest(Track[] tracks) { Tracks = tracks; }
    }

    public class AlbumRequest : Request
    {
        internal readonly Album Album;
        internal readonly CdToc Toc;

        public AlbumRequest(Album album) { Album = album; }
        public AlbumRequest(CdToc toc) { Toc = toc; }
    }

    public class PerformerRequest : Request
    {
        internal readonly Performer Performer;

        public PerformerRequest(PerformerType type, Performer performer) { Performer = performer; }
    }

    public enum PerformerType
    {
        Artist,
    }

    public class Track
    {
        internal readonly string ID;
        public Track(string trackId) { ID = trackId; }
    }

    public class Album
    {
        internal readonly string ID;
        public Album(string albumId) { ID = albumId; }
    }

    public class Performer
    {
        internal readonly string ID;
        public Performer(string performerId) { ID = performerId; }
    }

    /// <summary>
    /// A CD table of contents: 6 hex digits per track start plus 6 for the lead-out, in CD
    /// frames (75 a second).
    /// </summary>
    public class CdToc
    {
        internal readonly string Text;
        internal readonly int[] Offsets;

        private CdToc(string text, int[] offsets)
        {
            Text = text;
            Offsets = offsets;
        }

        public static CdToc FromString(string toc)
        {
            if (toc == null || toc.Length < 12 || toc.Length % 6 != 0)
            {
                throw new ArgumentException("invalid TOC");
            }
            int[] offsets = new int[toc.Length / 6];
            for (int i = 0; i < offsets.Length; i++)
            {
                offsets[i] = int.Parse(toc.Substring(i * 6, 6), NumberStyles.HexNumber);
            }
            return new CdToc(toc, offsets);
        }

        /// <summary>
        /// Track lengths in whole seconds.
        /// </summary>
        internal int[] TrackSeconds()
        {
            int[] result = new int[Offsets.Length - 1];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (Offsets[i + 1] - Offsets[i]) / 75;
            }
            return result;
        }
    }
}
