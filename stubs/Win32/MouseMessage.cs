// Stand-in for the Windows API window-message constants (user32.dll) that Mono does not have.
namespace Zalnodor.Win32
{
    /// <summary>
    /// マウスメッセージ定数
    /// </summary>
    public static class MouseMessage
    {
        public const int WM_MOUSEWHEEL = 0x020A;
    }
}
