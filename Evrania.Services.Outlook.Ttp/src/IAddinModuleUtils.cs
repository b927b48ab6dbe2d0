using System;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// The add-in module's helpers for the mail client's windows (022's AddinModuleUtils).
    /// </summary>
    public interface IAddinModuleUtils
    {
        /// <summary>
        /// The handle of the mail client window in front (inspector or explorer); IntPtr.Zero when there is none.
        /// </summary>
        IntPtr GetActiveOutlookWindowHandle();
    }
}
