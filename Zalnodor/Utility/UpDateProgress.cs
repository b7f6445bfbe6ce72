namespace Zalnodor.Utility
{
    public delegate void UpDateProgress(string hh, string mm, string ss);
}
