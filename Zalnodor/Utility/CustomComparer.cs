/*
 * Lets hash-based collections treat strings as equal under chosen culture CompareOptions, with
 * hash codes that agree with that equality.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Zalnodor.Utility
{
    /// <summary>
    /// CompareOptionsを指定して文字列を比べるEqualityComparer
    /// </summary>
    public class CustomComparer : IEqualityComparer<string>
    {
        private CompareInfo _compareInfo = CultureInfo.CurrentCulture.CompareInfo;
        private CompareOptions _options;

        public CustomComparer(CompareOptions options)
        {
            _options = options;
        }

        public bool Equals(string x, string y)
        {
            return _compareInfo.Compare(x, y, _options) == 0;
        }

        public int GetHashCode(string s)
        {
            // The hash comes from the sort key under the same options. For example, with
            // IgnoreCase, "abc" and "ABC" compare as 0 and get equal keys.
            return _compareInfo.GetSortKey(s, _options).GetHashCode();
        }
    }
}
