/*
 * Shared constants: the Windows service name and a 30-minute IPC connection timeout.
 */
using System;

namespace Evrania.Services.Windows.Interfaces
{
    public static class Globals
    {
        public static readonly String MswWindowsServiceName = "msw";
        public static readonly TimeSpan IpcConnectionTimeout = TimeSpan.FromMinutes(30);
    }
}
