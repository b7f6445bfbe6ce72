/*
 * The three actions the flush-update dialog reports through OperationMode.
 */
namespace Zalnodor
{
    /// <summary>
    /// フラッシュアップデート要求に対する操作
    /// </summary>
    public enum ConfirmFlushUpdateOperationMode
    {
        Update,
        Pending,
        Delete
    }
}
