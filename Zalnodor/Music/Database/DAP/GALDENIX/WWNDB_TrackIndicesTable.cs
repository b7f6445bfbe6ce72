/*
 * Appends a list of 4-byte unsigned numbers and returns the byte offset of the first along with
 * the count; for example, at size 8, two values return Offset 8 and Count 2.
 */
using System;
using System.Collections.Generic;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// 番号(uint)の一覧の表
    /// </summary>
    public class WWNDB_TrackIndicesTable : WWNDB_Table
    {
        public LIST Create(IList<uint> list)
        {
            LIST result = new LIST();
            result.Count = (uint)list.Count;
            result.Offset = OwnSize;
            foreach (uint value in list)
            {
                Append(BitConverter.GetBytes(value));
            }
            return result;
        }
    }
}
