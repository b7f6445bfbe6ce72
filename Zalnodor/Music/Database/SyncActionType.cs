/*
 * Each member takes its value from SyncAction, so a cast between the two enums keeps the number.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// SYNC_ACTION列の値(SyncActionと同じ)
    /// </summary>
    public enum SyncActionType
    {
        Nothing = SyncAction.Nothing,
        Add = SyncAction.Add,
        Change = SyncAction.Change,
        Delete = SyncAction.Delete,
    }
}
