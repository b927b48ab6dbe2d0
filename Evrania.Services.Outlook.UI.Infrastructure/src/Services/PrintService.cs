/*
 * Runs a print preview of the selected mail messages in the background. ExecutePrintPreview claims
 * the run under a lock, creates fresh cancellation and pause token sources, and starts
 * ExecutePrintPreviewInternal on the thread pool. That method shows a print progress alert,
 * fetches the preview content from the mail message action service, and hands it to a hidden web
 * browser on the UI dispatcher. When the browser finishes navigating, its AfterNavigating handler
 * prints and then centers the preview dialog. Cancelling the progress alert pauses the run while
 * the user confirms, then either cancels the current token source or resumes.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.AsyncOperations;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Exported as a shared MEF part, so every importer gets the same instance and the same
    /// IsPreviewing state.
    /// </summary>
    [Export(typeof(IPrintService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrintService : BindableBase, IPrintService, IDisposable
    {
        private static readonly ILog Log = Logging.Log.Default.GetLogger<PrintService>();

        [ImportingConstructor]
        public PrintService(IBootstrapperService bootstrapperService,
            IWindowService windowService,
            IMailMessageActionService mailMessageActionService,
            IAlertService alertService,
            IConnectivityService connectivityService,
            IHelpService helpService
        )
        {
            BootstrapperService = bootstrapperService;
            WindowService = windowService;
            AlertService = alertService;
            MailMessageActionService = mailMessageActionService;
            HelpService = helpService;

            // Acts only on print alerts, outside shutdown, and when no confirmation is already
            // open for that alert; all other cancel requests are ignored.
            AlertService.CancelProgress += progressAlert =>
            {
                if (BootstrapperService.IsShuttingDown)
                {
                    return;
                }

                if (progressAlert.Type != ProgressAlertType.Print)
                {
                    return;
                }

                if (progressAlert.IsCancelling)
                {
                    return;
                }

                // Marking the alert as cancelling before the dialog opens makes a second cancel
                // click return early instead of opening another confirmation.
                progressAlert.IsCancelling = true;

                // The background run awaits this pause token before fetching and passes it on to
                // the fetch, so it is held while the confirmation is shown.
                _pauseTokenSource.IsPaused = true;

                // A true result means the user chose to cancel; the token source cancelled is
                // whichever one the current run created, read from the field.
                if (windowService.ShowConfirmation(Resources.Print, Resources.Print_CancelThisPrintPreview,
                    Application.Current.MainWindow))
                {
                    _cancellationTokenSource.Cancel();

                    // IsCancelled stops the run's clearProgressAlert from clearing the alert a
                    // second time after it is cleared here.
                    progressAlert.IsCancelled = true;

                    AlertService.ClearProgressAlert(progressAlert);
                    AlertService.CreateInformationAlert(Resources.Print,
                        Resources.Print_PreviewHasBeenCancelled, AlertPersistencyMode.Timed,
                        null, true);
                }
                else
                {
                    // Resetting the flag lets the user ask to cancel again later.
                    progressAlert.IsCancelling = false;
                }

                // Resumes the run in both branches; after a confirmed cancel it sees the cancelled
                // token at its next check and returns.
                _pauseTokenSource.IsPaused = false;
            };

            // A single off-screen browser renders the preview HTML; it is held in a static field.
            _webControlOffScreen = new OffScreenWebBrowser();

            // Fires after the browser navigates; once the current run is cancelled, nothing is
            // printed.
            _webControlOffScreen.AfterNavigating += ((sender, args) =>
            {
                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                _webControlOffScreen.Print();

                // Centering is queued at background priority with the run's token, so a cancel
                // before it runs drops the queued work.
                Dispatcher.CurrentDispatcher.InvokeAsync(async () =>
                   {
                       await windowService.CenterPrintPreviewDialog(_cancellationTokenSource.Token,
                           _webControlOffScreen.Context.PrintPreviewParentWindow);
                   }, DispatcherPriority.Background, _cancellationTokenSource.Token);
            });
        }

        public IBootstrapperService BootstrapperService { get; private set; }
        public IWindowService WindowService { get; private set; }
        IAlertService AlertService { get; set; }
        IMailMessageActionService MailMessageActionService { get; set; }
        private IHelpService HelpService { get; set; }

        /// <summary>
        /// Any data context other than MessageDetailsItemViewModel yields false, as does an empty
        /// or missing selection, an item viewer that is already printing, or a preview already in
        /// progress.
        /// </summary>
        public bool CanExecutePrintPreview(IDataItemViewModel dataContext, Window parentWindow)
        {
            var selectedItemsCheck = false;

            if (dataContext is MessageDetailsItemViewModel dataContext1)
            {
                var itemViewer = dataContext1;

                // The null check comes first so Count is never read on a null collection.
                selectedItemsCheck = itemViewer.SelectedListItems != null &&
                    itemViewer.SelectedListItems.Count >= 1 &&
                    !itemViewer.IsPrinting;
            }

            return !IsPreviewing && selectedItemsCheck;
        }


        public void ExecutePrintPreview(IDataItemViewModel dataContext, Window parentWindow)
        {
            // The lock covers claiming the run and replacing the token sources, so each run gets
            // fresh sources and no second run starts while one is previewing.
            lock (_printPreviewLockObject)
            {                
                if (IsPreviewing)
                {
                    return;
                }

                IsPreviewing = true;
                _pauseTokenSource = new PauseTokenSource();
                _cancellationTokenSource = new CancellationTokenSource();
                // Capturing the tokens locally ties this run to its own sources even after a later
                // run replaces the fields.
                var cancellationToken = _cancellationTokenSource.Token;
                var pauseToken = _pauseTokenSource.Token;
                // The started task is not awaited, so this method returns before the preview is
                // ready.
                Task.Run(
                    async () =>
                    {
                        await ExecutePrintPreviewInternal(dataContext,
                            parentWindow,
                            cancellationToken,
                            pauseToken);
                    });
            }
        }

        /// <summary>
        /// Every early return or exception reaches the outer finally, which clears IsPreviewing so
        /// a new preview can start; the inner catch logs, clears the progress alert and rethrows.
        /// </summary>
        async Task ExecutePrintPreviewInternal(IDataItemViewModel dataContext,
            Window parentWindow,
            CancellationToken cancellationToken,
            PauseToken pauseToken)
        {
            try
            {
                // Stays null until the progress alert exists, so an exception before that point
                // has no alert to clear.
                Action clearProgressAlert = null;
                try
                {
                    // Runs only once ExecutePrintPreview has claimed the preview; an unclaimed
                    // call returns and the finally block leaves IsPreviewing false.
                    if (!IsPreviewing)
                    {
                        return;
                    }

                    if (!(dataContext is MessageDetailsItemViewModel itemViewer))
                    {
                        return;
                    }

                    var selectedItems = itemViewer.SelectedListItems;

                    if (!selectedItems.Any())
                    {
                        return;
                    }

                    IsPreviewing = true;


                    // Starts the progress alert at 0 with type Print, which is the only type the
                    // constructor's cancel handler reacts to.
                    var progressAlert = AlertService.CreateProgressAlert(Resources.Print,
                        Resources.Print_PreparingContentsForPrint, "", 0, ProgressAlertType.Print);
                    // Skips clearing when the cancel handler has already cleared the alert and
                    // marked it cancelled.
                    clearProgressAlert = () =>
                    {
                        if (!progressAlert.IsCancelled)
                        {
                            AlertService.ClearProgressAlert(progressAlert);
                        }
                    };

                    // Waits here while a cancel confirmation is open; the token check that follows
                    // ends the run before the fetch if the user confirmed.
                    await pauseToken.WaitWhilePausedAsync();

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Each selected item is cast to MessageListItemViewModel to take its Token; an
                    // item of another type fails the cast when the sequence is enumerated.
                    var getPrintPreviewAsync = this.MailMessageActionService.GetPrintPreviewAsync(
                                selectedItems.Select(m => ((MessageListItemViewModel)m).Token), progressAlert,
                                cancellationToken, pauseToken);
                    var message = await getPrintPreviewAsync;

                    // Checked again because a cancel can be confirmed while the fetch is awaited.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    
                    // The message is formatted from the same Value, so it reports 90 here and 100
                    // once the browser context is set.
                    progressAlert.Value = 90;
                    progressAlert.Message = string.Format(Resources.Print_CompletionProgress, progressAlert.Value);

                    HtmlContext printPreviewHtmlContent;

                    printPreviewHtmlContent = new HtmlContext(message,
                                    true,
                                    "edge",
                                    "UTF-8",
                                    parentWindow)
                                    {CancellationToken = cancellationToken};

                    // Setting the browser context happens on the UI thread; Invoke blocks this
                    // pool thread until it is done, and the token is passed as the delegate's
                    // argument for one last check.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action<CancellationToken>)
                        (cancellationTokenArg =>
                        {
                            if (cancellationTokenArg.IsCancellationRequested)
                            {
                                return;
                            }

                            _webControlOffScreen.Context = printPreviewHtmlContent;
                            
                            progressAlert.Value = 100;

                            progressAlert.Message = string.Format(Resources.Print_CompletionProgress,
                            progressAlert.Value);

                        }), cancellationToken);

                    // Cleared here on success; on failure the catch clears it through
                    // clearProgressAlert.
                    AlertService.ClearProgressAlert(progressAlert);
                    
                }
                catch (Exception ex)
                {
                    Log.Error("An exception occured while setting the Print Preview context.", ex);

                    clearProgressAlert?.Invoke();

                    // Rethrown after logging so the fault ends the task started by
                    // ExecutePrintPreview.
                    throw;
                }
            }
            finally
            {
                // Reset on every exit path, including cancels and early returns.
                IsPreviewing = false;
            }
        }
        bool _isPreviewing;
        /// <summary>
        /// Replaced on each run; the constructor's handlers read this field, so they act on the
        /// latest run's source.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource;
        readonly object _printPreviewLockObject = new object();
        PauseTokenSource _pauseTokenSource;
        static OffScreenWebBrowser _webControlOffScreen;

        /// <summary>
        /// SetProperty raises PropertyChanged only when the value changes, so bindings see each
        /// start and end of a preview.
        /// </summary>
        public bool IsPreviewing
        {
            get
            {
                return _isPreviewing;
            }

            set
            {
                SetProperty(ref _isPreviewing, value);
            }
        }

        #region Dispose Support

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposeUnmanaged)
        {
            // Disposes the static browser that the constructor created.
            if (disposeUnmanaged)
            {
                _webControlOffScreen.Dispose();
            }
        }

        #endregion
    }
}
