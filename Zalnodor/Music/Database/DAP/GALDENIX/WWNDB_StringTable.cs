/*
 * Builds the string table: Create stores each distinct text once and returns its offset, while
 * CreatePrivateString appends a fresh copy on every call.
 */
using System.Collections.Generic;
using System.Text;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// 文字列の表。UTF-16LEの0終端文字列を並べます。同じ文字列は共有します。
    /// </summary>
    public class WWNDB_StringTable : WWNDB_Table
    {
        /// <summary>
        /// Keyed by exact, case-sensitive text; only Create adds entries, so text written by
        /// CreatePrivateString is never reused.
        /// </summary>
        private Dictionary<string, STRING> _shared = new Dictionary<string, STRING>();

        public STRING Create(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            STRING str;
            // For example, Create("ab") on an empty table appends 6 bytes at offset 0; calling it
            // again returns offset 0 and adds nothing; Create("c") then lands at offset 6.
            if (!_shared.TryGetValue(value, out str))
            {
                str = CreatePrivateString(value);
                _shared.Add(value, str);
            }
            return str;
        }

        /// <summary>
        /// 共有しない文字列を作ります。
        /// </summary>
        public STRING CreatePrivateString(string value)
        {
            STRING str = new STRING();
            // Each string takes two bytes per UTF-16 unit plus two bytes for the terminator, so
            // every offset is even; null is written as an empty string that is only the
            // terminator.
            str.Offset = Append(Encoding.Unicode.GetBytes((value ?? string.Empty) + "\0"));
            return str;
        }
    }
}
