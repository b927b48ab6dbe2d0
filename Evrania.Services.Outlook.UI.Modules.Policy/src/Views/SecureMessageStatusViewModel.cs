/*
 * Backs a secure message status pane: it fetches the server's details for a sent secure message,
 * turns them into a recipient status list, and lets the user recall the message or extend its
 * expiry. GetSecureMessageDetailsCommand drives the lookup. It first tries the message's
 * MailXSmash on a worker thread. When the server reports that the smash cannot resolve the
 * message, it looks for a matching token in online sent items and then through a secure message
 * search. Recall and extend each send the stored token to the mail message action service, then
 * replace SecureMessageDetail, the status list and the button visibility flags with the detail
 * that comes back. SecureMessageDetail and IsSecureMessageActionInProgress together decide whether
 * both commands can execute, so their setters re-raise CanExecuteChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    /// <summary>
    /// Secure message status view model. Inherits from <see cref="NavigationAwareViewModelBase"/>.
    /// </summary>
    /// <seealso cref="NavigationAwareViewModelBase"/>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(SecureMessageStatusViewModel))]
    public class SecureMessageStatusViewModel : NavigationAwareViewModelBase, ISecureMessageStatusViewModel
    {
        /// <summary>
        /// These four services are assigned only by the importing constructor; after the designer
        /// constructor they stay null.
        /// </summary>
        private readonly IWindowService _windowService;
        /// <summary>
        /// Instance is the server connection used for the smash lookup, the token lookup, the
        /// online sent items and the secure message search.
        /// </summary>
        private readonly IServiceAgent _serviceAgent;
        private readonly IAlertService _alertService;
        /// <summary>
        /// Performs the recall and expiry-date requests and returns the updated detail or null,
        /// which the commands treat as no change.
        /// </summary>
        private readonly IMailMessageActionService _mailMessageActionService;

        /// <summary>
        /// Event raised when user expands pane containing the secure message details. Only raised when secure message detail data is found.
        /// </summary>
        public EventHandler<bool> SecureMessageDetailsRetrieved;

        #region Secure Message Detail items and Commands fields

        /// <summary>
        /// Last detail returned by the server; its Token, CanRecall and CanExtend drive both action
        /// commands.
        /// </summary>
        private SecureMessageDetail _secureMessageDetail;
        /// <summary>
        /// Any item in this collection counts as cached data: once it is non-empty,
        /// GetSecureMessageDetailsCommand no longer calls the server.
        /// </summary>
        private ObservableCollection<SecureMessageRecipientModel> _secureMessageStatusListItems;
        private SecureMessageRecipientModel _currentSecureMessageStatusItem;
        private string _headerText;
        private bool _isHeaderTextVisible;
        private bool _isTtpRecallBannerVisible;
        private string _secureMessagePolicyTitleText;
        private bool _isSecureMessagePolicyTitleTextVisible;
        private bool _isSecureMessageDetailVisible;
        private bool _isSecureMessageDetailExpanded;
        private bool _isExpandButtonEnabled;
        private MailXSmash _secureMessageSmash;
        /// <summary>
        /// True while a recall or extend request is awaited; both commands refuse to execute while
        /// it is set.
        /// </summary>
        private bool _isSecureMessageActionInProgress;
        private bool _isExtendExpiryDateVisible;
        private bool _isRecallVisible;
        /// <summary>
        /// Each command field is created on the first read of its property and then reused.
        /// </summary>
        private ICommand _recallCommand;
        private ICommand _extendExpiryDateCommand;
        private ICommand _getSecureMessageDetailsCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Secure message status view model constructor used by Visual Studio designer.
        /// </summary>
        public SecureMessageStatusViewModel()
        {
            // Only the default flag values are set here; no services are available to the
            // commands.
            Initialize();
        }

        /// <summary>
        /// Secure message status view model constructor to create and instance of <see cref="SecureMessageStatusViewModel"/> with dependency injection (DI) / <see cref="ImportingConstructorAttribute"/> assistance.
        /// </summary>
        /// <param name="regionManager">Region Manager instance <see cref="IRegionManager"/></param>
        /// <param name="eventAggregator">Event Aggregator instance <see cref="IEventAggregator"/></param>
        /// <param name="service">Service Agent instance <see cref="IServiceAgent"/></param>
        /// <param name="profileService">Profile Service instance <see cref="IProfileService"/></param>
        /// <param name="windowService">Window Service instance <see cref="IWindowService"/></param>
        /// <param name="alertService">Alert Service <see cref="IAlertService"/></param>
        /// <param name="mailMessageActionService">Mail Message Action Service <see cref="IMailMessageActionService"/></param>
        /// <param name="connectivityService">Connectivity Service instance <see cref="IConnectivityService"/> for monitoring EvraniaProtect UI connectivity</param>
        [ImportingConstructor]
        public SecureMessageStatusViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IWindowService windowService, IAlertService alertService, IMailMessageActionService mailMessageActionService, IConnectivityService connectivityService)
                : base(regionManager, eventAggregator, service, profileService, windowService, connectivityService)
        {
            // The region manager, event aggregator, profile and connectivity services go straight
            // to the base class; the four services this class dereferences are rejected here when
            // null.
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            if (windowService == null)
            {
                throw new ArgumentNullException("windowService");
            }

            if (alertService == null)
            {
                throw new ArgumentNullException("alertService");
            }

            if (mailMessageActionService == null)
            {
                throw new ArgumentNullException("mailMessageActionService");
            }

            _serviceAgent = service;
            _windowService = windowService;
            _alertService = alertService;
            _mailMessageActionService = mailMessageActionService;

            // Runs after the services are stored, so both constructors end in the same initial
            // state.
            Initialize();
        }

        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            var extendSettings = navigationContext?.Parameters["SecureMessageExtendSettings"] as SecureMessageDetail;
            base.OnNavigatedTo(navigationContext);
        }

        #endregion

        #region Initialize

        private void Initialize()
        {
            // Both action buttons start visible; once details arrive they follow the detail's
            // CanExtend and CanRecall flags, and until then the commands' CanExecute checks fail
            // because no detail is set.
            IsExtendExpiryDateVisible = true;
            IsRecallVisible = true;

            IsSecureMessageDetailExpanded = false;
            IsExpandButtonEnabled = true;
            // Must be a non-null empty collection: GetSecureMessageDetailsCommand calls Any() on
            // it without a null check, and an empty list means details have not been fetched yet.
            SecureMessageStatusListItems = new ObservableCollection<SecureMessageRecipientModel>();
            IsHeaderTextVisible = false;
            IsSecureMessageDetailVisible = true;
            // Going through the setter with an empty value also forces IsHeaderTextVisible to
            // false.
            HeaderText = string.Empty;
            IsSecureMessagePolicyTitleTextVisible = false;
            IsSecureMessage = true;
            IsTtpRecallBannerVisible = false;

            // Zero means no owner window handle is passed to the extend dialog until a caller sets
            // one.
            ParentWindowHandle = IntPtr.Zero;
        }

        #endregion

        #region Properties and Commands

        /// <summary>
        /// Handle for parent window.
        /// </summary>
        public IntPtr ParentWindowHandle { get; set; }

        /// <summary>
        /// Gets the SecureMessage details
        /// </summary>
        public SecureMessageDetail SecureMessageDetail
        {
            get
            {
                return _secureMessageDetail;
            }

            set
            {
                // Stored without SetProperty, so no property change is raised for
                // SecureMessageDetail itself; the calls below make both commands re-check
                // CanExecute against the new value. Reading the command properties creates them if
                // needed, and because they are only ever created as DelegateCommand the casts
                // hold.
                _secureMessageDetail = value;

                // Update buttons
                ((DelegateCommand)RecallCommand).RaiseCanExecuteChanged();
                ((DelegateCommand)ExtendExpiryDateCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets the Secure Message items that for the status view
        /// </summary>
        public ObservableCollection<SecureMessageRecipientModel> SecureMessageStatusListItems
        {
            get
            {
                return _secureMessageStatusListItems;
            }

            set
            {
                // The commands replace the whole collection rather than editing it, so this
                // setter's notification is what refreshes bound lists;
                // SecureMessageStatusItemsCount is computed on each read and is not notified here.
                SetProperty(ref _secureMessageStatusListItems, value);
            }
        }

        /// <summary>
        /// The current secure message status item.
        /// </summary>
        public SecureMessageRecipientModel CurrentSecureMessageStatusItem
        {
            get
            {
                return _currentSecureMessageStatusItem;
            }

            set
            {
                SetProperty(ref _currentSecureMessageStatusItem, value);
            }
        }

        /// <summary>
        /// Gets and sets the header text
        /// </summary>
        public string HeaderText
        {
            get
            {
                return _headerText;
            }

            set
            {
                // Blank text hides the header, but non-blank text does not show it;
                // IsHeaderTextVisible has to be set to true separately.
                if (string.IsNullOrWhiteSpace(value))
                {
                    IsHeaderTextVisible = false;
                }

                SetProperty(ref _headerText, value);
            }
        }

        /// <summary>
        /// Get and sets the flag whether header should be visible or collapsed.
        /// </summary>
        public bool IsHeaderTextVisible
        {
            get
            {
                return _isHeaderTextVisible;
            }

            set
            {
                SetProperty(ref _isHeaderTextVisible, value);
            }
        }

        /// <summary>
        /// Gets the flag whether ttp banner should be visible or collapsed.
        /// </summary>
        public bool IsTtpRecallBannerVisible
        {
            get
            {
                return _isTtpRecallBannerVisible;
            }

            set
            {
                SetProperty(ref _isTtpRecallBannerVisible, value);
            }
        }

        /// <summary>
        /// Gets and sets the secure message policy title text
        /// </summary>
        public string SecureMessagePolicyTitleText
        {
            get
            {
                return _secureMessagePolicyTitleText;
            }

            set
            {
                // As with HeaderText, a blank title hides the title line, and a non-blank one
                // leaves the visibility flag as it was.
                if (string.IsNullOrWhiteSpace(value))
                {
                    IsSecureMessagePolicyTitleTextVisible = false;
                }

                SetProperty(ref _secureMessagePolicyTitleText, value);
            }
        }

        /// <summary>
        /// Get and sets the flag whether secure message policy title should be visible or collapsed.
        /// </summary>
        public bool IsSecureMessagePolicyTitleTextVisible
        {
            get
            {
                return _isSecureMessagePolicyTitleTextVisible;
            }

            set
            {
                SetProperty(ref _isSecureMessagePolicyTitleTextVisible, value);
            }
        }

        /// <summary>
        /// Get and sets the flag whether secure message details should be visible or collapsed.
        /// </summary>
        public bool IsSecureMessageDetailVisible
        {
            get
            {
                return _isSecureMessageDetailVisible;
            }

            set
            {
                SetProperty(ref _isSecureMessageDetailVisible, value);
            }
        }

        /// <summary>
        /// Get and sets the flag whether secure message detail pane is expanded or collapsed.
        /// </summary>
        public bool IsSecureMessageDetailExpanded
        {
            get
            {
                return _isSecureMessageDetailExpanded;
            }

            set
            {
                SetProperty(ref _isSecureMessageDetailExpanded, value);
            }
        }

        /// <summary>
        /// Get and sets the if the expand/collapse button is enabled or disabled.
        /// If disabled user cannot manually expand details.
        /// </summary>
        public bool IsExpandButtonEnabled
        {
            get
            {
                return _isExpandButtonEnabled;
            }

            set
            {
                // GetSecureMessageDetailsCommand turns this off while it fetches and turns it back
                // on at each exit after the fetch starts: on error, on a null result and on
                // success.
                SetProperty(ref _isExpandButtonEnabled, value);
            }
        }

        /// <summary>
        /// Gets the MailXSmash for the currently active secure email
        /// </summary>
        public MailXSmash SecureMessageSmash
        {
            get
            {
                return _secureMessageSmash;
            }

            set
            {
                SetProperty(ref _secureMessageSmash, value);
            }
        }

        /// <summary>
        /// Gets whether the current message is secure message
        /// </summary>
        public bool IsSecureMessage { get; set; }

        /// <summary>
        /// Gets whether the current secure message action is in progress, for example extend and recall
        /// </summary>
        public bool IsSecureMessageActionInProgress
        {
            get
            {
                return _isSecureMessageActionInProgress;
            }

            set
            {
                // SetProperty returns true only when the value actually changes, so assigning the
                // same value again does not make the commands re-check CanExecute.
                if (SetProperty(ref _isSecureMessageActionInProgress, value))
                {
                    // Re-check to see if Command can be fired due to changes.
                    ((DelegateCommand)RecallCommand).RaiseCanExecuteChanged();
                    ((DelegateCommand)ExtendExpiryDateCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the secure message status Items count.
        /// </summary>
        public long SecureMessageStatusItemsCount => SecureMessageStatusListItems?.Count ?? 0;

        /// <summary>
        /// Gets whether extend expiry command should be visible.
        /// </summary>
        public bool IsExtendExpiryDateVisible
        {
            get
            {
                return _isExtendExpiryDateVisible;
            }

            set
            {
                SetProperty(ref _isExtendExpiryDateVisible, value);
            }
        }
        
        /// <summary>
        /// Gets whether recall command should be visible.
        /// </summary>
        public bool IsRecallVisible
        {
            get
            {
                return _isRecallVisible;
            }

            set
            {
                SetProperty(ref _isRecallVisible, value);
            }
        }

        #region Commands

        /// <summary>
        /// Recall secure message command action.
        /// </summary>
        public ICommand RecallCommand
        {
            get
            {
                // The async lambda is passed as an Action, so Execute returns to the caller at the
                // first await and the later updates happen when the server responds. CanExecute
                // requires a detail whose CanRecall is true and no action in progress.
                return _recallCommand ?? (_recallCommand = new DelegateCommand(async () =>
                {
                    // The user is asked first; declining ends the command before anything is sent.
                    var isConfirmedByUser = _windowService.ShowConfirmation(Resources.RecallSecureMessageDialogTitle, Resources.DoYouWantToRecallSecureMessageQuestion);

                    if (!isConfirmedByUser)
                    {
                        return;
                    }

                    // The detail is checked after the dialog closes, so the token read below is
                    // the value current at that point.
                    if (SecureMessageDetail == null)
                    {
                        return;
                    }

                    var mToken = SecureMessageDetail.Token;

                    // Setting this flag disables both Recall and Extend through their CanExecute
                    // checks until the request returns.
                    IsSecureMessageActionInProgress = true;

                    // The stored token goes through TrimMTokenWord before it is sent, the same
                    // treatment used for the extend request and for tokens taken from online
                    // messages.
                    var recallSecureMessageDetail = await _mailMessageActionService.RecallSecureMessageAsync(mToken.TrimMTokenWord(), CancellationToken.None);

                    IsSecureMessageActionInProgress = false;

                    // A null result leaves the existing detail, list and button flags unchanged.
                    if (recallSecureMessageDetail == null)
                    {
                        return;
                    }

                    // The returned detail replaces the old one and re-checks both commands. The
                    // status list is rebuilt as a new collection, and the button visibility
                    // follows the server's CanExtend and CanRecall flags.
                    SecureMessageDetail = recallSecureMessageDetail;
                    var recallStatusItems = SecureMessageRecipientModel.FromSecureMessageDetails(recallSecureMessageDetail);
                    SecureMessageStatusListItems = new ObservableCollection<SecureMessageRecipientModel>(recallStatusItems);

                    IsExtendExpiryDateVisible = recallSecureMessageDetail.CanExtend;
                    IsRecallVisible = recallSecureMessageDetail.CanRecall;
                }, () => SecureMessageDetail != null && SecureMessageDetail.CanRecall && !IsSecureMessageActionInProgress));
            }
        }

        /// <summary>
        /// Extend secure message command action.
        /// </summary>
        public ICommand ExtendExpiryDateCommand
        {
            get
            {
                // Works like RecallCommand, with no confirmation; CanExecute requires a detail
                // whose CanExtend is true and no action in progress.
                return _extendExpiryDateCommand ?? (_extendExpiryDateCommand = new DelegateCommand(async () =>
                {
                    if (SecureMessageDetail == null)
                    {
                        return;
                    }

                    // The current detail goes into the dialog's navigation under the key
                    // SecureMessageExtendSettings, the same key OnNavigatedTo in this class reads.
                    var navigationParameters = new NavigationParameters
                    {
                        { "SecureMessageExtendSettings", SecureMessageDetail }
                    };

                    // Opens the extend form through the window service, owned by
                    // ParentWindowHandle and with a help callback; the result is the chosen
                    // DateTime or null.
                    var selectedDateTime = _windowService.ShowDialog<DateTime?>(ViewNames.SecureMessageExtendExpiryFormView.ToString(), 
                        Resources.SecureMessageExtendExpiryDateForDialogTitle, ViewNames.SecureMessageExtendExpiryFormView, navigationParameters, () =>
                        {
                            OnlineHelp.ShowHelp(OnlineHelpAspectId.SecureMessageSettingsDialog);
                        },
                        SizeToContent.WidthAndHeight, ResizeMode.NoResize, ParentWindowHandle);

                    // Null is treated as cancellation, and nothing is sent.
                    if (selectedDateTime == null)
                    {
                        return;
                    }

                    var mToken = SecureMessageDetail.Token;

                    // A blank token ends the command quietly, before the busy flag is set.
                    if (string.IsNullOrWhiteSpace(mToken))
                    {
                        return;
                    }

                    IsSecureMessageActionInProgress = true;

                    // The dialog's DateTime is passed as the new expiry with no conversion here.
                    var extendSecureMessageDetail = await _mailMessageActionService.SetSecureMessageExpiryDateAsync(mToken.TrimMTokenWord(), selectedDateTime.Value, CancellationToken.None);

                    IsSecureMessageActionInProgress = false;

                    if (extendSecureMessageDetail == null)
                    {
                        return;
                    }

                    // Same refresh as after a recall: new detail, rebuilt list, and button
                    // visibility taken from the returned flags.
                    SecureMessageDetail = extendSecureMessageDetail;

                    var extendStatusItems = SecureMessageRecipientModel.FromSecureMessageDetails(extendSecureMessageDetail);
                    SecureMessageStatusListItems = new ObservableCollection<SecureMessageRecipientModel>(extendStatusItems);

                    IsExtendExpiryDateVisible = extendSecureMessageDetail.CanExtend;
                    IsRecallVisible = extendSecureMessageDetail.CanRecall;
                }, () => SecureMessageDetail != null && SecureMessageDetail.CanExtend && !IsSecureMessageActionInProgress));
            }
        }

        /// <summary>
        /// Expand pane to get secure message details action.
        /// </summary>
        public ICommand GetSecureMessageDetailsCommand
        {
            get
            {
                // Takes the message's MailXSmash as the command parameter; CanExecute always
                // returns true, so the only gating is done by the checks inside the handler.
                return _getSecureMessageDetailsCommand ?? (_getSecureMessageDetailsCommand = new DelegateCommand<MailXSmash>(async smash =>
                {
                    // A null parameter does nothing, not even raising
                    // SecureMessageDetailsRetrieved.
                    if (smash == null)
                    {
                        return;
                    }

                    // Is the got cached data for this secure message, if so use it and get out of here.
                    if (SecureMessageStatusListItems.Any())
                    {
                        // The event carries the pane's current expanded state; for example, it
                        // passes false if the pane was collapsed when the cached list was reused.
                        SecureMessageDetailsRetrieved?.Invoke(this, IsSecureMessageDetailExpanded);
                        return;
                    }

                    // Disable button while we attempt to get the secure message details
                    IsExpandButtonEnabled = false;

                    // GetSecureMessageDetailsAsync alerts and returns null for most lookup
                    // failures. What reaches this catch is mainly an exception thrown during the
                    // token fallback, such as the SecureMessageException from
                    // GetSecureMessageDetailsFromId, and it is logged and alerted here.
                    try
                    {
                        SecureMessageDetail = await GetSecureMessageDetailsAsync(smash);
                    }
                    catch (Exception ex)
                    {
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error("Failed to get secure message details.", ex);
                        }

                        _alertService.CreateErrorAlert(Resources.SecureMessageDetailsFormRegionTitle, ex.Message);
                        IsExpandButtonEnabled = true;
                        return;
                    }

                    // Null means the lookup gave up, usually after alerting; the list stays empty,
                    // so the next invocation asks the server again.
                    if (SecureMessageDetail == null)
                    {
                        IsExpandButtonEnabled = true;
                        return;
                    }

                    // If the detail yields no recipient items, the list stays empty and the cache
                    // check above fails, so the next expand fetches again.
                    var statusItems = SecureMessageRecipientModel.FromSecureMessageDetails(SecureMessageDetail);
                    SecureMessageStatusListItems = new ObservableCollection<SecureMessageRecipientModel>(statusItems);

                    IsExtendExpiryDateVisible = SecureMessageDetail.CanExtend;
                    IsRecallVisible = SecureMessageDetail.CanRecall;

                    SecureMessageDetailsRetrieved?.Invoke(this, IsSecureMessageDetailExpanded);

                    //Enable expand button so user can manually toggle
                    IsExpandButtonEnabled = true;
                }, smash => true));
            }
        }

        #endregion

        /// <summary>
        /// Runs the whole lookup on a thread-pool thread, so alerts raised inside come from that
        /// thread. The smash is tried first, and only the UnableToRetrieveDetailsUsingSmash error
        /// code leads to the token fallback; any other failure is alerted and the detail captured
        /// so far is returned, which is null when the server call itself threw.
        /// </summary>
        private Task<SecureMessageDetail> GetSecureMessageDetailsAsync(MailXSmash mailXSmash)
        {
            // Declared outside the lambda so the catch block can return whatever was assigned
            // before the failure.
            SecureMessageDetail secureMessageDetail = null;

            return Task.Run(() =>
            {
                try
                {
                    // Only raises an alert when disconnected; the server call below runs either
                    // way.
                    ValidateService();

                    secureMessageDetail = _serviceAgent.Instance.GetSecureMessageDetail(mailXSmash);

                    // A detail without recipient statuses is still returned, with an extra alert.
                    AlertMissingRecipientsCheck(secureMessageDetail);

                    return secureMessageDetail;
                }
                catch (Exception ex)
                {
                    // Adds a connection alert for authentication or no-network exceptions;
                    // processing continues, so a second alert from the code below may follow.
                    ValidateAuthenticationException(ex);

                    // The inner exception is used when present, so the error code comes from the
                    // underlying cause of a wrapped failure.
                    var secureMessageException = new SecureMessageException(ex.InnerException ?? ex);

                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("Unable to get secure message details from xSmash. " + secureMessageException.Message);
                    }

                    // Any error code other than this one ends the lookup: it is alerted with its
                    // own message and the method returns.
                    if (secureMessageException.ErrorCode != SecureMessageErrorCode.UnableToRetrieveDetailsUsingSmash)
                    {
                        _alertService.CreateErrorAlert(Resources.SecureMessageDetailsFormRegionTitle, secureMessageException.Message);
                        return secureMessageDetail;
                    }

                    // Attempt to retrieve the sent secure message using the sender's online sent items folder.
                    var mToken = FindMTokenFromSecureMessageSentItems(mailXSmash);

                    if (!string.IsNullOrWhiteSpace(mToken))
                    {
                        // GetSecureMessageDetailsFromId throws on failure, and because this runs
                        // inside the catch block, that exception faults the task and reaches the
                        // command's catch.
                        secureMessageDetail = GetSecureMessageDetailsFromId(mToken);
                        AlertMissingRecipientsCheck(secureMessageDetail);
                        return secureMessageDetail;
                    }

                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("Unable to find MToken from Online Sent Items.");
                    }

                    // A new exception built from the error code supplies the alert text when no
                    // token is found.
                    secureMessageException = new SecureMessageException(SecureMessageErrorCode.UnableToRetrieveDetailsUsingSmash);
                    _alertService.CreateErrorAlert(Resources.SecureMessageDetailsFormRegionTitle, secureMessageException.Message);

                    return secureMessageDetail;
                }
            });
        }

        /// <summary>
        /// Alerts when a detail exists but its recipient statuses are null or empty; a null detail
        /// is ignored. The detail is not changed, so callers return it either way.
        /// </summary>
        private void AlertMissingRecipientsCheck(SecureMessageDetail secureMessageDetail)
        {
            if (secureMessageDetail == null)
            {
                return;
            }

            if (secureMessageDetail.SecureMessageRecipientsStatus != null &&
                secureMessageDetail.SecureMessageRecipientsStatus.Any())
            {
                return;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("No recipient information was returned for the secure message with token: " + secureMessageDetail.Token);
            }

            var exOops = SecureMessageException.FromErrorCode(SecureMessageErrorCode.Oops);
            _alertService.CreateErrorAlert(Resources.SecureMessageGeneralTitle, exOops.Message);
        }

        /// <summary>
        /// Looks up details by token; a blank token returns null without a server call. Any failure
        /// is logged and rethrown as a SecureMessageException wrapping the inner exception when
        /// there is one.
        /// </summary>
        private SecureMessageDetail GetSecureMessageDetailsFromId(string mToken)
        {
            if (string.IsNullOrWhiteSpace(mToken))
            {
                return null;
            }

            try
            {
                ValidateService();

                var secureMessageDetail = _serviceAgent.Instance.GetSecureMessageDetailFromId(mToken);

                return secureMessageDetail;
            }
            catch (Exception ex)
            {
                var secureMessageException = new SecureMessageException(ex.InnerException ?? ex);

                if (Log.IsErrorEnabled)
                {
                    Log.Error("Failed to get secure message details from MToken.", secureMessageException.Message);
                }

                throw secureMessageException;
            }
        }

        /// <summary>
        /// Reads the static service agent status rather than the injected agent, and only raises an
        /// alert with its status text when not connected; nothing here stops the caller from going
        /// on with its request.
        /// </summary>
        private void ValidateService()
        {
            var serviceStatus = ServiceAgent.GetServiceAgentStatus();
            if (!serviceStatus.Connected)
            {
                _alertService.CreateErrorAlert(Resources.SecureMessageDetailsFormRegionTitle, serviceStatus.StatusText);
            }
        }

        /// <summary>
        /// Adds a connection-unavailable alert for the three connection and authentication
        /// exception types, matched with is and so including subclasses; any other exception has no
        /// effect.
        /// </summary>
        private void ValidateAuthenticationException(Exception ex)
        {
            if (ex is ServiceAgentAuthenticationFailedException ||
                ex is ServiceAgentAuthenticationException ||
                ex is ServiceAgentNoNetworkException)
            {
                _alertService.CreateErrorAlert(Resources.SecureMessageDetailsFormRegionTitle, Resources.AConnectionToTheEvraniaServiceIsNotCurrentlyAvailableAConnectionIs_T);
            }
        }

        /// <summary>
        /// Finds the sent message's token in two stages: the online sent items first, then a secure
        /// message search built from the smash. Each stage returns the first token
        /// FindUniqueSecureMessageId accepts. A miss or an exception inside the try is logged and
        /// yields an empty string, which the caller reads as not found.
        /// </summary>
        private string FindMTokenFromSecureMessageSentItems(MailXSmash mailXSmash)
        {
            if (mailXSmash == null)
            {
                return string.Empty;
            }

            // Called outside the try, so an exception from the status check propagates to the
            // caller.
            ValidateService();

            try
            {
                var messages = _serviceAgent.Instance.GetOnlineSentItems(null);

                // A null response or an empty message list ends the search here, before the secure
                // message search is tried.
                if (messages?.Messages == null || !messages.Messages.Any())
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("Unable to find any secure message in online sent items.");
                    }

                    return string.Empty;
                }

                var foundMTokenInOnlineSentItems = FindUniqueSecureMessageId(messages.Messages, mailXSmash);

                if (!string.IsNullOrWhiteSpace(foundMTokenInOnlineSentItems))
                {
                    return foundMTokenInOnlineSentItems;
                }

                var resultMessagesFromSecureMessageSearch = SearchSecureMessage(mailXSmash);

                if (resultMessagesFromSecureMessageSearch == null || !resultMessagesFromSecureMessageSearch.Any())
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("Unable to find the secure message using secure message search.");
                    }

                    return string.Empty;
                }

                // Search results are reshaped into MailMessage objects carrying only token,
                // subject and received date, which is all the comparison reads.
                var mailMessages = resultMessagesFromSecureMessageSearch.Select(item => new MailMessage
                {
                    Token = item.Token,
                    Subject = item.Subject,
                    ReceivedDate = item.ReceivedDate,
                })
                .ToList();

                foundMTokenInOnlineSentItems = FindUniqueSecureMessageId(mailMessages, mailXSmash);

                if (!string.IsNullOrWhiteSpace(foundMTokenInOnlineSentItems))
                {
                    return foundMTokenInOnlineSentItems;
                }

                if (Log.IsDebugEnabled)
                {
                    Log.Debug("Unable to find unique message in secure message search results.");
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Failed to Find Secure Message MToken From Online Sent Items", ex);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the query from the smash and the primary Exchange address of the static
        /// ServiceAgent.Instance, then runs it on the injected agent; a null response gives null,
        /// which the caller treats as no results.
        /// </summary>
        private ResultMessage[] SearchSecureMessage(MailXSmash mailXSmash)
        {
            var query = new SecureMessageSearchQuery(mailXSmash, ServiceAgent.Instance.PrimaryExchangeAddress);
            var queryResults = _serviceAgent.Instance.SearchSecureMessages(query.XmlQuery, query.Name, null);

            return queryResults?.Results;
        }

        /// <summary>
        /// With exactly one candidate only the subject must match; with several, subject and date
        /// must both match, and the first match in list order wins. The winning token is passed
        /// through TrimMTokenWord; an empty string means no match.
        /// </summary>
        private string FindUniqueSecureMessageId(IEnumerable<MailMessage> onlineMessages, MailXSmash mailXSmash)
        {
            if (onlineMessages == null || mailXSmash == null)
            {
                return string.Empty;
            }

            // Materialised once, so Any, Count and the loop do not enumerate the source sequence
            // again.
            var messages = onlineMessages.ToList();

            if (!messages.Any())
            {
                return string.Empty;
            }

            var messageCount = messages.Count();

            if (messageCount == 1)
            {
                var message = messages.First();

                if (CompareOnlineMessageToMailXSmash(message, mailXSmash, true))
                {
                    return message.Token.TrimMTokenWord();
                }
            }
            else
            {
                foreach (var message in messages)
                {
                    if (CompareOnlineMessageToMailXSmash(message, mailXSmash))
                    {
                        return message.Token.TrimMTokenWord();
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The smash subject loses its trailing spaces, and a blank smash subject becomes empty, so
        /// it matches only an online subject that is empty or all spaces. When compareSubjectsOnly
        /// is false, a subject match also needs the smash header date and the online received date
        /// to agree within CompareHeaderDates' tolerance.
        /// </summary>
        private bool CompareOnlineMessageToMailXSmash(MailMessage onlineMessage, MailXSmash mailXSmash, bool compareSubjectsOnly = false)
        {
            if (onlineMessage == null || mailXSmash == null)
            {
                return false;
            }

            var strSmashSubject = string.Empty;

            if (!string.IsNullOrWhiteSpace(mailXSmash.Subject))
            {
                strSmashSubject = mailXSmash.Subject.TrimEnd(' ');
            }

            var isSubjectMatch = CompareSubject(onlineMessage.Subject, strSmashSubject);

            if (compareSubjectsOnly)
            {
                return isSubjectMatch;
            }

            if (!isSubjectMatch)
            {
                return false;
            }

            // Both sides are converted to UTC first; under DateTime rules a value of kind Utc is
            // unchanged, while Local and Unspecified values are treated as local time.
            var isMatchedMessage = CompareHeaderDates(mailXSmash.HeaderDate.ToUniversalTime(), onlineMessage.ReceivedDate.ToUniversalTime());

            return isMatchedMessage;
        }
        
        /// <summary>
        /// Requires the same calendar date and hour, with minutes at most two apart and seconds
        /// ignored. For example, 10:05 and 10:07 match, but 10:05 and 10:08 do not. 10:59 and 11:00
        /// do not match because the hours differ, and 23:59 and 00:00 on the next day fail on the
        /// date.
        /// </summary>
        private bool CompareHeaderDates(DateTime headerDateTime, DateTime smashDateTime)
        {
            var isDateEqual = headerDateTime.Date.Equals(smashDateTime.Date);

            if (!isDateEqual)
            {
                return false;
            }

            var isHourAndMinuteEqual = headerDateTime.Hour == smashDateTime.Hour && headerDateTime.Minute == smashDateTime.Minute;

            if (isHourAndMinuteEqual)
            {
                return true;
            }

            var isHourEqual = headerDateTime.Hour == smashDateTime.Hour;
            var minuteDifference = Math.Abs(headerDateTime.Minute - smashDateTime.Minute);
            var isMinuteWithinOneMinuteVariance = minuteDifference <= 1;

            if (!isMinuteWithinOneMinuteVariance)
            {
                isMinuteWithinOneMinuteVariance = minuteDifference <= 2;
            }

            // The non-short-circuit & works on two plain bools here, so the result is the same as
            // with &&.
            return isHourEqual & isMinuteWithinOneMinuteVariance;
        }

        /// <summary>
        /// Null on either side is no match. Otherwise both subjects lose their trailing spaces only
        /// and are compared ignoring case under the invariant culture, so "Report " matches
        /// "REPORT" but " Report" does not.
        /// </summary>
        private bool CompareSubject(string subject1, string subject2)
        {
            if (subject1 == null || subject2 == null)
            {
                return false;
            }

            return String.Compare(subject1.TrimEnd(' '), subject2.TrimEnd(' '), true, CultureInfo.InvariantCulture) == 0;
        }
        #endregion
    }
}
