/*
 * Matches TableUtilitiy.StandardRowCopy and StandardSyncCopy: destination first, source second.
 */
namespace Zalnodor.Music.Database
{
    public delegate void RowCopyDelegate(System.Data.DataRow rowDst, System.Data.DataRow rowSrc);
}
