/*
 * Appends a batch of credit records and returns where the batch starts, as a byte offset in this
 * table, together with how many records it holds.
 */
using System.Collections.Generic;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// アルバムのクレジットの一覧の表
    /// </summary>
    public class WWNDB_CreaditsTable : WWNDB_Table
    {
        public LIST Create(IList<LassoCreadit> list)
        {
            LIST result = new LIST();
            result.Count = (uint)list.Count;
            // Read before appending, so it is the first record's position; for example, a 16-byte
            // table given two credits returns Offset 16 and Count 2, then grows to 32.
            result.Offset = OwnSize;
            foreach (LassoCreadit credit in list)
            {
                Append(Tools.ToBytes(credit));
            }
            return result;
        }
    }
}
