/*
 * Lets the user choose an icon image, either from eight built-in 32x32 images shown in
 * iconSelector or from an .ico or .png file, and previews the choice in pictureBoxTargetIcon.
 * Picking from the selector or loading a file changes only the preview. The OK handler copies the
 * preview into _selectedImage, which SelectedImage returns, so on cancel the image passed to the
 * constructor comes back unchanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Zalnodor.Controls;
using Zalnodor.Properties;
using Zalnodor.Utility;

namespace Zalnodor
{
    public partial class SelectIconForm : IxdavoForm
    {
        /// <summary>
        /// Starts as the constructor's image and is replaced only in buttonOk_Click.
        /// </summary>
        private Image _selectedImage;
        private ImageList _imageList = new ImageList();
        private bool _IsCdrFolder;

        /// <param name="initImage"></param>
        public SelectIconForm(Image initImage, bool IsCDRFolder)
        {
            // Must run before InitializeControl, which uses iconSelector and pictureBoxTargetIcon
            // created here.
            this.InitializeComponent();

            this._selectedImage = initImage;
            this._IsCdrFolder = IsCDRFolder;
            this.InitializeControl();
        }

        private void InitializeControl()
        {
            // アイコン表示部分
            this._imageList.ImageSize = new Size(32, 32);
            this._imageList.ColorDepth = ColorDepth.Depth32Bit;

            // The selector shows the images in the order they are added here.
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.usb_normal);
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.usb2_01);
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.memory01);
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.memory2_01);
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.hdd_nomal);
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.hddp01);
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.pda01);
            this._imageList.Images.Add(Zalnodor.Properties.CommonImageResource.cd_nomal);

            this.iconSelector.IconImageList = this._imageList;

            // 選択された画像
            this.pictureBoxTargetIcon.Image = this._selectedImage;

            // アイコン選択イベント
            this.iconSelector.OnSelectedIconChanged +=
                (delegate(object sender, SelectedIconChangedEventArgs iconChange)
                {
                    // Only the preview follows the selection, so _selectedImage does not change
                    // until OK is clicked.
                    this.pictureBoxTargetIcon.Image = iconChange.SelectedImage;
                }
                );
        }

        private void buttonSelecticon_Click(object sender, EventArgs e)
        {
            string mes = Properties.Resources.String_MsgBox_NotSupportedFile;
            this.openFileDialogSelectIcon.Filter = Properties.Resources.String_TargetIconFilter;
            // The loop reopens the file dialog after an unsupported extension or a load error; a
            // cancelled dialog or a successful load reaches the break.
            while (true)
            {
                if (this.openFileDialogSelectIcon.ShowDialog().Equals(DialogResult.OK))
                {
                    string fileName = this.openFileDialogSelectIcon.FileName;
                    string fileExt = Path.GetExtension(fileName);
                    Image newImage = null;
                    try
                    {
                        // ToLower makes the extension check case-insensitive, so "A.ICO" and
                        // "a.ico" both load as icons.
                        if (fileExt.ToLower().Equals(".ico"))
                        {
                            Icon icon = new Icon(fileName);
                            newImage = icon.ToBitmap();
                        }
                        else if (fileExt.ToLower().Equals(".png"))
                        {
                            Bitmap orig = null;

                            // The using block closes the file as soon as the bitmap has been read.
                            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                            {
                                orig = (Bitmap)Bitmap.FromStream(fs);
                            }

                            newImage = new Bitmap(orig);
                        }
                        else
                        {
                            string messageText = string.Format(mes, fileName);
                            MessageBox.Show(messageText, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A load failure is logged with the file name, then shows the same message
                        // as an unsupported extension.
                        ExceptionLog.Write(ex, "Invalid album art picture ({0})", new object[] { fileName });
                        string messageText = string.Format(mes, fileName);
                        MessageBox.Show(messageText, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    if (newImage != null)
                    {
                        this.pictureBoxTargetIcon.Image = newImage;
                    }
                }

                break;
            }
        }

        public Image SelectedImage
        {
            get { return this._selectedImage; }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // buttonOk has DialogResult.OK, so the form closes after this handler commits the
            // preview.
            this._selectedImage = this.pictureBoxTargetIcon.Image;
        }
    }
}
