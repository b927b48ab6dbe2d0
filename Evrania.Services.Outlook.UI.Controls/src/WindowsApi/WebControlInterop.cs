namespace Evrania.Services.Outlook.UI.Controls.WindowsApi
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;
    using WindowsForm = System.Windows.Forms;

    /// <summary>
    ///     The COM side of the <see cref="WebControl"/>: the MSHTML host interfaces it implements or calls, their
    ///     structures and constants, and the way to the browser object behind a WPF <see cref="WebBrowser"/>.
    /// </summary>
    public static class WebControlInterop
    {
        /// <summary>
        ///     Service id of the browser application object, asked for through the document's service provider.
        /// </summary>
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");

        /// <summary>
        ///     DOCHOSTUIFLAG: how the hosted MSHTML renders and behaves.
        /// </summary>
        [Flags]
        public enum HostUIFlags
        {
            DISABLE_SCRIPT_INACTIVE = 0x00000010,
            FLAT_SCROLLBAR = 0x00000080,
            NO3DOUTERBORDER = 0x00200000,
            LOCAL_MACHINE_ACCESS_CHECK = 0x00800000,
            DISABLE_UNTRUSTEDPROTOCOL = 0x01000000,
            ENABLE_REDIRECT_NOTIFICATION = 0x04000000,
            DPI_AWARE = 0x40000000
        }

        /// <summary>
        ///     OLECMDID: the commands the control executes on the browser.
        /// </summary>
        public enum OLECMDID
        {
            OLECMDID_PRINTPREVIEW = 7,
            OLECMDID_COPY = 12,
            OLECMDID_SELECTALL = 17,
            OLECMDID_OPTICAL_ZOOM = 63
        }

        /// <summary>
        ///     OLECMDEXECOPT: whether a command prompts the user.
        /// </summary>
        public enum OLECMDEXECOPT
        {
            OLECMDEXECOPT_DODEFAULT = 0,
            OLECMDEXECOPT_DONTPROMPTUSER = 2
        }

        /// <summary>
        ///     POINT: screen coordinates of a context menu request.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        ///     RECT: the border rectangle MSHTML passes to ResizeBorder.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class COMRECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        ///     DOCHOSTUIINFO: what GetHostInfo hands back to MSHTML.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DOCHOSTUIINFO
        {
            public int cbSize;
            public int dwFlags;
            public int dwDoubleClick;
            public IntPtr dwReserved1;
            public IntPtr dwReserved2;
        }

        /// <summary>
        ///     IDocHostUIHandler: MSHTML asks its host through this for menus, UI, host flags and drop targets.
        /// </summary>
        [ComImport]
        [Guid("BD3F23C0-D43E-11CF-893B-00AA00BDCE1A")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IDocHostUIHandler
        {
            [PreserveSig]
            uint ShowContextMenu(int dwId, POINT pt, [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved, [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);

            [PreserveSig]
            uint GetHostInfo(ref DOCHOSTUIINFO info);

            [PreserveSig]
            uint ShowUI(int dwId, [MarshalAs(UnmanagedType.IUnknown)] object activeObject, [MarshalAs(UnmanagedType.IUnknown)] object commandTarget, [MarshalAs(UnmanagedType.IUnknown)] object frame, [MarshalAs(UnmanagedType.IUnknown)] object doc);

            [PreserveSig]
            uint HideUI();

            [PreserveSig]
            uint UpdateUI();

            [PreserveSig]
            uint EnableModeless([MarshalAs(UnmanagedType.Bool)] bool fEnable);

            [PreserveSig]
            uint OnDocWindowActivate([MarshalAs(UnmanagedType.Bool)] bool fActivate);

            [PreserveSig]
            uint OnFrameWindowActivate([MarshalAs(UnmanagedType.Bool)] bool fActivate);

            [PreserveSig]
            uint ResizeBorder(COMRECT rect, [MarshalAs(UnmanagedType.IUnknown)] object doc, [MarshalAs(UnmanagedType.Bool)] bool fFrameWindow);

            [PreserveSig]
            uint TranslateAccelerator(ref WindowsForm.Message msg, ref Guid group, int nCmdId);

            [PreserveSig]
            uint GetOptionKeyPath([Out, MarshalAs(UnmanagedType.LPArray)] string[] pbstrKey, int dw);

            [PreserveSig]
            uint GetDropTarget([MarshalAs(UnmanagedType.IUnknown)] object pDropTarget, [MarshalAs(UnmanagedType.IUnknown)] out object ppDropTarget);

            [PreserveSig]
            uint GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);

            [PreserveSig]
            uint TranslateUrl(int dwTranslate, [MarshalAs(UnmanagedType.LPWStr)] string strUrlIn, [MarshalAs(UnmanagedType.LPWStr)] out string pstrUrlOut);

            [PreserveSig]
            uint FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDo, out System.Runtime.InteropServices.ComTypes.IDataObject ppDoRet);
        }

        /// <summary>
        ///     ICustomDoc: lets the host install its IDocHostUIHandler on a document.
        /// </summary>
        [ComImport]
        [Guid("3050F3F0-98B5-11CF-BB82-00AA00BDCE0B")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface ICustomDoc
        {
            [PreserveSig]
            int SetUIHandler(IDocHostUIHandler pUIHandler);
        }

        /// <summary>
        ///     IServiceProvider of OLE: the document hands out the browser object through it.
        /// </summary>
        [ComImport]
        [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleServiceProvider
        {
            [PreserveSig]
            int QueryService(ref Guid guidService, ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }

        /// <summary>
        ///     IWebBrowser2, through its dispatch ids: the members the control calls.
        /// </summary>
        [ComImport]
        [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface IWebBrowser2
        {
            [DispId(212)]
            bool Busy { get; }

            [DispId(550)]
            bool Silent { get; set; }

            [DispId(502)]
            void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut);
        }

        /// <summary>
        ///     Gets the browser object behind the WPF browser, from the service provider of its current document;
        ///     null while no document is loaded.
        /// </summary>
        public static IWebBrowser2 GetWebBrowser2(WebBrowser nativeBrowser)
        {
            IOleServiceProvider serviceProvider = nativeBrowser?.Document as IOleServiceProvider;
            if (serviceProvider == null)
            {
                return null;
            }

            Guid serviceGuid = SID_SWebBrowserApp;
            Guid iid = typeof(IWebBrowser2).GUID;
            object webBrowser;
            if (serviceProvider.QueryService(ref serviceGuid, ref iid, out webBrowser) != 0)
            {
                return null;
            }

            return webBrowser as IWebBrowser2;
        }
    }
}
