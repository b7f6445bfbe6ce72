/*
 * A DataColumn whose type is always byte[], tagged with a ColumnKindType that defaults to Normal
 * and is fixed at construction.
 */
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// InstantDataTableのバイト列の列
    /// </summary>
    public class BlobColumn : DataColumn
    {
        public readonly ColumnKindType Kind;

        public BlobColumn(string name)
            : this(name, ColumnKindType.Normal)
        {
        }

        public BlobColumn(string name, ColumnKindType kind)
            : base(name, typeof(byte[]))
        {
            Kind = kind;
        }
    }
}
