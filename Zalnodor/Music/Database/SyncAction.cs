/*
 * Explicit values 0 to 3 with aliases, so Insert equals Add and DELETE equals Delete.
 */
namespace Zalnodor.Music.Database
{
    /// <summary>
    /// SYNC_ACTION列の値
    /// </summary>
    public enum SyncAction
    {
        Nothing = 0,
        Add = 1,
        Insert = Add,
        Change = 2,
        Delete = 3,
        DELETE = Delete,
    }
}
