/*
 * A panel that paints one Image at its natural size, centered, and repaints whenever Image is set
 * or the panel is resized.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// イメージを表示するパネル
    /// </summary>
    public class IxdavoImagePanel : Panel
    {
        private Image _image = null;

        public IxdavoImagePanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_image != null)
            {
                // Offsets turn negative when the image is larger than the panel, so the image is
                // cropped equally on both sides.
                e.Graphics.DrawImage(_image, (Width - _image.Width) / 2, (Height - _image.Height) / 2, _image.Width, _image.Height);
            }
        }
    }
}
