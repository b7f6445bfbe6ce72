/*
 * Exposes a stored path string that ManagedPathContext turns into a real path.
 */
namespace Zalnodor.Music.Types
{
    /// <summary>
    /// ドライブの割り当てに依存しない管理パス
    /// </summary>
    public interface IManagedFilePath
    {
        string ManagedPath { get; }
    }
}
