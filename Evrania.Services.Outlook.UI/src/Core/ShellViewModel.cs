using Evrania.Logging;
using Evrania.Services.Outlook.Ttp;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Core
{
    /// <summary>
    /// Contains the shell's view model
    /// </summary>
    [Export]
    public class ShellViewModel : ViewModelBase
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger<ShellViewModel>();

        #region Properties

        //// The flag to know when the shell window should be modal.
        private bool _isModal;

        /// <summary>
        /// Gets or sets a value indicating whether the shell window is modal.
        /// </summary>
        public bool IsModal
        {
            get
            {
                return _isModal;
            }

            set
            {
                // SetProperty raises change notification only when the value actually differs.
                SetProperty(ref _isModal, value);
            }
        }

        // The flag to know when the overlay panel fore the shell window is visible.
        private bool _isOverlayVisible;

        /// <summary>
        /// Gets or sets a value indicating whether the shell's overlay is visible.
        /// </summary>
        public bool IsOverlayVisible
        {
            get
            {
                return _isOverlayVisible;
            }

            set
            {
                // The event is published only on a real change, so setting the same value twice
                // sends nothing.
                if (SetProperty(ref _isOverlayVisible, value))
                {
                    // Publish the visibility change event.
                    EventAggregator?.GetEvent<SlidingPanelOverlayVisibilityEvent>().Publish(this.IsOverlayVisible);
                }
            }
        }
        #endregion Properties

        private readonly IWindowService _windowService;
        private readonly IAnalyticService _analyticService;

        /// <summary>
        /// Default constructor for shell's view model.
        /// </summary>
        /// <param name="regionManager">Dependency injected the region manager for this ViewModel.</param>
        /// <param name="eventAggregator">
        /// Dependency injected the event aggregator for this View Model and all sub-modules.
        /// </param>
        /// <param name="service">Dependency injected mail service to do operations on the class.</param>
        /// <param name="profileService">Dependency injected profile service to have access to all profile information.</param>
        /// <param name="windowService">Dependency injected window service.</param>
        /// <param name="analyticService">Dependency injected analytic service.</param>
        [ImportingConstructor]
        public ShellViewModel(
                         IRegionManager regionManager,
                         IEventAggregator eventAggregator,
                         IServiceAgent service,
                         IProfileService profileService,
                         IWindowService windowService,
                         IAnalyticService analyticService)
            : base(regionManager, eventAggregator, service, profileService)
        {
            // Either service may be null; CloseAllWindows and TrackEvent use null-conditional
            // calls and then do nothing.
            _windowService = windowService;
            _analyticService = analyticService;

            // Every modal request from a sliding panel comes through this subscription, which
            // updates IsModal, activates the shell and sets the mouse hook.
            base.EventAggregator.GetEvent<WindowModalStateRequestEvent>().Subscribe(
                (isModal) =>
                {
                    // IsModal is raised before activation is tried, so bindings see the modal
                    // state at once.
                    IsModal = isModal;

                    // A failed activation, for example of a hidden shell, resets IsModal to false,
                    // because staying modal on a window that cannot be activated leaves the
                    // requesting thread stuck.
                    if (!WindowStateHelper.ActivateWindow(_windowService.ShellWindowHandle))
                    {
                        // If we set the window to be modal after activate the to-be-modal window failed, like an invisible window,
                        // the calling thread for set the modal is stuck. We need to avoid such case.
                        IsModal = false;
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error("A sliding panel is requiring to be modal but the activation of the main shell window failed.");
                        }
                    }

                    // Set mouse hook
                    WindowStateHelper.SetModal(IsModal);
                });
        }

        /// <summary>
        /// Close the main shell window and it's children.
        /// </summary>
        public void CloseAllWindows()
        {
            // Closes the shell's child windows through the window service; with no service nothing
            // happens.
            _windowService?.CloseAllWindows();
        }

        /// <summary>
        /// Track the <paramref name="analyticsData"/> trough the service.
        /// </summary>
        /// <param name="analyticsData">Analytics data to be tracked</param>
        public void TrackEvent(AnalyticsData analyticsData)
        {
            // With no analytic service the event is dropped.
            _analyticService?.Track(analyticsData);
        }
    }
}
