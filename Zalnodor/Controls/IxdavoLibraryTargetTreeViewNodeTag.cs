/*
 * An immutable tag that describes a tree node by type, icon and category ID, all fixed at
 * construction and read-only, on top of IxdavoBasicTreeViewNodeTag.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// ライブラリターゲットツリービューのノードタグ
    /// </summary>
    public class IxdavoLibraryTargetTreeViewNodeTag : IxdavoBasicTreeViewNodeTag
    {
        private IxdavoLibraryTargetTreeViewNodeType _type;
        private IxdavoLibraryTargetTreeViewNodeIconIndex _iconIndex;
        /// <summary>
        /// Stored exactly as passed, null included.
        /// </summary>
        private string _categoryID;

        public IxdavoLibraryTargetTreeViewNodeTag(IxdavoLibraryTargetTreeViewNodeType type, IxdavoLibraryTargetTreeViewNodeIconIndex iconIndex, string categoryID)
        {
            _type = type;
            _iconIndex = iconIndex;
            _categoryID = categoryID;
        }

        public IxdavoLibraryTargetTreeViewNodeType Type
        {
            get { return _type; }
        }

        public IxdavoLibraryTargetTreeViewNodeIconIndex IconIndex
        {
            get { return _iconIndex; }
        }

        /// <summary>
        /// カテゴリID
        /// </summary>
        public string CategoryID
        {
            get { return _categoryID; }
        }
    }
}
