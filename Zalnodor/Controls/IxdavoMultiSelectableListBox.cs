/*
 * An owner-drawn, extended-multiselect list whose item 0 is always an "all" entry, which the
 * selection logic never leaves selected together with another item. Initialize stores the all-item
 * text, state and icon callback, then calls ClearItems, which rebuilds the list with only that
 * entry, so any items added before Initialize are lost. OnSelectedIndexChanged fixes conflicts,
 * using _allSelectedBefore to tell which side was just picked, and then raises
 * ValidSelectedIndexChanged. The mouse handlers select the item under a right-click and raise
 * ItemDrag once a left press on a non-all item moves past the system drag size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zalnodor.Controls
{
    /// <summary>
    /// 先頭に「すべて」の項目を持つ複数選択リストボックス
    /// （「すべて」と他の項目は同時に選択されない）
    /// </summary>
    public class IxdavoMultiSelectableListBox : ListBox
    {
        /// <summary>
        /// Maps an item's State to its icon; a null result means no icon, and the text starts at
        /// the cell edge.
        /// </summary>
        public delegate Image GetIconImageDelegate(int state);
        public delegate void IxdavoListBoxItemDrag(object sender, IxdavoListBoxDragEventArgs e);

        /// <summary>選択が確定した</summary>
        public event EventHandler ValidSelectedIndexChanged;
        /// <summary>項目がドラッグされた</summary>
        public event IxdavoListBoxItemDrag ItemDrag;

        private string _allItemText = string.Empty;
        private int _allItemState = 0;
        private GetIconImageDelegate _getIconImage = null;
        private bool _allowSelectedEventNotify = true;
        private bool _allowContextMenu = false;
        /// <summary>
        /// Blocks the SetSelected calls made during normalizing from re-entering the handler and
        /// raising events.
        /// </summary>
        private bool _normalizing = false;
        /// <summary>
        /// Whether the all item was selected after the last handled change; this decides which side
        /// is kept on a conflict.
        /// </summary>
        private bool _allSelectedBefore = false;
        /// <summary>
        /// -1 means no drag is armed; _dragBox is the area around the press point that the mouse
        /// must leave to start a drag.
        /// </summary>
        private int _dragItemIndex = -1;
        private Rectangle _dragBox = Rectangle.Empty;

        public IxdavoMultiSelectableListBox()
        {
            SelectionMode = SelectionMode.MultiExtended;
            DrawMode = DrawMode.OwnerDrawFixed;
            SelectionActiveColorStart = Color.FromArgb(89, 120, 150);
            SelectionActiveColorEnd = Color.FromArgb(161, 186, 224);
            SelectionDeactiveColorStart = Color.LightGray;
            SelectionDeactiveColorEnd = Color.WhiteSmoke;
        }

        public bool AllowSelectedEventNotify
        {
            get { return _allowSelectedEventNotify; }
            set { _allowSelectedEventNotify = value; }
        }

        /// <summary>
        /// 最後の右クリックが項目上だったか
        /// </summary>
        public bool AllowContextMenu
        {
            get { return _allowContextMenu; }
        }

        /// <summary>項目にアイコンを描くか</summary>
        public bool DrawItemImage { get; set; }
        public Color SelectionActiveColorStart { get; set; }
        public Color SelectionActiveColorEnd { get; set; }
        public LinearGradientMode SelectionActiveGradMode { get; set; }
        public Color SelectionDeactiveColorStart { get; set; }
        public Color SelectionDeactiveColorEnd { get; set; }
        public LinearGradientMode SelectionDeactiveGradMode { get; set; }

        /// <summary>
        /// 初期化して「すべて」の項目だけにする
        /// </summary>
        /// <param name="allItemText">「すべて」の項目の文字列</param>
        /// <param name="allItemState">「すべて」の項目の状態</param>
        /// <param name="getIconImage">状態からアイコンを得るメソッド</param>
        public void Initialize(string allItemText, int allItemState, GetIconImageDelegate getIconImage)
        {
            _allItemText = allItemText;
            _allItemState = allItemState;
            _getIconImage = getIconImage;
            ClearItems();
        }

        /// <summary>
        /// 「すべて」以外の項目を削除する
        /// </summary>
        public void ClearItems()
        {
            Items.Clear();
            // Index 0 is always the all item, and the selection and drag code treat index 0
            // specially.
            Items.Add(new IxdavoMultiSelectableListBoxItemData(_allItemText, _allItemState));
            _allSelectedBefore = false;
        }

        /// <summary>
        /// 「すべて」を選択する
        /// </summary>
        public void SelectAll()
        {
            if (Items.Count == 0)
            {
                return;
            }
            ClearSelected();
            SetSelected(0, true);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Changes caused by the normalizing below are swallowed entirely, base notification
            // included.
            if (_normalizing)
            {
                return;
            }
            base.OnSelectedIndexChanged(e);
            // With notification off, base handlers still run, but the selection is neither
            // normalized nor reported.
            if (!_allowSelectedEventNotify)
            {
                // The all state is still tracked so that a later conflict is resolved correctly.
                _allSelectedBefore = SelectedIndices.Contains(0);
                return;
            }

            // 「すべて」と他の項目が同時に選択されたら、新しく選ばれた方を残す
            if (SelectedIndices.Contains(0) && SelectedIndices.Count > 1)
            {
                _normalizing = true;
                try
                {
                    // With item 0 already selected, Ctrl-clicking item 3 drops item 0 and keeps 3;
                    // with items 2 and 3 selected, Ctrl-clicking item 0 drops 2 and 3 and keeps 0.
                    if (_allSelectedBefore)
                    {
                        SetSelected(0, false);
                    }
                    else
                    {
                        // Indices are copied first because SetSelected changes SelectedIndices,
                        // which would otherwise be changed while being enumerated.
                        List<int> others = new List<int>();
                        foreach (int index in SelectedIndices)
                        {
                            if (index != 0)
                            {
                                others.Add(index);
                            }
                        }
                        foreach (int index in others)
                        {
                            SetSelected(index, false);
                        }
                    }
                }
                finally
                {
                    _normalizing = false;
                }
            }
            _allSelectedBefore = SelectedIndices.Contains(0);

            // An empty selection is not reported, so listeners always see at least one selected
            // item.
            if (SelectedIndices.Count > 0 && ValidSelectedIndexChanged != null)
            {
                ValidSelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = IndexFromPoint(e.Location);
            if (e.Button == MouseButtons.Right)
            {
                // A right-click on empty space sets AllowContextMenu to false. On an unselected
                // item it replaces the selection with that item; an item already in the selection
                // leaves the selection as it is.
                _allowContextMenu = (index >= 0 && index < Items.Count);
                if (_allowContextMenu && !SelectedIndices.Contains(index))
                {
                    ClearSelected();
                    SetSelected(index, true);
                }
            }
            else if (e.Button == MouseButtons.Left && index > 0 && index < Items.Count)
            {
                // Only indices above 0 arm a drag, so the all item can never be dragged.
                _dragItemIndex = index;
                Size dragSize = SystemInformation.DragSize;
                // The box is centered on the press point: with a 4x4 drag size, a press at (50,20)
                // covers x 48 to 51 and y 18 to 21.
                _dragBox = new Rectangle(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2, dragSize.Width, dragSize.Height);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Leaving the box raises ItemDrag once, because the index is reset to -1 first; a
            // release inside the box clears the index in OnMouseUp.
            if (e.Button == MouseButtons.Left && _dragItemIndex > 0 && !_dragBox.Contains(e.Location))
            {
                int index = _dragItemIndex;
                _dragItemIndex = -1;
                if (index < Items.Count && ItemDrag != null)
                {
                    ItemDrag(this, new IxdavoListBoxDragEventArgs(((IxdavoMultiSelectableListBoxItemData)Items[index]).Text));
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _dragItemIndex = -1;
            base.OnMouseUp(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Repaints on focus change because selected rows use other colors and text color when
            // the list is unfocused.
            Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Invalid indices and empty bounds are skipped, since LinearGradientBrush cannot be
            // built on an empty rectangle.
            if (e.Index < 0 || e.Index >= Items.Count || e.Bounds.Width <= 0 || e.Bounds.Height <= 0)
            {
                return;
            }
            IxdavoMultiSelectableListBoxItemData item = Items[e.Index] as IxdavoMultiSelectableListBoxItemData;
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            Color foreColor = ForeColor;
            if (selected)
            {
                using (LinearGradientBrush brush = Focused
                    ? new LinearGradientBrush(e.Bounds, SelectionActiveColorStart, SelectionActiveColorEnd, SelectionActiveGradMode)
                    : new LinearGradientBrush(e.Bounds, SelectionDeactiveColorStart, SelectionDeactiveColorEnd, SelectionDeactiveGradMode))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
                if (Focused)
                {
                    // White text is used only while focused; unfocused selected rows keep
                    // ForeColor.
                    foreColor = Color.White;
                }
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
            }

            Rectangle textBounds = e.Bounds;
            if (DrawItemImage && _getIconImage != null && item != null)
            {
                Image icon = _getIconImage(item.State);
                if (icon != null)
                {
                    e.Graphics.DrawImage(icon, e.Bounds.Left + 2, e.Bounds.Top + (e.Bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
                    // Text moves past the icon plus 4 pixels, so a 16-pixel icon shifts the text
                    // 20 pixels right.
                    textBounds.X += icon.Width + 4;
                    textBounds.Width -= icon.Width + 4;
                }
            }
            // Items that are not item-data objects are drawn with their ToString text and no icon.
            TextRenderer.DrawText(e.Graphics, (item != null) ? item.Text : Items[e.Index].ToString(), Font, textBounds, foreColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
        }
    }
}
