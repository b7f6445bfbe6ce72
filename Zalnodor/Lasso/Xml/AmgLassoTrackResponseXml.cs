/*
 * Reads the track ID, title and key title of the track element in a TrackRequest response; each
 * returns an empty string when the node is absent or the document is null. The not-found check is
 * inherited from the base class.
 */
using System.Xml;

namespace Zalnodor.Lasso.Xml
{
    /// <summary>
    /// TrackRequest応答XMLの読み取り
    /// </summary>
    public class AmgLassoTrackResponseXml : AmgLassoBaseResponseXML
    {
        public static string GetTrackID(XmlDocument xml)
        {
            return XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/trackID/text()");
        }

        public static string GetTrackName(XmlDocument xml)
        {
            return XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/title/text()");
        }

        public static string GetTrackKeyName(XmlDocument xml)
        {
            return XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/track/keyTitle/text()");
        }
    }
}
