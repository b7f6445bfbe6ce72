/*
 * Comparison kinds for rules; the filter builders map several pairs, such as Includes and
 * Contains, to the same expression.
 */
namespace Zalnodor.Music.Database
{
    public enum SmartPlaylistOperatorType
    {
        Includes,
        NotInclude,
        Equal,
        NotEqual,
        GreaterThan,
        LessThan,
        After,
        Before,
        InDate,
        NotInDate,
        IsExactly,
        IsNot,
        Contains,
    }
}
