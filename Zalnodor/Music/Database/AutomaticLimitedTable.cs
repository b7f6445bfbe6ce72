/*
 * Keeps a DataTable holding a capped prefix of the rows of a DataView. A pluggable ILimitOperation
 * decides how many leading view rows fit, either by row count or by a running sum of one integer
 * column. The table's overrides of InsertAt, RemoveAt, ReplaceAt and Refresh hand each change to
 * the current operation, passing the table itself and its View. When the operation raises
 * PropertyChange because its limit changed, the table rebuilds itself through Reset.
 */
using System;
using System.Data;
using System.ComponentModel;

namespace Zalnodor.Music.Database
{
	public class AutomaticLimitedTable : AutomaticTable
	{
		public AutomaticLimitedTable()
			: base()
		{
		}

		public AutomaticLimitedTable(string name)
			: base(name)
		{
		}

		public AutomaticLimitedTable(DataView view)
			: base(view)
		{
		}

		#region OPERATION

		/// <summary>
		/// Each method receives the table being filled and the view it mirrors, so one operation
		/// object holds only its own limit state.
		/// </summary>
		public interface ILimitOperation
		{
			void Reset(DataTable outputTable, DataView inputView);

			void Cleanup(DataTable outputTable, DataView inputView);

			event PropertyChangedEventHandler PropertyChange;

			bool InsertAt(DataRow row, int pos, DataTable outputTable, DataView inputView);

			void RemoveAt(int pos, DataTable outputTable, DataView inputView);

			void ReplaceAt(DataRow newRow, int pos, DataTable outputTable, DataView inputView);
		}

		public class LimitCountOperation : ILimitOperation
		{
			private int _limitCount;

			public int LimitCount
			{
				set
				{
					_limitCount = value;
					if (null != PropertyChange) {
						PropertyChange(this, new PropertyChangedEventArgs("LimitCount"));
					}
				}
				get
				{
					return _limitCount;
				}
			}

			public event PropertyChangedEventHandler PropertyChange;

			/// <summary>
			/// Only writable columns are copied by name, so the view must expose every
			/// non-read-only column of the output table.
			/// </summary>
			private void copyRow(DataRow row, DataColumnCollection cols, DataRowView rowView)
			{
				foreach (DataColumn col in cols) {
					if (col.ReadOnly) continue;
					row[col.ColumnName] = rowView[col.ColumnName];
				}
			}

			/// <summary>
			/// A copy that breaks a table constraint is silently dropped, so callers compare the
			/// row count before and after to detect that nothing was added.
			/// </summary>
			private void insViewToTable(DataTable outputTable, DataView inputView, int pos)
			{
				DataRowView rowView = inputView[pos];
				DataRow row = outputTable.NewRow();
				copyRow(row, outputTable.Columns, rowView);
				try {
					if (outputTable.Rows.Count <= pos) {
						outputTable.Rows.Add(row);
					} else {
						outputTable.Rows.InsertAt(row, pos);
					}
				} catch (ConstraintException) {
				}
			}

			/// <summary>
			/// Trims rows from the end or appends view rows until the table holds min(view count,
			/// LimitCount, 9999) rows. For example, with LimitCount 5, a view of 8 rows and 2 table
			/// rows, view rows 2 to 4 are appended. A null view gives a target of 0.
			/// </summary>
			public void Reset(DataTable outputTable, DataView inputView)
			{
				int src_count = 0;
				if (inputView != null) {
					src_count = inputView.Count;
				}
				int count = Math.Min(Math.Min(src_count, LimitCount), 9999);
				while (count != outputTable.Rows.Count) {
					if (count < outputTable.Rows.Count) {
						outputTable.Rows.RemoveAt(outputTable.Rows.Count - 1);
					} else {
						int before = outputTable.Rows.Count;
						insViewToTable(outputTable, inputView, outputTable.Rows.Count);
						// Stops when an append was rejected, so the loop cannot spin on a row that
						// always fails.
						if (outputTable.Rows.Count == before) {
							break;
						}
					}
				}
			}

			public void Cleanup(DataTable outputTable, DataView inputView)
			{
			}

			/// <summary>
			/// The row argument is not used; the inserted copy comes from inputView[pos]. Returns
			/// false without inserting when pos is at or beyond the table end and within the cap.
			/// For example, 5 rows, cap 5 and pos 5 returns false. Afterwards, surplus rows are cut
			/// from the end.
			/// </summary>
			public bool InsertAt(DataRow row, int pos, DataTable outputTable, DataView inputView)
			{
				bool fRet = true;
				int count = Math.Min(Math.Min(inputView.Count, LimitCount), 9999);
				if (outputTable.Rows.Count <= pos && pos <= count) {
					fRet = false;
				}
				if (fRet) {
					insViewToTable(outputTable, inputView, pos);
				}
				while (count < outputTable.Rows.Count) {
					outputTable.Rows.RemoveAt(outputTable.Rows.Count - 1);
				}
				return fRet;
			}

