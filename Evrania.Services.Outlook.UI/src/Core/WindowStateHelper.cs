using System;
using System.Runtime.InteropServices;

namespace Evrania.Services.Outlook.UI.Core
{
    /// <summary>
    /// Brings the shell window to the front and, while a sliding panel asks for a modal shell, keeps the mouse from
    /// the other windows of the UI thread (the mail client's): a thread mouse hook swallows button presses on windows
    /// the shell doesn't own and activates the shell instead.
    /// </summary>
    internal static class WindowStateHelper
    {
        private const int WH_MOUSE = 7;
        private const int SW_RESTORE = 9;
        private const uint GA_ROOTOWNER = 3;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCMBUTTONDOWN = 0x00A7;

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Kept in a field so the delegate handed to the hook is not collected while the hook is set.
        /// </summary>
        private static readonly HookProc MouseHookProc = MouseHook;
        private static IntPtr _mouseHook = IntPtr.Zero;
        private static IntPtr _modalWindow = IntPtr.Zero;

        /// <summary>
        /// Restores and activates the window; false when there is no visible window to activate.
        /// </summary>
        public static bool ActivateWindow(IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero || !IsWindowVisible(windowHandle))
            {
                return false;
            }

            _modalWindow = windowHandle;

            if (IsIconic(windowHandle))
            {
                ShowWindow(windowHandle, SW_RESTORE);
            }

            return SetForegroundWindow(windowHandle);
        }

        /// <summary>
        /// Sets the mouse hook for the window last activated, or removes it.
        /// </summary>
        public static void SetModal(bool isModal)
        {
            if (isModal && _mouseHook == IntPtr.Zero && _modalWindow != IntPtr.Zero)
            {
                _mouseHook = SetWindowsHookEx(WH_MOUSE, MouseHookProc, IntPtr.Zero, GetCurrentThreadId());
            }
            else if (!isModal && _mouseHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_mouseHook);
                _mouseHook = IntPtr.Zero;
            }
        }

        private static IntPtr MouseHook(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && IsButtonDown(wParam.ToInt32()))
            {
                var mouse = (MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MOUSEHOOKSTRUCT));
                if (GetAncestor(mouse.hwnd, GA_ROOTOWNER) != _modalWindow)
                {
                    SetForegroundWindow(_modalWindow);
                    return new IntPtr(1);
                }
            }

            return CallNextHookEx(_mouseHook, nCode, wParam, lParam);
        }

        private static bool IsButtonDown(int message)
        {
            return message == WM_LBUTTONDOWN || message == WM_RBUTTONDOWN || message == WM_MBUTTONDOWN
                   || message == WM_NCLBUTTONDOWN || message == WM_NCRBUTTONDOWN || message == WM_NCMBUTTONDOWN;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MOUSEHOOKSTRUCT
        {
            public int ptX;
            public int ptY;
            public IntPtr hwnd;
            public uint wHitTestCode;
            public IntPtr dwExtraInfo;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();
    }
}
