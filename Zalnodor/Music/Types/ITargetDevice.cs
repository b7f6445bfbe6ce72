/*
 * A sync target: its ID, names, capacity, icon and the managed paths of its root, song folder,
 * system folder and database file.
 */
namespace Zalnodor.Music.Types
{
    /// <summary>
    /// 同期先のデバイス(T_TARGETの1行)
    /// </summary>
    public interface ITargetDevice
    {
        uint TargetID { get; }
        string TargetName { get; set; }
        string TargetPlayer { get; set; }
        /// <summary>容量(MB)</summary>
        uint TargetSize { get; }
        IPictureContents Icon { get; set; }
        IManagedFilePath TargetFolder { get; }
        IManagedFilePath SongFolder { get; }
        IManagedFilePath SystemFolder { get; }
        IManagedFilePath DatabaseFile { get; }
    }
}
