using System;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// Listens to another window's messages (the inspector's) and raises LocationChanged when it moves and
    /// SizeChanged when it is resized; it lets go of the window when the window is destroyed.
    /// </summary>
    public class NativeWindowWrapper : NativeWindow
    {
        private const int WmMove = 0x0003;
        private const int WmSize = 0x0005;
        private const int WmNcDestroy = 0x0082;

        public NativeWindowWrapper(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                AssignHandle(handle);
            }
        }

        public event EventHandler LocationChanged;

        public event EventHandler SizeChanged;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case WmMove:
                    LocationChanged?.Invoke(this, EventArgs.Empty);
                    break;
                case WmSize:
                    SizeChanged?.Invoke(this, EventArgs.Empty);
                    break;
                case WmNcDestroy:
                    ReleaseHandle();
                    break;
            }
        }
    }
}
