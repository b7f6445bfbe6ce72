namespace Zalnodor.Utility
{
    public delegate void SubDelegate();

    public delegate void SubDelegate<T>(T arg);
}
