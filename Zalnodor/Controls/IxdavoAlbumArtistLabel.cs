/*
 * Owner-drawn label showing "album / artist" after an optional icon. Setting either name, calling
 * SetAlbumArtistName, or resizing goes through Changed. Changed resets the scroll offset, measures
 * the text, and runs the 50 ms timer only when scrolling is enabled and the text is too wide. Each
 * tick moves the offset by one and repaints. OnPaint hands the text, its area and the offset to
 * ScrollText.Draw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 再生中の曲のアルバム名とアーティスト名の表示（長い場合は横スクロール）
    /// </summary>
    public class IxdavoAlbumArtistLabel : Control
    {
        private string _albumName = string.Empty;
        private string _artistName = string.Empty;
        private Timer _scrollTimer = new Timer();
        private int _scrollOffset = 0;

        public IxdavoAlbumArtistLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // At 50 ms the offset rises by about 20 per second.
            _scrollTimer.Interval = 50;
            _scrollTimer.Tick += delegate(object sender, EventArgs e)
            {
                _scrollOffset++;
                Invalidate();
            };
        }

        public string AlbumName
        {
            get { return _albumName; }
            // A null name becomes "", so the Length checks and joins in DisplayText always work on
            // a string.
            set { _albumName = value ?? string.Empty; Changed(); }
        }

        public string ArtistName
        {
            get { return _artistName; }
            set { _artistName = value ?? string.Empty; Changed(); }
        }

        public SizeF AlbumNameTextSize { get; set; }
        public SizeF ArtistNameTextSize { get; set; }
        public Image IconImageAlbum { get; set; }
        public Image IconImageArtsit { get; set; }

        /// <summary>表示しきれない場合に横スクロールするか</summary>
        public bool IsHorizonScrolling { get; set; }

        public int TextChnageIntervalTimeSec { get; set; }

        /// <summary>
        /// アルバム名とアーティスト名を設定する
        /// </summary>
        public void SetAlbumArtistName(string albumName, string artistName, ArtistAlbumDisplayTextType displayType)
        {
            // Sets both names before calling Changed, so the text is measured once rather than
            // once per setter.
            _albumName = albumName ?? string.Empty;
            _artistName = artistName ?? string.Empty;
            Changed();
        }

        private string DisplayText
        {
            get
            {
                // The separator is used only when both names are present. ("", "X") gives "X", and
                // ("A", "X") gives "A / X".
                if (_albumName.Length == 0 || _artistName.Length == 0)
                {
                    return _albumName + _artistName;
                }
                return _albumName + " / " + _artistName;
            }
        }

        private int TextLeft
        {
            // Text starts 4 px after the icon, so a 16 px icon gives a text left edge of 20.
            get { return (IconImageAlbum != null) ? IconImageAlbum.Width + 4 : 0; }
        }

        private void Changed()
        {
            _scrollOffset = 0;
            // The text overflows when its width exceeds the space after the icon. With Width 200
            // and a 16 px icon, text wider than 180 overflows.
            bool overflow = TextRenderer.MeasureText(DisplayText, Font).Width > Width - TextLeft;
            // IsHorizonScrolling is read only here, so changing it takes effect at the next name
            // change or resize.
            _scrollTimer.Enabled = IsHorizonScrolling && overflow;
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Changed();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes the timer with the control so its ticks stop firing.
                _scrollTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IconImageAlbum != null)
            {
                // The icon is centered vertically. With Height 24 and a 16 px icon, y is 4.
                e.Graphics.DrawImage(IconImageAlbum, 0, (Height - IconImageAlbum.Height) / 2, IconImageAlbum.Width, IconImageAlbum.Height);
            }
            // Math.Max keeps the text area's width at zero or more when the control is narrower
            // than the icon offset. The offset is passed only while the timer runs, and 0 is
            // passed otherwise.
            ScrollText.Draw(e.Graphics, DisplayText, Font, ForeColor, new Rectangle(TextLeft, 0, Math.Max(0, Width - TextLeft), Height), _scrollTimer.Enabled ? _scrollOffset : 0);
        }
    }
}
