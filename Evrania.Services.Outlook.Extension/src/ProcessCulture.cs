/*
 * Reads the locale id of a process thread straight from that thread's environment block.
 * GetProcessCulture picks the first listed thread and hands its id to GetProcessThreadCulture.
 * That method opens the thread with query rights, asks ntdll for basic information to get the
 * environment block address, and reads four bytes at a fixed offset through ReadProcessMemory.
 * Every failure yields the default 1033, but only exceptions are noted in LastError.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Evrania.Services.Outlook.Extension
{
    public class ProcessCulture
    {
        /// <summary>
        /// Sequential, byte-packed layouts that PtrToStructure fills from the buffer
        /// NtQueryInformationThread writes; field order and sizes decide where TebBaseAddress is
        /// read from.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct ClientId
        {
            public int UniqueProcess;
            public int UniqueThread;
        }

        /// <summary>
        /// Only QueryInformation is requested from OpenThread, which is the right the thread query
        /// needs.
        /// </summary>
        [Flags]
        public enum ThreadAccess : int
        {
            Terminate = (0x0001),
            SuspendResume = (0x0002),
            GetContext = (0x0008),
            SetContext = (0x0010),
            SetInformation = (0x0020),
            QueryInformation = (0x0040),
            SetThreadToken = (0x0080),
            Impersonate = (0x0100),
            DirectImpersonation = (0x0200)
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct ThreadBasicInformation
        {
            public IntPtr ExitStatus;
            public IntPtr TebBaseAddress;
            public ClientId ClientId;
            public IntPtr AffinityMask;
            public IntPtr Priority;
            public IntPtr BasePriority;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ReadProcessMemory(
            IntPtr hProcess, 
            IntPtr lpBaseAddress, 
            [Out]byte[] lpBuffer, 
            int dwSize,
            out IntPtr lpNumberOfBytesRead);

        public enum ThreadInfoClass : int
        {
            ThreadBasicInformation
        }

        [DllImport("ntdll.dll", SetLastError = true)]
        static extern int NtQueryInformationThread(
            IntPtr threadHandle, 
            int threadInformationClass, 
            IntPtr threadInformation, 
            uint threadInformationLength, 
            IntPtr returnLengthPtr);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr OpenThread(ThreadAccess dwDesiredAccess, bool bInheritHandle, int dwThreadId);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        private readonly Process _process;

        /// <summary>
        /// Message of the last exception caught by either lookup method; null until then and never
        /// cleared.
        /// </summary>
        public string LastError { get; private set; }

        public ProcessCulture(Process process)
        {
            _process  = process;
            LastError = null;
        }

        /// <summary>
        /// A process with no threads, or an exception while reading the collection, returns 1033.
        /// </summary>
        public int GetProcessCulture()
        {
            var culture = 1033;
            try
            {
                var processThreads = _process.Threads;
                if (processThreads.Count > 0)
                {
                    var processThread = processThreads[0];
                    culture = GetProcessThreadCulture(processThread.Id);
                }
            }
            catch (Exception exception)
            {
                LastError = exception.Message;
            }

            return culture;
        }

        public int GetProcessThreadCulture(int processThreadId)
        {
            var culture = 1033;
            var hThread = IntPtr.Zero;
            var pTbi    = IntPtr.Zero;

            try
            {
                hThread = OpenThread(ThreadAccess.QueryInformation, false, processThreadId);
                if (hThread != IntPtr.Zero)
                {
                    // The buffer size is also the length passed to the query, so the two must stay
                    // in step.
                    pTbi = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ThreadBasicInformation)));
                    var result = NtQueryInformationThread(hThread, (int)ThreadInfoClass.ThreadBasicInformation, pTbi, 
                        (uint)Marshal.SizeOf(typeof(ThreadBasicInformation)), IntPtr.Zero);
                    // Zero is the success status; any other status keeps the default culture.
                    if (result == 0)
                    {
                        var tbi = (ThreadBasicInformation)Marshal.PtrToStructure(pTbi, typeof(ThreadBasicInformation));
                        var bytes = new byte[4];
                        // The four bytes at the CurrentLocale offset from the TEB base (0xC4 in a
                        // 32-bit TEB, 0x108 in a 64-bit TEB) are taken as the culture id, decoded
                        // by BitConverter in machine byte order.
                        var ptr = IntPtr.Add(tbi.TebBaseAddress, IntPtr.Size == 8 ? 0x108 : 0xC4);

                        IntPtr readBytes;
                        // Reads through the handle of the wrapped process; a failed read keeps
                        // 1033.
                        var readResult = ReadProcessMemory(_process.Handle, ptr, bytes, 4, out readBytes);
                        if (readResult)
                        {
                            culture = BitConverter.ToInt32(bytes, 0);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LastError = exception.Message;
            }
            finally
            {
                // Both calls run even when nothing was opened or allocated; FreeHGlobal does
                // nothing for IntPtr.Zero.
                CloseHandle(hThread);
                Marshal.FreeHGlobal(pTbi);
            }

            return culture;
        }
    }
}
