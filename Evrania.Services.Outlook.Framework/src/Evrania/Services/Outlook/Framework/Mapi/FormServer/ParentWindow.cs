/*
 * Wraps a raw window handle as an IWin32Window so WinForms can use it as a dialog owner, and reads
 * that window's screen bounds through the Win32 GetWindowRect call. A zero handle produces no
 * wrapper at all.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Evrania.Services.Outlook.Framework.Mapi.FormServer
{
    /// <summary>
    /// Implementation of windows forms IWin32Window, which is usually provided by framework
    /// when creating forms, which we aren't doing
    /// </summary>
    internal class ParentWindow : IWin32Window
    {
        private readonly IntPtr _handle;

        public ParentWindow(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Must keep the native RECT layout: four ints in left, top, right, bottom order, since the
        /// native call fills the struct by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        #region IWin32Window Members

        public IntPtr Handle
        {
            get { return _handle; }
        }

        #endregion

        public static ParentWindow FromHwnd(IntPtr hwnd)
        {
            // A zero handle returns null, so callers have to handle a missing owner.
            if (!IntPtr.Zero.Equals(hwnd))
            {
                return new ParentWindow(hwnd);
            }
            return null;
        }

        private RECT GetWindowRect()
        {
            RECT windowRect;
            // we need a handleRef object to send into the platform invoke method
            var handleRef = new HandleRef(this, _handle);

            if (!GetWindowRect(handleRef, out windowRect))
            {
                // The parameterless Win32Exception picks up the last Win32 error, which is kept
                // because the import sets SetLastError.
                throw new Win32Exception();
            }

            return windowRect;
        }

        public Rectangle WindowRectangle
        {
            get
            {
                RECT r = GetWindowRect();
                // Converts edges to a size, e.g. left 100, right 900 gives width 800.
                return new Rectangle(r.left, r.top, r.right-r.left, r.bottom-r.top);
            }
        }

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetWindowRect(
            HandleRef hWnd,
            out RECT rect);

    }
}
