using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// グラデーション選択表示を行うDataGridView
    /// </summary>
    public class IxdavoBasicDataGridView : DataGridView
    {
        private Color _columnGridColor = Color.LightGray;
        private Color _selectionActiveColorStart = Color.FromArgb(89, 120, 150);
        private Color _selectionActiveColorEnd = Color.FromArgb(161, 186, 224);
        private LinearGradientMode _selectionActiveGradMode = LinearGradientMode.Vertical;
        private Color _selectionDeactiveColorStart = Color.LightGray;
        private Color _selectionDeactiveColorEnd = Color.WhiteSmoke;
        private LinearGradientMode _selectionDeactiveGradMode = LinearGradientMode.Vertical;
        private bool _hideSelection = false;

        public IxdavoBasicDataGridView()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// 列の区切り線の色
        /// </summary>
        public Color ColumnGridColor
        {
            get { return _columnGridColor; }
            set { _columnGridColor = value; Invalidate(); }
        }

        /// <summary>
        /// 昇順ソートの列ヘッダーイメージ
        /// </summary>
        public Image SortImageAscending { get; set; }

        /// <summary>
        /// 降順ソートの列ヘッダーイメージ
        /// </summary>
        public Image SortImageDescending { get; set; }

        /// <summary>
        /// フォーカスが無いときに選択表示を隠すか
        /// </summary>
        public bool HideSelection
        {
            get { return _hideSelection; }
            set { _hideSelection = value; Invalidate(); }
        }

        [Category("グラデーション表示")]
        public Color SelectionActiveColorStart
        {
            get { return _selectionActiveColorStart; }
            set { _selectionActiveColorStart = value; Invalidate(); }
        }

        [Category("グラデーション表示")]
        public Color SelectionActiveColorEnd
        {
            get { return _selectionActiveColorEnd; }
            set { _selectionActiveColorEnd = value; Invalidate(); }
        }

        [Category("グラデーション表示")]
        public LinearGradientMode SelectionActiveGradMode
        {
            get { return _selectionActiveGradMode; }
            set { _selectionActiveGradMode = value; Invalidate(); }
        }

        [Category("グラデーション表示")]
        public Color SelectionDeactiveColorStart
        {
            get { return _selectionDeactiveColorStart; }
            set { _selectionDeactiveColorStart = value; Invalidate(); }
        }

        [Category("グラデーション表示")]
        public Color SelectionDeactiveColorEnd
        {
            get { return _selectionDeactiveColorEnd; }
            set { _selectionDeactiveColorEnd = value; Invalidate(); }
        }

        [Category("グラデーション表示")]
        public LinearGradientMode SelectionDeactiveGradMode
        {
            get { return _selectionDeactiveGradMode; }
            set { _selectionDeactiveGradMode = value; Invalidate(); }
        }

        /// <summary>
        /// 選択行をグラデーションで、ソート列ヘッダーをイメージで描画する
        /// </summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            // IxdavoAmgDataGridViewTextBlockCell paints its two lines itself.
            if (e.Handled || e.ColumnIndex < 0 || e.CellBounds.Width <= 0 || e.CellBounds.Height <= 0 ||
                (0 <= e.RowIndex && this[e.ColumnIndex, e.RowIndex] is IxdavoAmgDataGridViewTextBlockCell))
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                // ソート列ヘッダー
                Image sortImage = null;
                if (SortedColumn != null && SortedColumn.Index == e.ColumnIndex)
                {
                    sortImage = (SortOrder == SortOrder.Ascending) ? SortImageAscending : SortImageDescending;
                }
                if (sortImage != null)
                {
                    e.Paint(e.CellBounds, e.PaintParts & ~DataGridViewPaintParts.ContentBackground);
                    e.Graphics.DrawImage(sortImage, e.CellBounds.Right - sortImage.Width - 4, e.CellBounds.Top + (e.CellBounds.Height - sortImage.Height) / 2, sortImage.Width, sortImage.Height);
                    e.Handled = true;
                }
                return;
            }

            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            if (!selected)
            {
                e.Paint(e.CellBounds, e.PaintParts & ~DataGridViewPaintParts.ContentForeground);
                PaintText(e, e.CellStyle.ForeColor);
            }
            else if (Focused || !_hideSelection)
            {
                Rectangle rowBounds = new Rectangle(0, e.CellBounds.Top, ClientSize.Width, e.CellBounds.Height);
                using (LinearGradientBrush brush = Focused
                    ? new LinearGradientBrush(rowBounds, _selectionActiveColorStart, _selectionActiveColorEnd, _selectionActiveGradMode)
                    : new LinearGradientBrush(rowBounds, _selectionDeactiveColorStart, _selectionDeactiveColorEnd, _selectionDeactiveGradMode))
                {
                    e.Graphics.FillRectangle(brush, e.CellBounds);
                }
                PaintText(e, e.CellStyle.SelectionForeColor);
            }
            else
            {
                // 選択を隠す場合は非選択の色で描く
                e.PaintBackground(e.CellBounds, false);
                PaintText(e, e.CellStyle.ForeColor);
            }

            using (Pen pen = new Pen(_columnGridColor))
            {
                e.Graphics.DrawLine(pen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 文字列は自分で描く（Monoの DataGridViewTextBoxCell は行の高さがフォントに足りないと文字を描かない）
        /// </summary>
        private static void PaintText(DataGridViewCellPaintingEventArgs e, Color color)
        {
            if (e.FormattedValue is string)
            {
                TextRenderer.DrawText(e.Graphics, (string)e.FormattedValue, e.CellStyle.Font, e.CellBounds, color,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            else
            {
                e.PaintContent(e.CellBounds);
            }
        }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            Invalidate();
        }

        protected override void OnLeave(System.EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        /// <summary>
        /// ホイールで行をスクロールする（Monoの DataGridView はホイールでスクロールしない）
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (RowCount > 0 && FirstDisplayedScrollingRowIndex >= 0)
            {
                int index = FirstDisplayedScrollingRowIndex - (e.Delta / 120) * SystemInformation.MouseWheelScrollLines;
                index = System.Math.Max(0, System.Math.Min(RowCount - 1, index));
                if (index != FirstDisplayedScrollingRowIndex)
                {
                    FirstDisplayedScrollingRowIndex = index;
                }
            }
        }
    }
}
