/*
 * Flags naming which song fields to update, one bit per field, with several alias names sharing
 * each bit. Because aliases equal their MASK_ member, combining SONG_NAME, SongName and
 * MASK_SONG_NAME sets just one bit, and turning such a value into text may print any of its names.
 */
using System;

namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 曲情報の更新対象(ビットiはT_SONG_MASTERのi番目の列)
    /// </summary>
    [Flags]
    public enum UpdateSongsMask : long
    {
        /// <summary>
        /// Bits 0, 2 and 29 have no member.
        /// </summary>
        MASK_SONG_ID = 1L << 1,
        MASK_FILE_DIR = 1L << 3,
        MASK_FILE_NAME = 1L << 4,
        MASK_ALBUM_ARTIST_NAME = 1L << 5,
        MASK_FILE_EXT = 1L << 6,
        MASK_FILE_SIZE = 1L << 7,
        MASK_FILE_DATE = 1L << 8,
        MASK_ENC_TYPE = 1L << 9,
        MASK_BIT_RATE = 1L << 10,
        MASK_IS_VBR = 1L << 11,
        MASK_IS_PROTECTED = 1L << 12,
        MASK_CONDUCTOR_NAME = 1L << 13,
        MASK_DURATION = 1L << 14,
        MASK_SAMPLE_BIT = 1L << 15,
        MASK_SONG_NAME = 1L << 16,
        MASK_ALBUM_TRACK = 1L << 17,
        MASK_ALBUM_NAME = 1L << 18,
        MASK_ARTIST_NAME = 1L << 19,
        MASK_GENRE_NAME = 1L << 20,
        MASK_YEAR = 1L << 21,
        MASK_PUBLISHER = 1L << 22,
        MASK_USER_RATING = 1L << 23,
        MASK_COMPOSER_NAME = 1L << 24,
        MASK_SAMPLE_CH = 1L << 25,
        MASK_WRITER_NAME = 1L << 26,
        MASK_AUTHOR_NAME = 1L << 27,
        MASK_DESCRIPTION = 1L << 28,
        MASK_PICT_ID = 1L << 30,
        /// <summary>
        /// The long shift keeps bit 31 positive (2147483648); the same shift on an int would give a
        /// negative value.
        /// </summary>
        MASK_SAMPLE_RATE = 1L << 31,

        /// <summary>
        /// These aliases add no new bits; each equals one MASK_ member.
        /// </summary>
        SONG_NAME = MASK_SONG_NAME,
        ALBUM_TRACK = MASK_ALBUM_TRACK,
        ALBUM_NAME = MASK_ALBUM_NAME,
        ARTIST_NAME = MASK_ARTIST_NAME,
        GENRE_NAME = MASK_GENRE_NAME,
        YEAR = MASK_YEAR,
        USER_RATING = MASK_USER_RATING,
        COMPOSER_NAME = MASK_COMPOSER_NAME,
        PICT_ID = MASK_PICT_ID,

        /// <summary>
        /// More aliases of the same bits; Publisher and Composer reuse the MASK_PUBLISHER and
        /// MASK_COMPOSER_NAME bits.
        /// </summary>
        SongName = MASK_SONG_NAME,
        AlbumTrack = MASK_ALBUM_TRACK,
        AlbumName = MASK_ALBUM_NAME,
        ArtistName = MASK_ARTIST_NAME,
        GenreName = MASK_GENRE_NAME,
        Year = MASK_YEAR,
        Publisher = MASK_PUBLISHER,
        Composer = MASK_COMPOSER_NAME,

        /// <summary>
        /// Update aliases for the same eight bits as the upper-case names above.
        /// </summary>
        UPD_MASK_ALBUM_NAME = MASK_ALBUM_NAME,
        UPD_MASK_ALBUM_TRACK = MASK_ALBUM_TRACK,
        UPD_MASK_ARTIST_NAME = MASK_ARTIST_NAME,
        UPD_MASK_COMPOSER_NAME = MASK_COMPOSER_NAME,
        UPD_MASK_GENRE_NAME = MASK_GENRE_NAME,
        UPD_MASK_PICT_ID = MASK_PICT_ID,
        UPD_MASK_USER_RATING = MASK_USER_RATING,
        UPD_MASK_YEAR = MASK_YEAR,

        /// <summary>アルバムアートだけを書き換えるときに使う</summary>
        MUSIC_FILE = MASK_PICT_ID,
    }
}
