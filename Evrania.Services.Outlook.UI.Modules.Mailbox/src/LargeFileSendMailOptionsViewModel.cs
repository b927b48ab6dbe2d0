/*
 * Drives the large-file-send options popup. On navigation it copies a LargeFileShareSettings
 * object into private permission fields. From those fields it builds the expiry choices and the
 * allowed custom date range, and it sets each option's initial value and whether the user may
 * change it. The user edits through the bound properties. Send packs the choices into an
 * LfsMetaData, while Cancel sends a null result; both are published as a popup result under this
 * view's name. The settings must be copied before the dialog is initialised, because
 * initialisation reads only the fields.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Regions;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.Extension.Capabilities;
    using Evrania.Services.Outlook.UI.Infrastructure;
    using Evrania.Services.Outlook.UI.Infrastructure.Events;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Outlook.UI.Infrastructure.Services;
    using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

    [Export(typeof(LargeFileSendMailOptionsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LargeFileSendMailOptionsViewModel : NavigationAwareViewModelBase
    {
        private static readonly ILog Log = Logging.Log.Default.GetLogger<LargeFileSendMailOptionsViewModel>();
        /// <summary>
        /// Items offered in the expiry list, rebuilt by InitialiseExpiryDate on each navigation
        /// that carries settings.
        /// </summary>
        private IEnumerable<LfsExpiryDaysItemModel> _expiryDays;
        /// <summary>
        /// Null until a matching item is selected. While CanSelectExpiryDay is true, a null value
        /// keeps SendCommand disabled.
        /// </summary>
        private LfsExpiryDaysItemModel? _selectedExpiryDay;

        protected ICommand _sendCommand;
        protected ICommand _cancelCommand;
        /// <summary>
        /// Day counts parsed from the settings' comma list, before they are filtered against the
        /// maximum.
        /// </summary>
        private IEnumerable<int> _expiryDaysValues;
        /// <summary>
        /// Effective upper bound in days for the custom date range. It is the settings maximum, or
        /// PERPETUAL_EXPIRY_DAYS when that maximum is zero.
        /// </summary>
        private int _maxDays;

        // permission values
        private int _maxExpiryDays;
        private int _defaultExpiryDays;
        private bool _userCanEdit;
        private bool _allowNotifications;
        private bool _allowKeyless;
        private bool _allowMailLinkToSender;
        private bool _requestLfr;
        private bool _allowLfr;
        private bool _allowNotificationsRequiresUpgrade;
        private bool _allowMailLinkToSenderRequiresUpgrade;
        private bool _allowLfrRequiresUpgrade;
        private bool _allowKeylessRequiresUpgrade;

        // user access
        private bool _allowNotificationsUserEdit;
        private bool _allowMailLinkToSenderUserEdit;
        private bool _allowLfrUserEdit;
        private bool _allowKeylessUserEdit;
        private bool _expiryDaysUserEdit;

        // change values
        private bool _canNotifyAccessed;
        private bool _notifyAccessed;
        private bool _canSendLinkToFiles;
        private bool _sendLinkToFiles;
        private bool _canInviteRecipientsToSendLargeFiles;
        private bool _inviteRecipientsToSendLargeFiles;
        private bool _canUseAccessKey;
        private bool _useAccessKey;
        private bool _canSelectExpiryDay;
        private DateTime _customExpiryDateStartDate;
        private DateTime _customExpiryDateEndDate;
        private DateTime _customExpiryDate;

        /// <summary>
        /// Day count that marks the Custom item. ExpiryDate and IsCustomDaysSelected test for it
        /// instead of treating it as a number of days.
        /// </summary>
        private const int CUSTOM_EXPIRY_INDICATOR = -1;
        /// <summary>
        /// Serves as both the perpetual item's day count and the upper bound of the date range in
        /// perpetual mode.
        /// </summary>
        private const int PERPETUAL_EXPIRY_DAYS = 36160;
        /// <summary>
        /// A settings maximum equal to this value turns on perpetual mode; see IsPerpetual.
        /// </summary>
        private const int PERPETUAL_EXPIRY_INDICATOR = 0;

        public LargeFileSendMailOptionsViewModel()
        {
        }

        [ImportingConstructor]
        public LargeFileSendMailOptionsViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService) : base(regionManager, eventAggregator, service, profileService)
        {
        }

        public IEnumerable<LfsExpiryDaysItemModel> ExpiryDays
        {
            get { return this._expiryDays; }
            protected set { this.SetProperty(ref this._expiryDays, value); }
        }

        public bool CanSelectExpiryDay
        {
            get { return this._canSelectExpiryDay; }
            set { this.SetProperty(ref this._canSelectExpiryDay, value); }
        }

        public LfsExpiryDaysItemModel? SelectedExpiryDay
        {
            get { return this._selectedExpiryDay; }
            set
            {
                // Also hands the base the two computed properties that read the selection. The
                // send command's enabled state is then re-evaluated; the ?. skips this when the
                // command has not been created yet.
                this.SetProperty(ref this._selectedExpiryDay, value, () => this.ExpiryDate, () => this.IsCustomDaysSelected);
                (this._sendCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// This getter has side effects: it rewrites CustomExpiryDate and the range bounds on every
        /// read. For a preset of 7 days, the date becomes today plus 7. For Custom, any date before
        /// tomorrow is raised to tomorrow. With no selection it returns null and changes nothing.
        /// </summary>
        public string ExpiryDate
        {
            get
            {
                if (this.SelectedExpiryDay != null)
                {
                    if (this.SelectedExpiryDay.Value.Days != CUSTOM_EXPIRY_INDICATOR)
                    {
                        this.CustomExpiryDate = DateTime.Today.AddDays(this.SelectedExpiryDay.Value.Days);
                    }
                    else
                    {
                        if (this.CustomExpiryDate < DateTime.Today.AddDays(1))
                        {
                            this.CustomExpiryDate = DateTime.Today.AddDays(1);
                        }
                    }

                    this.CustomExpiryDateStartDate = DateTime.Today.AddDays(1);
                    this.CustomExpiryDateEndDate = DateTime.Today.AddDays(this._maxDays);

                    return this.CustomExpiryDate.ToString(Resources.LfsMailOptionsView_ExpiryDate_FormatString);
                }
                return null;
            }
        }

        public bool CanNotifyAccessed
        {
            get
            {
                return this._canNotifyAccessed;
            }

            set
            {
                this.SetProperty(ref this._canNotifyAccessed, value);
            }
        }

        public bool NotifyAccessed
        {
            get
            {
                return this._notifyAccessed;
            }

            set
            {
                this.SetProperty(ref this._notifyAccessed, value);
            }
        }

        public bool CanSendLinkToFiles
        {
            get
            {
                return this._canSendLinkToFiles;
            }

            set
            {
                this.SetProperty(ref this._canSendLinkToFiles, value);
            }
        }

        public bool SendLinkToFiles
        {
            get
            {
                return this._sendLinkToFiles;
            }

            set
            {
                this.SetProperty(ref this._sendLinkToFiles, value);
            }
        }

        public bool CanInviteRecipientsToSendLargeFiles
        {
            get
            {
                return this._canInviteRecipientsToSendLargeFiles;
            }

            set
            {
                this.SetProperty(ref this._canInviteRecipientsToSendLargeFiles, value);
            }
        }

        public bool InviteRecipientsToSendLargeFiles
        {
            get
            {
                return this._inviteRecipientsToSendLargeFiles;
            }

            set
            {
                this.SetProperty(ref this._inviteRecipientsToSendLargeFiles, value);
            }
        }

        public bool CanUseAccessKey
        {
            get
            {
                return this._canUseAccessKey;
            }

            set
            {
                this.SetProperty(ref this._canUseAccessKey, value);
            }
        }

        public bool UseAccessKey
        {
            get
            {
                return this._useAccessKey;
            }

            set
            {
                this.SetProperty(ref this._useAccessKey, value);
            }
        }

        /// <summary>
        /// True when the settings maximum is zero, which this class reads as no limit rather than
        /// zero days.
        /// </summary>
        private bool IsPerpetual => (this._maxExpiryDays == PERPETUAL_EXPIRY_INDICATOR);

        /// <summary>
        /// False when nothing is selected, so a null selection never counts as Custom.
        /// </summary>
        public bool IsCustomDaysSelected => this.SelectedExpiryDay != null && this.SelectedExpiryDay.Value.Days == CUSTOM_EXPIRY_INDICATOR;

        public DateTime CustomExpiryDateStartDate
        {
            get
            {
                return this._customExpiryDateStartDate;
            }

            set
            {
                this.SetProperty(ref this._customExpiryDateStartDate, value);
            }
        }

        public DateTime CustomExpiryDateEndDate
        {
            get
            {
                return this._customExpiryDateEndDate;
            }

            set
            {
                this.SetProperty(ref this._customExpiryDateEndDate, value);
            }
        }

        public DateTime CustomExpiryDate
        {
            get
            {
                return this._customExpiryDate;
            }

            set
            {
                this.SetProperty(ref this._customExpiryDate, value);
            }
        }

        /// <summary>
        /// Created once on first read. The setter of SelectedExpiryDay raises its can-execute
        /// change.
        /// </summary>
        public ICommand SendCommand => this._sendCommand ?? (this._sendCommand = new DelegateCommand(() =>
        {
            // Inviting recipients to send large files adds receive sharing, so the mode becomes
            // Both instead of Send only.
            var fileShareMode = this.InviteRecipientsToSendLargeFiles ? LfsMetaData.FileShareMode.Both : LfsMetaData.FileShareMode.Send;
            // The expiry sent is derived from CustomExpiryDate alone. A preset selection reaches
            // it through the ExpiryDate getter, which writes CustomExpiryDate when read.
            this.EventAggregator.GetEvent<PopupViewResultEvent<LfsMetaData>>().Publish(
                new PopupViewResultPayload<LfsMetaData>(
                    ViewNames.LfsMailMessageOptions,
                    new LfsMetaData(
                        fileShareMode,
                        LargeFileDateUtils.CalculateExpiryDaysFromNow(this.CustomExpiryDate),
                        this.NotifyAccessed,
                        this.SendLinkToFiles,
                        1,
                        "",
                        "SYSTEM",
                        this.UseAccessKey)));
        },
        () =>
        {
            // Enabled when the expiry is fixed, meaning the user has no choice, or when the user
            // has picked an item.
            return !this.CanSelectExpiryDay || this.SelectedExpiryDay !=null;
        }));

        /// <summary>
        /// Publishes a null LfsMetaData under the same view name, so a subscriber can tell cancel
        /// apart from send.
        /// </summary>
        public ICommand CancelCommand => this._cancelCommand ?? (this._cancelCommand = new DelegateCommand(() =>
        {
            this.EventAggregator.GetEvent<PopupViewResultEvent<LfsMetaData>>().Publish(
                new PopupViewResultPayload<LfsMetaData>(
                    ViewNames.LfsMailMessageOptions, null));
        },
        () =>
        {
            return true;
        }));

        /// <summary>
        /// Splits the comma list and converts each entry to an int. Entries that fail to convert
        /// are logged and skipped, not fatal. For example, "7,14,x" yields 7 and 14 and logs one
        /// error. Surrounding spaces such as " 14" still parse.
        /// </summary>
        private IEnumerable<int> GetExpiryDayValues(string expiryDaysList)
        {
            IList<int> expiryDays = new List<int>();

            string[] values = expiryDaysList.Split(',');
            foreach (string value in values)
            {
                try
                {
                    expiryDays.Add(Convert.ToInt32(value));
                }
                catch (Exception e)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("GetExpiryDayValues: Unable to convert values from {0} ", expiryDaysList, e);
                    }
                }
            }

            return expiryDays;
        }

        /// <summary>
        /// Builds the expiry items, preselects the default, fixes _maxDays and the custom date
        /// range, and returns _maxDays for logging. Example: the list is 7,14,30, the max is 14 and
        /// the default is 14. That gives items 7, 14 and Custom, with 14 selected. The range runs
        /// from tomorrow to today plus 14, and CanSelectExpiryDay is true.
        /// </summary>
        private long InitialiseExpiryDate()
        {
            IList<LfsExpiryDaysItemModel> expiryItems = new List<LfsExpiryDaysItemModel>();

            if (this._userCanEdit && this._expiryDaysUserEdit)
            {
                foreach (var expiryDays in this._expiryDaysValues)
                {
                    // Listed values above the maximum are dropped, unless perpetual mode allows
                    // every value.
                    if (expiryDays <= this._maxExpiryDays || this.IsPerpetual)
                    {
                        LfsExpiryDaysItemModel expiryDaysDisplayItem = new LfsExpiryDaysItemModel(expiryDays, string.Format(Resources.LfsMailOptionsView_ExpiryDays_FormatString, expiryDays));
                        expiryItems.Add(expiryDaysDisplayItem);
                        // If no listed value equals the default, nothing is selected here, and
                        // Send stays disabled until the user picks an item.
                        if (expiryDays == this._defaultExpiryDays)
                        {
                            this.SelectedExpiryDay = expiryDaysDisplayItem;
                        }
                    }
                }

                // Custom is appended only when the user may edit the expiry, and it always comes
                // last among the listed values.
                expiryItems.Add(new LfsExpiryDaysItemModel(CUSTOM_EXPIRY_INDICATOR, Resources.LfsMailOptionsView_ExpiryDays_Custom));
            }
            else
            {
                // Without edit rights, the only choice is the default, selected at once so Send is
                // enabled.
                expiryItems.Add(new LfsExpiryDaysItemModel(this._defaultExpiryDays, string.Format(Resources.LfsMailOptionsView_ExpiryDays_FormatString, this._defaultExpiryDays)));
                this.SelectedExpiryDay = expiryItems.First();
            }

            // The perpetual item is added in both branches whenever the maximum is zero.
            if (this.IsPerpetual)
            {
                expiryItems.Add(new LfsExpiryDaysItemModel(PERPETUAL_EXPIRY_DAYS, Resources.LfsMailOptionsView_ExpiryDays_Perpetual));
                this._maxDays = PERPETUAL_EXPIRY_DAYS;
            }
            else
            {
                this._maxDays = this._maxExpiryDays;
            }

            this.ExpiryDays = expiryItems;
            // The range is recomputed here because _maxDays is only now final. The custom date
            // starts at the far end of that range.
            this.CustomExpiryDateStartDate = DateTime.Today.AddDays(1);
            this.CustomExpiryDateEndDate = DateTime.Today.AddDays(this._maxDays);
            this.CustomExpiryDate = this.CustomExpiryDateEndDate;

            // A single item, for example the default alone without perpetual mode, leaves nothing
            // to choose, so the selector is disabled.
            this.CanSelectExpiryDay = this._userCanEdit && this._expiryDaysUserEdit && this.ExpiryDays.Count() > 1;

            return this._maxDays;
        }

        /// <summary>
        /// An option is editable only when it needs no upgrade, the user may edit at all, and that
        /// option's own edit flag is set. Each initial value comes from the settings.
        /// </summary>
        private void InitialiseUseOptions()
        {
            this.CanUseAccessKey = !this._allowKeylessRequiresUpgrade && this._userCanEdit && this._allowKeylessUserEdit;
            // The access key is on by default exactly when keyless sending is not allowed.
            this.UseAccessKey = !this._allowKeyless;

            this.CanNotifyAccessed = !this._allowNotificationsRequiresUpgrade && this._userCanEdit && this._allowNotificationsUserEdit;
            this.NotifyAccessed = this._allowNotifications;

            this.CanSendLinkToFiles = !this._allowMailLinkToSenderRequiresUpgrade && this._userCanEdit && this._allowMailLinkToSenderUserEdit;
            this.SendLinkToFiles = this._allowMailLinkToSender;

            this.CanInviteRecipientsToSendLargeFiles = !this._allowLfrRequiresUpgrade && this._userCanEdit && this._allowLfrUserEdit;
            this.InviteRecipientsToSendLargeFiles = this._requestLfr;
        }

        private void InitialiseLargeFileSendMailOptionsDialog()
        {
            // Expiry must be set up before the debug log, which reports the returned maximum and
            // the range it set.
            var maxValue = this.InitialiseExpiryDate();

            this.InitialiseUseOptions();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("LFS: InitialiseLargeFileSendMailOptionsDialog, Hide 'Today': {0}, Perpetual: {1}, MinDate: {2}, MaxDate: {3}, UserEdit: {4}, Keyless_UserEdit: {5}, MailLinkToSender_UserEdit: {6}, Notifications_UserEdit: {7}, Lfr_UserEdit: {8}, ExpiryDays_UserEdit: {9}" + "Max Days: {10}, Default Days: {11}, Days List: {12}", false, this.IsPerpetual, this.CustomExpiryDateStartDate, this.CustomExpiryDateEndDate, this._userCanEdit, this._allowKeylessUserEdit, this._allowMailLinkToSenderUserEdit, this._allowNotificationsUserEdit, this._allowLfrUserEdit, this._expiryDaysUserEdit, maxValue, this._defaultExpiryDays, this._expiryDaysValues);
            }
        }

        /// <summary>
        /// Reads the settings and the large-file-request flag from the navigation parameters.
        /// Without a LargeFileShareSettings object, the fields and the dialog keep their previous
        /// state.
        /// </summary>
        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext != null)
            {
                var lfsSettings = navigationContext.Parameters["LfsMailOptions_Settings"] as LargeFileShareSettings;
                // A missing parameter yields false.
                var mailIsLargeFileRequest = (bool?)navigationContext.Parameters["LfsMailOptions_RequestLfr"] ?? false;

                if (lfsSettings != null)
                {
                    this._maxExpiryDays = (int)lfsSettings.MaxExpiryDays;
                    this._expiryDaysValues = this.GetExpiryDayValues(lfsSettings.ExpiryDaysList);
                    this._defaultExpiryDays = (int)lfsSettings.DefaultExpiryDays;
                    this._userCanEdit = lfsSettings.UserEdit;
                    this._allowNotificationsRequiresUpgrade = lfsSettings.AllowNotificationsRequiresUpgrade;
                    this._allowMailLinkToSenderRequiresUpgrade = lfsSettings.AllowMailLinkToSenderRequiresUpgrade;
                    this._allowLfrRequiresUpgrade = lfsSettings.AllowReceiveRequiresUpgrade;
                    this._allowKeylessRequiresUpgrade = lfsSettings.AllowKeylessRequiresUpgrade;
                    this._allowNotificationsUserEdit = lfsSettings.AllowNotificationsUserEdit;
                    this._allowMailLinkToSenderUserEdit = lfsSettings.AllowMailLinkToSenderUserEdit;
                    this._allowKeylessUserEdit = lfsSettings.AllowKeylessUserEdit;
                    this._expiryDaysUserEdit = lfsSettings.ExpiryDaysUserEdit;
                    // An option that requires an upgrade is forced off here, whatever the settings
                    // allow.
                    this._allowNotifications = !this._allowNotificationsRequiresUpgrade && lfsSettings.AllowNotifications;
                    this._allowMailLinkToSender = !this._allowMailLinkToSenderRequiresUpgrade && lfsSettings.AllowMailLinkToSender;
                    this._allowLfr = !this._allowLfrRequiresUpgrade && lfsSettings.AllowReceive;
                    // Receive editing is possible only when receiving is allowed in the first
                    // place.
                    this._allowLfrUserEdit = this._allowLfr && lfsSettings.AllowReceiveUserEdit;
                   
                    this._allowKeyless = !this._allowKeylessRequiresUpgrade && lfsSettings.AllowKeyless;
                    // Inviting recipients starts on only when receiving is allowed and this mail
                    // is a large-file request.
                    this._requestLfr = this._allowLfr && mailIsLargeFileRequest;

                  
                    // Runs only after every field above is set, because initialisation reads these
                    // fields and not the settings object.
                    this.InitialiseLargeFileSendMailOptionsDialog();
                }
            }

            // The base is called whether or not settings were supplied.
            base.OnNavigatedTo(navigationContext);
        }
    }
}
