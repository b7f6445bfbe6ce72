/*
 * Status strip used as a pane header; setting IsActive always repaints it, even when the value
 * does not change.
 */
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ペインの見出しバー（アクティブなペインを濃く表示する）
    /// </summary>
    public class IxdavoHeaderStrip : StatusStrip
    {
        private bool _isActive = false;

        /// <summary>
        /// アクティブなペインの見出しか
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                Invalidate();
            }
        }
    }
}
