/*
 * Backs the external delivery metadata popup. Navigation hands it a DeliveryMetadataViewModel to
 * show. The copy command forwards to that object's CopyToClipboard. The close command publishes
 * true as a bool popup result tagged with this view's name. Each import gets a new instance, so
 * nothing carries over from one popup to the next.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Regions;
    using Evrania.Logging;
    using Evrania.Services.Outlook.UI.Infrastructure;
    using Evrania.Services.Outlook.UI.Infrastructure.Events;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Outlook.UI.Infrastructure.Services;

    [Export(typeof(ExternalDeliveryMetadataViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExternalDeliveryMetadataViewModel : NavigationAwareViewModelBase
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ExternalDeliveryMetadataViewModel>();

        private string _message;

        private DeliveryMetadataViewModel _deliveryMetadata;

        private ICommand _copyDetailsCommand;

        /// <summary>
        /// Leaves the base services and CloseCommand unset; only the importing constructor below
        /// wires them.
        /// </summary>
        protected ExternalDeliveryMetadataViewModel()
        {
        }

        [ImportingConstructor]
        public ExternalDeliveryMetadataViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService)
            : base(regionManager, eventAggregator, service, profileService)
        {
            // Always executable. The payload carries ViewNames.ExternalDeliveryMetadata, so a
            // listener on PopupViewResultEvent<bool> can tell which popup produced the result.
            this.CloseCommand = new DelegateCommand(
                () =>
                {
                    this.EventAggregator.GetEvent<PopupViewResultEvent<bool>>()
                        .Publish(new PopupViewResultPayload<bool>(ViewNames.ExternalDeliveryMetadata, true));
                },
                () =>
                {
                    return true;
                });
        }

        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                this.SetProperty(ref this._message, value);
            }
        }

        /// <summary>
        /// Filled from the navigation parameters. CopyDetailsCommand acts on whatever instance this
        /// holds at the moment it runs.
        /// </summary>
        public DeliveryMetadataViewModel DeliveryMetadata
        {
            get
            {
                return this._deliveryMetadata;
            }

            set
            {
                this.SetProperty(ref this._deliveryMetadata, value);
            }
        }

        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Built on first read and then cached, so every reader shares one command instance.
        /// </summary>
        public ICommand CopyDetailsCommand => this._copyDetailsCommand ?? (this._copyDetailsCommand = new DelegateCommand(() =>
        {
            this.DeliveryMetadata.CopyToClipboard();
        },
        () =>
        {
            return true;
        }));

        /// <summary>
        /// DeliveryMetadata is only replaced when a DeliveryMetadata parameter is present. A
        /// present value of another type becomes null through the as cast, while a missing
        /// parameter keeps the previous value.
        /// </summary>
        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext != null && navigationContext.Parameters != null)
            {
                if (navigationContext.Parameters["DeliveryMetadata"] != null)
                {
                    this.DeliveryMetadata = navigationContext.Parameters["DeliveryMetadata"] as DeliveryMetadataViewModel;
                }
            }
        }
    }
}
