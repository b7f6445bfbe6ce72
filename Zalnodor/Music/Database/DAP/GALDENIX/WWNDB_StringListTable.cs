/*
 * Appends a list of 4-byte string offsets and returns the byte position of the first entry along
 * with the count.
 */
using System.Collections.Generic;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// 文字列(STRING)の一覧の表。渡された一覧はその場で写すので、呼出し側は再利用できます。
    /// </summary>
    public class WWNDB_StringListTable : WWNDB_Table
    {
        public LIST Create(IList<STRING> list)
        {
            LIST result = new LIST();
            result.Count = (uint)list.Count;
            // Read before appending; for example, at size 12, three entries return Offset 12 and
            // Count 3, and the table grows to 24.
            result.Offset = OwnSize;
            foreach (STRING str in list)
            {
                Append(Tools.ToBytes(str));
            }
            return result;
        }
    }
}
