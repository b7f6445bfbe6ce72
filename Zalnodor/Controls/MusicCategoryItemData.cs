/*
 * Plain data for one child category node: display text, category ID and icon.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// 音楽カテゴリ子ノード情報
    /// </summary>
    public class MusicCategoryItemData
    {
        public string Text;
        public string CategoryID;
        public IxdavoLibraryTargetTreeViewNodeIconIndex IconIndex;
    }
}
