/*
 * A string-typed DataColumn tagged with a ColumnKindType that cannot change after construction.
 * The one-argument and default-value constructors tag it Normal, and the default-value form sets
 * DefaultValue after the base constructor runs.
 */
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// InstantDataTableの文字列の列
    /// </summary>
    public class StrColumn : DataColumn
    {
        public readonly ColumnKindType Kind;

        public StrColumn(string name)
            : this(name, ColumnKindType.Normal)
        {
        }

        public StrColumn(string name, ColumnKindType kind)
            : base(name, typeof(string))
        {
            Kind = kind;
        }

        public StrColumn(string name, object defaultValue)
            : this(name, ColumnKindType.Normal)
        {
            DefaultValue = defaultValue;
        }
    }
}
