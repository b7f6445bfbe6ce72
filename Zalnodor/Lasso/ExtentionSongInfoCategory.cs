/*
 * Enumerates the kinds of extended song information, such as related albums and artists, tones,
 * styles and themes, numbered from 0.
 */
namespace Zalnodor.Lasso
{
    /// <summary>
    /// 曲の拡張情報の分類
    /// </summary>
    public enum ExtentionSongInfoCategory
    {
        AlbumArtist,
        SimilarAlbum,
        SimilarArtist,
        InfluencesArtist,
        FollowersArtist,
        Tones,
        Sytles,
        Themes,
    }
}
