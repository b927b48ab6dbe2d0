/*
 * View model base for a sliding panel that can be open, pinned, and modal while open. Changing
 * IsOpen calls the OnIsOpenChanged hook and, when IsModalWhenOpen is set, publishes the new open
 * state as a WindowModalStateRequestEvent.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public abstract class SlidingPanelViewModel : ViewModelBase, ISlidingPanelViewModel
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<SlidingPanelViewModel>();

        private bool _isOpen;

        private bool _isPinned;

        private bool _isModalWhenOpen;

        protected SlidingPanelViewModel()
        {
        }

        /// <summary>
        /// MEF builds the view model through this constructor; the window service is optional.
        /// </summary>
        [ImportingConstructor]
        protected SlidingPanelViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IWindowService windowService = null) : base(regionManager, eventAggregator, service, profileService, windowService)
        {
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                // SetProperty returns true only on a real change, so the hook and the modal
                // request fire only then.
                if (SetProperty(ref _isOpen, value))
                {
                    OnIsOpenChanged(_isOpen);
                    // IsModalWhenOpen is read at the moment of change, so toggling it while open
                    // publishes nothing; a null EventAggregator skips the publish.
                    if (IsModalWhenOpen)
                        EventAggregator?.GetEvent<WindowModalStateRequestEvent>().Publish(_isOpen);
                }
            }
        }

        public bool IsPinned
        {
            get { return _isPinned; }
            set { SetProperty(ref _isPinned, value); }
        }

        public bool IsModalWhenOpen
        {
            get { return _isModalWhenOpen; }
            set { SetProperty(ref _isModalWhenOpen, value); }
        }

        protected virtual void OnIsOpenChanged(bool newValue)
        {
        }
    }
}
