/*
 * Registers file-type associations under HKEY_CLASSES_ROOT and then tells the Windows shell that
 * associations changed. Both methods write the extension key, which points at a "<ext>File" key,
 * along with that key's description, flags and default icon. CheckFileAssociation also adds a
 * shell verb with a command line and DDE keys. Each ends with SHChangeNotify(SHCNE_ASSOCCHANGED)
 * so Explorer picks up the new icons and handlers.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    internal class NativeShellMethods
    {
        /// <summary>
        /// Mirrors the shell's SHCNE event constants for SHChangeNotify; only SHCNE_ASSOCCHANGED is
        /// used here.
        /// </summary>
        [FlagsAttribute()]
        private enum HChangeNotifyEventID
        {
            SHCNE_ALLEVENTS = 0x7FFFFFFF,
            SHCNE_ASSOCCHANGED = 0x8000000,
            SHCNE_ATTRIBUTES = 0x800,
            SHCNE_CREATE = 0x2,
            SHCNE_DELETE = 0x4,
            SHCNE_DRIVEADD = 0x100,
            SHCNE_DRIVEADDGUI = 0x10000,
            SHCNE_DRIVEREMOVED = 0x80,
            SHCNE_EXTENDED_EVENT = 0x4000000,
            SHCNE_FREESPACE = 0x40000,
            SHCNE_MEDIAINSERTED = 0x20,
            SHCNE_MEDIAREMOVED = 0x40,
            SHCNE_MKDIR = 0x8,
            SHCNE_NETSHARE = 0x200,
            SHCNE_NETUNSHARE = 0x400,
            SHCNE_RENAMEFOLDER = 0x20000,
            SHCNE_RENAMEITEM = 0x1,
            SHCNE_RMDIR = 0x10,
            SHCNE_SERVERDISCONNECT = 0x4000,
            SHCNE_UPDATEDIR = 0x1000,
            SHCNE_UPDATEIMAGE = 0x8000
        }

        /// <summary>
        /// P/Invoke into shell32; the enum arguments are passed as their integer values.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(HChangeNotifyEventID wEventId, HChangeNotifyFlags uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// SHCNF_IDLIST with both item pointers set to zero is the form used with
        /// SHCNE_ASSOCCHANGED below.
        /// </summary>
        [FlagsAttribute()]
        public enum HChangeNotifyFlags
        {
            SHCNF_DWORD = 0x3,
            SHCNF_IDLIST = 0x0,
            SHCNF_PATHA = 0x1,
            SHCNF_PATHW = 0x5,
            SHCNF_PRINTERA = 0x2,
            SHCNF_PRINTERW = 0x6,
            SHCNF_FLUSH = 0x1000,
            SHCNF_FLUSHNOWAIT = 0x2000
        }

        /// <summary>
        /// Example with FileExt "abc" and FileCommand "open": ".abc" gets the default value
        /// "abcFile", "abcFile\shell" defaults to "open", and "abcFile\shell\open\command" holds
        /// the quoted ExePath with no file argument. The ddeexec keys supply DDECommandString, App
        /// and Topic for that verb.
        /// </summary>
        public void CheckFileAssociation(string ExePath, string FileExt, string Description, string Icon, string ActionName, string FileCommand, string DDECommandString, string App, string Topic)
        {
            // FileExt is expected without its dot. CreateSubKey opens the key if it already
            // exists, so existing values are overwritten.
            RegistryKey oKey = Registry.ClassesRoot.CreateSubKey("." + FileExt);
            oKey.SetValue("", FileExt + "File");
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File");
            oKey.SetValue("", Description);
            // SetValue with an int stores a REG_DWORD value.
            oKey.SetValue("EditFlags", 0);
            oKey.SetValue("BrowserFlags", 8);
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\DefaultIcon");
            // ExpandString lets Icon contain environment variables such as %SystemRoot%, which are
            // expanded when read.
            oKey.SetValue("", Icon, RegistryValueKind.ExpandString);
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\shell");
            oKey.SetValue("", FileCommand);
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\shell\\" + FileCommand);
            oKey.SetValue("", ActionName);
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\shell\\" + FileCommand + "\\command");
            oKey.SetValue("", "\"" + ExePath + "\"");
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\shell\\" + FileCommand + "\\ddeexec");
            oKey.SetValue("", DDECommandString);
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\shell\\" + FileCommand + "\\ddeexec\\Application");
            oKey.SetValue("", App);
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\shell\\" + FileCommand + "\\ddeexec\\Topic");
            oKey.SetValue("", Topic);

            SHChangeNotify(HChangeNotifyEventID.SHCNE_ASSOCCHANGED, HChangeNotifyFlags.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Writes the same extension, description, flags and icon keys as CheckFileAssociation, but
        /// no shell verb, command or DDE keys.
        /// </summary>
        public static void CreateFileTypeAssociation(string FileExt, string Description, string Icon)
        {
            RegistryKey oKey = Registry.ClassesRoot.CreateSubKey("." + FileExt);
            oKey.SetValue("", FileExt + "File");
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File");
            oKey.SetValue("", Description);
            oKey.SetValue("EditFlags", 0);
            oKey.SetValue("BrowserFlags", 8);
            oKey = Registry.ClassesRoot.CreateSubKey(FileExt + "File\\DefaultIcon");
            oKey.SetValue("", Icon, RegistryValueKind.ExpandString);

            SHChangeNotify(HChangeNotifyEventID.SHCNE_ASSOCCHANGED, HChangeNotifyFlags.SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
