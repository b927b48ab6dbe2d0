/*
 * Drives a dialog for picking attachments from mail archived in the cloud and handing them back to
 * the caller. A search builds an XML query, runs it off the UI thread, fetches message details in
 * parallel batches, flattens and filters their attachments, and pages them into Attachments,
 * keeping any overflow in a buffer for the next page request. One DocumentDownloader serves both
 * previewing a single file and downloading the final selection, and a flag set before each
 * Download tells the completion handler which case it is. Chosen files, or a null result on
 * cancel, are published through the event aggregator. Losing the cloud connection resets the
 * dialog to a network error state.
 */
namespace Evrania.Services.Outlook.SmartCompose.Views
{
    #region Using Directives

    using Extension.ArchiveSearch.Muse;
    using Extension.Common;
    using Extension.Server.Exceptions;
    using Logging;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Regions;
    using Services.Outlook.UI.Infrastructure;
    using Services.Outlook.UI.Infrastructure.Events;
    using Services.Outlook.UI.Infrastructure.Services;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Downloaders;
    using Models;
    using UI.Infrastructure.Models;
    using Windows.Interfaces.Data;
    using Windows.Interfaces.Data.ArchiveQuery;

    #endregion

    /// <summary>
    /// MEF exports this view model with a non-shared creation policy, so each import gets its own
    /// instance with its own search state and downloader.
    /// </summary>
    [Export(typeof(AttachFileFromCloudViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AttachFileFromCloudViewModel : NavigationAwareViewModelBase
    {
        #region Constants

        /// <summary>
        /// Inserted between a downloaded file's base name and its extension to name the copy that
        /// is opened for preview, e.g. report.pdf becomes report.preview.pdf.
        /// </summary>
        private const string PreviewFilePrefix = "preview";

        private const SmartComposeSearchQueryPeriod DefaultSearchPeriod = SmartComposeSearchQueryPeriod.LastYear;

        #endregion

        #region Fields

        private static readonly ILog Log = Logging.Log.Default.GetLogger<AttachFileFromCloudViewModel>();
        
        // The preview hands the file to the shell, which would run an executable or script
        // instead of showing it, so those types are never previewed.
        private static readonly string[] DisallowedPreviewExtensions =
        {
            ".eml", ".exe", ".com", ".scr", ".pif", ".bat", ".cmd", ".msi", ".msp", ".cpl", ".hta", ".jar",
            ".js", ".jse", ".vbs", ".vbe", ".wsf", ".wsh", ".ps1", ".reg", ".lnk", ".scf", ".msc", ".inf"
        };

        /// <summary>
        /// Cancels the running search. SearchDocumentsAsync cancels and replaces it on every call,
        /// and GetBatchMailMessageDetails reads whichever instance the field holds when it runs.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Shared by preview and final download; completion of either lands in
        /// PreviewDocumentDownloaderDownloadCompleted.
        /// </summary>
        private DocumentDownloader _previewDocumentDownloader;

        /// <summary>
        /// Keeps the page metadata returned by the server between searches; it is reset whenever a
        /// new search or a disconnect starts over.
        /// </summary>
        private readonly MailAttachmentPager _mailAttachmentPager;

        /// <summary>
        /// Filtered attachments not yet shown: either the overflow beyond one page, or a short page
        /// held back while the next mail page is fetched. Its contents are placed ahead of the next
        /// batch.
        /// </summary>
        private List<AttachmentItemModel> _attachmentPageBuffer;

        /// <summary>
        /// Set just before each Download call so the completion handler knows whether to open the
        /// file or publish the result.
        /// </summary>
        private bool _isPreviewDownload;

        private ObservableCollection<AttachmentItemModel> _attachments;

        private ObservableCollection<object> _supportedQueryTimePeriodItems;

        private MuseAttachmentType _selectedAttachmentType;

        private string _selectedAttachmentContentName;

        private QueryTimePeriodType _selectedQueryTimePeriodType;

        private ObservableCollection<AttachmentItemModel> _selectedAttachments;

        private AttachmentItemModel _selectedAttachment;

        private string _attachmentNameSearchText;

        private string _statusTextMessage;

        private string _documentPreviewStatusTextMessage;

        private string _downloadProgressTextMessage;

        private bool _isDownloading;

        private bool _isSearching;

        /// <summary>
        /// The list's visual state; the code below moves it between ShowAll, Loading, Busy, Empty,
        /// PartialSearchResults and NetworkError.
        /// </summary>
        private DataContainerStateNames _listItemsState;

        private ICommand _filePreviewCommand;

        private ICommand _searchAttachmentsCommand;

        private ICommand _requestNextPageCommand;

        private ICommand _dateDropDownButtonCommand;

        private ICommand _attachmentTypeSelectCommand;

        private ICommand _periodTypeSelectCommand;

        private ICommand _resetCommand;

        private ICommand _okCommand;

        private ICommand _cancelCommand;

        #endregion

        #region Private Service Objects

        private readonly IAlertService _alertService;

        #endregion

        // Creation and Destruction
        #region Constructors

        public AttachFileFromCloudViewModel()
        {
        }

        /// <summary>
        /// MEF uses this constructor; the parameterless one leaves every service, collection and
        /// the downloader unset.
        /// </summary>
        [ImportingConstructor]
        public AttachFileFromCloudViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IAlertService alertService,
            IWindowService windowService,
            IConnectivityService connectivityService)
            : base(regionManager, eventAggregator, service, profileService, windowService, connectivityService)
        {
            _alertService = alertService;

            Attachments = new ObservableCollection<AttachmentItemModel>();
            // ShowAll is the idle list state before any search has run.
            ListItemsState = DataContainerStateNames.ShowAll;

            // Assigning through the property hooks SelectedAttachmentsOnCollectionChanged. The
            // extra handler added next re-evaluates command availability, and it is attached only
            // to this first collection, not to any later replacement.
            SelectedAttachments = new ObservableCollection<AttachmentItemModel>();
            SelectedAttachments.CollectionChanged += SelectedAttachmentsCollectionChanged;

            StatusTextMessage = string.Empty;

            // SelectedAttachmentContentName is the display text for the chosen type, so the two
            // are always set together.
            SelectedAttachmentType = MuseAttachmentType.AnyFile;
            SelectedAttachmentContentName = MuseAttachmentTypeStrings.GetString(MuseAttachmentType.AnyFile);
            SelectedQueryTimePeriodType = QueryTimePeriodType.ThisYear;

            SelectedAttachment = null;

            IsSearching = false;

            // The pager and buffer must exist before OnNavigatedTo starts the first search, which
            // reads both.
            _mailAttachmentPager = new MailAttachmentPager();
            _attachmentPageBuffer = new List<AttachmentItemModel>();

            // In AsynchronousParallel mode Download returns at once and the result arrives through
            // DownloadCompleted; the handler marshals its UI updates through the dispatcher. The
            // handler is removed again in Dispose.
            _previewDocumentDownloader = new DocumentDownloader(service.Instance,
                DocumentDownloadMode.AsynchronousParallel);
            _previewDocumentDownloader.DownloadCompleted += PreviewDocumentDownloaderDownloadCompleted;
        }

        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Period options are rebuilt on every navigation, and the first search is started
            // without being awaited so navigation completes while results load.
            InitializeSupportedDateOptions();
            
            SearchDocumentsAsync();

            base.OnNavigatedTo(navigationContext);
        }

        /// <summary>
        /// Runs the default search: no name, any file type, last year, whatever the current filter
        /// selections are.
        /// </summary>
        private Task<bool> SearchDocumentsAsync()
        {
            var emptySearchParams = new DocumentSearchParameters
            {
                Name = string.Empty,
                DocumentSearchPeriodPeriod = SmartComposeSearchQueryPeriod.LastYear,
                AttachmentType = MuseAttachmentType.AnyFile
            };

            return SearchDocumentsAsync(emptySearchParams);
        }

        /// <summary>
        /// Replaces the period option list with fresh DateSelectionOptions in a fixed order. FromTo
        /// is not offered here; it appears only when PeriodTypeSelectCommand switches to it.
        /// </summary>
        private void InitializeSupportedDateOptions()
        {
            var values = new List<QueryTimePeriodType>
            {
                QueryTimePeriodType.ToDate,
                QueryTimePeriodType.Today,
                QueryTimePeriodType.ThisMonth,
                QueryTimePeriodType.ThisQuarter,
                QueryTimePeriodType.ThisYear,
                QueryTimePeriodType.LastQuarter,
                QueryTimePeriodType.LastYear
            };

            SupportedQueryTimePeriodItems = new ObservableCollection<object>();
            foreach (var value in values)
            {
                var model = new DateSelectionOptions
                {
                    QueryTimePeriodType = value
                };

                SupportedQueryTimePeriodItems.Add(model);
            }
        }

        /// <summary>
        /// Wired only to the collection created in the constructor; it keeps the enabled state of
        /// OK, preview and search in step with the selection.
        /// </summary>
        private void SelectedAttachmentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateCommands();
        }

        /// <summary>
        /// Re-queries the three DelegateCommands explicitly, then asks WPF's CommandManager to
        /// re-query any other bound command. Reading the command properties creates them first if
        /// they do not exist yet.
        /// </summary>
        private void InvalidateCommands()
        {
            (OkCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            (FilePreviewCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            (SearchAttachmentsCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

        #region Public Properties

        public ObservableCollection<AttachmentItemModel> Attachments
        {
            get { return _attachments; }
            set { SetProperty(ref _attachments, value); }
        }

        public ObservableCollection<object> SupportedQueryTimePeriodItems
        {
            get { return _supportedQueryTimePeriodItems; }
            set { SetProperty(ref _supportedQueryTimePeriodItems, value); }
        }

        public MuseAttachmentType SelectedAttachmentType
        {
            get { return _selectedAttachmentType; }
            set { SetProperty(ref _selectedAttachmentType, value); }
        }

        public string SelectedAttachmentContentName
        {
            get { return _selectedAttachmentContentName; }
            set { SetProperty(ref _selectedAttachmentContentName, value); }
        }

        public QueryTimePeriodType SelectedQueryTimePeriodType
        {
            get { return _selectedQueryTimePeriodType; }
            set { SetProperty(ref _selectedQueryTimePeriodType, value); }
        }

        /// <summary>
        /// Builds a new array on each read: AnyFile first, then every other value GetEnumList
        /// returns except Text and NotSet, in that order. AnyFile is excluded from the filtered
        /// part so it appears only once.
        /// </summary>
        public Array SupportedAttachmentItems
        {
            get
            {
                var valueList = new List<MuseAttachmentType>
                {
                    MuseAttachmentType.AnyFile
                };

                var excludeList = new List<MuseAttachmentType>
                {
                    MuseAttachmentType.Text,
                    MuseAttachmentType.NotSet
                };

                var result = EnumExtensions.GetEnumList<MuseAttachmentType>()
                    .Where(v => !valueList.Contains(v) && !excludeList.Contains(v));
                valueList.AddRange(result);

                return valueList.ToArray();
            }
        }

        public ObservableCollection<AttachmentItemModel> SelectedAttachments
        {
            get { return _selectedAttachments; }
            set
            {
                // The old collection is unhooked before the swap so a replaced collection no
                // longer drives preview status. The new one is hooked only when SetProperty
                // reports a change and the new value is not null.
                if (_selectedAttachments != null && _selectedAttachments != value)
                {
					_selectedAttachments.CollectionChanged -= SelectedAttachmentsOnCollectionChanged;
                }

                if (SetProperty(ref _selectedAttachments, value) && _selectedAttachments != null)
                {
					_selectedAttachments.CollectionChanged += SelectedAttachmentsOnCollectionChanged;
                }
            }
        }

		private void SelectedAttachmentsOnCollectionChanged(object sender,
			NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// count is null when there is no collection, which falls to the default case together
			// with zero. One item becomes SelectedAttachment; two or more clear it and show a
			// count message, e.g. three selected items format the message with 3.
			var count = SelectedAttachments?.Count;
            switch (count)
			{
				case 1:
					DocumentPreviewStatusTextMessage = string.Empty;
					SelectedAttachment = _selectedAttachments.First();
					break;
                case var _ when count > 1:
                    DocumentPreviewStatusTextMessage = string.Format(Assets.Resources.AttachFromCloudFileXFilesSelected, 
                        count);
                    SelectedAttachment = null;
				    break;
                default:
					DocumentPreviewStatusTextMessage =
						Assets.Resources.AttachFromCloudFileNoFileSelected;
					SelectedAttachment = null;
					break;
			}
		}

        public AttachmentItemModel SelectedAttachment
        {
            get { return _selectedAttachment; }
            set { SetProperty(ref _selectedAttachment, value); }
        }

        public string AttachmentNameSearchText
        {
            get { return _attachmentNameSearchText; }
            set { SetProperty(ref _attachmentNameSearchText, value); }
        }

        public string StatusTextMessage
        {
            get { return _statusTextMessage; }
            set { SetProperty(ref _statusTextMessage, value); }
        }

        public string DocumentPreviewStatusTextMessage
        {
            get { return _documentPreviewStatusTextMessage; }
            set { SetProperty(ref _documentPreviewStatusTextMessage, value); }
        }

        public string DownloadProgressTextMessage
        {
            get { return _downloadProgressTextMessage; }
            set { SetProperty(ref _downloadProgressTextMessage, value); }
        }

        public bool IsDownloading
        {
            get { return _isDownloading; }
            set
            {
                // When the flag changes, the commands are re-queried, so a running download
                // disables preview and OK and, through IsSearchAvailable, search as well.
                if (SetProperty(ref _isDownloading, value, () => IsSearchAvailable))
                {
                    InvalidateCommands();
                }
            }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                // When searching starts or stops, the commands are re-queried so the search button
                // follows IsSearchAvailable.
                if (SetProperty(ref _isSearching, value, () => IsSearchAvailable))
                {
                    InvalidateCommands();
                }
            }
        }

        /// <summary>
        /// Search is available only while connected to the cloud and while neither a search nor a
        /// download is running.
        /// </summary>
        public bool IsSearchAvailable => !IsDownloading && !IsSearching && IsCloudConnected;

        public DataContainerStateNames ListItemsState
        {
            get { return _listItemsState; }
            set { SetProperty(ref _listItemsState, value, () => IsSearchAvailable); }
        }

        #region Commands

        public ICommand FilePreviewCommand
        {
            get
            {
                // Created once on first read. Marks a download as running, cancels any transfer in
                // flight, then downloads the first selected attachment with the preview flag set;
                // the completion handler opens it.
                return _filePreviewCommand ??
                       (_filePreviewCommand =
                           new DelegateCommand(() =>
                           {
                               try
                               {
                                   DownloadProgressTextMessage =
                                       Assets.Resources.AttachFileFromCloudDownloadingPreviewMessage;
                                   // Setting IsDownloading re-queries the commands, disabling
                                   // preview and OK until the download completes.
                                   IsDownloading = true;

                                   // One downloader serves both preview and final download, so a
                                   // previous transfer is cancelled before the new request.
                                   if (_previewDocumentDownloader.IsDownloading)
                                   {
                                       _previewDocumentDownloader.Cancel();
                                   }

                                   // Only the first selected attachment is previewed; the command
                                   // is enabled just for a single selection.
                                   var mailAttachment = SelectedAttachments.First().MailAttachment;
                                   _isPreviewDownload = true;
                                   _previewDocumentDownloader.Download(new[] 
                                   {
                                        mailAttachment
                                   });
                               }
                               catch (Exception e)
                               {
                                   if (Log.IsErrorEnabled)
                                   {
                                       Log.Error("Failed to open file. {0}", e.Message);
                                   }
                                   // IsDownloading is reset after the alert so the commands become
                                   // usable again after a failed start.
                                   _alertService.CreateErrorAlert(Assets.Resources.AttachFileFromCloudDialogTitle,
                                       "Failed to to open file. " + e.Message);
                                   IsDownloading = false;
                               }
                           },
                               () => { return IsFilePreviewEnabled; }));
            }
        }

        private bool IsFilePreviewEnabled
        {
            get
            {
                // Preview needs exactly one selected item and no running download. A blank name
                // leaves preview enabled; otherwise the extension, taken after illegal characters
                // are stripped, must be present and must not be in DisallowedPreviewExtensions,
                // compared in lower case. For example Setup.EXE yields .exe and is refused, and a
                // name with no extension is refused too.
                var result = SelectedAttachments != null && SelectedAttachments.Count == 1 && !(_isDownloading);

                if (result)
                {
                    var attachmentName = SelectedAttachments.First().AttachmentName;
                    if (!string.IsNullOrWhiteSpace(attachmentName))
                    {
                        var extension = Path.GetExtension(attachmentName.RemoveIllegalFileCharacters());
                        result = !(string.IsNullOrWhiteSpace(extension) ||
                                   DisallowedPreviewExtensions.Contains(extension.ToLower()));
                    }
                }

                return result;
            }
        }

        public ICommand SearchAttachmentsCommand
        {
            get
            {
                return _searchAttachmentsCommand ??
                       (_searchAttachmentsCommand = new DelegateCommand(async () =>
                       {
                           // A new search starts from the first page: results, selection, pager
                           // and buffer are all cleared before the query. Only the search text
                           // goes in as file name; the name parameter stays empty.
                           var name = string.Empty;
                           var filename = AttachmentNameSearchText;

                           Attachments.Clear();
                           SelectedAttachments.Clear();
                           _mailAttachmentPager.Reset();
                           _attachmentPageBuffer = new List<AttachmentItemModel>();
                           
                           SelectedAttachment = null;

                           // Both dates stay at their default because the period comes from
                           // SelectedSmartComposeSearchQueryPeriod.
                           var documentSearchParameters = new DocumentSearchParameters(
                               name,
                               filename,
                               SelectedAttachmentType,
                               null,
                               SelectedSmartComposeSearchQueryPeriod,
                               default(DateTime),
                               default(DateTime));

                           await SearchDocumentsAsync(documentSearchParameters);
                       },
                           () => { return IsSearchAvailable; }));
            }
        }

        public ICommand RequestNextPageCommand
        {
            get
            {
                return _requestNextPageCommand ??
                       (_requestNextPageCommand = new DelegateCommand(async () =>
                       {
                           // The command is always executable; this guard skips the request while
                           // a search is running or when neither more mail pages nor buffered
                           // attachments remain. Attachments is not cleared, so the next page is
                           // appended to what is shown, using the current filter values.
                           if (!IsSearching && (_mailAttachmentPager.HasNextEmailPage || _attachmentPageBuffer.Any()))
                           {
                               await
                                   SearchDocumentsAsync(new DocumentSearchParameters(
                                       string.Empty,
                                       AttachmentNameSearchText,
                                       SelectedAttachmentType,
                                       null,
                                       SelectedSmartComposeSearchQueryPeriod,
                                       default(DateTime),
                                       default(DateTime)));
                           }
                       },
                           () => { return true; }));
            }
        }

        public ICommand DateDropDownButtonCommand
        {
            get
            {
                return _dateDropDownButtonCommand ??
                       (_dateDropDownButtonCommand = new DelegateCommand(() =>
                       {
                           // Rebuilding the options each time the drop-down opens also discards
                           // the single FromTo item that PeriodTypeSelectCommand may have put
                           // there.
                           InitializeSupportedDateOptions();
                       },
                           () => { return true; }));
            }
        }

        public ICommand AttachmentTypeSelectCommand
        {
            get
            {
                return _attachmentTypeSelectCommand ??
                       (_attachmentTypeSelectCommand = new DelegateCommand<MenuItem>((MenuItem menuItem) =>
                       {
                           if (menuItem != null && menuItem.DataContext != null)
                           {
                               // The menu item's DataContext must hold a MuseAttachmentType; any
                               // other non-null value makes this cast throw. The display text is
                               // updated together with the type.
                               var selectedAttachmentType = (MuseAttachmentType)menuItem.DataContext;
                               SelectedAttachmentType = selectedAttachmentType;
                               SelectedAttachmentContentName = MuseAttachmentTypeStrings.GetString(selectedAttachmentType);
                           }
                       },
                           (p) => { return true; }));
            }
        }

        public ICommand PeriodTypeSelectCommand
        {
            get
            {
                return _periodTypeSelectCommand ??
                       (_periodTypeSelectCommand = new DelegateCommand<DateSelectionOptions>((e) =>
                       {
                           // A null parameter is ignored. Choosing FromTo replaces the option list
                           // with one DateFromToSelection whose start and end are both the current
                           // time.
                           if (e == null)
                           {
                               return;
                           }
                           SelectedQueryTimePeriodType = e.QueryTimePeriodType;

                           switch (e.QueryTimePeriodType)
                           {
                               case QueryTimePeriodType.FromTo:
                                   SupportedQueryTimePeriodItems = new ObservableCollection<object>();
                                   SupportedQueryTimePeriodItems.Add(
                                       new DateFromToSelection(DateTime.Now, DateTime.Now));
                                   break;
                           }
                       },
                           (p) => { return true; }));
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                return _resetCommand ??
                       (_resetCommand = new DelegateCommand(() =>
                       {
                           // Clears only the name text; type, period and current results stay as
                           // they are.
                           AttachmentNameSearchText = string.Empty;
                       },
                           () => { return true; }));
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return _okCommand ??
                       (_okCommand = new DelegateCommand(() =>
                       {
                           if (SelectedAttachments == null)
                           {
                               return;
                           }

                           // The selection is copied first so the list handed to the downloader
                           // does not change with the UI.
                           var attachments = SelectedAttachments.ToList();

                           try
                           {
                               DownloadProgressTextMessage =
                                   Assets.Resources.AttachFileFromCloudDownloadingDocumentMessage;
                               IsDownloading = true;

                               // The flag is cleared before Download so the completion handler
                               // publishes the result instead of opening a file.
                               _isPreviewDownload = false;

                               if (_previewDocumentDownloader.IsDownloading)
                               {
                                   _previewDocumentDownloader.Cancel();
                               }

                               // Only each model's MailAttachment is sent to the downloader.
                               var mailAttachments = attachments
                                   .Select(model => model.MailAttachment)
                                   .ToList();

                               _previewDocumentDownloader.Download(mailAttachments);
                           }
                           catch (Exception e)
                           {
                               if (Log.IsErrorEnabled)
                               {
                                   Log.Error("Failed to download file. {0}", e.Message);
                               }
                               _alertService.CreateErrorAlert(Assets.Resources.AttachFileFromCloudDialogTitle,
                                   "Failed to download file. " + e.Message);
                               IsDownloading = false;
                           }
                       },
                           () =>
                           {
                               // OK needs at least one selected item and no running download.
                               return SelectedAttachments != null && SelectedAttachments.Count >= 1 &&
                                      !_isDownloading;
                           }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ??
                       (_cancelCommand = new DelegateCommand(() =>
                       {
                           // Disposes first, cancelling any download and search, then publishes a
                           // null result for this view.
                           Dispose(true);

                           EventAggregator.GetEvent<PopupViewResultEvent<IEnumerable<DownloadedMailAttachment>>>().Publish(
                               new PopupViewResultPayload<IEnumerable<DownloadedMailAttachment>>(ViewNames.AttachFileFromCloud, null));
                       },
                           () => { return true; }));
            }
        }

        #endregion

        #endregion

        // Private
        #region Private Methods

        private Task<bool> SearchDocumentsAsync(DocumentSearchParameters documentSearchParameters)
        {
            // Only one search is live at a time: the previous token source is cancelled if it is
            // not already, then replaced.
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
            }

            _cancellationTokenSource = new CancellationTokenSource();

            // The query XML is built from the primary Exchange address and the parameters before
            // the work moves off the UI thread.
            var primaryDomain = Service.Instance.PrimaryExchangeAddress;

            var xmlQueryGenerator = new XmlMuseQueryGenerator(primaryDomain, documentSearchParameters);
            var xmlQueryText = xmlQueryGenerator.XmlMuseQueryDocumentSearch;

            StatusTextMessage = Assets.Resources.AttachFileFromCloudSearchingForFiles;
            DocumentPreviewStatusTextMessage = Assets.Resources.AttachFromCloudFileNoFileSelected;
            // Busy means items already wait in the buffer (a follow-up page); Loading means a
            // search starting from nothing.
            ListItemsState = _attachmentPageBuffer.Any() ? DataContainerStateNames.Busy : DataContainerStateNames.Loading;
            
            // IsSearching is set on the UI thread because its setter re-queries WPF commands.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsSearching = true;
            });

            // The token only stops the delegate from starting if the source is cancelled first;
            // once it runs, cancellation reaches only the batch detail fetch. Every path inside
            // returns false.
            return Task.Run(async () =>
            {
                QueryResult queryResult = null;
                

                try
                {
                    IEnumerable<MailMessage> searchResultMessageList = new List<MailMessage>();

                    // When CanSearch is false no server call is made and only buffered attachments
                    // are paged out.
                    if (_mailAttachmentPager.CanSearch)
                    {
                        var searchText = string.IsNullOrWhiteSpace(documentSearchParameters.Name)
                            ? "Attachment Search"
                            : documentSearchParameters.Name;

                        // The stored page metadata lets the server continue where the last page
                        // ended; the new metadata is saved for the next call.
                        queryResult = Service.Instance.Search(xmlQueryText,
                            name: "Text: " + searchText,
                            nextPageMetadata: _mailAttachmentPager.NextPageMetadata,
                            recent: false);

                        // A null result or a zero total ends the search here; the finally block
                        // still sets the list state.
                        if (queryResult == null)
                        {
                            return false;
                        }
                        _mailAttachmentPager.NextPageMetadata = queryResult.NextPageMetadata;

                        if (queryResult.TotalCount <= 0)
                        {
                            // The empty result is logged only when nothing was buffered from a
                            // previous call.
                            if (Log.IsDebugEnabled && !_attachmentPageBuffer.Any())
                            {
                                Log.Debug("Attach File From Cloud XML Query did NOT return any results.");
                            }
                            return false;
                        }

                        // Null here means the detail fetch failed and was logged inside
                        // GetBatchMailMessageDetails.
                        searchResultMessageList = GetBatchMailMessageDetails(queryResult.Results);
                        
                        if (searchResultMessageList == null)
                        {
                            return false;
                        }
                    }

                    var attachmentModels = new List<AttachmentItemModel>();
                    // Buffered attachments from the previous call come first so order is kept
                    // across pages, and the buffer is emptied once they are moved.
                    if (_attachmentPageBuffer.Any())
                    {
                        attachmentModels.AddRange(_attachmentPageBuffer);
                        _attachmentPageBuffer = new List<AttachmentItemModel>();
                    }

                    // Each message adds its attachments, each model tied to its source message;
                    // messages without an attachment list add nothing.
                    foreach (var x in searchResultMessageList)
                    {
                        if (x.Attachments != null)
                        {
                            attachmentModels.AddRange(AttachmentItemModel.FromEnumerable(x.Attachments, x));
                        }
                    }

                    // Filtered by name, type and period from the parameters; paging counts only
                    // what survives the filter.
                    var filteredAttachments =
                        MailAttachmentFilter.ApplyFilter(attachmentModels, documentSearchParameters).ToList();

                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("Document search operation was completed successfully");
                    }

                    var filteredAttachmentCount = filteredAttachments.Count;
                    var pageSize = _mailAttachmentPager.AttachmentPageSize;

                    // With a page size of 20, 12 filtered items and more mail pages left, the 12
                    // are buffered and the search runs again so the next call starts with them.
                    // With 27 items, items 20 to 26 go to the buffer and 20 are shown. Exactly 20,
                    // or a short page with no mail pages left, is shown whole.
                    if (filteredAttachmentCount < _mailAttachmentPager.AttachmentPageSize)
                    {
                        if (_mailAttachmentPager.HasNextEmailPage)
                        {
                            _attachmentPageBuffer.AddRange(filteredAttachments);

                            // The nested call awaits its own task, so it finishes before this
                            // call's finally block resets IsSearching and the list state.
                            await SearchDocumentsAsync(documentSearchParameters);

                            return false;
                        }
                    }
                    else if (filteredAttachmentCount > pageSize)
                    {
                        // GetRange copies the items after the first page into a new list that
                        // replaces the buffer.
                        _attachmentPageBuffer = filteredAttachments.GetRange(pageSize,
                            filteredAttachments.Count - pageSize);
                        filteredAttachments = filteredAttachments.Take(pageSize).ToList();
                    }

                    // Attachments is bound to the UI, so it is appended on the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Attachments.AddRange(filteredAttachments);
                    });
                }
                catch (OperationCanceledException e)
                {
                    // A newer search cancels this one, so cancellation is logged at debug level
                    // only.
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("Document search operation was cancelled.", e);
                    }
                }
                catch (AggregateException ae)
                {
                    if (Log.IsErrorEnabled)
                    {
                        // Each inner exception is logged on its own.
                        foreach (var ex in ae.InnerExceptions)
                        {
                            Log.Error("Unable to get message details", ex);
                        }
                    }
                }
                catch (Exception e) when (
                    e is ServiceAgentNoNetworkException ||
                    e is ServiceAgentCloudConnectionFailedException)
                {
                    // Network and connection failures are logged only; no alert is shown.
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("Failed to search for documents. " + e.Message + ". " + 
                            Assets.Resources.CloudCommunicationException);
                    }
                }
                catch (Exception e) when (
                    e is ServiceAgentCloudCallFailedException)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("Failed to search for documents. " + e.Message + ". " +
                            Assets.Resources.CloudCommunicationException);
                    }

