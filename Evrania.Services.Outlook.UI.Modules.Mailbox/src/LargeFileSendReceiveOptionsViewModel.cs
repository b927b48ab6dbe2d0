/*
 * Reports the user's choice from an options popup back through the event aggregator, tagged with
 * ViewNames.LargeFileSendReceiveOptionsView. Send publishes an LfsMetaData result for a new link,
 * and Cancel publishes a null result. The expiry date, the day selection and the access-key
 * setting are inherited from LargeFileSendMailOptionsViewModel, and this class only adds the two
 * commands that end the popup.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [Export(typeof(LargeFileSendReceiveOptionsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class LargeFileSendReceiveOptionsViewModel : LargeFileSendMailOptionsViewModel
    {
        public LargeFileSendReceiveOptionsViewModel()
        {
        }

        /// <summary>
        /// MEF builds the view model through this constructor and passes the services on to the
        /// base class, which exposes EventAggregator to the commands.
        /// </summary>
        [ImportingConstructor]
        public LargeFileSendReceiveOptionsViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService)
            : base(regionManager, eventAggregator, service, profileService)
        {
        }

        public ICommand SendCommand
        {
            get
            {
                // The command is created once and cached. It can run when day selection is not
                // offered, or when a day has been picked.
                return _sendCommand ?? (_sendCommand = new DelegateCommand(() =>
                {
                    // CustomExpiryDate is turned into a number of days from now; the remaining
                    // constructor arguments are fixed values passed as they stand.
                    EventAggregator.GetEvent<PopupViewResultEvent<LfsMetaData>>().Publish(new PopupViewResultPayload<LfsMetaData>(ViewNames.LargeFileSendReceiveOptionsView,
                        new LfsMetaData(LfsMetaData.FileShareMode.NewLink, LargeFileDateUtils.CalculateExpiryDaysFromNow(CustomExpiryDate), false, false, 1, string.Empty, "SYSTEM", UseAccessKey)));
                }, () => !CanSelectExpiryDay || SelectedExpiryDay.HasValue));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Cancel can always run and publishes a null result, so a listener can tell it
                // apart from Send.
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(() =>
                {
                    EventAggregator.GetEvent<PopupViewResultEvent<LfsMetaData>>().Publish(new PopupViewResultPayload<LfsMetaData>(ViewNames.LargeFileSendReceiveOptionsView, null));
                }, () => true));
            }
        }
    }
}
