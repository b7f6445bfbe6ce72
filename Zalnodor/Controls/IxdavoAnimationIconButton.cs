using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 実行中にアイコンがアニメーションするボタン
    /// </summary>
    public class IxdavoAnimationIconButton : Control
    {
        private Timer _timer = new Timer();
        private int _frame = 0;
        private bool _hover = false;
        private bool _pressed = false;

        public IxdavoAnimationIconButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            _timer.Interval = 100;
            _timer.Tick += delegate(object sender, EventArgs e)
            {
                int count = (IconImageList != null) ? IconImageList.Items.Count : 0;
                _frame = (count > 0) ? (_frame + 1) % count : 0;
                Invalidate();
            };
        }

        /// <summary>アニメーションのコマ</summary>
        public IxdavoImgaeList IconImageList { get; set; }
        public Image ImageButtonNormal { get; set; }
        public Image ImageButtonHover { get; set; }
        public Image ImageButtonPressed { get; set; }
        public Image ImageButtonDisabled { get; set; }

        public void StartAnimation()
        {
            _frame = 0;
            _timer.Start();
            Invalidate();
        }

        public void StopAnimation()
        {
            _timer.Stop();
            _frame = 0;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { _pressed = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { _pressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image button = !Enabled ? ImageButtonDisabled : _pressed ? ImageButtonPressed : _hover ? ImageButtonHover : ImageButtonNormal;
            button = button ?? ImageButtonNormal;
            if (button != null)
            {
                e.Graphics.DrawImage(button, 0, 0, Width, Height);
            }
            else
            {
                ControlPaint.DrawButton(e.Graphics, ClientRectangle, !Enabled ? ButtonState.Inactive : _pressed ? ButtonState.Pushed : ButtonState.Normal);
            }

            if (IconImageList != null && IconImageList.Items.Count > 0)
            {
                Image icon = IconImageList.Items[Math.Min(_frame, IconImageList.Items.Count - 1)].IconImage;
                if (icon != null)
                {
                    e.Graphics.DrawImage(icon, (Width - icon.Width) / 2, (Height - icon.Height) / 2, icon.Width, icon.Height);
                }
            }
        }
    }
}
