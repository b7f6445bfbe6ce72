/*
 * Holds one smart playlist definition as public fields. AndMatch starts true and Rules starts as
 * an empty list. SmartPlaylistFunction.ToString and FromString convert it to and from text.
 */
using System.Collections.Generic;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// スマートプレイリストの定義(T_PLAYLISTATT 2002/1のSTR_VALUE1に文字列で保存します)
    /// </summary>
    public class SmartPlaylistProperty
    {
        public bool UseRules;
        public bool AndMatch = true;
        public List<SmartPlaylistRuleRecord> Rules = new List<SmartPlaylistRuleRecord>();
        public SmartPlaylistSortOrderType SortOrder;
        public bool SortOrderReverce;
        public int RandomSeed;
        public bool ExceedLimit;
        public SmartPlaylistLimitType LimitType;
        public int LimitValue;
        public bool AutoUpdate;
    }
}
