namespace Zalnodor.Utility
{
    /// <summary>
    /// The work of one background task request; it runs on a worker thread.
    /// </summary>
    public delegate void TaskMethodHandler(int requestID, object userParams);
}
