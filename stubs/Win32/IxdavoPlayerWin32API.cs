// Stand-in for the Windows API constants (user32.dll) the player panel controls used.
namespace Zalnodor.Controls
{
    /// <summary>
    /// プレイヤーパネル用Win32定数
    /// </summary>
    public static class IxdavoPlayerWin32API
    {
        public const int WM_MOUSEWHEEL = 0x020A;
    }
}
