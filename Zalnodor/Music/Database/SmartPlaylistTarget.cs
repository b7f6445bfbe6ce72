/*
 * Rule targets for smart playlists. Aliases such as TARGET_ALBUM_NAME reuse the value of the plain
 * member they name. A member with no explicit value takes the previous member's value plus one, so
 * a member's position decides its number. ruleFilter reads the value only, never the name used.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// スマートプレイリストの条件の対象(TARGET_*は同じ対象の別名。KEYWORD、PLAYCOUNT、LAST_SYNC_PLAYLIST_NAMEは対応する列がありません)
    /// </summary>
    public enum SmartPlaylistTarget
    {
        Artist,
        Album,
        Genre,
        TrackNo,
        Label,
        Year,
        FileSize,
        Comment,
        Duration,
        EncodeFormat,
        SamplingRate,
        BitRate,
        Rating,
        Writer,
        Composer,
        RegistDate,
        MadeDate,
        Synchronized,
        IMFound,
        Title,
        AlbumArtist,
        PlaylistName,
        SoundNavigatorCategory,
        FileExtension,
        Favorite,
        TARGET_ALBUM_NAME = Album,
        TARGET_ARTIST_NAME = Artist,
        TARGET_COMPOSER_NAME = Composer,
        TARGET_GENRE_NAME = Genre,
        TARGET_KEYWORD,
        TARGET_LAST_SYNC_PLAYLIST_NAME,
        TARGET_PLAYCOUNT,
        TARGET_PUBLISHER = Label,
        TARGET_WRITER_NAME = Writer,
        TARGET_YEAR = Year,
    }
}
