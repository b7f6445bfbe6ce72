/*
 * A parent category node's text, ID and icon together with its child items; Items starts out as an
 * empty list.
 */
using System.Collections.Generic;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 音楽カテゴリ親子ノード情報
    /// </summary>
    public class MusicCategoryList
    {
        public string ParentText;
        public string ParentCategoryID;
        public IxdavoLibraryTargetTreeViewNodeIconIndex ParentIconIndex;
        public List<MusicCategoryItemData> Items = new List<MusicCategoryItemData>();
    }
}