			/// <summary>
			/// After the removal, the table is topped up from the view in order until it reaches
			/// the cap again or an append fails.
			/// </summary>
			public void RemoveAt(int pos, DataTable outputTable, DataView inputView)
			{
				int count = Math.Min(Math.Min(inputView.Count, LimitCount), 9999);
				outputTable.Rows.RemoveAt(pos);
				while (outputTable.Rows.Count < count) {
					int before = outputTable.Rows.Count;
					insViewToTable(outputTable, inputView, outputTable.Rows.Count);
					if (outputTable.Rows.Count == before) {
						break;
					}
				}
			}

			/// <summary>
			/// Overwrites every field of the existing row, so newRow must share this table's column
			/// layout.
			/// </summary>
			public void ReplaceAt(DataRow newRow, int pos, DataTable outputTable, DataView inputView)
			{
				DataRow row = outputTable.Rows[pos];
				row.ItemArray = newRow.ItemArray;
			}
		}

		public class LimitValueOperation : ILimitOperation
		{
			// 重要！！　LimitValueOperation はリミット算出上限値として int を使用します。
			//           追加したテーブルに対し、LimitValueColumn を int にキャストする処理を
			//           挟んでおり、この値を long で作成しても値は変換後に保存されます。
			private readonly string _limitValueColumnName;
			/// <summary>
			/// The cap on _summary. It is set to 0 directly, without raising PropertyChange, by
			/// Cleanup and when removeOver empties the table.
			/// </summary>
			private long _limitValue;
			/// <summary>
			/// Running sum of the limit column over the rows currently in the table. A null value
			/// counts as 0.
			/// </summary>
			private long _summary;
			
			public LimitValueOperation(string limitValueColumnName)
			{
				_limitValueColumnName = limitValueColumnName;
			}

			public long LimitValue
			{
				set
				{
					_limitValue = value;
					if (null != PropertyChange) {
						PropertyChange(this, new PropertyChangedEventArgs("LimitValue"));
					}
				}
				get
				{
					return _limitValue;
				}
			}

			public event PropertyChangedEventHandler PropertyChange;

			private void copyRow(DataRow row, DataColumnCollection cols, DataRowView rowView)
			{
				foreach (DataColumn col in cols) {
					if (col.ReadOnly) continue;
					row[col.ColumnName] = rowView[col.ColumnName];
				}
			}

			/// <summary>
			/// Rebuilds from scratch by appending up to 9999 view rows in order. It stops at the
			/// first row whose value would push the sum past the limit.
			/// </summary>
			public void Reset(DataTable outputTable, DataView inputView)
			{
				outputTable.Clear();
				_summary = 0;
				if (inputView == null) {
					return;
				}
				for (int i = 0; (i < inputView.Count) && (i < 9999); i++) {
					DataRowView rowView = inputView[i];
					DataRow row = outputTable.NewRow();
					copyRow(row, outputTable.Columns, rowView);
					if (!InsertAt(row, outputTable.Rows.Count, outputTable, inputView)) {
						break;
					}
				}
			}

			public void Cleanup(DataTable outputTable, DataView inputView)
			{
				_limitValue = 0;
				_summary = 0;
			}

			/// <summary>
			/// Appending at the end is refused if it would exceed the limit. For example, with
			/// limit 10, sum 7 and value 4, the result is 11 &gt; 10, so it returns false. A middle
			/// insert always succeeds and pushes excess rows off the end instead.
			/// </summary>
			public bool InsertAt(DataRow row, int pos, DataTable outputTable, DataView inputView)
			{
				int limitValue = 0;
				if (!row.IsNull(_limitValueColumnName)) {
					// The unboxing cast throws unless the column value is a boxed int.
					limitValue = (int)row[_limitValueColumnName];
				}
				if (outputTable.Rows.Count <= pos) {
					if (_limitValue < _summary + limitValue) {
						return false;
					}
					outputTable.Rows.Add(row);
					_summary += limitValue;
					return true;
				}
				outputTable.Rows.InsertAt(row, pos);
				_summary += limitValue;
				removeOver(outputTable);
				return true;
			}

			/// <summary>
			/// Drops rows from the end until the sum fits or the table is empty.
			/// </summary>
			private void removeOver(DataTable outputTable)
			{
				while ((_limitValue < _summary) && (0 < outputTable.Rows.Count)) {
					int pos = outputTable.Rows.Count - 1;
					DataRow row = outputTable.Rows[pos];
					int limitValue = 0;
					if (!row.IsNull(_limitValueColumnName)) {
						limitValue = (int)row[_limitValueColumnName];
					}
					outputTable.Rows.RemoveAt(pos);
					_summary -= limitValue;
				}
				if (outputTable.Rows.Count < 1) {
					_limitValue = 0;
				}
			}

