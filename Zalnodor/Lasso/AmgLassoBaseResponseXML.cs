/*
 * Decides whether a Lasso response holds no result: a null document, a missing root, a notFound
 * element under dmrResponse, or a count attribute that is zero, missing or not an integer all
 * count as not found.
 */
using System.Xml;

namespace Zalnodor.Lasso
{
    /// <summary>
    /// Lasso応答XMLの共通部分
    /// </summary>
    public class AmgLassoBaseResponseXML
    {
        /// <summary>
        /// 応答が無い、notFound、または件数0のときtrue。
        /// </summary>
        public static bool IsNotFound(XmlDocument xml)
        {
            if (xml == null || xml.DocumentElement == null)
            {
                return true;
            }
            if (xml.SelectSingleNode("/dmrResponse/notFound") != null)
            {
                return true;
            }
            return XMLUtil.GetNodeValueIndirect(xml, "/dmrResponse/@count", 0) == 0;
        }
    }
}
