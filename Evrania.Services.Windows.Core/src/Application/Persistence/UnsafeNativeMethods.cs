namespace Evrania.Services.Windows.Core.Application.Persistence
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The SQLite engine call SqliteHelper.ClearMemory makes. System.Data.SQLite keeps its own
    /// declaration internal, so the export of its native engine (SQLite.Interop.dll) is declared here.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        private const string SqliteInteropDll = "SQLite.Interop.dll";

        /// <summary>
        /// Frees the cache memory the connection holds but doesn't use; returns the SQLite result
        /// code.
        /// </summary>
        [DllImport(SqliteInteropDll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int sqlite3_db_release_memory(IntPtr db);
    }
}
