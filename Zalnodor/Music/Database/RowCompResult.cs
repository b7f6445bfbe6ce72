/*
 * Result of comparing two rows; None, value zero, is the default.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 行の比較結果(同期でする操作)
    /// </summary>
    public enum RowCompResult
    {
        None,
        Add,
        Delete,
        Update,
    }
}
