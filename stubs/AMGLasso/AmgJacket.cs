// Stand-in for AMG.Lasso.AmgJacket of the AMG LASSO SDK: the album lookup of the flash update.
// It answers from the local catalogue (see Catalogue.cs); the cover URL it gives is a file:
// URL of the album's cover image beside the catalogue, never a download.
using System.Globalization;
using System.Xml;

namespace AMG.Lasso
{
    public static class AmgJacket
    {
        /// <summary>
        /// The album's response (/dmrResponse/album), with /dmrResponse/cover/URL when withCover
        /// is set and the album has a cover file.
        /// </summary>
        public static XmlDocument TransceiveAlbumInfo(CultureInfo culture, string albumID, bool withCover)
        {
            Engine engine = new Engine();
            XmlResponse response;
            if (withCover)
            {
                response = engine.LookupAlbumWithCover(new Album(albumID));
            }
            else
            {
                AlbumRequest request = new AlbumRequest(new Album(albumID));
                request.Language = culture;
                response = engine.LookupXml(request, 1);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response.Xml);
            return doc;
        }
    }
}
