// Stand-in for AMG.Lasso.Engine and AMG.Lasso.XmlResponse of the AMG LASSO SDK (a web service
// client that can't be had here). It opens no socket: it answers every request from a local
// catalogue file (see Catalogue.cs) in the service's XML response form. The server address,
// access key, device id and user id are taken and ignored. Without a catalogue it throws
// CommunicationException, as the SDK does when the service can't be reached.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace AMG.Lasso
{
    public class Engine
    {
        /// <summary>
        /// Largest bit error rate of a fingerprint match.
        /// </summary>
        private const double MaxBitErrorRate = 0.35;

        public Uri ServerUri { get; set; }
        public string ServiceAccessKey { get; set; }
        public int Timeout { get; set; }
        public string DeviceId { get; set; }
        public string UserId { get; set; }

        public XmlResponse LookupXml(Request request, int maxResponses)
        {
            Catalogue catalogue = Catalogue.Load();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<dmrResponse count=\"0\" xml:space=\"preserve\" />");
            XmlElement root = doc.DocumentElement;
            int count = 0;

            if (request is TrackRequest)
            {
                count = LookupTrack(catalogue, (TrackRequest)request, maxResponses, root);
            }
            else if (request is AlbumTracksRequest)
            {
                count = LookupAlbumsFromTracks(catalogue, (AlbumTracksRequest)request, maxResponses, root);
            }
            else if (request is AlbumRequest)
            {
                count = LookupAlbum(catalogue, (AlbumRequest)request, maxResponses, root, false);
            }
            else if (request is PerformerRequest)
            {
                XmlElement performer = catalogue.FindPerformer(((PerformerRequest)request).Performer.ID);
                if (performer != null)
                {
                    XmlElement node = Catalogue.Add(root, "performer", null);
                    Catalogue.Add(node, "performerID", performer.GetAttribute("id"));
                    Catalogue.Add(node, "performerName", performer.GetAttribute("name"));
                    Catalogue.Add(node, "keyName", Catalogue.KeyName(performer));
                    count = 1;
                }
            }

            if (count == 0)
            {
                Catalogue.Add(root, "notFound", null);
            }
            root.SetAttribute("count", count.ToString());
            return new XmlResponse(root.OuterXml);
        }

        /// <summary>
        /// AmgJacket's album lookup, with the cover file's URL when asked for.
        /// </summary>
        internal XmlResponse LookupAlbumWithCover(Album album)
        {
            Catalogue catalogue = Catalogue.Load();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<dmrResponse count=\"0\" xml:space=\"preserve\" />");
            int count = LookupAlbum(catalogue, new AlbumRequest(album), 1, doc.DocumentElement, true);
            if (count == 0)
            {
                Catalogue.Add(doc.DocumentElement, "notFound", null);
            }
            doc.DocumentElement.SetAttribute("count", count.ToString());
            return new XmlResponse(doc.DocumentElement.OuterXml);
        }

        private static int LookupTrack(Catalogue catalogue, TrackRequest request, int maxResponses, XmlElement root)
        {
            List<KeyValuePair<double, XmlElement>> found = new List<KeyValuePair<double, XmlElement>>();
            foreach (XmlElement track in catalogue.Tracks())
            {
                if (request.Track != null)
                {
                    if (track.GetAttribute("id") == request.Track.ID)
                    {
                        found.Add(new KeyValuePair<double, XmlElement>(0.0, track));
                        break;
                    }
                    continue;
                }
                string code = track.GetAttribute("fingerprint");
                if (code.Length == 0)
                {
                    continue;
                }
                double ber = Fingerprint.BitErrorRate(request.Fingerprint.Code, Fingerprint.Parse(code));
                if (ber <= MaxBitErrorRate)
                {
                    // The song title hint decides between equally close fingerprints.
                    if (request.Fingerprint.Song != null && track.GetAttribute("title") == request.Fingerprint.Song)
                    {
                        ber -= 0.0001;
                    }
                    found.Add(new KeyValuePair<double, XmlElement>(ber, track));
                }
            }
            found.Sort(delegate(KeyValuePair<double, XmlElement> a, KeyValuePair<double, XmlElement> b) { return a.Key.CompareTo(b.Key); });

            int count = 0;
            foreach (KeyValuePair<double, XmlElement> item in found)
            {
                if (maxResponses <= count)
                {
                    break;
                }
                XmlElement node = catalogue.AddTrack(root, item.Value);
                // Confidence in tenths: 10 for an exact match, 7 at the largest error allowed.
                Catalogue.Add(node, "confidence", (10 - (int)(Math.Max(0.0, item.Key) * 10)).ToString());
                count++;
            }
            return count;
        }

        private static int LookupAlbumsFromTracks(Catalogue catalogue, AlbumTracksRequest request, int maxResponses, XmlElement root)
        {
            XmlElement albumsFromTracks = Catalogue.Add(root, "albumsFromTracks", null);
            XmlElement tracks = root.OwnerDocument.CreateElement("tracks");
            int count = 0;
            foreach (XmlElement album in catalogue.Albums())
            {
                bool contains = false;
                int trackNum = 0;
                foreach (XmlElement track in album.SelectNodes("track"))
                {
                    trackNum++;
                    foreach (Track requested in request.Tracks)
                    {
                        if (track.GetAttribute("id") == requested.ID)
                        {
                            contains = true;
                            XmlElement item = Catalogue.Add(tracks, "track", null);
                            Catalogue.Add(item, "tId", requested.ID);
                            Catalogue.Add(item, "newTId", requested.ID);
                            Catalogue.Add(item, "mediaNum", Catalogue.Attribute(album, "mediaNumber", "1"));
                            Catalogue.Add(item, "trackNum", trackNum.ToString());
                        }
                    }
                }
                if (contains && count < maxResponses)
                {
                    catalogue.AddAlbum(albumsFromTracks, album);
                    count++;
                }
            }
            albumsFromTracks.AppendChild(tracks);
            if (count == 0)
            {
                root.RemoveChild(albumsFromTracks);
            }
            return count;
        }

        private static int LookupAlbum(Catalogue catalogue, AlbumRequest request, int maxResponses, XmlElement root, bool withCover)
        {
            List<KeyValuePair<int, XmlElement>> found = new List<KeyValuePair<int, XmlElement>>();
            foreach (XmlElement album in catalogue.Albums())
            {
                int confidence = 0;
                if (request.Album != null)
                {
                    confidence = (album.GetAttribute("id") == request.Album.ID) ? 100 : 0;
                }
                else if (album.GetAttribute("toc") == request.Toc.Text)
                {
                    confidence = 100;
                }
                else
                {
                    confidence = MatchTrackLengths(album, request.Toc.TrackSeconds());
                }
                if (0 < confidence)
                {
                    found.Add(new KeyValuePair<int, XmlElement>(confidence, album));
                }
            }
            found.Sort(delegate(KeyValuePair<int, XmlElement> a, KeyValuePair<int, XmlElement> b) { return b.Key.CompareTo(a.Key); });

            int count = 0;
            foreach (KeyValuePair<int, XmlElement> item in found)
            {
                if (maxResponses <= count)
                {
                    break;
                }
                XmlElement node = catalogue.AddAlbum(root, item.Value);
                Catalogue.Add(node, "confidence", item.Key.ToString());
                if (withCover)
                {
                    string cover = catalogue.CoverUri(item.Value);
                    if (cover != null)
                    {
                        Catalogue.Add(Catalogue.Add(root, "cover", null), "URL", cover);
                    }
                }
                count++;
            }
            return count;
        }

        /// <summary>
        /// 0 unless the album has as many tracks as the TOC and every length is within 2 s;
        /// else 90 less 10 for each second of the largest difference.
        /// </summary>
        private static int MatchTrackLengths(XmlElement album, int[] seconds)
        {
            XmlNodeList tracks = album.SelectNodes("track");
            if (tracks.Count != seconds.Length)
            {
                return 0;
            }
            int worst = 0;
            for (int i = 0; i < seconds.Length; i++)
            {
                int time;
                if (!int.TryParse(((XmlElement)tracks[i]).GetAttribute("time"), out time))
                {
                    return 0;
                }
                worst = Math.Max(worst, Math.Abs(time - seconds[i]));
            }
            return (worst <= 2) ? 90 - 10 * worst : 0;
        }
    }

    public class XmlResponse
    {
        private readonly string xml;

        internal XmlResponse(string xml)
        {
            this.xml = xml;
        }

        public string Xml
        {
            get { return xml; }
        }
    }
}
