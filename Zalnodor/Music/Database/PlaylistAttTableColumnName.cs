/*
 * Holds T_PLAYLISTATT attribute identifiers and column names. It also has helpers that pack
 * cross-fade settings into the five integer and five string value slots of one attribute row.
 */
using System.Collections.Generic;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// T_PLAYLISTATTの属性定義
    /// </summary>
    public class PlaylistAttTableColumnName
    {
        public class CrossFade
        {
            /// <summary>
            /// ATT_ID and ATT_SUB_ID together identify the attribute row: 2001/1 for cross-fade,
            /// 2002/1 for smart playlists.
            /// </summary>
            public const int ATT_ID = 2001;
            public const int ATT_SUB_ID = 1;

            public static IList<int> SetIntValue(bool crossFadeOn, int overlapTime, int bitrate, uint fileSize)
            {
                // Slot order is the on/off flag (1 or 0), overlap time, bitrate, a fixed 0, then
                // file size. In an unchecked context a size above int.MaxValue wraps negative, so
                // 3000000000 becomes -1294967296.
                return new List<int>() { crossFadeOn ? 1 : 0, overlapTime, bitrate, 0, (int)fileSize };
            }

            public static IList<string> SetStrValue(string fileName, string updateTime, string playlistTableUpdate)
            {
                // The last two string slots are always empty strings.
                return new List<string>() { fileName, updateTime, playlistTableUpdate, string.Empty, string.Empty };
            }
        }

        public class SmartPlaylist
        {
            public const int ATT_ID = 2002;
            public const int ATT_SUB_ID = 1;
        }

        #region カラム名定義
        public static class ColumnName
        {
            public const string TARGET_ID = "TARGET_ID";
            public const string PLAYLIST_ID = "PLAYLIST_ID";
            public const string ATT_ID = "ATT_ID";
            public const string ATT_SUB_ID = "ATT_SUB_ID";
            public const string INT_VALUE1 = "INT_VALUE1";
            public const string INT_VALUE2 = "INT_VALUE2";
            public const string INT_VALUE3 = "INT_VALUE3";
            public const string INT_VALUE4 = "INT_VALUE4";
            public const string STR_VALUE1 = "STR_VALUE1";
            public const string STR_VALUE2 = "STR_VALUE2";
            public const string STR_VALUE3 = "STR_VALUE3";
            public const string STR_VALUE4 = "STR_VALUE4";
            public const string STR_VALUE5 = "STR_VALUE5";
        }
        #endregion
    }
}
