/*
 * Shows a picture of the dragged list item that follows the cursor during drag and drop, and
 * releases the form's components on disposal. BeginDragImage copies the item's row out of a
 * snapshot of the control into the _dragImage image list and starts the Win32 image-list drag at
 * the cursor. The query-continue-drag handler then moves that image, and EndDragImage stops it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Xsl;

using Zalnodor.Win32;
using Zalnodor.Controls;
using Zalnodor.Music.Player;
using Zalnodor.Music.Database;
using Zalnodor.Music.Types;
using Zalnodor.Music.File;
using AMG.Lasso;
using Zalnodor.Music.COM;
using Zalnodor.Music.Database.DAP;

namespace Zalnodor
{
    public partial class MainFrameForm : Form, IMessageFilter
    {
        /// <summary>
        /// Returns true only when both the begin-drag and drag-enter calls succeed; any exception
        /// gives false.
        /// </summary>
        private bool BeginDragImage(Control ctl, Rectangle itemRect)
        {
            bool ret = false;

            try
            {

                // The crop starts two pixels in from the left and two below the item's top. Its
                // width is the control width less 22, so a 300-pixel control gives 278, which is
                // then capped to 256; the height is capped the same way.
                itemRect.X = 2;
                itemRect.Y += 2;
                itemRect.Width = ctl.Width - 22;
                itemRect.Width = Math.Min(itemRect.Width, 256);
                itemRect.Height = Math.Min(itemRect.Height, 256);

                Bitmap adjBitMap = new Bitmap(itemRect.Width, itemRect.Height);

                using (Bitmap bmp = new Bitmap(ctl.Width, ctl.Height))
                {
                    // Renders the whole control so the item row can be copied out of it by pixel
                    // rectangle.
                    ctl.DrawToBitmap(bmp,
                        new Rectangle(0, 0, bmp.Width, bmp.Height));

                    using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(adjBitMap))
                    {
                        gr.DrawImage(bmp, 0, 0, itemRect, GraphicsUnit.Pixel);
                    }
                }
                _dragImage = new ImageList();                
                _dragImage.ColorDepth = ColorDepth.Depth32Bit;
                _dragImage.ImageSize = new Size(itemRect.Width, itemRect.Height);
                _dragImage.Images.Add(adjBitMap);

                // A hotspot of 0,0 puts the image's top-left corner at the cursor.
                ret = Win32API.DragHelper.ImageList_BeginDrag(_dragImage.Handle, 0, 0, 0);

                if (true == ret)
                {
                    Point cpos = Control.MousePosition;
                    ret = Win32API.DragHelper.ImageList_DragEnter(IntPtr.Zero, cpos.X, cpos.Y);
                }
            }
            catch (Exception ex)
            {
                ret = false;
            }

            return (ret);
        }

        private void EndDragImage()
        {
            try
            {
                Win32API.DragHelper.ImageList_EndDrag();
                // Asks the form to repaint once the drag image is gone.
                this.Invalidate();
            }
            catch (Exception ex)
            {
            }
        }

        private void EachViewQueryContinueDrag_EventHandler(object sender, QueryContinueDragEventArgs e)
        {
            // Moves the image only when BeginDragImage added one to the list.
            if (0 != _dragImage.Images.Count)
            {
                Point cpos = Control.MousePosition;
                Win32API.DragHelper.ImageList_DragMove(cpos.X, Control.MousePosition.Y);
            }
        }
        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
