/*
 * Table accessor that can hold back writes. While SuspendUpdate has been called more times than
 * ResumeUpdate, Update only records that a write is pending, and the ResumeUpdate that brings the
 * count to zero with flush true performs it. For example, Suspend, Suspend, Update, Resume(true),
 * Resume(true) writes once, on the second Resume. The accessor also owns a TableExpression built
 * on itself for its computed columns.
 */
using System.Data.Common;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// MasterDBObject3のテーブルのアクセサ。書き戻しを止めておけるほか、計算列をTableDirectで付け外しします。
    /// </summary>
    public class MasterTableAccessor : TableAccessor, ITableAccessor
    {
        private int _suspendCount;
        private bool _bUpdatePending;
        private TableExpression _tableDirect;

        public MasterTableAccessor(DbConnection conn, string tableName)
            : base(conn, tableName)
        {
            _tableDirect = new TableExpression(this);
        }

        /// <summary>
        /// 計算列の操作
        /// </summary>
        public TableExpression TableDirect
        {
            get { return _tableDirect; }
        }

        /// <summary>
        /// This hides rather than overrides the base method, so a call made through a variable
        /// typed as TableAccessor goes straight to base.Update and is not held back.
        /// </summary>
        public new void Update()
        {
            if (0 < _suspendCount)
            {
                _bUpdatePending = true;
                return;
            }
            base.Update();
        }

        public void SuspendUpdate()
        {
            ++_suspendCount;
        }

        public void ResumeUpdate(bool flush)
        {
            if (0 < _suspendCount)
            {
                --_suspendCount;
            }
            if (_suspendCount == 0 && _bUpdatePending && flush)
            {
                _bUpdatePending = false;
                base.Update();
            }
        }
    }
}
