/*
 * ATT_SUB_ID values: ALBUM shares 1 with AMG_LASSO_ID, and related-artist entries start at 100.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// ATT_SUB_IDの値(T_SONGATTの1004/1、T_INFOの1004/1-3)
    /// </summary>
    public enum AttSubID
    {
        AMG_LASSO_ID = 1,
        AMG_LASSO_ID_ALBUM = 1,
        AMG_LASSO_ID_ARTIST = 2,
        AMG_LASSO_ID_TRACK = 3,
        /// <summary>関連アーティストの情報はこの番号から</summary>
        AMG_RELATING_ARTIST_ID_BEGIN = 100,
    }
}
