/*
 * Contract for a service that tracks cloud connectivity, service agent busy state and continuity
 * mode, raising a changed event for each and an event once the service agent is initialised. It
 * must be initialised before use.
 */
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using ContinuityStateChangedEventArgs = Evrania.Services.Outlook.UI.Infrastructure.Events.ContinuityStateChangedEventArgs;
using System;
using System.Timers;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IConnectivityService : IRequireInitialisation
    {
        event EventHandler<ConnectionStateChangedEventArgs> CloudConnectionStateChanged;
        event EventHandler<BusyStateChangedEventArgs> ServiceAgentBusyStateChanged;
        event EventHandler<ContinuityStateChangedEventArgs> ContinuityStateChanged;
        event Action<Extension.Server.ServiceAgent> ServiceAgentInitialized;

        bool IsCloudConnectionAvailable { get; set; }
        bool IsServiceAgentBusy { get; set; }
        ContinuityState ContinuityState { get; }

        /// <summary>
        /// Switches continuity on or off; since ContinuityState has no setter,
        /// ContinuityStateChanged is how listeners learn the new state.
        /// </summary>
        void ToggleContinuity();
    }
}
