/*
 * Builds a named DataTable from column objects, deriving each column's nullability and key role
 * from its kind.
 */
using System.Collections.Generic;
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 列の定義から作るDataTable。PrimaryKeyの列が主キーになり、AllowNullでない列はnullを許しません。
    /// </summary>
    public class InstantDataTable : DataTable
    {
        public InstantDataTable(string name, params DataColumn[] columns)
            : base(name)
        {
            List<DataColumn> keys = new List<DataColumn>();
            foreach (DataColumn col in columns)
            {
                ColumnKindType kind = kindOf(col);
                // Overrides any AllowDBNull the caller set: only AllowNull and Calc columns accept
                // DBNull, while PrimaryKey and Normal columns do not.
                col.AllowDBNull = (kind == ColumnKindType.AllowNull || kind == ColumnKindType.Calc);
                Columns.Add(col);
                if (kind == ColumnKindType.PrimaryKey)
                {
                    keys.Add(col);
                }
            }
            if (keys.Count > 0)
            {
                // Key columns join in the order given, so two PrimaryKey columns make a compound
                // key; when there are none, no key is set.
                PrimaryKey = keys.ToArray();
            }
        }

        private static ColumnKindType kindOf(DataColumn col)
        {
            if (col is IntColumn) return ((IntColumn)col).Kind;
            if (col is StrColumn) return ((StrColumn)col).Kind;
            if (col is BlobColumn) return ((BlobColumn)col).Kind;
            // A plain DataColumn keeps its own setting: AllowDBNull true, the default, counts as
            // AllowNull, so a plain column can never become a key.
            return col.AllowDBNull ? ColumnKindType.AllowNull : ColumnKindType.Normal;
        }
    }
}
