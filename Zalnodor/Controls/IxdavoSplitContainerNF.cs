/*
 * A split container that cannot take focus itself and can fill its splitter bar with its back
 * color. After a mouse release it hands focus to its parent when no child control is active.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// フォーカスを受けないSplitContainer
    /// </summary>
    public class IxdavoSplitContainerNF : SplitContainer
    {
        private bool _drawBackground = false;

        public IxdavoSplitContainerNF()
        {
            // Turning off Selectable keeps the container out of focus, whether from tabbing or
            // from clicking the splitter.
            SetStyle(ControlStyles.Selectable, false);
        }

        /// <summary>
        /// スプリッターの背景を描画するか
        /// </summary>
        public bool DrawBackground
        {
            get { return _drawBackground; }
            set { _drawBackground = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_drawBackground)
            {
                using (SolidBrush brush = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(brush, SplitterRectangle);
                }
            }
        }

        /// <summary>
        /// スプリッター移動後にフォーカスを残さない
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Focus moves to the parent only when there is a parent and no active child, so focus
            // held by a child inside a panel stays where it is.
            if (Parent != null && ActiveControl == null)
            {
                Parent.Focus();
            }
        }
    }
}
