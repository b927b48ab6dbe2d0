/*
 * Holds the modal and overlay state for the exported view as one shared instance. IsModal follows
 * WindowModalStateRequestEvent messages, and changes to IsOverlayVisible are published as
 * SlidingPanelOverlayVisibilityEvent.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Core
{
    [Export(typeof(OutlookViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OutlookViewModel : ViewModelBase
    {
        #region Members

        private bool _isModal;
        private readonly IWindowService _windowService;
        private bool _isOverlayVisible;

        #endregion Members

        #region Constructors

        [ImportingConstructor]
        public OutlookViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IWindowService windowService)
        {
            _windowService = windowService;
            EventAggregator = eventAggregator;
            // PublisherThread runs the handler on the thread that published, so IsModal change
            // notifications are raised on that thread.
            EventAggregator
                .GetEvent<WindowModalStateRequestEvent>()
                .Subscribe(isModal => IsModal = isModal, ThreadOption.PublisherThread);
        }

        #endregion Constructors

        #region Properties

        public bool IsModal
        {
            get { return _isModal; }
            set { SetProperty(ref _isModal, value); }
        }

        public bool IsOverlayVisible
        {
            get { return _isOverlayVisible; }
            set
            {
                // Publishes only when SetProperty reports a change, so setting the same value
                // twice publishes once.
                if (SetProperty(ref _isOverlayVisible, value))
                    EventAggregator?.GetEvent<SlidingPanelOverlayVisibilityEvent>().Publish(IsOverlayVisible);
            }
        } 

        #endregion Properties
    }
}
