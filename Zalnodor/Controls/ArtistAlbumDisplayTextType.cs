namespace Zalnodor.Controls
{
    /// <summary>
    /// アルバム名・アーティスト名の表示方法
    /// </summary>
    public enum ArtistAlbumDisplayTextType
    {
        /// <summary>横に並べて表示</summary>
        Horizontal
    }
}
