namespace Zalnodor.Utility
{
    public delegate void TaskStateChangeEventHandler(ITaskStateChangeArgs args);
}
