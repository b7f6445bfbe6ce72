/*
 * Takes a current count and a maximum, and returns nothing, so it cannot stop the work.
 */
namespace Zalnodor.Music.Database
{
    public delegate void ReportProgressDelegate(int now, int max);
}
