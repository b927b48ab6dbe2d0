/*
 * Finds mapiutils.dll in the directory of the executing assembly and loads it with
 * Imports.LoadLibrary, caching the module handle in a static field so later calls return it at
 * once. If the file is missing, UnpackMapiUtilsDll writes it there from an embedded resource
 * picked by process bitness. Initialize throws only when the file can neither be found nor
 * extracted, or when another step throws; those exceptions are logged and rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Evrania.Logging;

namespace Evrania.Mapi.Utils
{
    class LibraryLoader
    {
        private static ILog _log = Log.Default.GetLogger<LibraryLoader>();

        /// <summary>
        /// Cached module handle that stays IntPtr.Zero until LoadLibrary succeeds, so a failed load
        /// is tried again on the next Initialize call.
        /// </summary>
        private static IntPtr _mapiutilsDll = IntPtr.Zero;

        public static IntPtr Initialize()
        {

            if (_mapiutilsDll == IntPtr.Zero)
            {
                try
                {
                    string libLocation = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        "mapiutils.dll");
                    if (!File.Exists(libLocation))
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("MAPIUTILS: library does not exist [{0}].", libLocation);
                        }

                        // If extraction fails or the file still does not exist afterwards,
                        // Initialize throws, and the catch below logs and rethrows that exception.
                        if (!UnpackMapiUtilsDll(libLocation))
                        {
                            throw new Exception("mapiutils.dll not found");
                        }
                    }
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("MAPIUTILS: loading from {0}", libLocation);
                    }
                    _mapiutilsDll = Imports.LoadLibrary(libLocation);

                    // A failed load is only logged, together with Marshal.GetLastWin32Error;
                    // Initialize then returns IntPtr.Zero without throwing.
                    if (_mapiutilsDll == IntPtr.Zero)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("MAPIUTILS: unable to load library, error code: {0}", Marshal.GetLastWin32Error());
                        }
                    }
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("MAPIUTILS: error loading library ", e);
                    }
                    throw;
                }
            }
            return _mapiutilsDll;
        }

        private static bool UnpackMapiUtilsDll(string targetPath)
        {
            // Chooses the embedded copy by pointer size: with 8-byte pointers the name is
            // Evrania.Mapi.Utils.Resources.mapiutils64.dll, and with 4-byte pointers it ends in
            // mapiutils32.dll.
            string resourceName =
                typeof(LibraryLoader).Namespace +
                ".Resources." +
                "mapiutils" + (IntPtr.Size == 8 ? "64" : "32") +
                ".dll";
            if (_log.IsDebugEnabled)
            {
                _log.Debug("UnpackMapiUtilsDll: Extracting resource [{0}] to file [{1}] ", resourceName, targetPath);
            }
            try
            {
                using (Stream resFilestream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    // A missing resource throws here and is caught below, so the method returns
                    // false instead of throwing.
                    if (resFilestream == null)
                    {
                        throw new ApplicationException("mapiutils embedded resource not found");
                    }
                    using (Stream dstStream = File.Create(targetPath))
                    {
                        resFilestream.CopyTo(dstStream);
                    }
                }
                return File.Exists(targetPath);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("UnpackMapiUtilsDll: Extract failed for resource [{0}] to file [{1}] ", resourceName, targetPath, e);
                }
            }
            return false;
        }
    }
}
