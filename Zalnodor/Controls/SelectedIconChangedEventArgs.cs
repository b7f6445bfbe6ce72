/*
 * Event arguments holding the chosen image. The constructor sets it once, and SelectedImage
 * exposes it read-only by reference.
 */
using System;
using System.Drawing;

namespace Zalnodor.Controls
{
    /// <summary>
    /// アイコン選択イベントの引数
    /// </summary>
    public class SelectedIconChangedEventArgs : EventArgs
    {
        private Image _selectedImage;

        public SelectedIconChangedEventArgs(Image selectedImage)
        {
            _selectedImage = selectedImage;
        }

        public Image SelectedImage
        {
            get { return _selectedImage; }
        }
    }
}
