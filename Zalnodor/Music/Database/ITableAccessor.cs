/*
 * Wraps one DataTable with write-back; SuspendUpdate and ResumeUpdate bracket a batch of Update
 * calls.
 */
using System.Data;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 1つのテーブルの読み込みと書き戻し
    /// </summary>
    public interface ITableAccessor
    {
        DataTable Table { get; }

        /// <summary>
        /// 変更をデータベースに書き戻します。SuspendUpdate中はResumeUpdateまで遅らせます。
        /// </summary>
        void Update();

        void SuspendUpdate();

        void ResumeUpdate(bool flush);
    }
}
