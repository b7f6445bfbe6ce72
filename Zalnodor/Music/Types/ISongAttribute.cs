/*
 * One attribute row: an ID pair with lists of integer and string values.
 */
using System.Collections.Generic;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 曲の属性(T_SONGATTの1行)
    /// </summary>
    public interface ISongAttribute
    {
        int ATT_ID { get; }
        int ATT_SUB_ID { get; }
        IList<int> INT_VALUE { get; }
        IList<string> STR_VALUE { get; }
    }
}
