/*
 * Mirrors a DataView into its own rows. Assigning View copies the view's column names, types and
 * visible rows, then follows the view's ListChanged event. Single-row adds, deletes and changes
 * are applied at the same index through the virtual InsertAt, RemoveAt and ReplaceAt. Any other
 * change rebuilds every row through Refresh.
 */
using System.ComponentModel;
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// DataViewの内容を写し取り、ビューの変化に合わせて行を足し引きするDataTable
    /// </summary>
    public class AutomaticTable : DataTable
    {
        private DataView _view;

        public AutomaticTable()
        {
        }

        public AutomaticTable(string name)
            : base(name)
        {
        }

        public AutomaticTable(DataView view)
        {
            View = view;
        }

        public DataView View
        {
            get { return _view; }
            set
            {
                // Reassigning the same view returns here, so the rows are not cleared and the
                // handler is not subscribed twice.
                if (_view == value) return;
                if (_view != null)
                {
                    // Unsubscribing stops the old view from editing this table after the switch.
                    _view.ListChanged -= new ListChangedEventHandler(_view_ListChanged);
                }
                _view = value;
                Clear();
                Columns.Clear();
                if (_view != null)
                {
                    foreach (DataColumn col in _view.Table.Columns)
                    {
                        // Only name and type are copied, so the source's expressions, keys and
                        // constraints are not.
                        Columns.Add(col.ColumnName, col.DataType);
                    }
                    _view.ListChanged += new ListChangedEventHandler(_view_ListChanged);
                }
                // With a null view, this leaves the table empty and without columns.
                Refresh();
            }
        }

        private void _view_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    InsertAt(rowFromView(e.NewIndex), e.NewIndex);
                    break;
                case ListChangedType.ItemDeleted:
                    // The index is checked against this copy, so a notice past the end is ignored
                    // rather than thrown.
                    if (e.NewIndex < Rows.Count) RemoveAt(e.NewIndex);
                    break;
                case ListChangedType.ItemChanged:
                    if (e.NewIndex < Rows.Count) ReplaceAt(rowFromView(e.NewIndex), e.NewIndex);
                    break;
                default:
                    // Resets, moves and schema notices fall here and rebuild every row.
                    Refresh();
                    break;
            }
        }

        private DataRow rowFromView(int index)
        {
            DataRow row = NewRow();
            DataRowView rowView = _view[index];
            foreach (DataColumn col in Columns)
            {
                row[col] = rowView[col.ColumnName];
            }
            return row;
        }

        /// <summary>
        /// ビューの行をすべて写し直します。
        /// </summary>
        public virtual void Refresh()
        {
            Clear();
            if (_view == null) return;
            for (int i = 0; i < _view.Count; i++)
            {
                InsertAt(rowFromView(i), Rows.Count);
            }
        }

        public virtual bool InsertAt(DataRow row, int pos)
        {
            Rows.InsertAt(row, pos);
            return true;
        }

        public virtual void RemoveAt(int pos)
        {
            Rows.RemoveAt(pos);
        }

        public virtual void ReplaceAt(DataRow newRow, int pos)
        {
            // Copying values into the existing row keeps the same DataRow object at that position.
            Rows[pos].ItemArray = newRow.ItemArray;
        }
    }
}
