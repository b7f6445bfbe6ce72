/*
 * Values run from 0 to 8 in order; the last three are aliases, for example FileExist equals
 * Overwriting (1) and IOExceptionError equals ExceptionOccurred (4).
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 同期中のファイルの問題(画面側の名前は同じ値の別名)
    /// </summary>
    public enum FileSyncProblem
    {
        Unknown,
        Overwriting,
        Deleting,
        CopyFailed,
        ExceptionOccurred,
        WroteConfigure,
        WriteDenied,
        PassNotExist,
        NullPath,
        FileExist = Overwriting,
        CantCreateDirectory = CopyFailed,
        IOExceptionError = ExceptionOccurred,
    }
}
