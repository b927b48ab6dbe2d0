using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// The user32/imm32 window calls the add-in module makes on the mail client's windows: focus, window class
    /// and child lookup, messages, and the input method of its search panel.
    /// </summary>
    public static partial class Win32
    {
        /// <summary>Window messages the add-in sends.</summary>
        public enum WM : uint
        {
            ACTIVATEAPP = 0x001C
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>Associates the input context with the window; IntPtr.Zero turns the input method off for it.</summary>
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);
    }
}
