/*
 * Has the same signature as RowChecker.Comp, so Comp can be passed as one.
 */
namespace Zalnodor.Music.Database
{
    public delegate RowCompResult RowCompDelegate(System.Data.DataRow rowSync, System.Data.DataRow rowDst);
}
