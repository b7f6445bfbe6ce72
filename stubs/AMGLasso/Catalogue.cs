// Part of the AMG LASSO SDK stand-in: the local catalogue that Engine answers from, in place of
// the service's database. File: the environment variable ZALNODOR_LASSO_CATALOGUE, else
// <ApplicationData>/Zalnodor/LassoCatalogue.xml (~/.config/Zalnodor/LassoCatalogue.xml on
// Linux). Form:
//   <catalogue>
//     <performer id="P1" name="..." keyName="..." />
//     <album id="A1" title="..." keyTitle="..." artistID="P1" genreCode="..." genreDesc="..."
//            language="ja" label="..." date="2001 03 14" media="CD" mediaNumber="1"
//            toc="(6 hex digits per track start + lead-out, in CD frames)" cover="cover.png">
//       <track id="T1" title="..." keyTitle="..." time="(seconds)" performerID="P1"
//              composerID="P2" fingerprint="(Fingerprint.ToString() of the song)" />
//     </album>
//   </catalogue>
// Attributes left out are empty; language defaults to "en", media to "CD", and a track's genre
// and language to its album's. The cover file is looked for beside the catalogue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace AMG.Lasso
{
    internal class Catalogue
    {
        private readonly XmlDocument doc;
        private readonly string folder;

        private Catalogue(XmlDocument doc, string folder)
        {
            this.doc = doc;
            this.folder = folder;
        }

        internal static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ZALNODOR_LASSO_CATALOGUE");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zalnodor"), "LassoCatalogue.xml");
                }
                return path;
            }
        }

        internal static Catalogue Load()
        {
            string path = FilePath;
            if (!System.IO.File.Exists(path))
            {
                throw new CommunicationException("LASSO service not reachable (no catalogue)");
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(path);
            }
            catch (XmlException ex)
            {
                throw new LassoServerException(ex.Message);
            }
            return new Catalogue(doc, Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        internal IEnumerable<XmlElement> Albums()
        {
            foreach (XmlElement album in doc.SelectNodes("/catalogue/album"))
            {
                yield return album;
            }
        }

        /// <summary>
        /// Every track once, the first album that holds it as its parent.
        /// </summary>
        internal IEnumerable<XmlElement> Tracks()
        {
            Dictionary<string, object> seen = new Dictionary<string, object>();
            foreach (XmlElement track in doc.SelectNodes("/catalogue/album/track"))
            {
                string id = track.GetAttribute("id");
                if (id.Length != 0 && !seen.ContainsKey(id))
                {
                    seen.Add(id, null);
                    yield return track;
                }
            }
        }

        internal XmlElement FindPerformer(string id)
        {
            foreach (XmlElement performer in doc.SelectNodes("/catalogue/performer"))
            {
                if (performer.GetAttribute("id") == id)
                {
                    return performer;
                }
            }
            return null;
        }

        internal string CoverUri(XmlElement album)
        {
            string cover = album.GetAttribute("cover");
            if (cover.Length == 0)
            {
                return null;
            }
            string path = Path.Combine(folder, cover);
            return System.IO.File.Exists(path) ? new Uri(path).AbsoluteUri : null;
        }

        /// <summary>
        /// Appends the service's track element for a catalogue track.
        /// </summary>
        internal XmlElement AddTrack(XmlElement parent, XmlElement track)
        {
            XmlElement album = (XmlElement)track.ParentNode;
            XmlElement node = Add(parent, "track", null);
            Add(node, "trackID", track.GetAttribute("id"));
            Add(node, "title", track.GetAttribute("title"));
            Add(node, "keyTitle", Attribute(track, "keyTitle", track.GetAttribute("title")));
            Add(node, "time", track.GetAttribute("time"));
            Add(node, "genreCode", Attribute(track, "genreCode", album.GetAttribute("genreCode")));
            Add(node, "genreDesc", Attribute(track, "genreDesc", album.GetAttribute("genreDesc")));
            Add(node, "language", Attribute(track, "language", Attribute(album, "language", "en")));
            AddPerson(Add(node, "performers", null), "shortPerformer", track.GetAttribute("performerID"));
            AddPerson(Add(node, "composers", null), "shortComposer", track.GetAttribute("composerID"));
            return node;
        }

        /// <summary>
        /// Appends the service's album element (one disc with all its tracks).
        /// </summary>
        internal XmlElement AddAlbum(XmlElement parent, XmlElement album)
        {
            XmlElement node = Add(parent, "album", null);
            Add(node, "albumID", album.GetAttribute("id"));
            Add(node, "title", album.GetAttribute("title"));
            Add(node, "keyTitle", Attribute(album, "keyTitle", album.GetAttribute("title")));
            XmlElement artist = FindPerformer(album.GetAttribute("artistID"));
            Add(node, "artistID", album.GetAttribute("artistID"));
            Add(node, "artistName", artist == null ? string.Empty : artist.GetAttribute("name"));
            Add(node, "artistKeyName", artist == null ? string.Empty : KeyName(artist));
            Add(node, "genreDesc", album.GetAttribute("genreDesc"));
            Add(node, "genreCode", album.GetAttribute("genreCode"));
            Add(node, "numDiscs", "1");
            Add(node, "language", Attribute(album, "language", "en"));
            XmlElement releases = Add(node, "releases", null);
            releases.SetAttribute("count", "1");
            XmlElement release = Add(releases, "release", null);
            Add(release, "releaseMedia", Attribute(album, "media", "CD"));
            Add(release, "releaseLabel", album.GetAttribute("label"));
            Add(release, "date", album.GetAttribute("date"));
            XmlElement discs = Add(node, "discs", null);
            discs.SetAttribute("count", "1");
            XmlElement disc = Add(discs, "disc", null);
            Add(disc, "mediaNumber", Attribute(album, "mediaNumber", "1"));
            XmlElement tracks = Add(disc, "tracks", null);
            XmlNodeList trackList = album.SelectNodes("track");
            tracks.SetAttribute("count", trackList.Count.ToString());
            foreach (XmlElement track in trackList)
            {
                AddTrack(tracks, track);
            }
            return node;
        }

        private void AddPerson(XmlElement list, string name, string id)
        {
            XmlElement person = FindPerformer(id);
            list.SetAttribute("count", person == null ? "0" : "1");
            if (person != null)
            {
                XmlElement node = Add(list, name, null);
                Add(node, "ID", id);
                Add(node, "name", person.GetAttribute("name"));
                Add(node, "keyName", KeyName(person));
            }
        }

        internal static string KeyName(XmlElement performer)
        {
            return Attribute(performer, "keyName", performer.GetAttribute("name"));
        }

        internal static string Attribute(XmlElement element, string name, string defaultValue)
        {
            string value = element.GetAttribute(name);
            return (value.Length == 0) ? defaultValue : value;
        }

        internal static XmlElement Add(XmlElement parent, string name, string text)
        {
            XmlElement node = parent.OwnerDocument.CreateElement(name);
            if (text != null)
            {
                node.InnerText = text;
            }
            parent.AppendChild(node);
            return node;
        }
    }
}
