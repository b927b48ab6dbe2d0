/*
 * Backs a read-only preview of a mail message. Navigation parameters supply a status, a
 * selected-item count and a preview request. The request is sent to the ttp service
 * asynchronously, and the returned sender, recipients, attachments and HTML body are copied into
 * bindable properties on the dispatcher thread. A cancellation token source is replaced on each
 * navigation and cancelled on renavigation or dispose; it ties pending loads and attachment or
 * address actions to the current view, and a load that finishes after cancellation leaves the view
 * untouched. When the message data is flagged suspicious, opening or saving attachments and
 * following links first ask the user to confirm, and a cloud connection change either shows the
 * offline state or reloads the last request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Archive;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Ttp.Views
{
    [Export(typeof(TtpMailPreviewViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TtpMailPreviewViewModel : NavigationAwareViewModelBase, ITtpMailPreviewViewModel
    {
        private string _from;
        private string _subject;
        private string _receivedDate;
        /// <summary>
        /// Replaced with a new object for each loaded preview, so a binding sees a changed value
        /// even when two messages share the same body.
        /// </summary>
        private HtmlContext _htmlContext;
        private string _htmlString;
        private bool _isSuspicious;
        private bool _allowHtmlLinkNavigation;
        private bool _isWebBrowserVisible;
        private string _suspiciousPolicyName;
        private string _statusText;
        private DataContainerStateNames _detailsState;
        private int _selectedItemCount;
        private ObservableCollection<MailAttachment> _attachments;
        private ObservableCollection<MailAttachment> _selectedAttachments;
        private ObservableCollection<MailAddress> _toRecipients;
        private ObservableCollection<MailAddress> _toSelectedRecipients;
        private ObservableCollection<MailAddress> _ccRecipients;
        private ObservableCollection<MailAddress> _ccSelectedRecipients;
        private ObservableCollection<MailAddress> _bccSelectedRecipients;
        private ObservableCollection<MailAddress> _bccRecipients;
        private readonly IAlertService _alertService;
        private readonly IMailMessageActionService _mailMessageActionService;
        private readonly ITtpService _ttpService;
        /// <summary>
        /// The last preview request taken from navigation parameters, not the service result. It is
        /// reused to reload after reconnection, supplies the parent window handle for confirmation
        /// dialogs, and gates the details command.
        /// </summary>
        private TtpMailPreviewData _ttpMailPreviewData;
        /// <summary>
        /// Created in OnNavigatedTo and cancelled by Cancel. Every load and every attachment or
        /// address action reads its token, so it has to exist before any of them runs; the
        /// parameterless constructor leaves it null.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Sets only the initial state and browser visibility. No collections, commands or services
        /// are created here, so those members stay null.
        /// </summary>
        public TtpMailPreviewViewModel()
        {
            DetailsState = DataContainerStateNames.WaitFeedback;
            IsWebBrowserVisible = true;
        }

        [ImportingConstructor]
        public TtpMailPreviewViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IConnectivityService connectivityService,
            IWindowService windowService,
            IMailMessageActionService mailMessageActionService,
            IAlertService alertService,
            ITtpService ttpService)
            : base(
                regionManager,
                eventAggregator,
                service,
                profileService,
                windowService,
                connectivityService)
        {
            // Starts in the waiting state with the browser shown until a navigation parameter or a
            // load changes it.
            DetailsState = DataContainerStateNames.WaitFeedback;
            IsWebBrowserVisible = true;

            // Created empty so bindings, and the selected lists read by the commands, are non-null
            // before any preview loads. UpdateUi later replaces the recipient and attachment lists
            // with new instances rather than filling these ones.
            ToRecipients = new ObservableCollection<MailAddress>();
            CcRecipients = new ObservableCollection<MailAddress>();
            BccRecipients = new ObservableCollection<MailAddress>();
            ToSelectedRecipients = new ObservableCollection<MailAddress>();
            CcSelectedRecipients = new ObservableCollection<MailAddress>();
            BccSelectedRecipients = new ObservableCollection<MailAddress>();
            Attachments = new ObservableCollection<MailAttachment>();
            SelectedAttachments = new ObservableCollection<MailAttachment>();

            BeforeNavigatingActionCommand = new ActionCommand<NavigatingCancelEventArgs>(BeforeNavigating);
            _alertService = alertService;
            _mailMessageActionService = mailMessageActionService;
            _ttpService = ttpService;

            // Can execute only for a non-null url that starts with one of the prefixes in
            // TtpHeaders.TtpUrlProtectPrefixes. The url is lowercased before the comparison, so
            // the url's own casing does not affect the match.
            HtmlLinkClickCommand = new DelegateCommand<string>(
                ExecuteHtmlLinkClickCommand,
                url => url != null && TtpHeaders.TtpUrlProtectPrefixes.Any(
                    prefix => url.ToLowerInvariant().StartsWith(prefix)));
            // Enabled only once OnNavigatedTo has stored a preview request.
            ImpersonationProtectDetailsCommand = new DelegateCommand(ShowImpersonationProtectDetails, () => _ttpMailPreviewData != null);
            OpenAttachmentsCommand = new DelegateCommand(() =>
                {
                    // For a suspicious message the user must confirm first; any answer other than
                    // the primary Open button abandons the action.
                    if (IsSuspicious)
                    {
                        // The wording is picked by selection count. For example, one selected
                        // attachment gets the single warning, while two, or zero, get the multiple
                        // one.
                        var stringToAdd = SelectedAttachments.Count == 1
                            ? Resources.Ttp_ProtectedPreview_OpenAttachmentWarning
                            : Resources.Ttp_ProtectedPreview_OpenAttachmentMultipleWarning;

                        // The dialog text is the warning, a blank line, then one attachment name
                        // per line. The dialog is parented to the stored request's window handle,
                        // or to IntPtr.Zero when no request is stored.
                        if (WindowService.ShowQuestion(
                                Resources.EvraniaForOutlook,
                                stringToAdd + "\n\n" + SelectedAttachmentNames,
                                Resources.General_Open,
                                Resources.Cancel,
                                _ttpMailPreviewData?.ParentWindowHandle ?? IntPtr.Zero) != ButtonGroupResult.Primary)
                        {
                            return;
                        }
                    }

                    // Started without awaiting. The current token ties the action to this
                    // navigation, so Cancel can stop it.
                    _mailMessageActionService.ProcessAttachmentActionAsync(
                        MailAttachmentAction.Open,
                        SelectedAttachments,
                        _cancellationTokenSource.Token);
                },
                () => true);

            SaveAttachmentsCommand = new DelegateCommand(() =>
                {
                    // Follows the same confirmation flow as opening, with save-specific wording
                    // and a Save button.
                    if (IsSuspicious)
                    {
                        var stringToAdd = SelectedAttachments.Count == 1
                            ? Resources.Ttp_ProtectedPreview_SaveAttachmentWarning
                            : Resources.Ttp_ProtectedPreview_SaveAttachmentMultipleWarning;

                        if (WindowService.ShowQuestion(
                                Resources.EvraniaForOutlook,
                                stringToAdd + "\n\n" + SelectedAttachmentNames,
                                Resources.Save,
                                Resources.Cancel,
                                _ttpMailPreviewData?.ParentWindowHandle ?? IntPtr.Zero) != ButtonGroupResult.Primary)
                        {
                            return;
                        }
                    }

                    _mailMessageActionService.ProcessAttachmentActionAsync(
                        MailAttachmentAction.Save,
                        SelectedAttachments,
                        _cancellationTokenSource.Token);
                },
                () => true);

            // Gathers the selected To addresses first, then the selected Cc addresses. Selected
            // Bcc addresses are not gathered, and a null selection list is skipped.
            ComposeCommand = new DelegateCommand(() =>
                {
                    var selectedMailAddresses = new List<MailAddress>();

                    if (ToSelectedRecipients != null)
                    {
                        selectedMailAddresses.AddRange(ToSelectedRecipients);
                    }

                    if (CcSelectedRecipients != null)
                    {
                        selectedMailAddresses.AddRange(CcSelectedRecipients);
                    }

                    _mailMessageActionService.ProcessMailAddressActionAsync(
                        selectedMailAddresses,
                        MailAddressAction.Compose,
                        _cancellationTokenSource.Token);
                },
                () => true);

            // Builds the same To-then-Cc list and also passes the Compose action.
            SendMailCommand = new DelegateCommand(() =>
                {
                    var selectedMailAddresses = new List<MailAddress>();

                    if (ToSelectedRecipients != null)
                    {
                        selectedMailAddresses.AddRange(ToSelectedRecipients);
                    }

                    if (CcSelectedRecipients != null)
                    {
                        selectedMailAddresses.AddRange(CcSelectedRecipients);
                    }

                    _mailMessageActionService.ProcessMailAddressActionAsync(
                        selectedMailAddresses,
                        MailAddressAction.Compose,
                        _cancellationTokenSource.Token);
                },
                () => true);

            // Uses the same To-then-Cc selection, passed with the Copy action.
            CopyCommand = new DelegateCommand(() =>
                {
                    var selectedMailAddresses = new List<MailAddress>();

                    if (ToSelectedRecipients != null)
                    {
                        selectedMailAddresses.AddRange(ToSelectedRecipients);
                    }

                    if (CcSelectedRecipients != null)
                    {
                        selectedMailAddresses.AddRange(CcSelectedRecipients);
                    }

                    _mailMessageActionService.ProcessMailAddressActionAsync(
                        selectedMailAddresses,
                        MailAddressAction.Copy,
                        _cancellationTokenSource.Token);
                },
                () => true);

            // Hides the web browser while the overlay is visible and shows it again when the
            // overlay closes. The handler runs on the publisher's thread, and passing false for
            // keeping the subscriber alive makes Prism hold it by weak reference.
            EventAggregator?.GetEvent<SlidingPanelOverlayVisibilityEvent>().Subscribe(
                visible => { IsWebBrowserVisible = !visible; },
                ThreadOption.PublisherThread,
                false,
                visible => true);

            // this is needed in order for the control to be reloaded with new data when the connection is restored
            ConnectivityService.CloudConnectionStateChanged += OnCloudConnectionStateChanged;
        }

        /// <summary>
        /// Runs on every cloud connection state change. Losing the connection shows the offline
        /// state; regaining it reloads from the stored request, which Initialize ignores if no
        /// request has arrived yet.
        /// </summary>
        private void OnCloudConnectionStateChanged(object sender, EventArgs args)
        {
            if (!ConnectivityService.IsCloudConnectionAvailable)
            {
                DetailsState = DataContainerStateNames.OfflineMessage;
            }
            else
            {
                Initialize(_ttpMailPreviewData);
            }
        }

        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        public string From
        {
            get { return _from; }
            set { SetProperty(ref _from, value); }
        }

        public string ReceivedDate
        {
            get { return _receivedDate; }
            set { SetProperty(ref _receivedDate, value); }
        }

        public HtmlContext HtmlContext
        {
            get { return _htmlContext; }
            set { SetProperty(ref _htmlContext, value); }
        }

        public string HtmlString
        {
            get { return _htmlString; }
            set { SetProperty(ref _htmlString, value); }
        }

        /// <summary>
        /// Copied from the returned message data; it drives the confirmation prompts for
        /// attachments and links.
        /// </summary>
        public bool IsSuspicious
        {
            get { return _isSuspicious; }
            set { SetProperty(ref _isSuspicious, value); }
        }

        /// <summary>
        /// Cleared at the start of every link click. It is set back to true only after the click
        /// passes the suspicious-message confirmation, when one applies.
        /// </summary>
        public bool AllowHtmlLinkNavigation
        {
            get { return _allowHtmlLinkNavigation; }
            set { SetProperty(ref _allowHtmlLinkNavigation, value); }
        }

        /// <summary>
        /// Toggled by the overlay event and forced to true after each successful load.
        /// </summary>
        public bool IsWebBrowserVisible
        {
            get { return _isWebBrowserVisible; }
            set { SetProperty(ref _isWebBrowserVisible, value); }
        }

        /// <summary>
        /// Set only when at least one suspicious policy is present; otherwise it keeps whatever
        /// value an earlier preview left.
        /// </summary>
        public string SuspiciousPolicyName
        {
            get { return _suspiciousPolicyName; }
            set { SetProperty(ref _suspiciousPolicyName, value); }
        }

        public string StatusText
        {
            get { return _statusText; }
            set { SetProperty(ref _statusText, value); }
        }

        /// <summary>
        /// Selects the container state the view shows: waiting, loading, data, offline, missing
        /// data, error, or a value passed through navigation.
        /// </summary>
        public DataContainerStateNames DetailsState
        {
            get { return _detailsState; }
            set { SetProperty(ref _detailsState, value); }
        }

        /// <summary>
        /// Filled only from navigation parameters.
        /// </summary>
        public int SelectedItemCount
        {
            get { return _selectedItemCount; }
            set { SetProperty(ref _selectedItemCount, value); }
        }

        public ObservableCollection<MailAttachment> Attachments
        {
            get { return _attachments; }
            set { SetProperty(ref _attachments, value); }
        }

        public ObservableCollection<MailAttachment> SelectedAttachments
        {
            get { return _selectedAttachments; }
            set { SetProperty(ref _selectedAttachments, value); }
        }

        public ObservableCollection<MailAddress> ToRecipients
        {
            get { return _toRecipients; }
            set { SetProperty(ref _toRecipients, value); }
        }

        public ObservableCollection<MailAddress> ToSelectedRecipients
        {
            get { return _toSelectedRecipients; }
            set { SetProperty(ref _toSelectedRecipients, value); }
        }

        public ObservableCollection<MailAddress> CcRecipients
        {
            get { return _ccRecipients; }
            set { SetProperty(ref _ccRecipients, value); }
        }

        public ObservableCollection<MailAddress> CcSelectedRecipients
        {
            get { return _ccSelectedRecipients; }
            set { SetProperty(ref _ccSelectedRecipients, value); }
        }

        public ObservableCollection<MailAddress> BccSelectedRecipients
        {
            get { return _bccSelectedRecipients; }
            set { SetProperty(ref _bccSelectedRecipients, value); }
        }

        public ObservableCollection<MailAddress> BccRecipients
        {
            get { return _bccRecipients; }
            set { SetProperty(ref _bccRecipients, value); }
        }

        public ActionCommand<NavigatingCancelEventArgs> BeforeNavigatingActionCommand { get; set; }

        /// <summary>
        /// The dialogs in this class take their handle from the stored preview request, not from
        /// this property.
        /// </summary>
        public IntPtr ParentWindowHandle { get; set; }

        public ICommand HtmlLinkClickCommand { get; }

        public ICommand ImpersonationProtectDetailsCommand { get; }

        public ICommand OpenAttachmentsCommand { get; }

        public ICommand SaveAttachmentsCommand { get; }

        public ICommand ComposeCommand { get; }

        public ICommand SendMailCommand { get; }

        public ICommand CopyCommand { get; }

        /// <summary>
        /// Appends each selected name followed by a newline. For example, 'a.pdf' and 'b.doc' give
        /// 'a.pdf', newline, 'b.doc', newline; a null selection gives an empty string.
        /// </summary>
        private string SelectedAttachmentNames
        {
            get
            {
                if (SelectedAttachments == null)
                {
                    return string.Empty;
                }

                var result = new StringBuilder();
                foreach (var attachment in SelectedAttachments)
                {
                    result.Append(attachment.Name);
                    result.Append(Environment.NewLine);
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and exceptions other than cancellation
        /// escape this method. Each early return sets a state explaining why no preview is shown,
        /// except a null request, which leaves the state unchanged.
        /// </summary>
        public async void Initialize(TtpMailPreviewData ttpMailPreviewNavigationData)
        {
            if (ttpMailPreviewNavigationData == null)
            {
                return;
            }

            // With no service injected, the view is treated the same as being offline.
            if (_ttpService == null)
            {
                DetailsState = DataContainerStateNames.OfflineMessage;
                return;
            }

            if (ttpMailPreviewNavigationData.TtpMessageData == null)
            {
                DetailsState = DataContainerStateNames.DataMissing;
                return;
            }

            // Shown until the awaited call completes.
            DetailsState = DataContainerStateNames.Loading;

            TtpMailPreviewData ttpMailPreviewData = null;
            // The token is captured before awaiting. A later navigation replaces the source, yet
            // this load still checks its own token, which Cancel has by then cancelled.
            var cancellationToken = _cancellationTokenSource.Token;

            try
            {
                // A cancelled request returns below without changing the view.
                ttpMailPreviewData = await _ttpService?.GetTtpMailPreviewDataAsync(ttpMailPreviewNavigationData, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // suppress
            }

            // Covers both a thrown cancellation and a result that arrived after Cancel. In either
            // case a newer navigation or disposal owns the view, so nothing is changed.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // A null result, rather than an exception, is shown to the user as the error state.
            if (ttpMailPreviewData == null)
            {
                DetailsState = DataContainerStateNames.Exception;
                return;
            }

            // UpdateUi sets bound properties, so it has to run on the dispatcher thread. From
            // another thread, Invoke blocks until it finishes at DataBind priority.
            if (CurrentDispatcher.CheckAccess())
            {
                UpdateUi(ttpMailPreviewData);
            }
            else
            {
                CurrentDispatcher.Invoke(
                    () =>
                    {
                        UpdateUi(ttpMailPreviewData);
                    },
                    System.Windows.Threading.DispatcherPriority.DataBind);
            }
        }

        /// <summary>
        /// Copies the result into bindable properties. A null sub-part leaves the earlier value in
        /// place; for example, a result without Cc keeps the previous Cc list.
        /// </summary>
        private void UpdateUi(TtpMailPreviewData ttpMailPreviewData)
        {
            if (ttpMailPreviewData == null)
            {
                return;
            }

            if (ttpMailPreviewData.TtpMessageData != null)
            {
                IsSuspicious = ttpMailPreviewData.TtpMessageData.IsSuspicious;
                // Only policies flagged suspicious count, and the first one is shown after a fixed
                // prefix. For example, suspicious policies 'P1' and 'P2' give 'TTP Policy Details:
                // P1'.
                var suspiciousPolicies = ttpMailPreviewData.TtpMessageData.ImpersonationProtectPolicies?.Where(policy => policy.Suspicious);
                if (suspiciousPolicies != null)
                {
                    var listPolicies = suspiciousPolicies.ToList();
                    if (listPolicies.Any())
                    {
                        SuspiciousPolicyName = "TTP Policy Details: " + listPolicies.First().Policy;
                    }
                }
            }

            Subject = ttpMailPreviewData.Subject;
            // Uses the current culture's short date and short time formats, joined by one space.
            ReceivedDate = ttpMailPreviewData.ReceivedDate.ToShortDateString() + @" " + ttpMailPreviewData.ReceivedDate.ToShortTimeString();
            if (ttpMailPreviewData.From != null)
            {
                // Formatted as the display name followed by the address in angle brackets. When
                // From is null, the previous sender text stays.
                From = ttpMailPreviewData.From.DisplayName + @" <" + ttpMailPreviewData.From.Address + @">";
            }

            if (ttpMailPreviewData.To != null)
            {
                ToRecipients = new ObservableCollection<MailAddress>(ttpMailPreviewData.To);
            }

            if (ttpMailPreviewData.Cc != null)
            {
                CcRecipients = new ObservableCollection<MailAddress>(ttpMailPreviewData.Cc);
            }

            if (ttpMailPreviewData.Bcc != null)
            {
                BccRecipients = new ObservableCollection<MailAddress>(ttpMailPreviewData.Bcc);
            }

            if (ttpMailPreviewData.Attachments != null)
            {
                // Attachments marked as embedded are left out of the list.
                var attachments = ttpMailPreviewData.Attachments.Where(attachment => !attachment.IsEmbedded);
                Attachments = new ObservableCollection<MailAttachment>(attachments);
            }

            // Wraps the HTML body for the browser control; the other constructor arguments are the
            // same for every preview.
            var htmlContext = new HtmlContext(ttpMailPreviewData.HtmlBody, true, "edge", "UTF-8", null);
            HtmlContext = htmlContext;

            // Marks the data as ready and shows the browser again, even if an overlay had hidden
            // it.
            DetailsState = DataContainerStateNames.DataAvailableClickableControls;
            IsWebBrowserVisible = true;
        }

        /// <summary>
        /// Sets the link-navigation flag. Non-suspicious messages always allow navigation;
        /// suspicious ones allow it only after the user picks Open in a dialog that shows the url.
        /// </summary>
        private void ExecuteHtmlLinkClickCommand(string url)
        {
            AllowHtmlLinkNavigation = false;
            if (IsSuspicious)
            {
                if (WindowService.ShowQuestion(
                        Resources.EvraniaForOutlook,
                        Resources.Ttp_ProtectedPreview_LinkClickWarning + "\n\n" + url,
                        Resources.General_Open,
                        Resources.Cancel,
                        _ttpMailPreviewData?.ParentWindowHandle ?? IntPtr.Zero) !=
                    ButtonGroupResult.Primary)
                {
                    return;
                }
            }

            AllowHtmlLinkNavigation = true;
        }

        /// <summary>
        /// Hands the url to the operating system to open with its default handler. A failure is
        /// logged with the exception message and is not rethrown.
        /// </summary>
        private void NavigateToWebBrowser(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error(string.Format(CultureInfo.CurrentCulture, "Failed to navigate to url using the default OS web browser. {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Does nothing when no source exists or it is already cancelled. Cancel(true) throws on
        /// the first callback exception, and that exception is logged here rather than propagated.
        /// </summary>
        private void Cancel()
        {
            if (_cancellationTokenSource == null)
            {
                return;
            }

            try
            {
                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                _cancellationTokenSource.Cancel(true);
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error(string.Format(CultureInfo.CurrentCulture, "Failed to dispose TTP mail preview model. {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Cancels pending work and unsubscribes from connection changes before base disposal, so a
        /// later reconnect no longer reloads this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Cancel();
            if (ConnectivityService != null)
            {
                ConnectivityService.CloudConnectionStateChanged -= OnCloudConnectionStateChanged;
            }

            base.Dispose(disposing);
        }

        private void BeforeNavigating(NavigatingCancelEventArgs args)
        {
        }

        /// <summary>
        /// Each navigation cancels the previous source and creates a fresh one before reading
        /// parameters, so a load from an earlier navigation is ignored when it returns. Parameters
        /// are read in order: status, count, then the request. Loading that request can replace the
        /// status that was passed in.
        /// </summary>
        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            if (navigationContext != null && navigationContext.Parameters?.Any() == true)
            {
                if (navigationContext.Parameters.Any(kv => kv.Key == "TtpMailPreviewStatus"))
                {
                    // Cast directly, so the value has to be a boxed DataContainerStateNames or the
                    // cast throws.
                    DetailsState = (DataContainerStateNames)navigationContext.Parameters["TtpMailPreviewStatus"];
                }

                if (navigationContext.Parameters.Any(kv => kv.Key == "TtpMailPreviewSelectedItemCount"))
                {
                    // Cast directly, so the value has to be a boxed int.
                    SelectedItemCount = (int)navigationContext.Parameters["TtpMailPreviewSelectedItemCount"];
                }

                if (navigationContext.Parameters.Any(kv => kv.Key == "TtpMailPreviewData"))
                {
                    // A value of any other type becomes null here, and Initialize then returns
                    // without changing the state.
                    _ttpMailPreviewData = navigationContext.Parameters["TtpMailPreviewData"] as TtpMailPreviewData;
                    Initialize(_ttpMailPreviewData);
                }
            }

            base.OnNavigatedTo(navigationContext);
        }
    }
}
