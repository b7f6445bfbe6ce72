// Stand-in for the Windows API (user32.dll / comctl32.dll P/Invoke wrappers) that Mono does not have.
// Each member does with plain managed Windows Forms calls what the code around it needs,
// or nothing where it is only a Windows nicety (the drag ghost image).
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Zalnodor.Win32
{
    /// <summary>
    /// Windows APIの代替
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// Imitates user32 and comctl32 calls with Windows Forms code: painting updates each open
        /// form's visible control tree, and SendMessage turns a mouse wheel message into a call of
        /// the control's OnMouseWheel.
        /// </summary>
        public const int WM_MOUSEWHEEL = 0x020A;

        public enum PeekMsgOption
        {
            NoRemove = 0,
            Remove = 1
        }

        [Serializable]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [Serializable]
        public struct WINDOWPLACEMENT
        {
            public int Length;
            public int showCmd;
            public RECT rcNormalPosition;
        }

        public struct MSG
        {
        }

        /// <summary>
        /// メッセージキューの覗き見（代替ではキューを持たないため常にfalse）
        /// </summary>
        public static bool PeekMessage(ref MSG msg, int hWnd, int filterMin, int filterMax, PeekMsgOption remove)
        {
            return false;
        }

        public static void DispatchMessage(ref MSG msg)
        {
        }

        /// <summary>
        /// 溜まっている描画を処理する
        /// </summary>
        public static void PeekPaintMessage()
        {
            foreach (Form form in Application.OpenForms)
            {
                UpdateControl(form);
            }
        }

        private static void UpdateControl(Control control)
        {
            if (!control.IsHandleCreated || !control.Visible)
            {
                return;
            }
            control.Update();
            foreach (Control child in control.Controls)
            {
                UpdateControl(child);
            }
        }

        /// <summary>
        /// メッセージ送信（マウスホイールのみ宛先コントロールへ転送する）
        /// </summary>
        public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            Control control = Control.FromHandle(hWnd);
            // Windows SendMessage delivers any message and returns the window's result; this stub
            // acts on WM_MOUSEWHEEL only and answers 0 for everything.
            if (control != null && msg == WM_MOUSEWHEEL)
            {
                int delta = (short)(wParam >> 16);
                System.Drawing.Point pos = control.PointToClient(Control.MousePosition);
                MethodInfo onMouseWheel = typeof(Control).GetMethod("OnMouseWheel", BindingFlags.Instance | BindingFlags.NonPublic);
                onMouseWheel.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.None, 0, pos.X, pos.Y, delta) });
            }
            return 0;
        }

        /// <summary>
        /// ドラッグイメージ表示（ドラッグ中の半透明イメージはWindowsの装飾のため何もしない）
        /// </summary>
        public static class DragHelper
        {
            public static bool ImageList_BeginDrag(IntPtr himlTrack, int iTrack, int dxHotspot, int dyHotspot)
            {
                return true;
            }

            public static bool ImageList_DragEnter(IntPtr hwndLock, int x, int y)
            {
                return true;
            }

            public static bool ImageList_DragMove(int x, int y)
            {
                return true;
            }

            public static void ImageList_EndDrag()
            {
            }

            public static bool ImageList_DragShowNolock(bool fShow)
            {
                return true;
            }
        }
    }
}
