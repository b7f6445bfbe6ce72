/*
 * Compares a sync-side row with a destination row and returns the RowCompResult to act on. Key
 * columns are checked in the order given, and the first unequal key decides the result. Value
 * columns are compared only when every key matches.
 */
using System.Collections;
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// キー列の順に並んだ2つのビューの行を比べ、同期でする操作を決めます。
    /// </summary>
    public class RowChecker
    {
        private string[] _keyColumns;
        private string[] _valueColumns;

        public RowChecker(string[] keyColumns, string[] valueColumns)
        {
            _keyColumns = keyColumns;
            _valueColumns = valueColumns;
        }

        /// <summary>
        /// キーが等しく値が違えばUpdate、等しければNone、同期側のキーが小さければDelete、大きければAdd
        /// </summary>
        public RowCompResult Comp(DataRow rowSync, DataRow rowDst)
        {
            foreach (string key in _keyColumns)
            {
                // The destination is compared against the sync row. A destination key of 5 against
                // a sync key of 3 is positive, giving Delete, while 3 against 5 gives Add.
                int cmp = Comparer.Default.Compare(rowDst[key], rowSync[key]);
                if (0 < cmp)
                {
                    return RowCompResult.Delete;
                }
                if (cmp < 0)
                {
                    return RowCompResult.Add;
                }
            }
            // Reached only when all keys are equal. object.Equals treats boxed values of different
            // types as unequal, even when their numbers match.
            foreach (string col in _valueColumns)
            {
                if (!object.Equals(rowSync[col], rowDst[col]))
                {
                    return RowCompResult.Update;
                }
            }
            return RowCompResult.None;
        }
    }
}
