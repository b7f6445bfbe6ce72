using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// IxdavoBasicTreeViewのノード
    /// </summary>
    public class IxdavoBasicTreeNode : TreeNode
    {
        private Image _iconImage = null;
        private int _iconIndex = -1;

        public IxdavoBasicTreeNode(string text)
            : base(text)
        {
        }

        /// <summary>
        /// アイコンイメージ（設定時はIconIndexより優先）
        /// </summary>
        public Image IconImage
        {
            get { return _iconImage; }
            set { _iconImage = value; }
        }

        /// <summary>
        /// ツリービューのIconImageListのインデックス
        /// </summary>
        public int IconIndex
        {
            get { return _iconIndex; }
            set { _iconIndex = value; }
        }
    }
}
