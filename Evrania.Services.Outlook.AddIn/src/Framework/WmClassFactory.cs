/*
 * Creates a message-only native window (parent -3, HWND_MESSAGE) whose caption holds the TClass
 * and TInterface GUIDs. When it receives 0x0401 (WM_USER + 1), WndProc calls the factory delegate
 * and returns a TInterface COM pointer in the message result, or zero if that fails. Dispose
 * destroys the window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Evrania.Logging;

namespace Evrania.Services.Outlook.AddIn.Framework
{
    public class WmClassFactory<TClass, TInterface> : NativeWindow, IDisposable where TClass : TInterface
    {
        private readonly Func<TClass> _factoryProc;

        private static readonly ILog _log = Log.Default.GetLogger(typeof(WmClassFactory<TClass, TInterface>));

        public WmClassFactory(Func<TClass> factoryProc)
        {
            if (factoryProc == null)
            {
                throw new ArgumentNullException("factoryProc");
            }
            this._factoryProc = factoryProc;

            // With {0:N}, each GUID becomes 32 hex digits without hyphens, so the caption is 65
            // characters long.
            var param = new CreateParams
            {
                Caption = string.Format("{0:N}:{1:N}", typeof(TClass).GUID, typeof(TInterface).GUID).ToUpperInvariant(),
                ClassName = "Message",
                Parent = new IntPtr(-3)
            };
            // If creation fails, only a warning is logged; the instance still exists but has no
            // window and receives no messages.
            try
            {
                CreateHandle(param);
            }
            catch (Exception ex)
            {
                _log.Warn("Functionality to display nice dialog boxes and progress dialogs will not be available in form server: ", ex);
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0401:
                    try
                    {
                        // The returned pointer carries a reference added by the marshaler, and the
                        // sender of the message owns that reference.
                        m.Result = Marshal.GetComInterfaceForObject(this._factoryProc(), typeof(TInterface));
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("failed to create object: ", ex);
                        }

                        m.Result = IntPtr.Zero;
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        public void Dispose()
        {
            DestroyHandle();
        }
    }
}
