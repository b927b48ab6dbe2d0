using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// The window helpers of the add-in's borderless WPF windows (shell and popups): the shared window procedure and
    /// the taskbar's place on the screen.
    /// </summary>
    public static partial class Win32
    {
        public enum TaskbarPosition
        {
            Unknown = -1,
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3
        }

        private const int WM_GETMINMAXINFO = 0x0024;
        private const uint MONITOR_DEFAULTTONEAREST = 0x00000002;
        private const uint ABM_GETSTATE = 0x00000004;
        private const uint ABM_GETTASKBARPOS = 0x00000005;
        private const int ABS_AUTOHIDE = 0x0000001;
        private const int ABS_ALWAYSONTOP = 0x0000002;

        /// <summary>
        /// The window procedure every borderless window runs first: a maximized window fills the work area of its
        /// monitor (not the whole screen), so it leaves the taskbar visible. Other messages are left unhandled.
        /// </summary>
        public static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                var monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                var monitorInfo = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
                if (monitor != IntPtr.Zero && GetMonitorInfo(monitor, ref monitorInfo))
                {
                    var minMaxInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                    var workArea = monitorInfo.rcWork;
                    var monitorArea = monitorInfo.rcMonitor;
                    minMaxInfo.ptMaxPosition.x = Math.Abs(workArea.Left - monitorArea.Left);
                    minMaxInfo.ptMaxPosition.y = Math.Abs(workArea.Top - monitorArea.Top);
                    minMaxInfo.ptMaxSize.x = Math.Abs(workArea.Right - workArea.Left);
                    minMaxInfo.ptMaxSize.y = Math.Abs(workArea.Bottom - workArea.Top);
                    Marshal.StructureToPtr(minMaxInfo, lParam, true);
                    handled = true;
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// The taskbar's bounds, the screen edge it sits on, and whether it hides itself or stays on top. False when
        /// the shell reports no taskbar.
        /// </summary>
        public static bool GetTaskbarInfo(out Rectangle taskbarRect, out TaskbarPosition taskbarPosition, out bool autoHide, out bool alwaysOnTop)
        {
            taskbarRect = Rectangle.Empty;
            taskbarPosition = TaskbarPosition.Unknown;
            autoHide = false;
            alwaysOnTop = false;

            var data = new APPBARDATA { cbSize = Marshal.SizeOf(typeof(APPBARDATA)) };
            if (SHAppBarMessage(ABM_GETTASKBARPOS, ref data) == IntPtr.Zero)
            {
                return false;
            }

            taskbarRect = Rectangle.FromLTRB(data.rc.Left, data.rc.Top, data.rc.Right, data.rc.Bottom);
            taskbarPosition = (TaskbarPosition)data.uEdge;

            var state = SHAppBarMessage(ABM_GETSTATE, ref data).ToInt32();
            autoHide = (state & ABS_AUTOHIDE) == ABS_AUTOHIDE;
            alwaysOnTop = (state & ABS_ALWAYSONTOP) == ABS_ALWAYSONTOP;
            return true;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public uint uCallbackMessage;
            public uint uEdge;
            public RECT rc;
            public IntPtr lParam;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        [DllImport("shell32.dll")]
        private static extern IntPtr SHAppBarMessage(uint dwMessage, ref APPBARDATA pData);
    }
}
