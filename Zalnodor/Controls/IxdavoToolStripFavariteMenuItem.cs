/*
 * A menu item that draws StarCount stars to the right of its text, using StarImage or a star glyph
 * when no image is set. It widens its preferred size to make room for them, and setting either
 * property repaints it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// お気に入り（星の数）を表示するメニュー項目
    /// </summary>
    public class IxdavoToolStripFavariteMenuItem : ToolStripMenuItem
    {
        private int _starCount = 0;
        private Image _starImage = null;

        /// <summary>
        /// 星の数
        /// </summary>
        public int StarCount
        {
            get { return _starCount; }
            set { _starCount = value; Invalidate(); }
        }

        /// <summary>
        /// 星のイメージ
        /// </summary>
        public Image StarImage
        {
            get { return _starImage; }
            set { _starImage = value; Invalidate(); }
        }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            Size size = base.GetPreferredSize(constrainingSize);
            int starWidth = (_starImage != null) ? _starImage.Width : 12;
            // The 24-pixel offset is the same one OnPaint uses, 12 is the glyph step width, and 8
            // more pixels are added at the end. For example, 3 stars of a 16-pixel image need Left
            // + 24 + 48 + 8. The result is never narrower than the base size.
            size.Width = System.Math.Max(size.Width, ContentRectangle.Left + 24 + starWidth * _starCount + 8);
            return size;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Stars start after the measured text, 24 pixels past the content's left edge. A null
            // Text is measured as empty.
            int x = ContentRectangle.Left + 24 + TextRenderer.MeasureText(Text ?? "", Font).Width;
            for (int i = 0; i < _starCount; i++)
            {
                if (_starImage != null)
                {
                    // Each image is centered vertically and drawn at its own size.
                    e.Graphics.DrawImage(_starImage, x, (Height - _starImage.Height) / 2, _starImage.Width, _starImage.Height);
                    x += _starImage.Width;
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, "★", Font, new Point(x, (Height - Font.Height) / 2), ForeColor);
                    // Glyph stars advance a fixed 12 pixels, which is the width GetPreferredSize
                    // assumes when no image is set.
                    x += 12;
                }
            }
        }
    }
}
