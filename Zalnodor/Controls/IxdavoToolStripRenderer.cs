/*
 * A professional tool strip renderer that paints IxdavoHeaderStrip backgrounds with a dark
 * vertical gradient whose colors depend on whether the header is active. It draws no button
 * background for IxdavoToolStripButton items. All other strips and items get the base rendering.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ツールバー・見出しバーの描画
    /// </summary>
    public class IxdavoToolStripRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            IxdavoHeaderStrip header = e.ToolStrip as IxdavoHeaderStrip;
            if (header != null)
            {
                // 白い文字が読めるように暗い背景（アクティブ時はさらに濃く）
                Color start = header.IsActive ? Color.FromArgb(60, 80, 110) : Color.FromArgb(110, 118, 130);
                Color end = header.IsActive ? Color.FromArgb(30, 45, 70) : Color.FromArgb(80, 88, 100);
                Rectangle bounds = new Rectangle(Point.Empty, e.ToolStrip.Size);
                // A gradient brush cannot be built from an empty rectangle, so a strip of zero
                // width or height is left unpainted.
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    using (LinearGradientBrush brush = new LinearGradientBrush(bounds, start, end, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(brush, bounds);
                    }
                }
                // Returning here keeps the base renderer from painting over the gradient.
                return;
            }
            base.OnRenderToolStripBackground(e);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // 状態別イメージを持つボタンはイメージのみで描画する
            if (e.Item is IxdavoToolStripButton)
            {
                return;
            }
            base.OnRenderButtonBackground(e);
        }
    }
}
