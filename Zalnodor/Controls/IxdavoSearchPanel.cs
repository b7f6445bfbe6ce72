/*
 * A panel that paints a one-pixel frame in BorderFrameColor, starting DrawFrameStartX pixels from
 * the left and running to the right and bottom edges. Setting either property repaints the panel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 検索バーのパネル（検索欄の枠を描く）
    /// </summary>
    public class IxdavoSearchPanel : Panel
    {
        private Color _borderFrameColor = Color.Gray;
        private int _drawFrameStartX = 0;

        public Color BorderFrameColor
        {
            get { return _borderFrameColor; }
            set { _borderFrameColor = value; Invalidate(); }
        }

        /// <summary>
        /// 枠の描画開始位置
        /// </summary>
        public int DrawFrameStartX
        {
            get { return _drawFrameStartX; }
            set { _drawFrameStartX = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(_borderFrameColor))
            {
                // Width and height are reduced by one so the right and bottom pen lines stay
                // inside the client area. For example, Width 200 and start 20 give a rectangle of
                // width 179, whose lines run from x 20 to x 199.
                e.Graphics.DrawRectangle(pen, _drawFrameStartX, 0, Width - _drawFrameStartX - 1, Height - 1);
            }
        }
    }
}
