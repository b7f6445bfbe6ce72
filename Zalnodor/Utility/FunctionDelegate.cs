namespace Zalnodor.Utility
{
    public delegate T FunctionDelegate<T>();
}
