/*
 * A self-painted horizontal volume slider. Mouse press, drag and wheel turn a pixel position into
 * a value that is clamped to MinVolumeValue..MaxVolumeValue. Assigning NowVolumeValue repaints,
 * refreshes the tooltip and raises OnVolumeChanged, but only when the clamped value actually
 * changes. ValueToX and XToValue map linearly between that value range and the pixel span
 * VolumeBarStartX..VolumeBarEndX, so painting and mouse handling share one mapping. The image and
 * tooltip-text properties neither repaint nor update the tooltip when assigned, so Initialize
 * applies them after they are set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 音量スライダー
    /// </summary>
    public class IxdavoVolume : Control
    {
        public delegate void VolumeChangedEventHandler(object sender, VolumeChangedEvent volumeChanged);
        public delegate void VolumeMuteChangedEventhandler(object sender, VolumeMuteEventArgs e);

        /// <summary>音量が変わった</summary>
        public event VolumeChangedEventHandler OnVolumeChanged;
        /// <summary>ミュートが変わった</summary>
        public event VolumeMuteChangedEventhandler MuteChanged;

        private int _minVolumeValue = 0;
        private int _maxVolumeValue = 100;
        private int _nowVolumeValue = 0;
        private bool _volumeMute = false;
        /// <summary>
        /// Pixel span of the bar in client coordinates, 0 to 100 by default; both mapping methods
        /// and the fallback line use it.
        /// </summary>
        private int _volumeBarStartX = 0;
        private int _volumeBarEndX = 100;
        /// <summary>
        /// Set only by a left-button press and cleared by any button release; while it is set,
        /// mouse moves change the value and the knob uses the pressed image.
        /// </summary>
        private bool _dragging = false;
        private bool _hover = false;
        /// <summary>
        /// One tooltip instance is reused, and each SetToolTip call replaces its text.
        /// </summary>
        private ToolTip _toolTip = new ToolTip();

        public IxdavoVolume()
        {
            // Repainting happens on every drag step, so user painting with double buffering is
            // switched on; ResizeRedraw is needed because the knob and bar are centred on Height.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public int MinVolumeValue
        {
            get { return _minVolumeValue; }
            // Changing the range only repaints, and the current value is not re-clamped until
            // NowVolumeValue is next assigned.
            set { _minVolumeValue = value; Invalidate(); }
        }

        public int MaxVolumeValue
        {
            get { return _maxVolumeValue; }
            set { _maxVolumeValue = value; Invalidate(); }
        }

        /// <summary>
        /// 現在の音量（変わるとOnVolumeChangedを通知）
        /// </summary>
        public int NowVolumeValue
        {
            get { return _nowVolumeValue; }
            set
            {
                // Example: with range 0..100, the value 130 becomes 100 and -5 becomes 0. If
                // MinVolumeValue is greater than MaxVolumeValue, the result is always
                // MinVolumeValue.
                int volume = Math.Max(_minVolumeValue, Math.Min(_maxVolumeValue, value));
                // Skipping equal values keeps drag moves that map to the same value from raising
                // repeated events or repaints.
                if (volume != _nowVolumeValue)
                {
                    _nowVolumeValue = volume;
                    Invalidate();
                    UpdateToolTip();
                    if (OnVolumeChanged != null)
                    {
                        OnVolumeChanged(this, new VolumeChangedEvent(volume));
                    }
                }
            }
        }

        /// <summary>
        /// ミュート（変わるとMuteChangedを通知）
        /// </summary>
        public bool VolumeMute
        {
            get { return _volumeMute; }
            set
            {
                // No mouse handler in this control toggles mute; it changes only through this
                // setter, and only an actual change notifies.
                if (value != _volumeMute)
                {
                    _volumeMute = value;
                    Invalidate();
                    if (MuteChanged != null)
                    {
                        MuteChanged(this, new VolumeMuteEventArgs(value));
                    }
                }
            }
        }

        public int VolumeBarStartX
        {
            get { return _volumeBarStartX; }
            set { _volumeBarStartX = value; Invalidate(); }
        }

        public int VolumeBarEndX
        {
            get { return _volumeBarEndX; }
            set { _volumeBarEndX = value; Invalidate(); }
        }

        public int LeftSpeakerIconWidth { get; set; }
        public int RightSpeakerIconWidth { get; set; }

        /// <summary>
        /// ツールチップ文字列（nullの場合は音量を表示）
        /// </summary>
        public string VolumeControlToolTipText { get; set; }

        /// <summary>
        /// Knob images are read only in OnPaint. A null state image falls back to
        /// NormalVolumeKnobImage, and a null normal image gives an 8-pixel circle.
        /// </summary>
        public Image NormalVolumeKnobImage { get; set; }
        public Image HoverVolumeKnobImage { get; set; }
        public Image PressedVolumeKnobImage { get; set; }
        public Image InactiveVolumeKnobImage { get; set; }
        public Image VolumeBarImage { get; set; }
        public Image VolumeBarMuteImage { get; set; }

        /// <summary>
        /// 現在の設定で表示を初期化する
        /// </summary>
        public void Initialize()
        {
            UpdateToolTip();
            Invalidate();
        }

        private void UpdateToolTip()
        {
            // A non-null VolumeControlToolTipText stays fixed across value changes; otherwise the
            // tooltip shows the number.
            _toolTip.SetToolTip(this, VolumeControlToolTipText ?? _nowVolumeValue.ToString());
        }

        private int ValueToX(int value)
        {
            // Math.Max guards against division by zero when the range is empty; integer division
            // truncates. Example: bar 10..110, range 0..50, value 33 gives 10 + 100*33/50 = 76.
            int range = Math.Max(1, _maxVolumeValue - _minVolumeValue);
            return _volumeBarStartX + (_volumeBarEndX - _volumeBarStartX) * (value - _minVolumeValue) / range;
        }

        private int XToValue(int x)
        {
            int width = Math.Max(1, _volumeBarEndX - _volumeBarStartX);
            // Positions outside the bar give values outside the range, and the NowVolumeValue
            // setter clamps them. Math.Round rounds halves to even: bar 0..200, range 0..100, x=5
            // gives 2.5, which becomes 2.
            return _minVolumeValue + (int)Math.Round((double)(x - _volumeBarStartX) * (_maxVolumeValue - _minVolumeValue) / width);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _dragging = true;
                // A click jumps the knob to the pointer straight away, not only after a drag.
                NowVolumeValue = XToValue(e.X);
                // Needed because the setter does not repaint when the value is unchanged, yet the
                // knob must switch to the pressed image.
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging)
            {
                NowVolumeValue = XToValue(e.X);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any button release ends a drag, not only the left button.
            _dragging = false;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _hover = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = false;
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // One step is a twentieth of the range, at least 1: 0..100 steps by 5, while 0..10
            // steps by 1. Math.Sign makes each wheel event move exactly one step, whatever the
            // size of its delta.
            int step = Math.Max(1, (_maxVolumeValue - _minVolumeValue) / 20);
            NowVolumeValue = _nowVolumeValue + Math.Sign(e.Delta) * step;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // When muted without a mute image, the normal bar image is drawn.
            Image bar = _volumeMute ? (VolumeBarMuteImage ?? VolumeBarImage) : VolumeBarImage;
            int centerY = Height / 2;
            if (bar != null)
            {
                // The bar image is drawn at x=0 at its own size, not stretched to
                // VolumeBarStartX..VolumeBarEndX.
                e.Graphics.DrawImage(bar, 0, (Height - bar.Height) / 2, bar.Width, bar.Height);
            }
            else
            {
                e.Graphics.DrawLine(_volumeMute ? Pens.Gray : Pens.DimGray, _volumeBarStartX, centerY, _volumeBarEndX, centerY);
            }

            int x = ValueToX(_nowVolumeValue);
            // Priority is disabled, then dragging, then hover, then normal.
            Image knob = !Enabled ? InactiveVolumeKnobImage : _dragging ? PressedVolumeKnobImage : _hover ? HoverVolumeKnobImage : NormalVolumeKnobImage;
            knob = knob ?? NormalVolumeKnobImage;
            if (knob != null)
            {
                // The knob is centred horizontally on the mapped value and vertically in the
                // control.
                e.Graphics.DrawImage(knob, x - knob.Width / 2, (Height - knob.Height) / 2, knob.Width, knob.Height);
            }
            else
            {
                e.Graphics.FillEllipse(Brushes.DimGray, x - 4, centerY - 4, 8, 8);
            }
        }
    }
}
