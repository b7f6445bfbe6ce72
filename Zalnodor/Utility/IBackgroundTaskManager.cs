namespace Zalnodor.Utility
{
    public interface IBackgroundTaskManager
    {
        event TaskStateChangeEventHandler TaskStateChangeEvent;

        int AddRequest(TaskMethodHandler method, object userParams);

        void CalcelAll();

        int ActiveThreadCount { get; }

        int AvailableThreadCount { get; }

        int PendingRequestCount { get; }
    }
}
