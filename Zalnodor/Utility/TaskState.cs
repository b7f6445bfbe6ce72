namespace Zalnodor.Utility
{
    /// <summary>
    /// State of a background task request. The files name the same states in several ways, so
    /// the equal names are aliases of one value.
    /// </summary>
    public enum TaskState
    {
        Waiting = 0,
        Executing = 1,
        Running = Executing,
        Completed = 2,
        RanToCompletion = Completed,
        Finished = Completed,
        CompletedWithError = 3,
        Faulted = CompletedWithError,
        Error = CompletedWithError,
        Failed = CompletedWithError,
        Abort = CompletedWithError,
    }
}
