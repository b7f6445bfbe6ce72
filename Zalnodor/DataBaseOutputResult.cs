/*
 * Possible outcomes of a database output: success, no music files, canceled, failed, or output
 * error.
 */
namespace Zalnodor
{
    /// <summary>
    /// DataBaseOutputProgressFormの処理結果
    /// </summary>
    public enum DataBaseOutputResult
    {
        Success,
        NoMusicFile,
        Canceled,
        Failed,
        DataBaseOutputError
    }
}