			/// <summary>
			/// Subtracts the removed row's value, then appends view rows starting at the table's
			/// new count while the sum is below the limit.
			/// </summary>
			public void RemoveAt(int pos, DataTable outputTable, DataView inputView)
			{
				DataRow row = outputTable.Rows[pos];
				int limitValue = 0;
				if (!row.IsNull(_limitValueColumnName)) {
					limitValue = (int)row[_limitValueColumnName];
				}
				outputTable.Rows.RemoveAt(pos);
				_summary -= limitValue;

				for (int i = outputTable.Rows.Count; _summary < _limitValue; i++) {
					if (inputView.Count <= i) {
						break;
					}
					DataRowView rowView = inputView[i];
					DataRow newRow = outputTable.NewRow();
					copyRow(newRow, outputTable.Columns, rowView);
					if (!InsertAt(newRow, outputTable.Rows.Count, outputTable, inputView)) {
						break;
					}
				}
			}

			/// <summary>
			/// Refreshes the row in place from inputView[pos] rather than from newRow. Inside
			/// BeginEdit/EndEdit, the old value is taken off the sum and the new one added. A
			/// larger sum trims the tail and a smaller one refills from the view.
			/// </summary>
			public void ReplaceAt(DataRow newRow, int pos, DataTable outputTable, DataView inputView)
			{
				DataRow row = outputTable.Rows[pos];
				int limitValue = 0;
				if (!row.IsNull(_limitValueColumnName)) {
					limitValue = (int)row[_limitValueColumnName];
				}
				_summary -= limitValue;
				row.BeginEdit();
				copyRow(row, outputTable.Columns, inputView[pos]);
				limitValue = 0;
				if (!row.IsNull(_limitValueColumnName)) {
					limitValue = (int)row[_limitValueColumnName];
				}
				_summary += limitValue;
				row.EndEdit();

				if (_limitValue < _summary) {
					removeOver(outputTable);
					return;
				}

				for (int i = outputTable.Rows.Count; _summary < _limitValue; i++) {
					if (inputView.Count <= i) {
						break;
					}
					DataRowView rowView = inputView[i];
					newRow = outputTable.NewRow();
					copyRow(newRow, outputTable.Columns, rowView);
					if (!InsertAt(newRow, outputTable.Rows.Count, outputTable, inputView)) {
						break;
					}
				}
			}
		}
		#endregion

		#region LIMIT_OPERATION

		private ILimitOperation _limitOperation;

		public ILimitOperation LimitOperation
		{
			get
			{
				return _limitOperation;
			}
			set
			{
				// Order matters: the old operation is unsubscribed and cleaned up before the
				// switch. The new one is reset before subscribing, so Reset's own work raises no
				// rebuild.
				if (_limitOperation == value) return;
				if (null != _limitOperation) {
					_limitOperation.PropertyChange -= new PropertyChangedEventHandler(_limitOperation_PropertyChange);
					_limitOperation.Cleanup(this, this.View);
				}
				_limitOperation = value;
				if (null != _limitOperation) {
					_limitOperation.Reset(this, this.View);
					_limitOperation.PropertyChange += new PropertyChangedEventHandler(_limitOperation_PropertyChange);
				}
			}
		}

		private void _limitOperation_PropertyChange(object sender, PropertyChangedEventArgs e)
		{
			// Ignores events from an operation that has already been replaced.
			if (null == _limitOperation || _limitOperation != sender) {
				return;
			}
			_limitOperation.Reset(this, this.View);
		}

		public override void Refresh()
		{
			if (null == _limitOperation) {
				base.Refresh();
				return;
			}
			// With an operation set, the table is emptied and rebuilt through Reset rather than
			// base.Refresh.
			Clear();
			if (View != null) {
				_limitOperation.Reset(this, this.View);
			}
		}

		#region OVERLOAD_VIRTUAL

		public override bool InsertAt(DataRow row, int pos)
		{
			if (null == _limitOperation) {
				return base.InsertAt(row, pos);
			}
			return _limitOperation.InsertAt(row, pos, this, View);
		}

		public override void RemoveAt(int pos)
		{
			if (null == _limitOperation) {
				base.RemoveAt(pos);
				return;
			}
			_limitOperation.RemoveAt(pos, this, View);
		}

		public override void ReplaceAt(DataRow newRow, int pos)
		{
			if (null == _limitOperation) {
				base.ReplaceAt(newRow, pos);
				return;
			}
			_limitOperation.ReplaceAt(newRow, pos, this, View);
		}

		#endregion
		#endregion
	}
}
