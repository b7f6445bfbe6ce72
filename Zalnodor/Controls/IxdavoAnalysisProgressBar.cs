using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 解析の進捗バー
    /// </summary>
    public class IxdavoAnalysisProgressBar : Control
    {
        private long _progressValue = 0;
        private long _progressMaximumValue = 100;
        private string _displayText = string.Empty;
        private Color _progressBarColor = Color.SteelBlue;

        public IxdavoAnalysisProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ProgressBarHight = 8;
        }

        /// <summary>
        /// 進捗値（最大値を超えても例外にせず、描画時に最大値で抑える）
        /// </summary>
        public long ProgressValue
        {
            get { return _progressValue; }
            set { _progressValue = Math.Max(0, value); Invalidate(); }
        }

        public long ProgressMaximumValue
        {
            get { return _progressMaximumValue; }
            set { _progressMaximumValue = Math.Max(0, value); Invalidate(); }
        }

        public int PercentageValue { get; set; }

        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; Invalidate(); }
        }

        /// <summary>
        /// バーの色（グレーは一時停止中）
        /// </summary>
        public Color ProgressBarColor
        {
            get { return _progressBarColor; }
            set { _progressBarColor = value; Invalidate(); }
        }

        public int ProgressBarDrawStartPointX { get; set; }
        public int ProgressBarHight { get; set; }
        public Image EdgeLeftImage { get; set; }
        public Image EdgeMidImage { get; set; }
        public Image EdgeRightImage { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int textWidth = ProgressBarDrawStartPointX;
            if (!string.IsNullOrEmpty(_displayText))
            {
                TextRenderer.DrawText(e.Graphics, _displayText, Font, new Rectangle(0, 0, Math.Max(0, textWidth), Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            Rectangle bar = new Rectangle(textWidth, (Height - ProgressBarHight) / 2, Math.Max(1, Width - textWidth - 2), Math.Max(1, ProgressBarHight));
            if (EdgeMidImage != null)
            {
                e.Graphics.DrawImage(EdgeMidImage, bar);
            }
            else
            {
                e.Graphics.DrawRectangle(Pens.Gray, bar);
            }
            if (_progressMaximumValue > 0)
            {
                long value = Math.Min(_progressValue, _progressMaximumValue);
                int width = (int)(bar.Width * value / _progressMaximumValue);
                using (SolidBrush brush = new SolidBrush(_progressBarColor))
                {
                    e.Graphics.FillRectangle(brush, bar.Left + 1, bar.Top + 1, Math.Max(0, width - 1), Math.Max(1, bar.Height - 1));
                }
            }
        }
    }
}
