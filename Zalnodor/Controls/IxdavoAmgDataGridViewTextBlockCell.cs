using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 現在の値と新しい値を2行で表示するセル
    /// </summary>
    public class IxdavoAmgDataGridViewTextBlockCell : DataGridViewTextBoxCell
    {
        /// <summary>現在の値</summary>
        public string NowText { get; set; }
        /// <summary>新しい値</summary>
        public string NewText { get; set; }
        /// <summary>状態アイコン</summary>
        public AmgReplaceIconImageType IconType { get; set; }

        public override object Clone()
        {
            IxdavoAmgDataGridViewTextBlockCell cell = (IxdavoAmgDataGridViewTextBlockCell)base.Clone();
            cell.NowText = NowText;
            cell.NewText = NewText;
            cell.IconType = IconType;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            Color foreColor = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
            Rectangle upper = new Rectangle(cellBounds.X + 2, cellBounds.Y, cellBounds.Width - 4, cellBounds.Height / 2);
            Rectangle lower = new Rectangle(cellBounds.X + 2, cellBounds.Y + cellBounds.Height / 2, cellBounds.Width - 4, cellBounds.Height - cellBounds.Height / 2);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            TextRenderer.DrawText(graphics, NowText, cellStyle.Font, upper, foreColor, flags);

            if (IconType != AmgReplaceIconImageType.None)
            {
                IxdavoAmgReplaceDataGridView grid = DataGridView as IxdavoAmgReplaceDataGridView;
                Image icon = (grid != null) ? grid.GetIconImage(IconType) : null;
                if (icon != null)
                {
                    graphics.DrawImage(icon, lower.X, lower.Y + (lower.Height - icon.Height) / 2, icon.Width, icon.Height);
                    lower.X += icon.Width + 2;
                    lower.Width -= icon.Width + 2;
                }
                Color newColor = (IconType == AmgReplaceIconImageType.IconEqual) ? foreColor : Color.Gray;
                TextRenderer.DrawText(graphics, NewText, cellStyle.Font, lower, newColor, flags);
            }
        }
    }
}
