/*
 * A PictureBox that shows album art scaled to fit, or a caption when there is no image. The file
 * dialog and drag-and-drop both end in SetAlbumArt, which is also callable directly. It sets the
 * image, sets IsAlbumArtChanged and raises AlbumArtChange. Assigning AlbumArt directly does
 * neither, so it can show existing art without marking a change. Nothing here clears
 * IsAlbumArtChanged.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// アルバムアートの表示・変更（ファイル選択、ドロップ）
    /// </summary>
    public class IxdavoAlbumArtPictureBox : PictureBox
    {
        public delegate void AlbumArtChangeEventHandler(object sender, EventArgs e);

        /// <summary>
        /// ユーザー操作でアルバムアートが変わった
        /// </summary>
        public event AlbumArtChangeEventHandler AlbumArtChange;

        /// <summary>
        /// Allowed extensions for drops. They are compared in lower case, so ".JPG" also matches.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
        private string _caption = null;

        public IxdavoAlbumArtPictureBox()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
        }

        /// <summary>
        /// 表示するアルバムアート
        /// </summary>
        public Image AlbumArt
        {
            get { return Image; }
            set { Image = value; }
        }

        /// <summary>
        /// アルバムアートが無いときに表示する文字列
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            // Repaints so a new caption shows at once when no image is set.
            set { _caption = value; Invalidate(); }
        }

        /// <summary>
        /// アルバムアートが変更されたか
        /// </summary>
        public bool IsAlbumArtChanged { get; set; }

        /// <summary>
        /// アルバムアートを変更する
        /// </summary>
        public void SetAlbumArt(Image image)
        {
            AlbumArt = image;
            IsAlbumArtChanged = true;
            // The event fires only when there is a subscriber.
            if (AlbumArtChange != null)
            {
                AlbumArtChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// ファイルを選んでアルバムアートにする
        /// </summary>
        public void OpenAlbumArtFileDialog(string title, string filter, string notSupportedMessageFormat)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = filter;
                // The caller's filter limits which files can be picked. The chosen file then goes
                // through the same loading path as a drop.
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    LoadAlbumArt(dialog.FileName, notSupportedMessageFormat);
                }
            }
        }

        /// <summary>
        /// ドロップを受け付ける効果（画像ファイル1つのみ）
        /// </summary>
        public DragDropEffects AlbumArtDragEnter(DragEventArgs e)
        {
            // GetData returns null, or a non-array that becomes null here, when no files are being
            // dragged. Only one file with an allowed extension gives Copy. Two files, or "a.txt",
            // give None.
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && files.Length == 1 && IsImageFile(files[0]))
            {
                return DragDropEffects.Copy;
            }
            return DragDropEffects.None;
        }

        /// <summary>
        /// ドロップされた画像ファイルをアルバムアートにする
        /// </summary>
        public void AlbumArtDragDrop(DragEventArgs e, string notSupportedMessageFormat)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            // Loads the first dropped file only, without checking its extension again.
            if (files != null && files.Length > 0)
            {
                LoadAlbumArt(files[0], notSupportedMessageFormat);
            }
        }

        private static bool IsImageFile(string path)
        {
            // A path with no extension gives "", which is not in the list, so the result is false.
            return Array.IndexOf(ImageExtensions, Path.GetExtension(path).ToLowerInvariant()) >= 0;
        }

        private void LoadAlbumArt(string path, string notSupportedMessageFormat)
        {
            Image image = null;
            try
            {
                // ファイルを開いたままにしないようにコピーする
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                using (Image loaded = Image.FromStream(stream))
                {
                    image = new Bitmap(loaded);
                }
            }
            catch (Exception)
            {
                // Any load error, such as a missing file or a file that is not an image, shows a
                // warning and leaves the current image unchanged with no event raised. A null
                // format falls back to "{0}", so the bare file name is shown.
                MessageBox.Show(FindForm(), string.Format(notSupportedMessageFormat ?? "{0}", Path.GetFileName(path)), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            SetAlbumArt(image);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // The base class draws the image first. The caption is drawn only when there is no
            // image and the caption is not empty. It is centered and word-wrapped, and NoPrefix
            // makes '&' appear as itself.
            if (Image == null && !string.IsNullOrEmpty(_caption))
            {
                TextRenderer.DrawText(pe.Graphics, _caption, Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            }
        }
    }
}
