/*
 * The two change kinds carried by TargetDeviceListUpdateEvent: Added and Deleted.
 */
namespace Zalnodor.Controls
{
    /// <summary>
    /// ターゲットデバイスリストの更新種別
    /// </summary>
    public enum TargetDeviceListUpdateStatus
    {
        Added,
        Deleted
    }
}
