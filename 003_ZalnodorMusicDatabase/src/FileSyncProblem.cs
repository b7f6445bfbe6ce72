namespace Zalnodor.Music.Database
{
    public enum FileSyncProblem
    {
        Unknown,
        Overwriting,
        Deleting,
        CopyFailed,
        ExceptionOccurred,
        WroteConfigure,
        FileExist,
        WriteDenied,
        CantCreateDirectory,
        PassNotExist,
        IOExceptionError,
        NullPath,
    }
}
