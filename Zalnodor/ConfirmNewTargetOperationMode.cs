/*
 * Two choices for a newly connected device: register it as a target, or create its database
 * without registering it.
 */
namespace Zalnodor
{
    /// <summary>
    /// 新しく接続されたデバイスに対する操作
    /// </summary>
    public enum ConfirmNewTargetOperationMode
    {
        ResisterTarget,
        CreateDataBaseOnlyWithoutResistration
    }
}
