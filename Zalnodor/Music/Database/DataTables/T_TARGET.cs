/*
 * Defines the T_TARGET schema as an InstantDataTable, with TARGET_ID as primary key and ICON_IMAGE
 * marked AllowNull. EXTEND_PROPERTY defaults to an empty string. CREATED and MODIFIED default to
 * TableUtilitiy.CurrentTimestampStr as read when this instance is constructed, so that default
 * value does not advance afterwards.
 */
using System.Data;

namespace Zalnodor.Music.Database.DataTables
{
    /// <summary>
    /// T_TARGETのテーブル定義
    /// </summary>
    public class T_TARGET : InstantDataTable
    {
        public T_TARGET()
            : base("T_TARGET", new DataColumn[]
            {
                new IntColumn("TARGET_ID", ColumnKindType.PrimaryKey),
                new IntColumn("TARGET_KIND"),
                new StrColumn("TARGET_FOLDER"),
                new BlobColumn("ICON_IMAGE", ColumnKindType.AllowNull),
                new StrColumn("TARGET_NAME"),
                new IntColumn("TARGET_SIZE"),
                new StrColumn("TARGET_PLAYER"),
                new StrColumn("TARGET_CLASS"),
                new StrColumn("EXTEND_PROPERTY", (object)""),
                new StrColumn("CREATED", (object)TableUtilitiy.CurrentTimestampStr),
                new StrColumn("MODIFIED", (object)TableUtilitiy.CurrentTimestampStr),
            })
        {
        }
    }
}
