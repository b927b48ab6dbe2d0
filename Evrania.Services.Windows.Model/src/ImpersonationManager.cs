using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// For the life of a using block, the calling thread acts as the Windows user who runs the
    /// client process (the add-in), so files and keys it touches belong to that user.
    /// Where there is no Windows process token to borrow (Mono on Linux or macOS) nothing is
    /// impersonated and the service works as its own user.
    /// If the client's token cannot be had, that is logged and the thread also stays as it is.
    /// </summary>
    public sealed class ImpersonationManager : IDisposable
    {
        private const uint ProcessQueryInformation = 0x0400;
        private const uint TokenDuplicate = 0x0002;
        private const uint TokenQuery = 0x0008;
        private const int SecurityImpersonation = 2;

        private static readonly ILog _log = LogFactory.GetLogger(typeof(ImpersonationManager));

        private WindowsImpersonationContext _context;

        public ImpersonationManager(int clientProcessId)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;

            var process = OpenProcess(ProcessQueryInformation, false, clientProcessId);
            if (process == IntPtr.Zero)
            {
                LogFailure(clientProcessId, "OpenProcess");
                return;
            }

            try
            {
                IntPtr token;
                if (!OpenProcessToken(process, TokenDuplicate | TokenQuery, out token))
                {
                    LogFailure(clientProcessId, "OpenProcessToken");
                    return;
                }

                try
                {
                    IntPtr duplicate;
                    if (!DuplicateToken(token, SecurityImpersonation, out duplicate))
                    {
                        LogFailure(clientProcessId, "DuplicateToken");
                        return;
                    }

                    try
                    {
                        _context = WindowsIdentity.Impersonate(duplicate);
                    }
                    finally
                    {
                        CloseHandle(duplicate);
                    }
                }
                finally
                {
                    CloseHandle(token);
                }
            }
            finally
            {
                CloseHandle(process);
            }
        }

        /// <summary>
        /// The user the calling thread acts as now.
        /// </summary>
        public static string CurrentIdentity
        {
            get { return WindowsIdentity.GetCurrent().Name; }
        }

        public void Dispose()
        {
            if (_context != null)
            {
                _context.Undo();
                _context = null;
            }
        }

        private static void LogFailure(int clientProcessId, string call)
        {
            if (_log.IsWarnEnabled)
                _log.Warn("{0}: {1} failed for process {2}: {3}", "IMPRS", call, clientProcessId, new Win32Exception(Marshal.GetLastWin32Error()).Message);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, int processId);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateToken(IntPtr existingTokenHandle, int impersonationLevel, out IntPtr duplicateTokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
