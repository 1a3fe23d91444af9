using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>Helpers for WPF windows opened from the Windows Forms host.</summary>
    public static class WpfTools
    {
        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WS_EX_DLGMODALFRAME = 0x0001;
        private const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_FRAMECHANGED = 0x0020;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        /// <summary>
        /// Makes owner (a WPF window, a Windows Forms window or a window handle) the owner of
        /// window; any other owner, or null, leaves it without one.
        /// </summary>
        public static void SetWindowOwner(object owner, Window window)
        {
            switch (owner)
            {
                case Window wpfOwner:
                    window.Owner = wpfOwner;
                    break;
                case System.Windows.Forms.IWin32Window formsOwner:
                    new WindowInteropHelper(window).Owner = formsOwner.Handle;
                    break;
                case IntPtr handle:
                    new WindowInteropHelper(window).Owner = handle;
                    break;
            }
        }

        /// <summary>Shows the window, restored if minimized, above the others and with the focus.</summary>
        public static void BringToFront(Window window)
        {
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Show();
            window.Activate();
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }

        /// <summary>Removes the minimize and maximize buttons; call once the window has its handle.</summary>
        public static void HideMinimizeAndMaximizeButtons(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        }

        /// <summary>Removes the icon from the title bar; call once the window has its handle.</summary>
        public static void RemoveIcon(this Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME);
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }
    }
}
