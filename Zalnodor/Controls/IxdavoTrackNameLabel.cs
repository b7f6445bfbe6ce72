/*
 * A label that draws an optional icon at the left and its text beside it. The text goes to
 * ScrollText.Draw with an offset that a 50 ms timer increments. Scrolling runs only when
 * IsHorizonScrolling is set and the measured text is wider than the space right of the icon. That
 * check is repeated when the text changes or the control is resized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 再生中の曲名の表示（長い場合は横スクロール）
    /// </summary>
    public class IxdavoTrackNameLabel : Control
    {
        private string _displayText = string.Empty;
        private Timer _scrollTimer = new Timer();
        private int _scrollOffset = 0;

        public IxdavoTrackNameLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            _scrollTimer.Interval = 50;
            _scrollTimer.Tick += delegate(object sender, EventArgs e)
            {
                // The timer only increments the offset; ScrollText.Draw decides how the offset
                // becomes a position. Setting DisplayText resets the offset to 0.
                _scrollOffset++;
                Invalidate();
            };
        }

        /// <summary>表示文字列</summary>
        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                // Null is stored as an empty string, so measuring and drawing never receive null.
                _displayText = value ?? string.Empty;
                _scrollOffset = 0;
                UpdateScrolling();
                Invalidate();
            }
        }

        public Image IconImage { get; set; }

        /// <summary>表示しきれない場合に横スクロールするか</summary>
        public bool IsHorizonScrolling { get; set; }

        public SizeF TrackNameTextSize { get; set; }

        private int TextLeft
        {
            // The text begins 4 pixels after the icon; a 16-pixel icon puts it at x 20.
            get { return (IconImage != null) ? IconImage.Width + 4 : 0; }
        }

        private void UpdateScrolling()
        {
            bool overflow = TextRenderer.MeasureText(_displayText, Font).Width > Width - TextLeft;
            // IsHorizonScrolling is read only here, so changing it takes effect at the next text
            // change or resize.
            _scrollTimer.Enabled = IsHorizonScrolling && overflow;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrolling();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _scrollTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IconImage != null)
            {
                e.Graphics.DrawImage(IconImage, 0, (Height - IconImage.Height) / 2, IconImage.Width, IconImage.Height);
            }
            // When scrolling is off, an offset of 0 is passed, so the text shows from its start.
            // The text width is floored at 0 for when the icon is wider than the control.
            ScrollText.Draw(e.Graphics, _displayText, Font, ForeColor, new Rectangle(TextLeft, 0, Math.Max(0, Width - TextLeft), Height), _scrollTimer.Enabled ? _scrollOffset : 0);
        }
    }
}
