/*
 * Draws a playback bar with an mm:ss readout, a progress fill with a knob and an optional
 * jump-zone segment, and turns mouse drags into seek and jump-zone edits. Times are whole seconds,
 * mapped linearly onto BarRectangle by TimeToX and XToTime. OnMouseDown picks a DragMode from the
 * zone under the pointer. OnMouseMove updates _timeNow or the TimeChanging values and raises a
 * one-time start notice, and OnMouseUp commits the value and raises the final event. When no drag
 * is active, OnMouseMove instead reports hover-zone changes through the three jump-zone events.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 再生位置バー（シークとジャンプゾーンの開始位置・再生時間の変更）
    /// </summary>
    public class IxdavoPlayTimeBar : Control
    {
        public delegate void ChangedClimaxTimeEventhandler(object sender, ChangedClimaxTimeEventArgs e);
        public delegate void ChangedClimaxPlaybackTimeEventhandler(object sender, ChangedClimaxPlaybackTimeEventArgs e);
        public delegate void ClimaxArrowButtonHoveredEventhandler(object sender, ClimaxPositionGaugeHoverEventArgs e);
        public delegate void DragTimeBarEventhandler(object sender, DragTimeBarEventArgs e);

        /// <summary>ジャンプゾーン開始位置の操作</summary>
        public event ChangedClimaxTimeEventhandler OnChangedClimaxTime;
        /// <summary>ジャンプゾーン再生時間の操作</summary>
        public event ChangedClimaxPlaybackTimeEventhandler OnChangedClimaxPlaybackTime;
        /// <summary>ジャンプゾーンのゲージ上にマウスが来た</summary>
        public event ClimaxArrowButtonHoveredEventhandler OnClimaxArrowButtonHovered;
        /// <summary>再生位置がドラッグで変えられた</summary>
        public event DragTimeBarEventhandler OnDragTimeBarChanged;

        /// <summary>
        /// DragMode holds what the current left drag edits. HoverZone is the last zone reported, so
        /// hover events fire only on entering a new zone.
        /// </summary>
        private enum DragMode { None, Seek, Climax, ClimaxPlayback }
        private enum HoverZone { None, Climax, ClimaxPlayback, Gauge }

        /// <summary>
        /// The first 48 pixels hold the time readout, and markers are hit within 5 pixels on either
        /// side.
        /// </summary>
        private const int TimeTextWidth = 48;
        private const int MarkerHitWidth = 5;

        private int _timeNow = 0;
        private int _timeEnd = 0;
        /// <summary>
        /// -1 means there is no jump zone, and HasClimax tests only this field.
        /// </summary>
        private int _timeClimax = -1;
        private int _timeClimaxPalyback = -1;
        private DragMode _dragMode = DragMode.None;
        private HoverZone _hoverZone = HoverZone.None;
        private bool _dragStarted = false;

        public IxdavoPlayTimeBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            MinimumIntroSkipPlaybackTime = 1;
            MaximumIntroSkipPlaybackTime = int.MaxValue;
            ProgressTimeBarColor = Color.SteelBlue;
            ClimaxTimeColorStart = Color.Orange;
            ClimaxTimeColorMid = Color.OrangeRed;
            ClimaxTimeColorEnd = Color.Orange;
        }

        #region プロパティ
        /// <summary>現在の再生位置（秒）</summary>
        public int TimeNow
        {
            get { return _timeNow; }
            set
            {
                // シーク中は再生位置で表示を上書きしない
                if (_dragMode != DragMode.Seek)
                {
                    _timeNow = value;
                    Invalidate();
                }
            }
        }

        /// <summary>曲の長さ（秒）</summary>
        public int TimeEnd
        {
            get { return _timeEnd; }
            set { _timeEnd = value; Invalidate(); }
        }

        /// <summary>ジャンプゾーン開始位置（秒、-1は無し）</summary>
        public int TimeClimax
        {
            get { return _timeClimax; }
            // Setting the committed value also resets the in-drag copy, so a value set from
            // outside replaces any edit not yet committed.
            set { _timeClimax = value; TimeChangingClimax = value; Invalidate(); }
        }

        /// <summary>ジャンプゾーン再生時間（秒、-1は無し）</summary>
        public int TimeClimaxPalyback
        {
            get { return _timeClimaxPalyback; }
            set { _timeClimaxPalyback = value; TimeChangingClimaxPalyback = value; Invalidate(); }
        }

        /// <summary>ドラッグ中のジャンプゾーン開始位置</summary>
        public int TimeChangingClimax { get; set; }
        /// <summary>ドラッグ中のジャンプゾーン再生時間</summary>
        public int TimeChangingClimaxPalyback { get; set; }
        /// <summary>
        /// These bound the jump-zone length while its end marker is dragged; by default they allow
        /// 1 second up to int.MaxValue.
        /// </summary>
        public int MinimumIntroSkipPlaybackTime { get; set; }
        public int MaximumIntroSkipPlaybackTime { get; set; }
        /// <summary>ジャンプゾーンを変更できるか</summary>
        public bool AllowClimaxChange { get; set; }
        /// <summary>ジャンプゾーン再生中か</summary>
        public bool ClimaxPlaying { get; set; }
        /// <summary>ゲージのツールチップを出すか</summary>
        public bool IsToolTipValid { get; set; }
        public ContextMenuStrip ContextMenuClimax { get; set; }
        public ContextMenuStrip ContextMenuIntroSkipTime { get; set; }
        public Color ClimaxTimeColorStart { get; set; }
        public Color ClimaxTimeColorMid { get; set; }
        public Color ClimaxTimeColorEnd { get; set; }
        public Color ProgressTimeBarColor { get; set; }
        public Image TimeBarLeftImage { get; set; }
        public Image TimeBarMidImage { get; set; }
        public Image TimeBarRightImage { get; set; }
        public Image NormalProgressButtonImage { get; set; }
        public Image HoverProgressButtonImage { get; set; }
        public Image PressedProgressButtonImage { get; set; }
        public Image InactiveProgressButtonImage { get; set; }
        public Image ClimaxPlayingProgressButtonImage { get; set; }
        public Image ClimaxPointImage { get; set; }
        public Image ClimaxPointOrgPosImage { get; set; }
        public Image ColonImage { get; set; }
        public Image Number0Image { get; set; }
        public Image Number1Image { get; set; }
        public Image Number2Image { get; set; }
        public Image Number3Image { get; set; }
        public Image Number4Image { get; set; }
        public Image Number5Image { get; set; }
        public Image Number6Image { get; set; }
        public Image Number7Image { get; set; }
        public Image Number8Image { get; set; }
        public Image Number9Image { get; set; }
        #endregion

        #region 位置と時間の変換
        private Rectangle BarRectangle
        {
            // The bar starts after the readout, is 6 pixels tall and vertically centered, and
            // leaves 6 pixels free on the right. Its width is at least 1, so XToTime never divides
            // by zero. With Width 200 it spans x 48 to 193.
            get { return new Rectangle(TimeTextWidth, Height / 2 - 3, Math.Max(1, Width - TimeTextWidth - 6), 6); }
        }

        private int TimeToX(int time)
        {
            Rectangle bar = BarRectangle;
            if (_timeEnd <= 0)
            {
                return bar.Left;
            }
            // The time is clamped to 0..TimeEnd and scaled in long so it cannot overflow. With bar
            // width 146, TimeEnd 240 and time 60, the result is 48 + 146*60/240 = 48 + 36 = 84.
            return bar.Left + (int)((long)bar.Width * Math.Max(0, Math.Min(_timeEnd, time)) / _timeEnd);
        }

        private int XToTime(int x)
        {
            Rectangle bar = BarRectangle;
            // This inverts TimeToX with truncation and then clamping. On the bar above, x 84 gives
            // 36*240/146 = 59, so a round trip can lose a second.
            int time = (int)((long)(x - bar.Left) * _timeEnd / bar.Width);
            return Math.Max(0, Math.Min(_timeEnd, time));
        }

        private bool HasClimax
        {
            get { return _timeClimax >= 0 && _timeEnd > 0; }
        }

        private HoverZone GetZone(Point pt)
        {
            // Jump-zone parts are hit-tested only in the lower half of the control, where the
            // marker is drawn under the bar.
            if (!HasClimax || pt.Y < Height / 2)
            {
                return HoverZone.None;
            }
            int climaxX = TimeToX(TimeChangingClimax);
            int endX = TimeToX(TimeChangingClimax + Math.Max(0, TimeChangingClimaxPalyback));
            // The start marker is tested first, so when both markers are within 5 pixels of the
            // pointer, the start wins.
            if (Math.Abs(pt.X - climaxX) <= MarkerHitWidth)
            {
                return HoverZone.Climax;
            }
            // The end marker can be hit only when a committed length exists, though its position
            // comes from the in-drag length.
            if (_timeClimaxPalyback >= 0 && Math.Abs(pt.X - endX) <= MarkerHitWidth)
            {
                return HoverZone.ClimaxPlayback;
            }
            if (pt.X > climaxX && pt.X < endX)
            {
                return HoverZone.Gauge;
            }
            return HoverZone.None;
        }
        #endregion

        #region マウス操作
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            HoverZone zone = GetZone(e.Location);
            if (e.Button == MouseButtons.Right)
            {
                // A right-click only opens the menu for the marker under it and never starts a
                // drag.
                if (zone == HoverZone.Climax && ContextMenuClimax != null)
                {
                    ContextMenuClimax.Show(this, e.Location);
                }
                else if (zone == HoverZone.ClimaxPlayback && ContextMenuIntroSkipTime != null)
                {
                    ContextMenuIntroSkipTime.Show(this, e.Location);
                }
                return;
            }
            if (e.Button != MouseButtons.Left || _timeEnd <= 0 || !Enabled)
            {
                return;
            }
            _dragStarted = false;
            // Markers can be dragged only with AllowClimaxChange. Any other left press, including
            // on a marker when changes are not allowed, starts a seek and moves the position to
            // the press point at once.
            if (AllowClimaxChange && zone == HoverZone.Climax)
            {
                _dragMode = DragMode.Climax;
            }
            else if (AllowClimaxChange && zone == HoverZone.ClimaxPlayback)
            {
                _dragMode = DragMode.ClimaxPlayback;
            }
            else
            {
                _dragMode = DragMode.Seek;
                _timeNow = XToTime(e.X);
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            switch (_dragMode)
            {
                // Seeking only moves the drawn position; the new time is reported once, on
                // release.
                case DragMode.Seek:
                    _timeNow = XToTime(e.X);
                    Invalidate();
                    return;
                case DragMode.Climax:
                    NotifyDragStart();
                    // The start is limited so the zone still ends within the song: with TimeEnd
                    // 240 and length 30, dragging past 210 leaves the start at 210.
                    TimeChangingClimax = Math.Min(XToTime(e.X), Math.Max(0, _timeEnd - Math.Max(0, TimeChangingClimaxPalyback)));
                    Invalidate();
                    return;
                case DragMode.ClimaxPlayback:
                    NotifyDragStart();
                    // The length follows the pointer relative to the start and is clamped to the
                    // minimum and maximum, so dragging left of the start gives the minimum (1 by
                    // default).
                    int length = XToTime(e.X) - TimeChangingClimax;
                    TimeChangingClimaxPalyback = Math.Max(MinimumIntroSkipPlaybackTime, Math.Min(MaximumIntroSkipPlaybackTime, length));
                    Invalidate();
                    return;
            }

            // Hover is reported only between drags and only when the zone changes, so moving
            // within one zone, or into None, reports nothing.
            HoverZone zone = GetZone(e.Location);
            if (zone != _hoverZone)
            {
                _hoverZone = zone;
                switch (zone)
                {
                    case HoverZone.Climax:
                        if (OnChangedClimaxTime != null)
                        {
                            // Hover reports the committed values, not the in-drag copies.
                            OnChangedClimaxTime(this, new ChangedClimaxTimeEventArgs(ClimaxTimeChangedAction.ClimaxTimeMouseHovering, _timeClimax));
                        }
                        break;
                    case HoverZone.ClimaxPlayback:
                        if (OnChangedClimaxPlaybackTime != null)
                        {
                            OnChangedClimaxPlaybackTime(this, new ChangedClimaxPlaybackTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionGaugeHovering, _timeClimaxPalyback));
                        }
                        break;
                    case HoverZone.Gauge:
                        if (OnClimaxArrowButtonHovered != null)
                        {
                            OnClimaxArrowButtonHovered(this, new ClimaxPositionGaugeHoverEventArgs(IsToolTipValid));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// ジャンプゾーンのドラッグ開始を1回だけ通知する
        /// </summary>
        private void NotifyDragStart()
        {
            // Called on every drag move, this raises ClimaxPositionChanged only on the first one.
            // It reports the value from before that move's update, because the caller notifies
            // before assigning.
            if (_dragStarted)
            {
                return;
            }
            _dragStarted = true;
            if (_dragMode == DragMode.Climax && OnChangedClimaxTime != null)
            {
                OnChangedClimaxTime(this, new ChangedClimaxTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionChanged, TimeChangingClimax));
            }
            else if (_dragMode == DragMode.ClimaxPlayback && OnChangedClimaxPlaybackTime != null)
            {
                OnChangedClimaxPlaybackTime(this, new ChangedClimaxPlaybackTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionChanged, TimeChangingClimaxPalyback));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The mode is cleared before events are raised, so handlers that set TimeNow are not
            // ignored as they would be during a seek.
            DragMode mode = _dragMode;
            _dragMode = DragMode.None;
            switch (mode)
            {
                case DragMode.Seek:
                    if (OnDragTimeBarChanged != null)
                    {
                        OnDragTimeBarChanged(this, new DragTimeBarEventArgs(_timeNow));
                    }
                    break;
                case DragMode.Climax:
                    // A press on a marker with no movement commits nothing and raises no event,
                    // since only a move sets _dragStarted.
                    if (_dragStarted)
                    {
                        // This is the only place the in-drag value becomes the committed field; it
                        // is written directly, not through TimeClimax.
                        _timeClimax = TimeChangingClimax;
                        if (OnChangedClimaxTime != null)
                        {
                            OnChangedClimaxTime(this, new ChangedClimaxTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionHandDown, _timeClimax));
                        }
                    }
                    break;
                case DragMode.ClimaxPlayback:
                    if (_dragStarted)
                    {
                        _timeClimaxPalyback = TimeChangingClimaxPalyback;
                        if (OnChangedClimaxPlaybackTime != null)
                        {
                            OnChangedClimaxPlaybackTime(this, new ChangedClimaxPlaybackTimeEventArgs(ClimaxTimeChangedAction.ClimaxPositionHandDown, _timeClimaxPalyback));
                        }
                    }
                    break;
            }
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Resetting the zone lets the next entry into the same zone be reported again.
            _hoverZone = HoverZone.None;
        }
        #endregion

        #region 描画
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle bar = BarRectangle;

            // The readout follows _timeNow, so during a drag it shows the seek position.
            DrawTime(g, _timeNow);

            // バー
            if (TimeBarMidImage != null)
            {
                g.DrawImage(TimeBarMidImage, bar.Left, (Height - TimeBarMidImage.Height) / 2, bar.Width, TimeBarMidImage.Height);
            }
            else
            {
                g.FillRectangle(Brushes.Gainsboro, bar);
                g.DrawRectangle(Pens.Gray, bar);
            }

            // ジャンプゾーン
            if (HasClimax)
            {
                int x1 = TimeToX(TimeChangingClimax);
                // The zone is drawn from the in-drag values so it follows the pointer while
                // dragging, and it is at least 1 pixel wide.
                int x2 = TimeToX(TimeChangingClimax + Math.Max(0, TimeChangingClimaxPalyback));
                Rectangle zone = new Rectangle(x1, bar.Top, Math.Max(1, x2 - x1), bar.Height);
                using (LinearGradientBrush brush = new LinearGradientBrush(zone, ClimaxTimeColorStart, ClimaxTimeColorEnd, LinearGradientMode.Horizontal))
                {
                    // A three-stop blend puts the mid color at the center of the zone and fades to
                    // the start and end colors at its edges.
                    ColorBlend blend = new ColorBlend();
                    blend.Colors = new Color[] { ClimaxTimeColorStart, ClimaxTimeColorMid, ClimaxTimeColorEnd };
                    blend.Positions = new float[] { 0f, 0.5f, 1f };
                    brush.InterpolationColors = blend;
                    g.FillRectangle(brush, zone);
                }
                if (ClimaxPointImage != null)
                {
                    g.DrawImage(ClimaxPointImage, x1 - ClimaxPointImage.Width / 2, bar.Bottom, ClimaxPointImage.Width, ClimaxPointImage.Height);
                }
                else
                {
                    // Without an image, the start marker is a small triangle whose tip touches the
                    // bar's bottom edge at x1.
                    g.FillPolygon(Brushes.OrangeRed, new Point[] { new Point(x1, bar.Bottom), new Point(x1 - 4, bar.Bottom + 6), new Point(x1 + 4, bar.Bottom + 6) });
                }
            }

            // 再生済み部分
            if (_timeEnd > 0)
            {
                int x = TimeToX(_timeNow);
                // The played part is filled at half opacity (alpha 128) from the bar's left edge
                // to the knob.
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, ProgressTimeBarColor)))
                {
                    g.FillRectangle(brush, bar.Left, bar.Top, x - bar.Left, bar.Height);
                }
                // Knob image priority is disabled, then seeking, then jump-zone playing, then
                // normal. A missing choice falls back to the normal image and then to a drawn
                // 10-pixel circle.
                Image button = !Enabled ? InactiveProgressButtonImage
                    : _dragMode == DragMode.Seek ? PressedProgressButtonImage
                    : ClimaxPlaying ? ClimaxPlayingProgressButtonImage
                    : NormalProgressButtonImage;
                button = button ?? NormalProgressButtonImage;
                if (button != null)
                {
                    g.DrawImage(button, x - button.Width / 2, (Height - button.Height) / 2, button.Width, button.Height);
                }
                else
                {
                    g.FillEllipse(ClimaxPlaying ? Brushes.OrangeRed : Brushes.DimGray, x - 5, Height / 2 - 5, 10, 10);
                }
            }
        }

        /// <summary>
        /// 時間を mm:ss で描画する
        /// </summary>
        private void DrawTime(Graphics g, int time)
        {
            // Negative times show as 00:00, and minutes are not wrapped into hours, so 3725
            // seconds shows as 62:05.
            string text = string.Format("{0:D2}:{1:D2}", Math.Max(0, time) / 60, Math.Max(0, time) % 60);
            Image[] numbers = new Image[] { Number0Image, Number1Image, Number2Image, Number3Image, Number4Image, Number5Image, Number6Image, Number7Image, Number8Image, Number9Image };
            // Digit images are used only when Number0Image and ColonImage are set; otherwise the
            // text is drawn in the 48-pixel readout area.
            if (Number0Image == null || ColonImage == null)
            {
                TextRenderer.DrawText(g, text, Font, new Rectangle(0, 0, TimeTextWidth, Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                return;
            }
            int x = 0;
            foreach (char c in text)
            {
                // Every character is a digit or ':', so c - '0' indexes the digit array; a missing
                // digit image is skipped without advancing x.
                Image image = (c == ':') ? ColonImage : numbers[c - '0'];
                if (image != null)
                {
                    g.DrawImage(image, x, (Height - image.Height) / 2, image.Width, image.Height);
                    x += image.Width;
                }
            }
        }
        #endregion
    }
}
