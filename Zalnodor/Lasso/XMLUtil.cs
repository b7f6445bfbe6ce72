/*
 * Reads single values out of response XML by XPath, with a string form that falls back to an empty
 * string and an integer form that falls back to a given default.
 */
using System.Xml;

namespace Zalnodor.Lasso
{
    /// <summary>
    /// Lasso応答XMLの値取得ユーティリティ
    /// </summary>
    public static class XMLUtil
    {
        /// <summary>
        /// xpathで選んだノードの値。ノードが無ければ空文字列。
        /// </summary>
        public static string GetNodeValueIndirect(XmlNode node, string xpath)
        {
            XmlNode found = (node == null) ? null : node.SelectSingleNode(xpath);
            if (found == null)
            {
                return string.Empty;
            }
            // Attribute and text nodes have a Value, while element nodes have none, so their
            // InnerText is used instead.
            return (found.Value != null) ? found.Value : found.InnerText;
        }

        /// <summary>
        /// xpathで選んだノードの整数値。ノードが無いか数値でなければdefaultValue。
        /// </summary>
        public static int GetNodeValueIndirect(XmlNode node, string xpath, int defaultValue)
        {
            int value;
            // e.g. "12" gives 12, while "" from a missing node or "abc" gives defaultValue.
            if (int.TryParse(GetNodeValueIndirect(node, xpath), out value))
            {
                return value;
            }
            return defaultValue;
        }
    }
}
