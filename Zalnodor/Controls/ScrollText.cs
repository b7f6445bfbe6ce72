/*
 * Draws one line of text inside a rectangle. With a zero offset it draws the text once with an
 * ellipsis. Otherwise it draws two copies one cycle apart, shifted left by the offset, so a
 * growing offset scrolls the text left in a seamless loop.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 横スクロールする文字列の描画
    /// </summary>
    internal static class ScrollText
    {
        public static void Draw(Graphics g, string text, Font font, Color color, Rectangle area, int offset)
        {
            if (area.Width <= 0 || string.IsNullOrEmpty(text))
            {
                // A zero-width area, or null or empty text, draws nothing.
                return;
            }
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            if (offset == 0)
            {
                TextRenderer.DrawText(g, text, font, area, color, flags | TextFormatFlags.EndEllipsis);
                return;
            }
            // 文字列の後ろに間隔を空けて繰り返す
            int cycle = TextRenderer.MeasureText(text, font).Width + 40;
            // Example: text 100 pixels wide gives a cycle of 140; an offset of 150 gives 150 % 140
            // = 10, so copies start at Left-10 and Left+130.
            int x = area.Left - offset % cycle;
            // Clipping keeps both copies inside the area.
            g.SetClip(area);
            TextRenderer.DrawText(g, text, font, new Rectangle(x, area.Top, cycle, area.Height), color, flags);
            TextRenderer.DrawText(g, text, font, new Rectangle(x + cycle, area.Top, cycle, area.Height), color, flags);
            g.ResetClip();
        }
    }
}
