/*
 * Shows every image of an assigned ImageList as an owner-drawn, multi-column list whose items are
 * just image indices, and raises OnSelectedIconChanged with the chosen Image. Setting
 * IconImageList rebuilds the items and sizes the cells from the list's ImageSize. OnDrawItem and
 * OnSelectedIndexChanged both look the image up by index in that same list, so images added to the
 * list later appear only after the property is set again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// ImageListのアイコンから1つを選ぶリスト
    /// </summary>
    public class IxdavoIconSelector : ListBox
    {
        public delegate void SelectedIconChangedEventHandler(object sender, SelectedIconChangedEventArgs e);

        /// <summary>アイコンが選ばれた</summary>
        public event SelectedIconChangedEventHandler OnSelectedIconChanged;

        private ImageList _iconImageList = null;

        public IxdavoIconSelector()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            MultiColumn = true;
        }

        /// <summary>
        /// 選択肢のアイコン（設定すると項目を作り直す）
        /// </summary>
        public ImageList IconImageList
        {
            get { return _iconImageList; }
            set
            {
                _iconImageList = value;
                Items.Clear();
                if (value != null)
                {
                    // Cells are padded beyond the image size, so 16x16 images give 20-pixel rows
                    // and 24-pixel columns.
                    ItemHeight = value.ImageSize.Height + 4;
                    ColumnWidth = value.ImageSize.Width + 8;
                    for (int i = 0; i < value.Images.Count; i++)
                    {
                        // Each item is the integer image index, so SelectedIndex and e.Index map
                        // straight onto Images.
                        Items.Add(i);
                    }
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Nothing is raised when no list is set or nothing is selected (SelectedIndex -1).
            if (_iconImageList != null && SelectedIndex >= 0 && SelectedIndex < _iconImageList.Images.Count && OnSelectedIconChanged != null)
            {
                OnSelectedIconChanged(this, new SelectedIconChangedEventArgs(_iconImageList.Images[SelectedIndex]));
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (_iconImageList != null && e.Index >= 0 && e.Index < _iconImageList.Images.Count)
            {
                Image image = _iconImageList.Images[e.Index];
                // Centers the image in its cell: a 16-pixel image in a 24-pixel-wide cell starts 4
                // pixels from the left edge.
                e.Graphics.DrawImage(image, e.Bounds.Left + (e.Bounds.Width - image.Width) / 2, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2, image.Width, image.Height);
            }
            e.DrawFocusRectangle();
        }
    }
}
