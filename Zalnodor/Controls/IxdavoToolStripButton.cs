/*
 * A tool strip button that paints one of four state images in place of the standard look and sizes
 * itself to the normal image. IxdavoToolStripRenderer skips its button background, so only the
 * image is visible.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 状態（通常・ホバー・押下・無効）別のイメージを表示するツールバーボタン
    /// </summary>
    public class IxdavoToolStripButton : ToolStripButton
    {
        /// <summary>
        /// Set on mouse down and cleared on mouse up. OnPaint shows the pressed image only when
        /// this flag and the base Pressed flag are both true.
        /// </summary>
        private bool _pressed = false;

        public Image NormalButtonImage { get; set; }
        public Image HoverButtonImage { get; set; }
        public Image PressedButtonImage { get; set; }
        public Image InactiveButtonImage { get; set; }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            if (NormalButtonImage != null)
            {
                // The preferred size is the normal image's size whatever the constraint is, so the
                // strip lays the button out to fit that image exactly.
                return NormalButtonImage.Size;
            }
            return base.GetPreferredSize(constrainingSize);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _pressed = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _pressed = false;
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image image = NormalButtonImage;
            if (!Enabled)
            {
                // Disabled takes priority over pressed, which takes priority over hover. A missing
                // state image falls back to the normal image, and with no image set the standard
                // painting runs.
                image = InactiveButtonImage ?? image;
            }
            else if (_pressed && Pressed)
            {
                image = PressedButtonImage ?? image;
            }
            else if (Selected)
            {
                image = HoverButtonImage ?? image;
            }

            if (image != null)
            {
                e.Graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            else
            {
                base.OnPaint(e);
            }
        }
    }
}
