/*
 * Maps a source song row to a target folder and file, and compares or copies between a destination
 * row and a source row, with the destination first.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// 曲のデバイス上の置き場所を決めるクラスの共通部分
    /// </summary>
    public interface ISongFilePathTransrator
    {
        string CnvTargetFolder(System.Data.DataRow rSrc);
        string CnvTargetFile(System.Data.DataRow rSrc);
        RowCompResult Comp(System.Data.DataRow rDst, System.Data.DataRow rSrc);
        void SyncCopy(System.Data.DataRow rDst, System.Data.DataRow rSrc);
    }
}
