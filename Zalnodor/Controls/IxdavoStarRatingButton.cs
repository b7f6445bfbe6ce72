/*
 * Shows a row of star glyphs, optionally preceded by a clear mark, each drawn in a square as tall
 * as the control. A left click turns its x position into a star count. When that count differs
 * from the current one, the control stores it and raises OnSelectedChanged. Painting and the hit
 * test in GetStarsAt walk the same left-to-right squares, so a layout change must be made in both.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// お気に入り（星の数）を選択するボタン
    /// </summary>
    public class IxdavoStarRatingButton : Control
    {
        /// <summary>
        /// ユーザーが星の数を変えた
        /// </summary>
        public event SelectedStarChangedEventHandler OnSelectedChanged;

        private int _numberOfStars = 5;
        /// <summary>
        /// Only the SelectedStars setter clamps this value; setting NumberOfStars leaves an
        /// existing selection untouched.
        /// </summary>
        private int _selectedStars = 0;
        private bool _drawClearButton = false;

        public IxdavoStarRatingButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// 星の数
        /// </summary>
        public int NumberOfStars
        {
            get { return _numberOfStars; }
            set { _numberOfStars = value; Invalidate(); }
        }

        /// <summary>
        /// 選択されている星の数（0は無し）
        /// </summary>
        public int SelectedStars
        {
            get { return _selectedStars; }
            // With 5 stars, setting 7 stores 5 and setting -2 stores 0.
            set { _selectedStars = Math.Max(0, Math.Min(_numberOfStars, value)); Invalidate(); }
        }

        /// <summary>
        /// 左端に星をクリアするボタンを描くか
        /// </summary>
        public bool DrawClearButton
        {
            get { return _drawClearButton; }
            set { _drawClearButton = value; Invalidate(); }
        }

        private int StarSize
        {
            // Every star and the clear mark occupy a square of this side. The floor of 1 keeps the
            // division in GetStarsAt from dividing by zero when Height is 0.
            get { return Math.Max(1, Height); }
        }

        /// <summary>
        /// 位置に当たる星の数（クリアボタンは0、範囲外は-1）
        /// </summary>
        private int GetStarsAt(int x)
        {
            int left = 0;
            if (_drawClearButton)
            {
                if (x < StarSize)
                {
                    return 0;
                }
                left = StarSize;
            }
            // With Height 20, the clear mark shown and x 47: left is 20 and index is (47-20)/20 =
            // 1, so 2 stars are returned.
            int index = (x - left) / StarSize;
            // The x < left test is needed for negative x without a clear mark, because integer
            // division truncates toward zero and x -5 would otherwise give index 0.
            if (x < left || index >= _numberOfStars)
            {
                return -1;
            }
            return index + 1;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            int stars = GetStarsAt(e.X);
            // A click on the clear mark gives 0 and clears the rating. A click past the last star
            // (-1), or on the current count, changes nothing and raises no event.
            if (stars >= 0 && stars != _selectedStars)
            {
                SelectedStars = stars;
                if (OnSelectedChanged != null)
                {
                    OnSelectedChanged(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = StarSize;
            int x = 0;
            // The glyph size is 60% of the square in pixels, with a minimum of 1.
            using (Font font = new Font(Font.FontFamily, Math.Max(1f, size * 0.6f), GraphicsUnit.Pixel))
            {
                if (_drawClearButton)
                {
                    TextRenderer.DrawText(e.Graphics, "×", font, new Rectangle(x, 0, size, size), Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    x += size;
                }
                for (int i = 0; i < _numberOfStars; i++)
                {
                    // Stars with an index below the selection are orange and the rest are light
                    // gray; with 3 selected, indices 0 to 2 are orange.
                    Color color = (i < _selectedStars) ? Color.Orange : Color.LightGray;
                    TextRenderer.DrawText(e.Graphics, "★", font, new Rectangle(x, 0, size, size), color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    x += size;
                }
            }
        }
    }
}