                    // A failed cloud call is shown to the user with a generic communication
                    // message.
                    _alertService.CreateErrorAlert(Assets.Resources.AttachFileFromCloudDialogTitle,
                        Assets.Resources.CloudCommunicationException);
                }
                catch (Exception e)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("Failed to search for documents. {0}", e.Message);
                    }

                    // Any other failure is shown with the exception's own message.
                    _alertService.CreateErrorAlert(Assets.Resources.AttachFileFromCloudDialogTitle,
                        e.Message);
                }
                finally
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        IsSearching = false;
                        // Empty is shown only when the server reported zero results and nothing
                        // was buffered when the search began, so the state is still Loading.
                        // Otherwise the list shows partial results while buffered items remain, or
                        // shows all.
                        if (queryResult != null && queryResult.TotalCount == 0 &&
                            ListItemsState == DataContainerStateNames.Loading)
                        {
                            ListItemsState = DataContainerStateNames.Empty;
                        }
                        else
                        {
                            ListItemsState = _attachmentPageBuffer.Any()
                                ? DataContainerStateNames.PartialSearchResults
                                : DataContainerStateNames.ShowAll;
                        }
                    });
                }

                return false;
            }, _cancellationTokenSource.Token);
        }

		private IEnumerable<MailMessage> GetBatchMailMessageDetails(IEnumerable<ResultMessage> resultMessages)
        {
            // Null input gives null, which the caller treats as a failed search.
            if (resultMessages == null)
            {
                return null;
            }
            
            try
            {
                var tokens = resultMessages
                    .Select(m => m.Token)
                    .ToList();
	            // Tokens are split into groups of 25 by index, e.g. 60 tokens give groups of 25,
	            // 25 and 10, and each group becomes one batch request.
	            IEnumerable<List<string>> groupedItems = tokens
		            .Select((msg, index) => new
		            {
			            msg,
			            Grp = index / 25
		            })
		            .GroupBy(item => item.Grp, item => item.msg)
		            .Select(result => result.ToList());
	            // Reads the token source current at this moment, so a newer search stops remaining
	            // groups from starting.
	            var parallelOptions = new ParallelOptions
	            {
		            CancellationToken = _cancellationTokenSource.Token
	            };
				// A ConcurrentQueue lets several worker threads add messages at once.
				var messages = new ConcurrentQueue<MailMessage>();
				Parallel.ForEach(groupedItems, parallelOptions, message =>
				{
				    // Groups run concurrently; a group skips its request when cancelled or when
				    // the service is not initialised or not functional, so skipped groups shorten
				    // the result without an error.
				    if (parallelOptions.CancellationToken.IsCancellationRequested || !Service.IsInstanceInitialised 
                        || !Service.Instance.IsServiceFunctional)
                    {
						return;
					}
				    var messageDetails = Service.Instance.GetBatchMailMessages(message, 100);
				    foreach (var messageDetail in messageDetails)
				    {
				        messages.Enqueue(messageDetail);
				    }						
				});
		        // Parallel completion order is arbitrary, so messages are sorted newest first by
		        // ReceivedDate.
		        return messages.ToArray().OrderByDescending(message => message.ReceivedDate);
            }
            catch (AggregateException ae)
            {
                // Failures inside groups arrive as an AggregateException and are logged at debug
                // level. A cancelled token makes Parallel.ForEach throw
                // OperationCanceledException, which falls to the general catch below; both paths
                // return null.
                if (Log.IsDebugEnabled)
                {
                    foreach (var ex in ae.InnerExceptions)
                    {
                        Log.Debug("GetSearchResultMessageBatchDetails - " + ex.Message);
                    }
                }
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Failed to get batch message details. {0}", e.Message);
                }
            }

            return null;
        }

        private void PreviewDocumentDownloaderDownloadCompleted(object sender, DocumentDownloaderArguments e)
        {
            // Runs for both kinds of download. UI state is reset on the dispatcher first; a final
            // download that finished without an aggregate exception publishes the downloaded
            // attachments as the dialog's result.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsDownloading = false;
                DownloadProgressTextMessage = string.Empty;

                if (!_isPreviewDownload && (e.AggregateException == null))
                {
                    EventAggregator.GetEvent<PopupViewResultEvent<IEnumerable<DownloadedMailAttachment>>>().Publish(
                        new PopupViewResultPayload<IEnumerable<DownloadedMailAttachment>>(ViewNames.AttachFileFromCloud, e.DownloadedMailAttachments));
                }
            });

            // Everything below handles preview only; a cancelled or empty result, or a blank path,
            // ends it quietly.
            if (!_isPreviewDownload)
            {
                return;
            }

            if (e.Cancelled || e.DownloadedMailAttachments == null || !e.DownloadedMailAttachments.Any())
            {
                return;
            }

            var filePath = e.DownloadedMailAttachments.First().Path;
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("Opening file for preview.");
            }

            try
            {
                // The file is copied beside the original with PreviewFilePrefix before the
                // extension, e.g. report.pdf to report.preview.pdf, and the copy is opened with
                // its associated program through the shell.
                var newFileName = Path.GetFileNameWithoutExtension(filePath) + "." + PreviewFilePrefix +
                              Path.GetExtension(filePath);

                var fullNewFilePath = Path.Combine(Path.GetDirectoryName(filePath), newFileName);

                // File.Copy without overwrite throws if the target exists, so an older preview
                // copy is deleted first.
                if (File.Exists(fullNewFilePath))
                {
                    File.Delete(fullNewFilePath);
                }

                File.Copy(filePath, fullNewFilePath);
                Process.Start(fullNewFilePath);
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Failed to open file: \"{0}\". {1}", filePath, exception.Message);
                }
                _alertService.CreateErrorAlert(Assets.Resources.AttachFileFromCloudDialogTitle,
                    "Failed to open file. " + exception.Message);
            }
        }

        /// <summary>
        /// Maps the chosen time period to the search period passed to the query.
        /// </summary>
        private SmartComposeSearchQueryPeriod SelectedSmartComposeSearchQueryPeriod => DocumentSearchParameters
            .FromQueryTimePeriodType(SelectedQueryTimePeriodType);

        protected override void OnCloudConnectionStateChanged(object sender, ConnectionStateChangedEventArgs connectionStateChangedEventArgs)
        {
            // Losing the connection resets the dialog on the UI thread; regaining it starts the
            // default search, not one with the user's last filters.
            if (!IsCloudConnected)
            {
                RunOnUiThread(() => Reset());
            }
            else
            {
                SearchDocumentsAsync();
            }
        }

        /// <summary>
        /// Restores default filters and clears results, selection, paging and buffer, leaving the
        /// list in NetworkError with a matching status message.
        /// </summary>
        private void Reset()
        {
            Attachments?.Clear();
            SelectedAttachment = null;
            SelectedAttachments?.Clear();
            _mailAttachmentPager.Reset();
            _attachmentPageBuffer = new List<AttachmentItemModel>();

            AttachmentNameSearchText = null;
            SelectedAttachmentType = MuseAttachmentType.AnyFile;
            SelectedAttachmentContentName = MuseAttachmentTypeStrings.GetString(MuseAttachmentType.AnyFile);
            SelectedQueryTimePeriodType = QueryTimePeriodType.ThisYear;
            ListItemsState = DataContainerStateNames.NetworkError;
            DocumentPreviewStatusTextMessage = Assets.Resources.CouldNotConnectToTheCloud;
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. The downloader is unhooked before cancelling so its
            // completion no longer reaches this view model, then disposed and cleared, and the
            // current search token is cancelled. Failures are logged, not thrown.
            base.Dispose(disposing);

            try
            {
                if (_previewDocumentDownloader != null)
                {
                    _previewDocumentDownloader.DownloadCompleted -= PreviewDocumentDownloaderDownloadCompleted;

                    if (_previewDocumentDownloader.IsDownloading)
                    {
                        _previewDocumentDownloader.Cancel();
                    }
                    _previewDocumentDownloader.Dispose();
                    _previewDocumentDownloader = null;
                }
                if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
                {
                    _cancellationTokenSource.Cancel();
                }
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Failed to cancel attach from cloud operation. {0}", exception.Message);
                }
            }
        }

        #endregion
    }
}
