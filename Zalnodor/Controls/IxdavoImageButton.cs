/*
 * Draws a button entirely from images chosen by state: disabled, pressed, hovered or normal, each
 * in a checked and an unchecked version when TwoState is on. The mouse handlers set the _hover and
 * _pressed flags and invalidate, and OnPaint reads those flags with Enabled and Checked to pick
 * one of eight images, falling back to the normal image and then to a drawn system-colored shape.
 * Hit tests go through IsInButton, so with an Ellipse region, presses and clicks in the corners
 * are ignored. A press completed inside the button toggles Checked when AllowClick, TwoState and
 * AutoCheck are all set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 状態別のイメージで描画するボタン（2状態のトグルボタンにもなる）
    /// </summary>
    public class IxdavoImageButton : Control
    {
        /// <summary>
        /// ボタンの有効領域の形
        /// </summary>
        public enum ButtonRegionStyles
        {
            Rectangle,
            Ellipse
        }

        public delegate void CheckedChangeEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Checkedが変わった
        /// </summary>
        public event CheckedChangeEventHandler CheckedChange;

        private bool _allowClick = true;
        private bool _autoCheck = false;
        private bool _twoState = false;
        private bool _checked = false;
        private bool _hover = false;
        private bool _pressed = false;
        private ButtonRegionStyles _regionStyle = ButtonRegionStyles.Rectangle;

        public IxdavoImageButton()
        {
            // With UserPaint, AllPaintingInWmPaint and double buffering, OnPaint draws everything.
            // ResizeRedraw repaints on resize, which matters because the state images are
            // stretched to the control size.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// クリックを受け付けるか
        /// </summary>
        public bool AllowClick
        {
            get { return _allowClick; }
            set { _allowClick = value; }
        }

        /// <summary>
        /// クリックでCheckedを切り替えるか（TwoState時）
        /// </summary>
        public bool AutoCheck
        {
            get { return _autoCheck; }
            set { _autoCheck = value; }
        }

        /// <summary>
        /// 2状態ボタンか
        /// </summary>
        public bool TwoState
        {
            get { return _twoState; }
            set { _twoState = value; Invalidate(); }
        }

        /// <summary>
        /// Setting the same value does nothing, so CheckedChange fires only on a real change,
        /// whether it is set from code or by a click.
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    Invalidate();
                    if (CheckedChange != null)
                    {
                        CheckedChange(this, EventArgs.Empty);
                    }
                }
            }
        }

        public ButtonRegionStyles RegionStyle
        {
            get { return _regionStyle; }
            set { _regionStyle = value; Invalidate(); }
        }

        /// <summary>
        /// Only IconImage keeps its own size and is drawn centered on top; the state images are
        /// stretched to fill the control.
        /// </summary>
        public Image IconImage { get; set; }
        public Image CheckedNormalImage { get; set; }
        public Image CheckedHoverImage { get; set; }
        public Image CheckedPressImage { get; set; }
        public Image CheckedInactiveImage { get; set; }
        public Image UncheckedNormalImage { get; set; }
        public Image UncheckedHoverImage { get; set; }
        public Image UncheckedPressImage { get; set; }
        public Image UncheckedInactiveImage { get; set; }

        /// <summary>
        /// ボタンの領域内の点か（楕円の場合は楕円の内側）
        /// </summary>
        private bool IsInButton(Point pt)
        {
            if (_regionStyle == ButtonRegionStyles.Ellipse)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    // The ellipse fills the client rectangle, so on a 40x20 control the point
                    // (1,1) is outside and (20,10) is inside.
                    path.AddEllipse(ClientRectangle);
                    return path.IsVisible(pt);
                }
            }
            return ClientRectangle.Contains(pt);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a left press inside the region sets _pressed, and OnMouseUp needs that flag to
            // count a click.
            if (e.Button == MouseButtons.Left && IsInButton(e.Location))
            {
                _pressed = true;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A click needs both the press and the release inside the region; releasing after
            // dragging out clears the pressed look without toggling.
            bool clicked = _pressed && IsInButton(e.Location);
            _pressed = false;
            Invalidate();
            // MouseUpのハンドラーが新しい状態を見られるように先に切り替える
            if (clicked && _allowClick && _twoState && _autoCheck)
            {
                Checked = !Checked;
            }
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            MouseEventArgs me = e as MouseEventArgs;
            // Clicks are dropped when AllowClick is off or, for mouse clicks, when the pointer is
            // outside the region; a click raised with plain EventArgs passes through.
            if (!_allowClick || (me != null && !IsInButton(me.Location)))
            {
                return;
            }
            base.OnClick(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Checked changes the look only when TwoState is on; otherwise the unchecked images
            // are used.
            bool isChecked = _twoState && _checked;
            Image image;
            // Disabled comes first, then pressed, then hover, so a held press keeps its look while
            // the pointer is over the button.
            if (!Enabled)
            {
                image = isChecked ? CheckedInactiveImage : UncheckedInactiveImage;
            }
            else if (_pressed)
            {
                image = isChecked ? CheckedPressImage : UncheckedPressImage;
            }
            else if (_hover)
            {
                image = isChecked ? CheckedHoverImage : UncheckedHoverImage;
            }
            else
            {
                image = isChecked ? CheckedNormalImage : UncheckedNormalImage;
            }
            // Any unset state image falls back to the normal image for the same checked state.
            if (image == null)
            {
                image = isChecked ? CheckedNormalImage : UncheckedNormalImage;
            }

            if (image != null)
            {
                e.Graphics.DrawImage(image, 0, 0, Width, Height);
            }
            else
            {
                // イメージが無い場合の代わりの描画
                Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
                // Checked or pressed buttons get a darker fill and disabled ones a light fill. The
                // rectangle is one pixel smaller so that the outline's right and bottom edges stay
                // inside the control.
                Color fill = isChecked || _pressed ? SystemColors.ControlDark : SystemColors.Control;
                using (SolidBrush brush = new SolidBrush(Enabled ? fill : SystemColors.ControlLight))
                {
                    if (_regionStyle == ButtonRegionStyles.Ellipse)
                    {
                        e.Graphics.FillEllipse(brush, rect);
                        e.Graphics.DrawEllipse(SystemPens.ControlDarkDark, rect);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(brush, rect);
                        e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, rect);
                    }
                }
            }

            if (IconImage != null)
            {
                // The icon is centered at its own size: a 16x16 icon on a 32x24 button is drawn at
                // (8,4).
                e.Graphics.DrawImage(IconImage, (Width - IconImage.Width) / 2, (Height - IconImage.Height) / 2, IconImage.Width, IconImage.Height);
            }
        }
    }
}
