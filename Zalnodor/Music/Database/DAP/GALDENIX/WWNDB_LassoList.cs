/*
 * Table of fixed-size records of one struct type; record n starts at byte n times the struct's
 * marshaled size.
 */
namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// 同じ形のレコードを並べた表
    /// </summary>
    public class WWNDB_LassoList<T> : WWNDB_Table where T : struct
    {
        public void Add(T record)
        {
            Append(Tools.ToBytes(record));
        }
    }
}
