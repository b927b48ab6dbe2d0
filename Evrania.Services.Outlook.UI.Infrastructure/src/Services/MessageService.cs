/*
 * Builds the view-model lists and placeholder items that the mail UI shows for each data category,
 * as one shared instance exported through MEF. Managed-sender lists are fetched from the data
 * container service on a pool thread, filtered by the requested show option and wrapped in
 * command-bearing view models. Archive folder pages are fetched from the service agent, cached,
 * and mapped to message list items with paging metadata. Empty detail items are built for each
 * category. Constructor-injected services are stored for later calls, but the alert and data
 * container services are only resolved in Initialise, so Initialise must run before any
 * managed-sender query.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Cache;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.UI.Controls.Converters;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    [Export(typeof (IMessageService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
        #region Private Properties
        /// <summary>
        /// Guards Initialise so that repeated calls resolve the located services only once.
        /// </summary>
        private bool _isInitialised;

        private ConcurrentBag<string> InfrastructureTemporaryFiles { get; set; } = new System.Collections.Concurrent.ConcurrentBag<string>();

        private IRegionManager RegionManager { get; set; }

        private IEventAggregator EventAggregator { get; set; }

        private IServiceAgent ServiceAgent { get; set; }

        private IProfileService ProfileService { get; set; }

        private IAlertService AlertService { get; set; }

        private ISearchService SearchService { get; set; }

        private IWindowService WindowService { get; set; }

        private IPrintService PrintService { get; set; }

        private IDataContainerService DataContainerService { get; set; }

        private IHelpService HelpService { get; set; }

        public ISettingsService SettingsService { get; set; }

        /// <summary>
        /// Get-only, so this can be set only in the constructor and stays fixed for the instance's
        /// life.
        /// </summary>
        private IMailMessageActionService MailMessageActionService { get; }

        private IAnalyticService AnalyticService { get; }

        private List<string> AttachmentResourceManagerList { get; set; }

        public const Int32 PopOutWindowWarningThreshold = 10;
        #endregion

        #region Events
        public event EventHandler<OnHoldItemsCountChangedEventArgs> OnHoldItemsCountChanged;
        #endregion

        #region Constructors

        /// <summary>
        /// MEF calls this constructor to satisfy the imports; because the part is Shared, one
        /// instance and one set of these dependencies serve every importer in the container.
        /// </summary>
        [ImportingConstructor]
        public MessageService(IRegionManager regionManager,
                              IEventAggregator eventAggregator,
                              IServiceAgent serviceAgent,
                              IProfileService profileService,
                              IWindowService windowService,
                              ISearchService searchService,
                              IPrintService printService,
                              IMailMessageActionService mailMessageActionService,
                              IHelpService helpService,
                              ISettingsService settingsService,
                              IAnalyticService analyticService)
        {
            this.RegionManager = regionManager;
            this.EventAggregator = eventAggregator;
            this.ServiceAgent = serviceAgent;
            this.ProfileService = profileService;
            this.SearchService = searchService;
            this.WindowService = windowService;
            this.PrintService = printService;
            this.MailMessageActionService = mailMessageActionService;
            this.HelpService = helpService;
            this.SettingsService = settingsService;
            this.AnalyticService = analyticService;
        }

        #endregion

        #region IRequireInitialisation
        /// <summary>
        /// Resolves the two services that the constructor does not receive through the service
        /// locator. Later calls return at once, and the data argument is never read.
        /// </summary>
        public void Initialise(Object data = null)
        {
            if (_isInitialised)
            {
                return;
            }
            // DataContainerService stays null until this point, so GetManagedSendersAsync must not
            // be called before Initialise has run.
            this.AlertService = ServiceLocator.Current.GetInstance<IAlertService>();
            this.DataContainerService = ServiceLocator.Current.GetInstance<IDataContainerService>();
            _isInitialised = true;
        }
        #endregion


        #region Mail Service API - Public Instance - Get managed Data

        /// <summary>
        /// Fetches the senders for one managed-sender category, applies the filter's show option,
        /// and returns a single unpaged response in which every item carries that category's
        /// command flags.
        /// </summary>
        public async System.Threading.Tasks.Task<DataItemViewModelResponse> GetManagedSendersAsync(Guid requestId, DataContainerCategoryNames category, IFilterContext filterContext, System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                #region Sanity
                // Checked before the fetch so that a request which is already cancelled does no
                // data container work.
                cancellationToken.ThrowIfCancellationRequested();
                #endregion

                IEnumerable<ManagedSource> managedSources = null;
                // Only the four managed-sender categories assign managedSources; for any other
                // category it stays null when the Select below runs.
                switch (category)
                {
                    case DataContainerCategoryNames.ManagedSendersBlocked:
                        // Task.Run moves the synchronous lookup off the caller's thread; the token
                        // only stops the task from starting and does not interrupt a lookup that
                        // is already running.
                        managedSources = await System.Threading.Tasks.Task.Run(() => DataContainerService.GetManagedSenders(ManagedSource.BLOCKED_SOURCE), cancellationToken);
                        break;

                    case DataContainerCategoryNames.ManagedSendersPermitted:
                        managedSources = await System.Threading.Tasks.Task.Run(() => DataContainerService.GetManagedSenders(ManagedSource.PERMITTED_SOURCE), cancellationToken);
                        break;

                    case DataContainerCategoryNames.ManagedSendersAutoPermitted:
                        managedSources = await System.Threading.Tasks.Task.Run(() => DataContainerService.GetManagedSenders(ManagedSource.AUTO_PERMITTED_SOURCE), cancellationToken);
                        break;

                    case DataContainerCategoryNames.ManagedSendersTrusted:
                        // The trusted list is not selected by a source constant like the other
                        // three; it uses a different argument set on the same call.
                        managedSources = await System.Threading.Tasks.Task.Run(() => DataContainerService.GetManagedSenders(null, false, true), cancellationToken);
                        break;
                }

                #region Sanity
                // Checked again after the fetch so that a request cancelled while it was loading
                // does not build view models.
                cancellationToken.ThrowIfCancellationRequested();
                #endregion


                DataItemViewModelResponse response = new DataItemViewModelResponse()
                {
                    RequestId = requestId,
                    NextPageMetadata = null,
                    List = new List<IDataItemViewModel>()
                };

                // Fetched once per call and stamped onto every returned item below, so all items
                // in one response share the same command set.
                MessageDetailsItemCommandNames commands = GetCommands(category);

                // A null filter context or a null FilterOption falls back to All, which keeps
                // every fetched sender.
                ManagedSendersShowOptionNames showOptions = (ManagedSendersShowOptionNames)(filterContext?.FilterOption ?? ManagedSendersShowOptionNames.All);

                // Each source is paired with its view model so the filter can test both the raw
                // Source and SubSource values and the view model's IsEmailAddress and
                // IsDomainAddress flags. A view model is built for every source, including those
                // the filter later drops.
                var senders = managedSources.Select(d => new
                {
                    s = d,
                    vm = new ManagedSenderDataItemViewModel(d)
                {
                    Category = category,
                    AddSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(ms => ExecuteAddSender(null), ms => CanExecuteAddSender(null)),
                    EditSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(ms => ExecuteEditSender(ms), ms => CanExecuteEditSender(ms)),
                    DeleteSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(ms => ExecuteDeleteSender(ms), ms => CanExecuteDeleteSender(ms)),
                    PermitSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(ms => ExecutePermitSender(ms), ms => CanExecutePermitSender(ms)),
                    TrustSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(ms => ExecuteTrustSender(ms), ms => CanExecuteTrustSender(ms))
                }
                })                                                                                    
                    .Where(a => (showOptions == ManagedSendersShowOptionNames.WouldHaveBeenMicro && a.s.Source == ManagedSource.WOULD_HAVE_BEEN_BLOCKED_SOURCE) ||
                                (showOptions == ManagedSendersShowOptionNames.RecipientEnterprise && a.s.Source == ManagedSource.PERMITTED_SOURCE && a.s.SubSource == ManagedSubSource.RecipientEnterprise) ||
                                (showOptions == ManagedSendersShowOptionNames.EditableRecipientEnterprise && a.s.Source == ManagedSource.PERMITTED_SOURCE && a.s.SubSource == ManagedSubSource.RecipientEnterprise) ||
                                (showOptions == ManagedSendersShowOptionNames.EditableMicro && a.s.Source == ManagedSource.PERMITTED_SOURCE && a.s.SubSource != ManagedSubSource.RecipientEnterprise) ||
                                (showOptions == ManagedSendersShowOptionNames.TrustedSender && a.s.Source.Equals(ManagedSource.TRUSTED_SOURCE, StringComparison.OrdinalIgnoreCase)) ||
                                (showOptions == ManagedSendersShowOptionNames.EmailAddresses && a.vm.IsEmailAddress) ||
                                (showOptions == ManagedSendersShowOptionNames.Domains && a.vm.IsDomainAddress) ||
                                (showOptions == ManagedSendersShowOptionNames.All))
                    .Select(a => a.vm);

                // ToList runs the whole deferred chain here, once, and sets CommandNames on each
                // surviving view model as it passes through.
                response.List = senders?.Select(vm =>
                {
                    vm.CommandNames = commands;
                    return vm;
                }).ToList<IDataItemViewModel>();

                return response;
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }

        #endregion

        #region Mail Service API - Public Instance - Empty Data
        /// <summary>
        /// Builds, on a pool thread, the placeholder detail item a category shows when nothing is
        /// selected. The result is null for categories that have no detail pane, and the task
        /// faults for any category not listed.
        /// </summary>
        public Task<IDataItemViewModel> GetEmptyDetailsItemAsync(Guid requestId, DataContainerCategoryNames category)
        {
            return System.Threading.Tasks.Task.Run<IDataItemViewModel>(() =>
            {
                IDataItemViewModel vm = null;

                try
                {
                    // The command flags are needed only by the managed-sender branch, where they
                    // decide whether adding a sender is enabled.
                    MessageDetailsItemCommandNames commands = GetCommands(category);
                    switch (category)
                    {
                        #region Online / Archive Folder Details Item
                        case DataContainerCategoryNames.OnlineInbox:
                        case DataContainerCategoryNames.OnlineSentItem:
                        case DataContainerCategoryNames.ArchiveFolder:
                        case DataContainerCategoryNames.Search:
                        case DataContainerCategoryNames.SmartTag:
                        case DataContainerCategoryNames.OnHoldPersonal:
                        case DataContainerCategoryNames.OnHoldModerated: {
                            // Message-style categories get a message details view model with a
                            // blank HTML body, tagged with the category so the view can tell them
                            // apart.
                            vm = new MessageDetailsItemViewModel()
                            {
                                Body = new HtmlContext(string.Empty, true, "edge", "UTF-8"),
                                Category = category
                            };

                            break;
                        }
                        #endregion

                        #region Managed Senders Details Item
                        case DataContainerCategoryNames.ManagedSendersBlocked:
                        case DataContainerCategoryNames.ManagedSendersPermitted:
                        case DataContainerCategoryNames.ManagedSendersTrusted:
                        {
                            // The view model is built with no sender, and its add command closes
                            // over the view model itself rather than its parameter.
                            // ManagedSendersAutoPermitted is not in this case, so that category
                            // gets no detail item.
                            ManagedSenderDataItemViewModel viewModel = new ManagedSenderDataItemViewModel(null)
                            {
                                Category = category
                            };
                            viewModel.AddSenderCommand = new DelegateCommand<ManagedSenderDataItemViewModel>(ms => ExecuteAddSender(viewModel), ms => CanExecuteAddSender(viewModel));
                            // A bitwise test of the flags. If commands contains AddSender along
                            // with other bits, the mask leaves exactly AddSender and the
                            // comparison is true; if the bit is absent, the mask gives zero and
                            // adding stays disabled.
                            viewModel.IsAddSenderEnabled = (commands & MessageDetailsItemCommandNames.AddSender) == MessageDetailsItemCommandNames.AddSender;
                            vm = viewModel;

                            break;
                        }
                        #endregion

                        #region Categories Without Details Item
                        case DataContainerCategoryNames.Bounced:
                        case DataContainerCategoryNames.Rejected:
                        case DataContainerCategoryNames.ManagedSendersAutoPermitted:
                        case DataContainerCategoryNames.LfsSentItems:
                        case DataContainerCategoryNames.LfsQueueItems:
                        case DataContainerCategoryNames.LfsCancelledItems:
                        case DataContainerCategoryNames.Authentication:
                        case DataContainerCategoryNames.LookAndFeel:
                        case DataContainerCategoryNames.ChangeCloudPassword:
                        case DataContainerCategoryNames.Proxy:
                        case DataContainerCategoryNames.Feedback:
                        case DataContainerCategoryNames.Preferences:
                        case DataContainerCategoryNames.About:
                            // These categories fall through with vm still null, so callers receive
                            // a null detail item instead of an exception.
                            break;
                        #endregion

                        #region Default Fallback
                        default:
                            // Any category not listed above ends here. Thrown inside Task.Run, it
                            // reaches the caller as a faulted task when awaited, not as a
                            // synchronous throw.
                            throw new ArgumentOutOfRangeException(nameof(category), category, null);
                        #endregion

                    }
                }
                catch (Exception)
                {
                    throw;
                }

                return vm;
            });
        }
        #endregion

        #region Mail Service API - Public Instance - Get Cloud Data

        /// <summary>
        /// Thin wrappers that fix the category and hand the paging request to GetOnlineItemsAsync.
        /// </summary>
        public Task<DataItemViewModelResponse> GetOnlineInboxItemsAsync(Guid requestId, NextPageMetadata nextPageMetadata, System.Threading.CancellationToken cancellationToken)
        {
            return GetOnlineItemsAsync(DataContainerCategoryNames.OnlineInbox, requestId, nextPageMetadata, cancellationToken);
        }

        public Task<DataItemViewModelResponse> GetOnlineSentItemsAsync(Guid requestId, NextPageMetadata nextPageMetadata, System.Threading.CancellationToken cancellationToken)
        {
            return GetOnlineItemsAsync(DataContainerCategoryNames.OnlineSentItem, requestId, nextPageMetadata, cancellationToken);
        }

        /// <summary>
        /// Loads one page of messages from an archive folder, caches them, and maps each one to a
        /// list item. The paging marker tells the caller whether more pages remain.
        /// </summary>
        public async System.Threading.Tasks.Task<DataItemViewModelResponse> GetArchiveFolderItemsAsync(Guid requestId,
                                                                                                        ArchiveFolderAspectNames aspect, 
                                                                                                        String folderId,
                                                                                                        Int64 offset,
                                                                                                        Int64 pageSize,
                                                                                                        System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                #region Sanity
                cancellationToken.ThrowIfCancellationRequested();

                // A blank folder id returns an empty list without contacting the service.
                // NextPageMetadata is left unset, so the caller sees no further page.
                if (String.IsNullOrWhiteSpace(folderId))
                {
                    return new DataItemViewModelResponse
                    {
                        RequestId = requestId,
                        List = new List<IDataItemViewModel>()
                    };
                }
                #endregion

                ArchiveFoldersMessageResult result = await System.Threading.Tasks.Task.Run(() =>
                                                                                           {
                                                                                               // The query runs against the active profile's
                                                                                               // mailbox, sorted by received date, starting at
                                                                                               // offset and asking for at most pageSize messages.
                                                                                               return ServiceAgent.Instance.GetItemsForFolder(this.ProfileService.ActivePadea.MailboxAddress.Address,
                                                                                                                                              aspect == ArchiveFolderAspectNames.Full,                                                                      // Get the envelopes or the full message
                                                                                                                                              folderId,
                                                                                                                                              offset,
                                                                                                                                              pageSize,
                                                                                                                                              ArchiveFoldersMessageSortField.ReceivedDate);
                                                                                           },                                                                                       // Get the selected folder's messages with a full offset / pageSize
                                                                                           cancellationToken); 

                #region Cache in the background
                // Despite the region name, this is awaited, so caching finishes before the
                // response is built. Cancellation only prevents this step from starting.
                await System.Threading.Tasks.Task.Run(() =>
                                                      {
                                                          ServiceDataCache.Instance.CacheArchiveMessagesData(result.Messages);
                                                      }, 
                                                      cancellationToken);
                #endregion

                #region Sanity
                cancellationToken.ThrowIfCancellationRequested();
                #endregion

                // The paging marker is "next" until the messages seen so far reach the total. For
                // example, offset 0, BatchCount 50 and TotalCount 120 give "next"; offset 100,
                // BatchCount 20 and TotalCount 120 sum to 120 and give an empty name.
                DataItemViewModelResponse response = new DataItemViewModelResponse
                {
                    RequestId = requestId,
                    NextPageMetadata = new NextPageMetadata
                    {
                        Name = ((offset + result.BatchCount != result.TotalCount) ? "next" : string.Empty),
                        PageSize = (int) pageSize
                    }
                };

                // When the page has no messages, List is not assigned here and keeps whatever the
                // response type initialises it to.
                if (result != null && result.Messages != null && result.Messages.Any())
                {
                    // Each archive message becomes one list item. ToList evaluates the mapping
                    // immediately, so the response holds finished view models.
                    response.List = result.Messages.Select(message =>
                    {
                        MessageListItemViewModel model = new MessageListItemViewModel();

                        // Address and display name information for recipient
                        String address = string.Empty;
                        String displayName = string.Empty;
                        if (message.To != null &&
                            message.To.Length > 0)
                        {
                            // Only the first To recipient is shown; a null first entry leaves both
                            // the address and the display name empty.
                            MailAddress addr = message.To[0];
                            if (addr != null)
                            {
                                address = addr.Address;
                                displayName = addr.DisplayName;
                            }
                        }

                        // Get addressing information, some options to get the sender information
                        string sender = string.Empty;
                        // A Sender takes precedence even when its display name is null. Without
                        // one, From supplies its display name, or its address when the display
                        // name is null.
                        if (message.Sender != null)
                        {
                            sender = message.Sender.DisplayName;
                        }
                        else if (message.From != null)
                        {
                            sender = (message.From.DisplayName != null) ? message.From.DisplayName : message.From.Address;
                        }

                        // A message counts as having attachments if its flag is set, if its count
                        // is positive, or if the count is zero or less but the Attachments array
                        // is non-empty. For example, flag false, count 0 and two array entries
                        // give true.
                        bool hasAttachments = message.HasAttachments || (message.AttachmentCount > 0) || ((message.AttachmentCount <= 0) && (message.Attachments != null) && (message.Attachments.Length > 0));

                        // Subject normalising
                        string theSubject = (!String.IsNullOrWhiteSpace(message.NormalizedSubject))
                            ? message.NormalizedSubject
                            : message.Subject;

                        // Every item is tagged ArchiveFolder whatever the aspect, and the sender
                        // string fills both FromAddress and Name.
                        model.Category = DataContainerCategoryNames.ArchiveFolder;
                        model.Token = message.Token;
                        model.LegacySmash = message.LegacySmash;
                        model.FromAddress = sender;
                        model.ToAddress = address;
                        model.ToDisplayName = displayName;
                        model.Name = sender;
                        model.ReceivedDate = message.ReceivedDate;
                        // The chosen subject is the normalised subject when it is non-blank,
                        // otherwise the raw subject; inline returns are then stripped for
                        // single-line display.
                        model.Subject = theSubject.StripInlineReturn();
                        model.Size = message.Size.ByteSize();
                        model.HasAttachments = hasAttachments;
                        model.IsSecureMessage = message.IsSecureMessage;

                        return model;
                    }).ToList<IDataItemViewModel>();
                }

                return response;
            }
            catch (Exception)
            {
                // Rethrown unchanged, so callers see the original service, cache or cancellation
                // exception.
                throw;
            }

        }
        #endregion
    }
}
