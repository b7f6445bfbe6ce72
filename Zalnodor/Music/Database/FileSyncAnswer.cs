/*
 * Aliases share values (Retry, ReTransfer and Overwrite are all 1), so a switch can list only one
 * name per value.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// FileSyncCallbackの答え。画面側の名前は同期処理側の名前の別名です。
    /// </summary>
    public enum FileSyncAnswer
    {
        NotSelected = 0,
        Retry = 1,
        ReTransfer = Retry,
        Overwrite = Retry,
        Skip = 2,
        NoTransfer = Skip,
        Abort = 3,
        StopSynchronous = Abort,
        Error = 4,
    }
}
