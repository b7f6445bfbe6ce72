/*
 * One rule as public fields. Value starts empty rather than null, though the filter code still
 * treats null as empty.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// スマートプレイリストの条件1つ
    /// </summary>
    public class SmartPlaylistRuleRecord
    {
        public bool UseCondition;
        public SmartPlaylistTarget Target;
        public SmartPlaylistOperatorType Operator;
        public string Value = string.Empty;
        public SmartPlaylistDateUnit DateUnit;
        public int RandomSeed;
    }
}
