/*
 * Drives the TTP warning panel and protected-preview panel that Outlook shows for the selected or
 * opened mail. Initialize finds the two form regions and hooks the explorer selection and
 * new-inspector events. Each event queues an action on an ActionEventManager, whose
 * LastActionCompleted handler, UpdateOutlookFormRegionView, does the real work. That handler reads
 * the item and gets its TTP data from the message cache or from the item itself. It then fills the
 * shared banner service and shows or hides each panel. The CancellationTokenSource is replaced on
 * every update so that a newer update cancels an older preview fetch, and Dispose undoes the hooks
 * only after a successful Initialize.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Banners;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Ttp.Cache;
using Evrania.Services.Outlook.Ttp.Extensions;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Windows.Interfaces.Data;
using Marshal = System.Runtime.InteropServices.Marshal;
using Exception = System.Exception;
using Action = System.Action;

namespace Evrania.Services.Outlook.Ttp
{
	public partial class TtpAddinManager : ITtpAddinManager
	{
		private readonly ILog _log;

		/// <summary>
		/// Read from the CacheManager singleton on every access. Dispose disposes that same
		/// singleton.
		/// </summary>
		public ITtpMessageCache TtpMessageCache
		{
			get
			{
				return CacheManager.Instance.TtpMessageCache;
			}
		}

		public ITtpService TtpService { get; }

		/// <summary>
		/// Ids given to queued actions. Selection changes pass the literal 1, which matches
		/// SelectionChange. Inspectors opened while several messages were selected get a random id
		/// of at least 100 instead of NewSingleInspector.
		/// </summary>
		private enum EventIds
		{
			Initialization = 0,
			SelectionChange = 1,
			NewSingleInspector = 2,
			NewMultipleInspectors = 100
		}

		/// <summary>
		/// Passed as the delay argument to the ActionEventManager built in Initialize.
		/// </summary>
		private const int MessagePreviewThrottlingDelay = 500;
		private ADXAddinModule _adxAddinModule;
		private ADXOutlookAppEvents _adxOutlookAppEvents;
		/// <summary>
		/// Set by a case-insensitive class-name match in Initialize; either one stays null when no
		/// form item matches.
		/// </summary>
		private ADXOlFormsCollectionItem _ttpWarningPanel;
		private ADXOlFormsCollectionItem _ttpMailPreviewPanel;
		private IAddinModuleUtils _addinModuleUtils;
		private TtpReplyInterceptor _ttpReplyInterceptor;
		private CancellationTokenSource _cancellationTokenSource;
		private bool _isDisposed;
		private bool _initialized;
		/// <summary>
		/// Cleared on every selection change and set again from the explorer's selection count
		/// during the next update. The new-inspector handler reads it to pick the event id.
		/// </summary>
		private bool _multipleMessagesSelected;
		private ActionEventManager<TtpActionEventManagerEventArgs> _actionEventManager;
		private IBannerService _bannerService;

		/// <summary>
		/// Initialize may return at once when TTP is off, but TtpService is still resolved from the
		/// service locator either way.
		/// </summary>
		public TtpAddinManager(ADXAddinModule adxAddinModule, ADXOutlookAppEvents adxOutlookAppEvents, IAddinModuleUtils addinModuleUtils, OutlookProfile outlookProfile)
		{
			_log = Log.Default.GetLogger<TtpAddinManager>();

			Initialize(adxAddinModule, adxOutlookAppEvents, addinModuleUtils, outlookProfile);

			TtpService = ServiceLocator.Current.GetInstance<ITtpService>();
		}

		public void Initialize(ADXAddinModule adxAddinModule, ADXOutlookAppEvents adxOutlookAppEvents, IAddinModuleUtils addinModuleUtils, OutlookProfile outlookProfile)
		{
			// Because this return comes before the argument checks, null arguments are accepted
			// while TTP is disabled, and a second call after a successful one changes nothing.
			if (!TtpCapabilities.Instance.IsTtpEnabled || _initialized)
			{
				return;
			}

			if (_log.IsDebugEnabled)
			{
				_log.Debug($"{nameof(TtpAddinManager)}: Initializing TTP Outlook Integration.");
			}

			if (adxAddinModule == null)
			{
				throw new ArgumentNullException(nameof(adxAddinModule));
			}

			if (adxOutlookAppEvents == null)
			{
				throw new ArgumentNullException(nameof(adxOutlookAppEvents));
			}

			if (addinModuleUtils == null)
			{
				throw new ArgumentNullException(nameof(addinModuleUtils));
			}

			if (outlookProfile == null)
			{
				throw new ArgumentNullException(nameof(outlookProfile));
			}

			_adxAddinModule = adxAddinModule;
			_adxOutlookAppEvents = adxOutlookAppEvents;
			_addinModuleUtils = addinModuleUtils;
			_cancellationTokenSource = new CancellationTokenSource();
			// Built before any handler is hooked, so the selection and inspector handlers below
			// have a manager to queue on.
			_actionEventManager = new ActionEventManager<TtpActionEventManagerEventArgs>(MessagePreviewThrottlingDelay, UiScheduler.UiTaskScheduler);

			_outlookProfile = outlookProfile;
			// The cast goes through object so the compiler accepts it. If the module does not
			// implement IAddInAppUiEvents, it throws InvalidCastException here.
			var addInAppUiEvents = (IAddInAppUiEvents)(object)adxAddinModule;

			var ttpFormRegions = addInAppUiEvents.FormsManager;

			// If more than one item matches the same class name, the last match is kept.
			for(var i = 0; i < ttpFormRegions.Items.Count; i++)
			{
				var formClassName = ttpFormRegions.Items[i].FormClassName;

				if (string.Compare(formClassName, TtpFormClassNames.MailPreviewWarningPanel, StringComparison.OrdinalIgnoreCase) == 0)
				{
					_ttpWarningPanel = ttpFormRegions.Items[i];
				}
				else if (string.Compare(formClassName, TtpFormClassNames.MailPreviewPanel, StringComparison.OrdinalIgnoreCase) == 0)
				{
					_ttpMailPreviewPanel = ttpFormRegions.Items[i];
				}
			}

			_adxOutlookAppEvents.ExplorerSelectionChange += AdxOutlookAppEvents_ExplorerSelectionChange;
			_adxOutlookAppEvents.NewInspector += AdxOutlookAppEventsNewInspector;
			_actionEventManager.LastActionCompleted += UpdateOutlookFormRegionView;

			if (TtpSettings.Current.EnableWarnOnReplySuspiciousMessage)
			{
				_ttpReplyInterceptor = new TtpReplyInterceptor(_adxAddinModule, _adxOutlookAppEvents, _addinModuleUtils, CacheManager.Instance.TtpMessageCache);
			}

			// New mail marked suspicious by its TTP headers is moved to the Suspicious Messages folder.
			if (TtpCapabilities.Instance.IsTtpIpSuspiciousMessageBannerEnabled)
			{
				_ttpInboxMonitor = new TtpInboxMonitor(_adxOutlookAppEvents, _outlookProfile, CacheManager.Instance.TtpMessageCache, TtpInboxMonitorMode.AdxEvents);
				_ttpInboxMonitor.Enabled = true;
			}

			if (TtpCapabilities.Instance.IsTtpProtectedPreviewEnabled || TtpCapabilities.Instance.IsTtpIpSuspiciousMessageBannerEnabled)
			{
				// Queues an initial update for the active explorer, so the message already
				// selected at start-up gets its panels.
				_actionEventManager.QueueAction(new TtpActionEventManagerEventArgs(GetActiveExplorer(), false, (int)EventIds.Initialization, false, false));
			}

			_bannerService = ServiceLocator.Current.GetInstance<IBannerService>();

			// UpdateOutlookFormRegionView returns early while the service agent is not functional;
			// this handler queues another update once it is.
			ServiceAgent.ServiceAgentInitialized += ServiceAgentServiceAgentInitialized;

			// Set last, so an exception from the checks above leaves the manager uninitialized and
			// Dispose then does nothing.
			_initialized = true;
		}

		public bool Initialized { get { return _initialized; } }

		private bool ServiceAgentInitialized
		{
			get { return (ServiceAgent.InstanceInitialised && ServiceAgent.Instance.IsServiceFunctional); }
		}

		/// <summary>
		/// Runs for each completed queued action. The order matters: the previous token is
		/// cancelled first, banners are cleared next, and then the selected item decides whether
		/// the panels are hidden or filled.
		/// </summary>
		private async void UpdateOutlookFormRegionView(object sender, TtpActionEventManagerEventArgs args, bool cancelled)
		{
			if (!ServiceAgentInitialized || args.ItemParentSource == null)
			{
				return;
			}

			// Cancels any preview fetch still running for an earlier selection, since that fetch
			// holds the old source's token.
			ResetCancellationTokenSource();

			_bannerService.RemoveAllBanners();

			// Also refreshes _multipleMessagesSelected from the explorer's selection count.
			var selectedItem = GetSelectedItemDetails(args.ItemParentSource, out var isParentExplorer, out _multipleMessagesSelected, out var isInlineResponse);

			try
			{
				// A non-mail item, a null item after a failed lookup, or an unsent draft hides
				// both panels and stops here.
				var selectedMailItem = selectedItem as MailItem;

				// This may be some other selected object or we are looking at a draft

				if (selectedMailItem == null || !selectedMailItem.Sent)
				{
					_ttpWarningPanel?.Hide(args.ItemParentSource);
					_ttpMailPreviewPanel?.Hide(args.ItemParentSource);

					return;
				}

				if (isInlineResponse)
				{
					// Inline reply is displayed so hide preview and don't do any further mail data processing

					_ttpMailPreviewPanel?.Hide(args.ItemParentSource);

					return;
				}

				// Looked up by EntryID in the cache; the first read of a message parses it through
				// SafeTtpMailItem.
				var ttpMessageData = GetTtpMessageData(selectedMailItem);

				// Returns null when there is no data or no banner is visible. The report-spam
				// action targets the explorer or the inspector, depending on where the item came
				// from.
				var ttpBanners = TtpBannerBuilder.CreateTtpBanners(ttpMessageData, GetReportSpamAction(isParentExplorer));

				_bannerService.AddBanners(ttpBanners);

				// Render the banners in the warning panel

				RenderBanners(args.ItemParentSource, ttpMessageData);

				var messageEntryId = selectedMailItem.EntryID;
				
				// Only suspicious messages get preview data. It is fetched and cached here, and
				// the fetch returns a non-null object, so RenderProtectedPreview finds it on its
				// own cache lookup.
				if (ttpMessageData?.IsSuspicious == true)
				{
					// Check if we already have cached mail preview data to work with

					var ttpMailPreviewData = CacheManager.Instance.TtpMailPreviewDataCache.GetEntry(messageEntryId);

					if (ttpMailPreviewData == null)
					{
						// Mail preview data needs to be retrieved asynchronously

						ttpMailPreviewData = await GetTtpMailPreviewNavigationDataAsync(selectedMailItem, ttpMessageData, _cancellationTokenSource.Token);

						// Cache the mail preview data under this entry id if this is an eligible mail preview message

						if (ttpMailPreviewData != null)
						{
							CacheManager.Instance.TtpMailPreviewDataCache.AddEntry(messageEntryId, ttpMailPreviewData);
						}
					}
				}

				// Based on the TTP message data render the protected preview

				RenderProtectedPreview(args.ItemParentSource, selectedMailItem, ttpMessageData, messageEntryId, args.ActivateForm);
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
				{
					_log.Error($"{nameof(UpdateOutlookFormRegionView)}: Failed to update item view.", ex);
				}
			}
			finally
			{
				// Clean up the selected item object on the thread on which it is created - STA

				ComObj<object>.SafeRelease(selectedItem, false);
			}
		}

		/// <summary>
		/// With banners present, shows the warning panel and passes it the message data and the
		/// total visible banner height as navigation parameters. When Show returns no form,
		/// navigation is skipped. With no banners, the panel is hidden.
		/// </summary>
		private void RenderBanners(object itemParentSource, TtpMessageData ttpMessageData)
		{
			if (_bannerService.BannerCount > 0)
			{
				// Ensure warning panel is visible

				var warningPanelForm = _ttpWarningPanel.Show(itemParentSource);

				if (warningPanelForm == null)
				{
					return;
				}

				var navigationParameters = new NavigationParameters
				{
					{ "TtpMailPreviewData", ttpMessageData },
					{ "TtpFormRegionHeight", _bannerService.TotalVisibleBannerHeight }
				};

				// Navigate the form to the required view by injecting the required TtpMailPreviewData details to view

				_ttpWarningPanel.Navigate(itemParentSource, navigationParameters, false);
			}
			else
			{
				_ttpWarningPanel.Hide(itemParentSource);
			}
		}

		/// <summary>
		/// For a suspicious message, shows the preview panel and navigates it with preview data
		/// taken from the cache, or fetched and cached now. Any other message hides the panel. The
		/// preview data's parent window handle is taken from the form that Show returns.
		/// </summary>
		private async void RenderProtectedPreview(object itemParentSource, MailItem selectedMailItem, TtpMessageData ttpMessageData, string messageEntryId, bool activateForm)
		{
			if (ttpMessageData?.IsSuspicious == true)
			{
				// Check if we already have cached mail preview data to work with

				var ttpMailPreviewData = CacheManager.Instance.TtpMailPreviewDataCache.GetEntry(messageEntryId);
				
				if(ttpMailPreviewData == null)
				{
					// Mail preview data needs to be retrieved asynchronously

					ttpMailPreviewData = await GetTtpMailPreviewNavigationDataAsync(selectedMailItem, ttpMessageData, _cancellationTokenSource.Token);

					// Cache the mail preview data under this entry id if this is an eligible mail preview message

					if (ttpMailPreviewData != null)
					{
						CacheManager.Instance.TtpMailPreviewDataCache.AddEntry(messageEntryId, ttpMailPreviewData);
					}
				}

				// Ensure the mail preview panel is visible

				var mailSafePreview = _ttpMailPreviewPanel.Show(itemParentSource);

				if(mailSafePreview == null)
				{
					return;
				}

				// Setup the the parent window handle if we have it

				if(ttpMailPreviewData != null)
				{
					ttpMailPreviewData.ParentWindowHandle = mailSafePreview.CurrentOutlookWindowHandle;
				}

				var navigationParameters = new NavigationParameters
				{
					{ "TtpMailPreviewData", ttpMailPreviewData }
				};

				// Navigate the form to the required view by injecting the required TtpMailPreviewData details to view

				_ttpMailPreviewPanel.Navigate(itemParentSource, navigationParameters, ttpMessageData.IsSuspicious || activateForm);
			}
			else
			{
				_ttpMailPreviewPanel.Hide(itemParentSource);
			}
		}

		/// <summary>
		/// Captures isExplorer so the report-spam call later names the right event source. The
		/// action does nothing if the module is not an IAddInAppUiEvents.
		/// </summary>
		private Action GetReportSpamAction(bool isExplorer)
		{
			return new Action(() =>
			{
				if (_adxAddinModule is IAddInAppUiEvents addInAppUiEvents)
				{
					if (isExplorer)
					{
						addInAppUiEvents.ReportAsSpamForCurrentMailItems(ReportSpamType.External, OutlookEventSource.Explorer, AnalyticEvents.PhishingRevokedOnPhishingUi);
					}
					else
					{
						addInAppUiEvents.ReportAsSpamForCurrentMailItems(ReportSpamType.External, OutlookEventSource.Inspector, AnalyticEvents.PhishingRevokedOnPhishingUi);
					}
				}
			});
		}

		/// <summary>
		/// Tries the cache by EntryID first. On a miss it reads the data through SafeTtpMailItem
		/// and caches it only when non-null, so a message without TTP data is read again on every
		/// selection.
		/// </summary>
		private TtpMessageData GetTtpMessageData(MailItem selectedMailItem)
		{
			if (selectedMailItem == null)
			{
				return null;
			}

			var entryId = selectedMailItem.EntryID;
			var ttpMessageData = TtpMessageCache.GetEntry(entryId);

			if (ttpMessageData != null)
			{
				return ttpMessageData;
			}

			using (var safeTtpMailItem = new SafeTtpMailItem(selectedMailItem, true))
			{
				ttpMessageData = safeTtpMailItem.TtpMessageData;

				if (ttpMessageData != null)
				{
					CacheManager.Instance.TtpMessageCache.AddEntry(entryId, ttpMessageData);
				}
			}

			return ttpMessageData;
		}

		/// <summary>
		/// Creates a cold task and starts it on the UI task scheduler, so the Outlook item is read
		/// there rather than on a pool thread. The token is also passed to the attachment read.
		/// Failures are logged and a result still comes back, holding only the fields set before
		/// the error plus the data given to its constructor.
		/// </summary>
		public Task<TtpMailPreviewData> GetTtpMailPreviewNavigationDataAsync(MailItem selectedMailItem, TtpMessageData ttpMessageData, CancellationToken cancellationToken)
		{
			var task = new Task<TtpMailPreviewData>(() =>
			{
				var ttpMailPreviewData = new TtpMailPreviewData(ttpMessageData);

				try
				{
					using (var safeTtpMailItem = new SafeTtpMailItem(_outlookProfile, selectedMailItem, true))
					{
						ttpMailPreviewData.HtmlBody = safeTtpMailItem.HtmlBody;
						ttpMailPreviewData.Subject = safeTtpMailItem.TtpMessageData?.Subject;
						// A missing received time becomes DateTime.MinValue.
						ttpMailPreviewData.ReceivedDate = safeTtpMailItem.TtpMessageData?.ReceivedDateTime ?? DateTime.MinValue;
						ttpMailPreviewData.From = safeTtpMailItem.TtpMessageData?.Sender;
						ttpMailPreviewData.To = safeTtpMailItem.TtpMessageData?.To;
						ttpMailPreviewData.Cc = safeTtpMailItem.TtpMessageData?.Cc;
						ttpMailPreviewData.Bcc = safeTtpMailItem.TtpMessageData?.Bcc;
						// The HTML body is read first because the attachment call takes it as an
						// argument.
						ttpMailPreviewData.Attachments = safeTtpMailItem.GetTtpAttachments(true, ttpMailPreviewData.HtmlBody, cancellationToken);
					}
				}
				catch (Exception ex)
				{
					if (_log.IsErrorEnabled)
					{
						_log.Error("UpdateItemView: Failed to update item view.", ex);
					}
				}

				return ttpMailPreviewData;
			}, cancellationToken);

			task.Start(UiScheduler.UiTaskScheduler);

			return task;
		}

		/// <summary>
		/// Cancels the old source before replacing it, so work holding the old token sees
		/// cancellation while new work gets a fresh token.
		/// </summary>
		private void ResetCancellationTokenSource()
		{
			Cancel();

			_cancellationTokenSource = new CancellationTokenSource();
		}

		private void Cancel()
		{
			// Does nothing when there is no source or it is already cancelled. An exception thrown
			// by Cancel, for example from a registered callback, is logged rather than rethrown.
			if (_cancellationTokenSource == null || _cancellationTokenSource.IsCancellationRequested)
			{
				return;
			}

			try
			{
				_cancellationTokenSource.Cancel();
			}
			catch (Exception e)
			{
				if (_log.IsErrorEnabled)
				{
					_log.Error($"{nameof(TtpAddinManager)}: Failed to cancel.", e);
				}
			}
		}

		/// <summary>
		/// Returns null when the host application is null or the call fails, logging the failure;
		/// GetActiveInspector and GetActiveWindow follow the same pattern.
		/// </summary>
		private Explorer GetActiveExplorer()
		{
			try
			{
				// Obtain the current active explorer

				return ((_Application)_adxAddinModule.HostApplication)?.ActiveExplorer();
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
				{
					_log.Error("GetCurrentExplorer: Failed to get the current active explorer.", ex);
				}
			}

			return null;
		}

		public Inspector GetActiveInspector()
		{
			try
			{
				// Obtain the current active inspector

				return ((_Application)_adxAddinModule.HostApplication)?.ActiveInspector();
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
				{
					_log.Error($"{nameof(GetActiveInspector)}: Failed to get the current active inspector.", ex);
				}
			}

			return null;
		}

		public object GetActiveWindow()
		{
			try
			{
				// Obtain the current active window

				return ((_Application) _adxAddinModule.HostApplication)?.ActiveWindow();
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
				{
					_log.Error($"{nameof(GetActiveWindow)}: Failed to get the current active window.", ex);
				}
			}

			return null;
		}

		/// <summary>
		/// The outputs are set to false first so they hold defined values if a COM call throws. An
		/// explorer yields its selected item, whether more than one item is selected, and whether
		/// an inline response is open. An inspector yields its current item, and any other source
		/// returns null. On an error, whatever item was obtained so far is returned, possibly null.
		/// </summary>
		private object GetSelectedItemDetails(object itemParentSource, out bool isParentExplorer, out bool multipleMessagesSelected, out bool isInlineResponse)
		{
			object selectedItem = null;

			isParentExplorer = false;
			multipleMessagesSelected = false;
			isInlineResponse = false;

			try
			{
				if (itemParentSource is Explorer parentExplorer)
				{
					isParentExplorer = true;

					selectedItem = parentExplorer.GetSelectedItem(out var itemCount);

					multipleMessagesSelected = itemCount > 1;

					isInlineResponse = parentExplorer.IsInlineResponse();
				}
				else if (itemParentSource is Inspector inspector)
				{
					selectedItem = inspector.CurrentItem;
				}
				else
				{
					return null;
				}
			}
			catch (InvalidComObjectException)
			{
				if (_log.IsDebugEnabled)
				{
					_log.Debug("GetSelectedItemFromParent: Unable to update selected item because explorer was closed. Multiple explorer windows are not supported.");
				}
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
				{
					_log.Error("GetSelectedItemFromParent: Unable to update selected item view. " + ex.Message);
				}
			}

			return selectedItem;
		}

		/// <summary>
		/// Ignores the event before Initialize has stored the module, or while the service is not
		/// functional. Otherwise it queues an initialization update for the active explorer.
		/// </summary>
		private void ServiceAgentServiceAgentInitialized(ServiceAgent serviceAgent)
		{
			if (_adxAddinModule == null)
			{
				return;
			}

			if (!serviceAgent.IsServiceFunctional)
			{
				return;
			}

			_actionEventManager.QueueAction(new TtpActionEventManagerEventArgs(GetActiveExplorer(), false, (int)EventIds.Initialization, false, false));
		}

		private void AdxOutlookAppEvents_ExplorerSelectionChange(object sender, object explorer)
		{
			_multipleMessagesSelected = false;
			// The literal 1 is EventIds.SelectionChange.
			_actionEventManager.QueueAction(new TtpActionEventManagerEventArgs(explorer, true, 1, false, false));
		}

		private void AdxOutlookAppEventsNewInspector(object sender, object inspector, string folderName)
		{
			// This method will be called twice if two messages are selected and opened with the keyboard

			if (_multipleMessagesSelected)
			{
				// Each inspector opened from a multiple selection gets its own random id of 100 or
				// more, rather than the single shared NewSingleInspector value of 2.
				_actionEventManager.QueueAction(new TtpActionEventManagerEventArgs(inspector, true, RandomInteger(100, int.MaxValue), false, false));
			}
			else
			{
				_actionEventManager.QueueAction(new TtpActionEventManagerEventArgs(inspector, true, (int)EventIds.NewSingleInspector, false, false));
			}
		}

		/// <summary>
		/// Draws a uniform 32-bit value and rejects uint.MaxValue, so key / 4294967295.0 stays
		/// below 1 and the result stays below max. With min 100, key 0 gives 100. Key 2147483648
		/// gives 100 + 2147483547 × 0.5000000001, which truncates to 1073741873.
		/// </summary>
		private int RandomInteger(int min, int max)
		{
			var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
			var key = uint.MaxValue;

			while (key == uint.MaxValue)
			{
				var scratch = new byte[4];
				rng.GetBytes(scratch);
				key = BitConverter.ToUInt32(scratch, 0);
			}

			return (int)(min + (max - min) * (key / 4294967295.0));
		}

		private void UpdateRibbonRecallMessageStatus(bool enabled)
		{
			var addInAppUiEvents = _adxAddinModule as IAddInAppUiEvents;

			addInAppUiEvents?.UpdateRibbonRecallMessageStatus(enabled);
		}

		/// <summary>
		/// Runs only after a successful Initialize and only until a disposal succeeds. Handlers are
		/// removed first so no new actions are queued during teardown, and the reply interceptor is
		/// released only when it is connected. _isDisposed is set only after every step succeeds,
		/// so a later call tries again after a logged failure.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed || !_initialized)
			{
				return;
			}

			if (_log.IsDebugEnabled)
			{
				_log.Debug($"{nameof(TtpAddinManager)}: Disposing Add-in TTP Manager.");
			}

			try
			{
				_adxOutlookAppEvents.ExplorerSelectionChange -= AdxOutlookAppEvents_ExplorerSelectionChange;
				_adxOutlookAppEvents.NewInspector -= AdxOutlookAppEventsNewInspector;

				if (_ttpReplyInterceptor != null && _ttpReplyInterceptor.IsConnected)
				{
					_ttpReplyInterceptor.RemoveConnection();

					_ttpReplyInterceptor = null;
				}

				_ttpInboxMonitor?.Dispose();
				_ttpInboxMonitor = null;

				ServiceAgent.ServiceAgentInitialized -= ServiceAgentServiceAgentInitialized;

				Cancel();

				if (_actionEventManager != null)
				{
					_actionEventManager.LastActionCompleted -= UpdateOutlookFormRegionView;
					_actionEventManager.Cancel();
					_actionEventManager.Dispose();
					_actionEventManager = null;
				}

				// Disposes the shared CacheManager singleton that both the message cache and the
				// preview cache come from.
				CacheManager.Instance.Dispose();

				_isDisposed = true;
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
				{
					_log.Error($"{nameof(Dispose)}: Failed to dispose the TTP Add-in Manager", ex);
				}
			}
		}
	}
}
