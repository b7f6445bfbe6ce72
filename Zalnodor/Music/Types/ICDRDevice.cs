namespace Zalnodor.Music.Types
{
    /// <summary>
    /// CD-Rに書き込むデバイス
    /// </summary>
    public interface ICDRDevice : ITargetDevice
    {
    }
}
