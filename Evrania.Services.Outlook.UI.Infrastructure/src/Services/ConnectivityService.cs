using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using ContinuityStateChangedEventArgs = Evrania.Services.Outlook.UI.Infrastructure.Events.ContinuityStateChangedEventArgs;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Service that handles the connectivity state of the extension.
    /// </summary>
    [Export(typeof(IConnectivityService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectivityService : BindableBase, IConnectivityService, IRequireInitialisation
    {
        private ContinuityKind _continuityKind;
        private bool _isInitialised;

        /// <summary>
        /// Occurs when changes occur to the cloud service connection.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> CloudConnectionStateChanged;

        /// <summary>
        /// Occurs when the busy state of the service agent changes.
        /// </summary>
        public event EventHandler<BusyStateChangedEventArgs> ServiceAgentBusyStateChanged;

        /// <summary>
        /// Occurs when changes occur to the Continuity service connection.
        /// </summary>
        public event EventHandler<ContinuityStateChangedEventArgs> ContinuityStateChanged;
        public event Action<Extension.Server.ServiceAgent> ServiceAgentInitialized;

        /// <summary>
        /// Initialises a new instance of the <see cref="ConnectivityService"/> class.
        /// </summary>
        /// <param name="regionManager">Provide access to a region manager.</param>
        /// <param name="eventAggregator">Provides access to the event aggregator</param>
        /// <param name="windowService">Provides the view service.</param>
        /// <param name="serviceAgent">Provides access to the service agent to use.</param>
        /// <param name="profileService">Provides access to the profile service for service support communication.</param>
        [ImportingConstructor]
        public ConnectivityService(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent serviceAgent, IProfileService profileService, IWindowService windowService)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            ServiceAgent = serviceAgent;
            ProfileService = profileService;
            WindowService = windowService;

            // Forwards the static agent initialisation event so subscribers need not hook the
            // static type directly.
            Extension.Server.ServiceAgent.ServiceAgentInitialized += (agent) => ServiceAgentInitialized?.Invoke(agent);
        }

        /// <summary>
        /// Gets or sets the region manager.
        /// </summary>
        private IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets the service agent.
        /// </summary>
        private IServiceAgent ServiceAgent { get; set; }

        /// <summary>
        /// Gets or sets the profile service.
        /// </summary>
        private IProfileService ProfileService { get; set; }

        /// <summary>
        /// Gets or sets the window service.
        /// </summary>
        private IWindowService WindowService { get; set; }

        /// <summary>
        /// Gets a value indicating whether cloud connectivity is available to the service agent.
        /// </summary>
        public bool IsCloudConnectionAvailable { get; set; }

        /// <summary>
        /// Gets a value indicating whether the current service agent is busy.
        /// </summary>
        public bool IsServiceAgentBusy { get; set; }

        /// <summary>
        /// Gets the continuity state.
        /// </summary>
        public ContinuityState ContinuityState { get; private set; }

        /// <summary>
        /// Sets the connectivity state of the extension service.
        /// </summary>
        /// <param name="data">Optional data to initialise the service with.</param>
        public void Initialise(object data = null)
        {
            // Guards against attaching the agent event handlers a second time, which would raise
            // each event twice.
            if (_isInitialised)
            {
                return;
            }

            // Seeded from the agent so the state is correct before the first connection event
            // arrives.
            IsCloudConnectionAvailable = ServiceAgent.Instance.IsCloudConnectionAvailable;
            IsServiceAgentBusy = false;

            InitialiseContinuityState();

            // Raised once here so listeners get the starting continuity state without waiting for
            // a change.
            ContinuityStateChanged?.Invoke(this, new ContinuityStateChangedEventArgs(ContinuityState));

            ServiceAgent.Instance.ConnectionStateChanged += (sender, cs) =>
            {
                // Only availability changes rebuild continuity, since capabilities and support may
                // differ once the connection changes.
                if (cs.ConnectionStateEventType == ConnectionStateEventType.ConnectionAvailability)
                {
                    InitialiseContinuityState();
                    ContinuityStateChanged?.Invoke(this, new ContinuityStateChangedEventArgs(ContinuityState));
                }

                // The cloud flag and its event are updated for every connection event, not just
                // availability ones.
                IsCloudConnectionAvailable = cs.IsCloudOnline;
                CloudConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(cs.IsCloudOnline));
            };

            ServiceAgent.Instance.BusyChanged += args =>
            {
                // Duplicate busy notifications are dropped so listeners only see real transitions.
                if (args != IsServiceAgentBusy)
                {
                    IsServiceAgentBusy = args;
                    ServiceAgentBusyStateChanged?.Invoke(this, new BusyStateChangedEventArgs(args));
                }
            };

            ServiceAgent.Instance.ContinuityStateChanged += (obj, args) =>
            {
                // The kind is kept for ToggleContinuity, which asks for confirmation only when
                // leaving mailbox continuity.
                _continuityKind = args.Kind;
                // Updates the existing state object in place; Starting disables the toggle, and
                // only Active marks it active.
                ExtensionCapabilities caps = ServiceAgent.Instance.GetCapabilities();
                ContinuityState.IsEnabled = ServiceAgent.Instance.IsContinuitySupported && caps != null &&
                                            (caps.IsEnabled("Continuity") | caps["Continuity.Monitor.User"] | caps["Continuity.Mailbox"]) &&
                                            caps.IsEnabled("Continuity.Enable") &&
                                            args.Stage != ContinuityStage.Starting;
                ContinuityState.IsActive = args.Stage == ContinuityStage.Active;
                ContinuityStateChanged?.Invoke(this, new ContinuityStateChangedEventArgs(ContinuityState));
            };

            _isInitialised = true;
        }

        /// <summary>
        /// Toggles the Continuity mode.
        /// </summary>
        public void ToggleContinuity()
        {
            // Leaving active mailbox continuity needs the user's confirmation; declining leaves
            // the mode unchanged.
            if (ContinuityState.IsActive && _continuityKind == ContinuityKind.Mailbox)
            {
                bool result = WindowService.ShowConfirmation(
                   Resources.Continuity_Event,
                   Resources.Continuity_ExitAfterAdmin);
                if (!result)
                {
                    return;
                }
            }

            // Requests the opposite of the current state; ContinuityState itself is updated later
            // by the agent's ContinuityStateChanged event.
            ServiceAgent.Instance.OutlookService.ToggleContinuityActive(!ContinuityState.IsActive);
        }

        /// <summary>
        /// Initialises the state of the continuity.
        /// </summary>
        private void InitialiseContinuityState()
        {
            // A fresh object replaces the old one, so holders of the previous instance stop seeing
            // in-place stage updates.
            ContinuityState = new ContinuityState();
            bool isContinuitySupported = ServiceAgent.Instance.IsContinuitySupported;
            ExtensionCapabilities caps = ServiceAgent.Instance.GetCapabilities();

            // Without capabilities the control is hidden, inactive and disabled.
            if (caps == null)
            {
                ContinuityState.IsActive = false;
                ContinuityState.IsVisible = false;
                ContinuityState.IsEnabled = false;
                return;
            }

            // Any one of the three continuity capabilities counts, but the agent must also report
            // support.
            bool continuityAvailable = isContinuitySupported && caps != null &&
                                      (caps.IsEnabled("Continuity") | caps["Continuity.Monitor.User"] | caps["Continuity.Mailbox"]);
            if (continuityAvailable)
            {
                // Visibility depends only on the user monitor capability, even when continuity is
                // available through another one.
                ContinuityState.IsVisible = caps.IsEnabled("Continuity.Monitor.User");
                // Enabling needs the Enable capability and a stage other than Starting, matching
                // the stage rule in the event handler.
                ContinuityState.IsEnabled = caps != null && caps.IsEnabled("Continuity.Enable") &&
                                            ServiceAgent.Instance.ContinuityStage != ContinuityStage.Starting;
                ContinuityState.IsActive = ServiceAgent.Instance.ContinuityStage == ContinuityStage.Active;
            }
            else
            {
                // IsEnabled and IsActive keep the new object's defaults here.
                ContinuityState.IsVisible = false;
            }
        }
    }
}
