/*
 * Names the ATT_SUB_ID values of AMG attributes; ExInfoSongLevel and AlbumProfile share the value
 * 1, so they are equal as values.
 */
namespace Zalnodor.Lasso
{
    /// <summary>
    /// LASSOの情報を持つ属性のATT_SUB_ID(T_SONGATTの1004/1、T_INFOの1004/1-3)
    /// </summary>
    public enum AMGAttSubId
    {
        ExInfoSongLevel = 1,
        AlbumProfile = 1,
        ArtistProfile = 2,
        AlbumToneStyle = 4,
    }
}
