/*
 * A button painted from images. While its timer runs, it cycles through twelve animation frames,
 * one per tick, and overlays one of ten progress images chosen from Percentage. Otherwise it picks
 * the inactive, pressed, hover or normal image by state. Any unset image falls back to
 * ButtonNormalImage, and with no image at all a standard system button showing Text is drawn.
 * AnimationStart and AnimationStop drive the timer, and the timer's Enabled flag is what tells
 * OnPaint which path to take.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 同期ボタン（同期中はアニメーションと進捗を表示）
    /// </summary>
    public class IxdavoSyncButton : Control
    {
        /// <summary>
        /// The timer both advances frames and serves as the busy flag for painting; Dispose
        /// releases it together with the control.
        /// </summary>
        private Timer _timer = new Timer();
        private int _animationFrame = 0;
        private int _percentage = 0;
        private bool _hover = false;
        private bool _pressed = false;

        public IxdavoSyncButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            _timer.Interval = 100;
            _timer.Tick += delegate(object sender, EventArgs e)
            {
                // The frame index wraps over the twelve animation images, 0 to 11.
                _animationFrame = (_animationFrame + 1) % 12;
                Invalidate();
            };
        }

        /// <summary>アニメーション間隔（ミリ秒）</summary>
        public int AnimationIntervalTime
        {
            get { return _timer.Interval; }
            // Timer intervals must be positive, so values below 1 are stored as 1.
            set { _timer.Interval = Math.Max(1, value); }
        }

        /// <summary>進捗（0～100）</summary>
        public int Percentage
        {
            get { return _percentage; }
            // The value is clamped to 0 to 100, but painting uses it only while the animation
            // runs.
            set { _percentage = Math.Max(0, Math.Min(100, value)); Invalidate(); }
        }

        public Image ButtonNormalImage { get; set; }
        public Image ButtonHoverImage { get; set; }
        public Image ButtonPressedImage { get; set; }
        public Image ButtonInactiveImage { get; set; }
        public Image ButtonAnimationImage01 { get; set; }
        public Image ButtonAnimationImage02 { get; set; }
        public Image ButtonAnimationImage03 { get; set; }
        public Image ButtonAnimationImage04 { get; set; }
        public Image ButtonAnimationImage05 { get; set; }
        public Image ButtonAnimationImage06 { get; set; }
        public Image ButtonAnimationImage07 { get; set; }
        public Image ButtonAnimationImage08 { get; set; }
        public Image ButtonAnimationImage09 { get; set; }
        public Image ButtonAnimationImage10 { get; set; }
        public Image ButtonAnimationImage11 { get; set; }
        public Image ButtonAnimationImage12 { get; set; }
        public Image ProgressImage01 { get; set; }
        public Image ProgressImage02 { get; set; }
        public Image ProgressImage03 { get; set; }
        public Image ProgressImage04 { get; set; }
        public Image ProgressImage05 { get; set; }
        public Image ProgressImage06 { get; set; }
        public Image ProgressImage07 { get; set; }
        public Image ProgressImage08 { get; set; }
        public Image ProgressImage09 { get; set; }
        public Image ProgressImage10 { get; set; }

        /// <summary>
        /// 同期中のアニメーションを開始する
        /// </summary>
        public void AnimationStart()
        {
            // Every start begins again from the first frame.
            _animationFrame = 0;
            _timer.Start();
            Invalidate();
        }

        public void AnimationStop()
        {
            // The frame position is kept, but painting switches back to the state images because
            // the timer is no longer enabled.
            _timer.Stop();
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
            Image image;
            if (_timer.Enabled)
            {
                Image[] frames = { ButtonAnimationImage01, ButtonAnimationImage02, ButtonAnimationImage03, ButtonAnimationImage04, ButtonAnimationImage05, ButtonAnimationImage06,
                                   ButtonAnimationImage07, ButtonAnimationImage08, ButtonAnimationImage09, ButtonAnimationImage10, ButtonAnimationImage11, ButtonAnimationImage12 };
                // An unset frame falls back to the normal image.
                image = frames[_animationFrame] ?? ButtonNormalImage;
            }
            else
            {
                // Priority is disabled, then pressed, then hover, then normal. An unset image for
                // the chosen state falls back to the normal image.
                image = !Enabled ? ButtonInactiveImage : _pressed ? ButtonPressedImage : _hover ? ButtonHoverImage : ButtonNormalImage;
                image = image ?? ButtonNormalImage;
            }
            if (image != null)
            {
                // Images are drawn at their own size from the top-left corner and are not scaled
                // to the control.
                e.Graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            }
            else
            {
                // The system button is drawn only when no usable image exists, and it has no hover
                // state.
                ControlPaint.DrawButton(e.Graphics, ClientRectangle, !Enabled ? ButtonState.Inactive : _pressed ? ButtonState.Pushed : ButtonState.Normal);
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor);
            }

            // 進捗（10段階）
            if (_timer.Enabled && _percentage > 0)
            {
                Image[] progress = { ProgressImage01, ProgressImage02, ProgressImage03, ProgressImage04, ProgressImage05,
                                     ProgressImage06, ProgressImage07, ProgressImage08, ProgressImage09, ProgressImage10 };
                // Percentages 1 to 10 map to the first image, 11 to 20 to the second, and so on up
                // to 91 to 100 for the tenth. For example, 45 gives 44/10 = 4, the fifth image.
                // The check above excludes 0, so the index never goes negative.
                Image progressImage = progress[Math.Min(9, (_percentage - 1) / 10)];
                if (progressImage != null)
                {
                    e.Graphics.DrawImage(progressImage, 0, 0, progressImage.Width, progressImage.Height);
                }
                else
                {
                    // Without that progress image, a 3-pixel bar along the bottom is filled in
                    // proportion; Width 80 at 45% fills 36 pixels.
                    e.Graphics.FillRectangle(Brushes.SteelBlue, 0, Height - 3, Width * _percentage / 100, 3);
                }
            }
        }
    }
}
