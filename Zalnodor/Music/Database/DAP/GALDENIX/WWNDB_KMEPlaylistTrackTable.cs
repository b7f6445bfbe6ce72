/*
 * Appends a playlist's track numbers as 2-byte values and returns the byte offset of the first
 * value along with the count.
 */
using System;
using System.Collections.Generic;

namespace Zalnodor.Music.Database.DAP.GALDENIX
{
    /// <summary>
    /// プレイリストの曲(KmeTrackの番号)の一覧の表
    /// </summary>
    public class WWNDB_KMEPlaylistTrackTable : WWNDB_Table
    {
        public LIST Create(IList<ushort> list)
        {
            LIST result = new LIST();
            result.Count = (uint)list.Count;
            // Taken before the loop: a 6-byte table given [0, 3] returns Offset 6 and Count 2,
            // then grows to 10; an empty list returns the current size with Count 0.
            result.Offset = OwnSize;
            foreach (ushort value in list)
            {
                Append(BitConverter.GetBytes(value));
            }
            return result;
        }
    }
}
