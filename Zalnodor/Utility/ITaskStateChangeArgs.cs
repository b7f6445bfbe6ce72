using System;

namespace Zalnodor.Utility
{
    public interface ITaskStateChangeArgs
    {
        int RequestID { get; }
        object UserParams { get; }
        TaskState TaskState { get; }
        bool TaskCanceled { get; }
        Exception OccuredException { get; }
    }
}
