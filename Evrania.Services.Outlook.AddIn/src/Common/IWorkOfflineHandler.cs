using System;

namespace Evrania.Services.Outlook.AddIn.Common
{
    /// <summary>
    /// The mail client's Work Offline state: raised when the user toggles it, set when the service asks.
    /// </summary>
    public interface IWorkOfflineHandler : IDisposable
    {
        /// <summary>Raised with the new online state (true = online) after the user toggles Work Offline.</summary>
        event Action<bool> IsOnlineChanged;

        void SetOnlineStatus(bool newState);
    }
}
