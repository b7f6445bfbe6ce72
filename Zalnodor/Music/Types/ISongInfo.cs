/*
 * Gettable and settable song fields named like database columns, holding tags, audio format and
 * file facts.
 */
using System;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 曲情報(T_SONG_MASTERの列と同名)
    /// </summary>
    public interface ISongInfo
    {
        string SONG_ID { get; set; }
        string SONG_NAME { get; set; }
        string ALBUM_NAME { get; set; }
        string ARTIST_NAME { get; set; }
        string ALBUM_ARTIST_NAME { get; set; }
        string AUTHOR_NAME { get; set; }
        string COMPOSER_NAME { get; set; }
        string CONDUCTOR_NAME { get; set; }
        string WRITER_NAME { get; set; }
        string PUBLISHER { get; set; }
        string DESCRIPTION { get; set; }
        string GENRE_NAME { get; set; }
        string YEAR { get; set; }
        int ALBUM_TRACK { get; set; }
        int USER_RATING { get; set; }
        int BIT_RATE { get; set; }
        int DURATION { get; set; }
        int SAMPLE_BIT { get; set; }
        int SAMPLE_CH { get; set; }
        int SAMPLE_RATE { get; set; }
        long FILE_SIZE { get; set; }
        bool IS_PROTECTED { get; set; }
        bool IS_VBR { get; set; }
        string ENC_TYPE { get; set; }
        string FILE_EXT { get; set; }
        string FILE_NAME { get; set; }
        DateTime FILE_DATE { get; set; }
        /// <summary>
        /// The folder is kept as a managed path, so it does not depend on the drive assignment.
        /// </summary>
        IManagedFilePath FILE_DIR { get; set; }
        /// <summary>
        /// Holds the picture contents themselves, not a key.
        /// </summary>
        IPictureContents PICT_ID { get; set; }
        /// <summary>
        /// Attribute rows of the song, each an ISongAttribute.
        /// </summary>
        ISongAttributes SONGATT { get; set; }
    }
}
