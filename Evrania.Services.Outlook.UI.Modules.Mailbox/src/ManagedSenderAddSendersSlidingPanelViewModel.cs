/*
 * Non-modal sliding panel that opens when an activation event hands it an add-senders view model.
 * It stores that model as Data and keeps the model's command states current as its properties and
 * address list change. A second subscription closes the open panel when the overlay hides.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [Export(typeof(ManagedSenderAddSendersSlidingPanelViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManagedSenderAddSendersSlidingPanelViewModel : SlidingPanelViewModel, IManagedSenderAddSendersSlidingPanelViewModel
    {
        private IManagedSenderAddSendersViewModel _data;

        /// <summary>
        /// The parameterless constructor sets only the non-modal flag and subscribes to no events.
        /// </summary>
        public ManagedSenderAddSendersSlidingPanelViewModel() 
        {
            IsModalWhenOpen = false;
        }

        [ImportingConstructor]
        public ManagedSenderAddSendersSlidingPanelViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service = null, IProfileService profileService = null, IWindowService windowService = null)
            : base(regionManager, eventAggregator, service, profileService, windowService)
        {
            IsModalWhenOpen = false;

            // The subscription is held strongly (true) and filtered, so only activations naming
            // the ManagedSenderAdd view reach this panel, on the publisher's thread.
            EventAggregator.GetEvent<ActivateSlidingPanelEvent<IManagedSenderAddSendersViewModel>>().Subscribe(payload =>
            {
                // Detach events of any existing view model
                if (Data?.AddressesToAdd != null)
                {
                    // These are unhooked because the handlers read the current Data. If they
                    // stayed attached, the old model's changes would refresh the new model's
                    // commands and keep the old model referencing this panel.
                    Data.AddressesToAdd.CollectionChanged -= IManagedSenderAddSendersViewModel_CollectionChanged;
                    Data.PropertyChanged -= IManagedSenderAddSendersViewModel_PropertyChanged;
                }

                Data = payload.Data;

                // Attach events of any new view model
                if (Data?.AddressesToAdd != null)
                {
                    // PropertyChanged is hooked only when AddressesToAdd is also non-null, which
                    // matches the detach condition above.
                    Data.AddressesToAdd.CollectionChanged += IManagedSenderAddSendersViewModel_CollectionChanged;
                    Data.PropertyChanged += IManagedSenderAddSendersViewModel_PropertyChanged;
                }

                IsOpen = true;

            }, ThreadOption.PublisherThread, true, panel => panel.ViewName == ViewNames.ManagedSenderAdd);

            // The subscription is weakly held (false) and delivered only while the panel is open.
            // The handler closes a non-modal panel once the overlay becomes hidden.
            EventAggregator.GetEvent<SlidingPanelOverlayVisibilityEvent>().Subscribe(visible =>
            {
                if (!IsModalWhenOpen && !visible && IsOpen)
                    IsOpen = false;
            }, ThreadOption.PublisherThread, false, visible => IsOpen);
        }

        /// <summary>
        /// Any property change on Data re-queries CanExecute for Add and Cancel. Each cast requires
        /// the command to be a DelegateCommand of exactly that type, or it throws.
        /// </summary>
        private void IManagedSenderAddSendersViewModel_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            ((DelegateCommand<string>)Data.AddCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<IManagedSenderAddSendersSlidingPanelViewModel>)Data.CancelCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adding, removing or replacing addresses re-queries OK and Cancel.
        /// </summary>
        private void IManagedSenderAddSendersViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            ((DelegateCommand<IManagedSenderAddSendersSlidingPanelViewModel>)Data.OkCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<IManagedSenderAddSendersSlidingPanelViewModel>)Data.CancelCommand).RaiseCanExecuteChanged();
        }
        
        public IManagedSenderAddSendersViewModel Data
        {
            get
            {
                return _data;
            }
            set
            {
                SetProperty(ref _data, value);
            }
        }
    }
}
