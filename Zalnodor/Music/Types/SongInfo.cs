/*
 * Settable implementation of ISongInfo. Numbers start at zero, flags at false and FILE_DATE at the
 * default DateTime, while the folder and picture have no default and stay null until set. Dispose
 * does not release files or streams; it only drops the picture reference so a caller holding many
 * records frees memory.
 */
using System;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 曲情報。文字列は空文字列、属性は空の集まりで始まります。
    /// </summary>
    [Serializable]
    public class SongInfo : ISongInfo, IDisposable
    {
        public string SONG_ID { get; set; } = string.Empty;
        public string SONG_NAME { get; set; } = string.Empty;
        public string ALBUM_NAME { get; set; } = string.Empty;
        public string ARTIST_NAME { get; set; } = string.Empty;
        public string ALBUM_ARTIST_NAME { get; set; } = string.Empty;
        public string AUTHOR_NAME { get; set; } = string.Empty;
        public string COMPOSER_NAME { get; set; } = string.Empty;
        public string CONDUCTOR_NAME { get; set; } = string.Empty;
        public string WRITER_NAME { get; set; } = string.Empty;
        public string PUBLISHER { get; set; } = string.Empty;
        public string DESCRIPTION { get; set; } = string.Empty;
        public string GENRE_NAME { get; set; } = string.Empty;
        public string YEAR { get; set; } = string.Empty;
        public int ALBUM_TRACK { get; set; }
        public int USER_RATING { get; set; }
        public int BIT_RATE { get; set; }
        public int DURATION { get; set; }
        public int SAMPLE_BIT { get; set; }
        public int SAMPLE_CH { get; set; }
        public int SAMPLE_RATE { get; set; }
        public long FILE_SIZE { get; set; }
        public bool IS_PROTECTED { get; set; }
        public bool IS_VBR { get; set; }
        public string ENC_TYPE { get; set; } = string.Empty;
        public string FILE_EXT { get; set; } = string.Empty;
        public string FILE_NAME { get; set; } = string.Empty;
        public DateTime FILE_DATE { get; set; }
        /// <summary>
        /// Null until assigned, since it has no initializer.
        /// </summary>
        public IManagedFilePath FILE_DIR { get; set; }
        public IPictureContents PICT_ID { get; set; }
        /// <summary>
        /// Each instance gets its own list, so adding rows to one song does not affect another.
        /// </summary>
        public ISongAttributes SONGATT { get; set; } = new SongAttributes();

        /// <summary>
        /// 大量の取り込み中にメモリを空けるため、画像を手放します。
        /// </summary>
        public void Dispose()
        {
            // Only the reference is cleared; the picture object is not disposed, and the record
            // stays usable with PICT_ID null.
            PICT_ID = null;
        }
    }
}
