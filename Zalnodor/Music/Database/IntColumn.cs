/*
 * An int-typed DataColumn that also carries a read-only ColumnKindType. The name-only constructor
 * passes Normal to the kind constructor and then sets the default to 0. The kind constructor
 * leaves the default unset.
 */
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// InstantDataTableの整数の列
    /// </summary>
    public class IntColumn : DataColumn
    {
        public readonly ColumnKindType Kind;

        public IntColumn(string name)
            : this(name, ColumnKindType.Normal)
        {
            DefaultValue = 0;
        }

        public IntColumn(string name, ColumnKindType kind)
            : base(name, typeof(int))
        {
            Kind = kind;
        }

        public IntColumn(string name, object defaultValue)
            : this(name, ColumnKindType.Normal)
        {
            DefaultValue = defaultValue;
        }
    }
}
