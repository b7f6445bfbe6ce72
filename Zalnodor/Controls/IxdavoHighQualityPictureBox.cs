/*
 * Draws a PictureBox's image and background with high-quality bicubic interpolation, so scaled
 * images look smoother. The constructor turns on double-buffered user painting that redraws on
 * resize. Both paint overrides set the Graphics interpolation mode before handing off to the base
 * painting, so the base scales the image with that mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
  /// <summary>
  /// 高画質
  /// PictureBoxクラス
  /// </summary>
  public class IxdavoHighQualityPictureBox : System.Windows.Forms.PictureBox
  {

    /// <summary>
    /// ResizeRedraw makes every size change repaint the whole control, so a stretched image is
    /// rescaled in full rather than partly redrawn.
    /// </summary>
    public IxdavoHighQualityPictureBox()
    {
      //AllPaintingInWmPaint、OptimizedDoubleBuffer、
      //UserPaint、ResizeRedrawをTrueにする
      this.SetStyle(
          ControlStyles.AllPaintingInWmPaint |
          ControlStyles.OptimizedDoubleBuffer |
          ControlStyles.UserPaint |
          ControlStyles.ResizeRedraw,
          true);

    }


    /// <summary>
    /// OnPaint
    /// </summary>
    /// <param name="pe">PaintEventArgs</param>
    protected override void OnPaint(PaintEventArgs pe)
    {
      //高画質にする
      pe.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

      //OnPaintメソッドを呼び出す
      base.OnPaint(pe);
    }

    /// <summary>
    /// OnPaintBackground
    /// </summary>
    /// <param name="pevent">PaintEventArgs</param>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      //高画質にする
      pevent.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

      //OnPaintBackgroundメソッドを呼び出す
      base.OnPaintBackground(pevent);
    }
  }
}
