/*
 * Provides T_SONG_MASTER column names and a Row wrapper that reads and writes a DataRow's columns
 * as typed properties. Each property looks up its column by name on every call, unboxes the value
 * on read and stores the value straight into the wrapped row on write. The getters use plain
 * casts, so each column must exist, hold a non-null value and have exactly the property's type.
 */
using System.Data;

namespace Zalnodor.Music.Database.DataTables
{
    /// <summary>
    /// T_SONG_MASTERの列名と、行を型付きで読み書きするクラス
    /// </summary>
    public static class T_SONG_MASTER
    {
        /// <summary>
        /// Same name that the Row's PICT_ID property uses as a literal string; renaming one means
        /// renaming both.
        /// </summary>
        public const string COLNAME_PICT_ID = "PICT_ID";
        public const string COLNAME_TARGET_ID = "TARGET_ID";

        /// <summary>
        /// Holds no data of its own; several Row objects over one DataRow see each other's changes
        /// at once.
        /// </summary>
        public class Row
        {
            private DataRow _row;

            /// <summary>
            /// Any row is accepted here; a wrong or missing column shows up only when a property is
            /// first used, as an ArgumentException from the DataRow indexer.
            /// </summary>
            public Row(DataRow row)
            {
                _row = row;
            }

            /// <summary>
            /// Every string property below follows this same pattern: a lookup by column name, a
            /// cast on read and a direct store on write.
            /// </summary>
            public string SONG_ID
            {
                // A DBNull value makes this cast throw InvalidCastException, so rows read through
                // Row need SONG_ID filled.
                get { return (string)_row["SONG_ID"]; }
                // Writing changes an unchanged row's RowState to Modified.
                set { _row["SONG_ID"] = value; }
            }

            public string SONG_NAME
            {
                get { return (string)_row["SONG_NAME"]; }
                set { _row["SONG_NAME"] = value; }
            }

            public string ALBUM_NAME
            {
                get { return (string)_row["ALBUM_NAME"]; }
                set { _row["ALBUM_NAME"] = value; }
            }

            public string ARTIST_NAME
            {
                get { return (string)_row["ARTIST_NAME"]; }
                set { _row["ARTIST_NAME"] = value; }
            }

            public string ALBUM_ARTIST_NAME
            {
                get { return (string)_row["ALBUM_ARTIST_NAME"]; }
                set { _row["ALBUM_ARTIST_NAME"] = value; }
            }

            public string AUTHOR_NAME
            {
                get { return (string)_row["AUTHOR_NAME"]; }
                set { _row["AUTHOR_NAME"] = value; }
            }

            public string COMPOSER_NAME
            {
                get { return (string)_row["COMPOSER_NAME"]; }
                set { _row["COMPOSER_NAME"] = value; }
            }

            public string CONDUCTOR_NAME
            {
                get { return (string)_row["CONDUCTOR_NAME"]; }
                set { _row["CONDUCTOR_NAME"] = value; }
            }

            public string WRITER_NAME
            {
                get { return (string)_row["WRITER_NAME"]; }
                set { _row["WRITER_NAME"] = value; }
            }

            public string PUBLISHER
            {
                get { return (string)_row["PUBLISHER"]; }
                set { _row["PUBLISHER"] = value; }
            }

            public string DESCRIPTION
            {
                get { return (string)_row["DESCRIPTION"]; }
                set { _row["DESCRIPTION"] = value; }
            }

            public string GENRE_NAME
            {
                get { return (string)_row["GENRE_NAME"]; }
                set { _row["GENRE_NAME"] = value; }
            }

            public string YEAR
            {
                get { return (string)_row["YEAR"]; }
                set { _row["YEAR"] = value; }
            }

            /// <summary>
            /// The int, long and bool properties from here on unbox rather than convert, so the
            /// column's data type must match exactly.
            /// </summary>
            public int ALBUM_TRACK
            {
                // Unboxing needs an Int32 column; an Int64 or Int16 column makes this throw even
                // for small values.
                get { return (int)_row["ALBUM_TRACK"]; }
                set { _row["ALBUM_TRACK"] = value; }
            }

            public int USER_RATING
            {
                get { return (int)_row["USER_RATING"]; }
                set { _row["USER_RATING"] = value; }
            }

            public int BIT_RATE
            {
                get { return (int)_row["BIT_RATE"]; }
                set { _row["BIT_RATE"] = value; }
            }

            public int DURATION
            {
                get { return (int)_row["DURATION"]; }
                set { _row["DURATION"] = value; }
            }

            public int SAMPLE_BIT
            {
                get { return (int)_row["SAMPLE_BIT"]; }
                set { _row["SAMPLE_BIT"] = value; }
            }

            public int SAMPLE_CH
            {
                get { return (int)_row["SAMPLE_CH"]; }
                set { _row["SAMPLE_CH"] = value; }
            }

            public int SAMPLE_RATE
            {
                get { return (int)_row["SAMPLE_RATE"]; }
                set { _row["SAMPLE_RATE"] = value; }
            }

            public long FILE_SIZE
            {
                // Needs an Int64 column; an Int32 value stored here does not unbox to long, so
                // this getter throws.
                get { return (long)_row["FILE_SIZE"]; }
                set { _row["FILE_SIZE"] = value; }
            }

            public bool IS_PROTECTED
            {
                // Needs a Boolean column; a column holding 0 or 1 as integers throws here instead
                // of converting.
                get { return (bool)_row["IS_PROTECTED"]; }
                set { _row["IS_PROTECTED"] = value; }
            }

            public bool IS_VBR
            {
                get { return (bool)_row["IS_VBR"]; }
                set { _row["IS_VBR"] = value; }
            }

            public string ENC_TYPE
            {
                get { return (string)_row["ENC_TYPE"]; }
                set { _row["ENC_TYPE"] = value; }
            }

            public string FILE_EXT
            {
                get { return (string)_row["FILE_EXT"]; }
                set { _row["FILE_EXT"] = value; }
            }

            public string FILE_NAME
            {
                get { return (string)_row["FILE_NAME"]; }
                set { _row["FILE_NAME"] = value; }
            }

            /// <summary>
            /// Kept as a string, so no date parsing or format check happens on either read or
            /// write.
            /// </summary>
            public string FILE_DATE
            {
                get { return (string)_row["FILE_DATE"]; }
                set { _row["FILE_DATE"] = value; }
            }

            public string IMPORT_FOLDER
            {
                get { return (string)_row["IMPORT_FOLDER"]; }
                set { _row["IMPORT_FOLDER"] = value; }
            }

            /// <summary>
            /// Reads the column named by COLNAME_PICT_ID, through a literal string instead of the
            /// constant.
            /// </summary>
            public string PICT_ID
            {
                get { return (string)_row["PICT_ID"]; }
                set { _row["PICT_ID"] = value; }
            }

            public string TARGET_FOLDER
            {
                get { return (string)_row["TARGET_FOLDER"]; }
                set { _row["TARGET_FOLDER"] = value; }
            }
        }
    }
}
