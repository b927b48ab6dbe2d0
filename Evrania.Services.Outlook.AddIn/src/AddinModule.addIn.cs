/*
 * Decides how an outgoing mail is sent: through Outlook or through the large file share service,
 * with options taken from settings or from a dialog. It also handles the add-in module's lifecycle
 * events. These create the application object once on initialize and the mail item manager on
 * startup complete, and they hook the built-in reply and forward ribbon commands. Ribbon glyphs
 * are reapplied when the Office theme changes, and capability, update and fatal error
 * notifications from the service layer are relayed to the UI. HandleAsLargeFileShare runs a fixed
 * chain of checks, calls one of the two option methods, and then hands the mail to the large file
 * sender. InitializeRibbon runs PostInitializeComponent only until the _postComponentInitialized
 * flag is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using AddinExpress.MSO;
using Core = AddinExpress.MSO;
using AddinExpress.OL;
using Office = Microsoft.Office.Core;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.AddIn.LargeFileSend;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.AddIn.Framework;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.AddIn.Exceptions;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Help;
using Microsoft.Win32;
using System.Windows;
using Evrania.Services.Outlook.AddIn.Modules;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.AddIn
{
    using Outlook = Microsoft.Office.Interop.Outlook;
    using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        #region Private Methods - Range Methods

        /// <summary>
        /// Returns a response that tells the caller whether to let Outlook send, cancel, defer to
        /// the inline response path, or treat the mail as already sent. The checks run in this
        /// order: capability, size limit, LFS request, LFR request, file count, inline shortcut,
        /// service status, incompatible content, options dialog, send. Any exception is reported to
        /// the user and ends in CancelSend.
        /// </summary>
        private LargeFileSendResponse HandleAsLargeFileShare(Outlook.MailItem mailItem, bool mailItemHasPolicyHeaders, bool signOrEncrypt, bool isInlineResponse)
        {
            // When the capability is switched off, the mail goes through Outlook untouched and
            // none of the checks below run.
            if (!CurrentCapabilities.IsHeirarchyEnabled("Application.LargeFileSend"))
                return LargeFileSendResponse.SendViaOutlook;

            // Taken before the try block so that both catch blocks can parent their error dialogs
            // to the same window.
            IntPtr targetInspectorOrExplorerWindowHandle = _app.Utils.GetActiveOutlookWindowHandle();
            try
            {
                //LFS
                bool requestLfs = false;
                var attachmentTypes = LargeFileMailItem.GetAttachmentTypes(mailItem);

                // Large attachments force LFS outright, so the total size limit and the user's
                // toggle are only checked in the else branch.
                if (attachmentTypes == LargeFileMailItem.AttachmentTypes.Large)
                {
                    requestLfs = true;
                }
                else
                {
                    long messageSize = LargeFileMailItem.GetMessageSize(mailItem);
                    // Config values are in megabytes and are converted to bytes. For example, a
                    // limit of 20 gives 20,971,520 bytes, so a 25 MB message is refused with a
                    // warning instead of being offered LFS.
                    if ((LargeFileProxy.Config.SizeLimitMb * 1024 * 1024) < messageSize)
                    {
                        // we have exceeded the maximum sixe limit, so fail and WARN the user
                        BootstrapperFactory.Instance.WindowService.ShowError(Resources.LargeFileSend, Resources.TotalSizeOfTheMessageExceedsLfsLimit, targetInspectorOrExplorerWindowHandle);
                        return LargeFileSendResponse.CancelSend;
                    }

                    // The user's LFS toggle is ignored for inline responses, which then fall
                    // through to the automatic threshold test.
                    if (UserSelectedLfs() && !isInlineResponse)
                    {
                        requestLfs = true;
                    }
                    else if (LargeFileProxy.Config.SizeThresholdMb != 0)
                    {
                        // When No sizeThreshold is set, no permanent LFS switch is done.
                        long sizeThreshold = LargeFileProxy.Config.SizeThresholdMb * 1024 * 1024;
                        // The comparison is inclusive. With a threshold of 10, a message of
                        // exactly 10,485,760 bytes switches to LFS.
                        requestLfs = (messageSize >= sizeThreshold);
                    }
                }

                // LFR
                bool requestLfr = UserSelectedLfr() && !isInlineResponse;

                // Neither LFS nor LFR was requested, so the mail is sent as ordinary Outlook mail
                // without any further checks.
                if (!requestLfs && !requestLfr)
                    return LargeFileSendResponse.SendViaOutlook;

                // validate the file limit count (LFS/LFR previously did this if Large = false)
                int largeFilesCount = LargeFileMailItem.CountLargeFiles(mailItem);
                // For example, with a maximum of 5 and 7 large files, filesToRemove is 2. The
                // plural message is then formatted with (5, 7, 2). With 6 files, the singular
                // message is used.
                if (largeFilesCount > LargeFileProxy.Config.MaxAttachmentsCount)
                {
                    int filesToRemove = (largeFilesCount - LargeFileProxy.Config.MaxAttachmentsCount);
                    BootstrapperFactory.Instance.WindowService.ShowError(
                        Resources.LargeFileSend,
                        string.Format((filesToRemove == 1)
                            ? Resources.LargeFileSendMaximumAttachmentNumberExceededRemoveOne
                            : Resources.LargeFileSendMaximumAttachmentNumberExceededRemoveMany,
                            LargeFileProxy.Config.MaxAttachmentsCount, largeFilesCount, filesToRemove), targetInspectorOrExplorerWindowHandle);
                    return LargeFileSendResponse.CancelSend;
                }

                // If inline response don't allow slow operations or prompts
                if (requestLfs && isInlineResponse)
                {
                    // LFR is always false for inline responses, so only an LFS request reaches
                    // here. The method returns before the service check and any prompts, and the
                    // inline path handles the send.
                    return LargeFileSendResponse.SendViaInlineResponse;
                }

                // If the service status check fails, the send is cancelled before any content
                // checks or option dialogs are shown.
                if (!ValidateServiceStatus(true))
                    return LargeFileSendResponse.CancelSend;

                var isRtfEmail = _app.Utils.IsRtfEmail(mailItem);
                var isFileTypeInCollectionAsEmbedded = requestLfs && LargeFileMailItem.HasOnlyEmbeddedAttachments(mailItem, AddInApplication.Instance.Profile);
                // RTF bodies and mails with only embedded attachments cancel the send. Policy
                // headers and signing or encryption only show a notice, and the send then
                // continues.
                if (mailItemHasPolicyHeaders || signOrEncrypt || isRtfEmail || isFileTypeInCollectionAsEmbedded)
                {
                    if (isRtfEmail)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.LargeFileSend, Resources.LargeFileSendNotSupportedForRTFEmail_Remove, targetInspectorOrExplorerWindowHandle);
                        return LargeFileSendResponse.CancelSend;
                    }
                    if (isFileTypeInCollectionAsEmbedded)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.LargeFileSend, Resources.LargeFileSendNotSupportedForOnlyEmbeddedAttachments, targetInspectorOrExplorerWindowHandle);
                        return LargeFileSendResponse.CancelSend;
                    }
                    if (mailItemHasPolicyHeaders)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.LargeFileSend, Resources.EncryptionAndDeliveryOptionsStationeryDocumentConversionAndAttachment_T, targetInspectorOrExplorerWindowHandle);
                    }
                    if (signOrEncrypt)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.LargeFileSend, Resources.OutlookEncryptionAndSigningNotCompatibleWithLfs, targetInspectorOrExplorerWindowHandle);
                    }
                }

                // Options UI
                bool abortSend = false;
                // Left unassigned here because both option methods assign it through their out
                // parameter on every path.
                LfsMetaData lfsMetaData;
                if (requestLfs)
                {
                    // The LFR flag is passed along so that the send options can combine download
                    // with receive. A pure LFR request uses the receive-only options instead.
                    abortSend = !GetLargeFileSendOptions(requestLfr, out lfsMetaData);
                }
                else
                {
                    abortSend = !GetLargeFileReceiveOptions(out lfsMetaData);
                }

                // Both option methods return false only when their dialog was cancelled (a null
                // result), so this branch means the user backed out.
                if (abortSend)
                {
                    if (log.IsDebugEnabled)
                        log.Debug("LFS: HandleAsLargeFileShare, cancelled by user.");

                    return LargeFileSendResponse.CancelSend;
                }

                if (log.IsDebugEnabled)
                    log.Debug("LFS: Sending Email.  LFS = {0}, LFR = {1}", requestLfs, requestLfr);

                // Send the LRF/LFS order
                var largeFileItem = new LargeFileMailItem(AddInApplication.Instance.Profile, mailItem);
                var lfsMailSender = new LargeFileMailSender(ServiceAgent.Instance.OutlookService);
                // The returned entry id belongs to the copy saved in Sent Items. An empty id
                // raises an alert, but the method still returns MailSent because Send returned
                // normally.
                string entryId = lfsMailSender.Send(AddInApplication.Instance.Profile, largeFileItem, lfsMetaData);

                if (string.IsNullOrWhiteSpace(entryId))
                {
                    BootstrapperFactory.Instance.AlertService.CreateErrorAlert(Resources.LargeFileSend, Resources.Lfs_FailedToSaveOutlookSentItem, null);
                }

                return LargeFileSendResponse.MailSent;
            }
            catch (AddinZeroByteFileException zbex)
            {
                // A zero byte attachment gets its own message from the exception, rather than the
                // generic service failure text.
                if (log.IsErrorEnabled)
                {
                    log.Error("LFS: Zero byte Exception Sending LFS Email.", zbex);
                }
                // A zero byte file was attached.
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.LargeFileSend, zbex.DisplayMessage, targetInspectorOrExplorerWindowHandle);
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("LFS: Exception Sending LFS Email.", ex);
                }
                // .. something else went wrong.
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.LargeFileSend, Resources.UnableToSendEmailViaEvraniaLargeFileSendPleaseCheckThatTheServiceIs_T, targetInspectorOrExplorerWindowHandle);
            }
            // Reached only from the two catch blocks. After an error has been shown, the mail is
            // never passed on to Outlook.
            return LargeFileSendResponse.CancelSend;
        }

        /// <summary>
        /// Returns true with metadata built from settings when no UI is configured, or with the
        /// dialog's result when there is a UI. Returns false only when the dialog returns null. The
        /// mode is ReceiveAndDownload when LFR was also requested, and DownloadOnly otherwise.
        /// </summary>
        private bool GetLargeFileSendOptions(bool requestLfr, out LfsMetaData metaData)
        {
            var settings = LargeFileShareSettings.Current;

            if (!settings.ShowUI)
            {
                // An access key is required unless keyless sharing is allowed. Expiry,
                // notification and link-to-sender values come straight from the current settings.
                metaData = new LfsMetaData(requestLfr ? LfsMetaData.FileShareMode.ReceiveAndDownload : LfsMetaData.FileShareMode.DownloadOnly,
                    (int)settings.DefaultExpiryDays, settings.AllowNotifications, settings.AllowMailLinkToSender, 1, "", "SYSTEM", !settings.AllowKeyless );

                if (log.IsDebugEnabled)
                    log.Debug("LFS: GetLargeFileSendOptions, Show UI = False, Expiry Days = {0}, NotifyOnAccess = {1}, SendLinkToSender = {2}, lfs mode = {3}, , Require Access Key = {4}",
                        metaData.LargeFileExpiryDays.ToString(), metaData.SendDownloadNotification, metaData.SendReceipt, metaData.LargeFileType.ToString(), metaData.ShouldSendPassword);

                return true;
            }

            NavigationParameters parameters = new NavigationParameters();
            // These keys are the contract with the options view, which reads them when navigated
            // to. Renaming one here without changing the view silently drops the value.
            parameters.Add("LfsMailOptions_Settings", settings);
            parameters.Add("LfsMailOptions_RequestLfr", requestLfr);

            // The null-conditional operator allows Utils to be null, in which case the dialog is
            // shown with a null owner handle.
            var windowHandle = AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle();
            metaData = BootstrapperFactory.Instance.ShowViewDialog<LfsMetaData>(
                Resources.LfsMailOptionsView_LargeFileSend_Title,
                ViewNames.LfsMailOptionsView,
                parameters,
                windowHandle,
                SizeToContent.WidthAndHeight,
                ResizeMode.NoResize,
                helpRequestedAction: () =>
                {
                    OnlineHelp.ShowHelp(OnlineHelpAspectId.LargeFileSend);
                });

            // ShowViewDialog yields null when the dialog is closed without confirming, and that
            // result is mapped to false.
            if (metaData != null)
            {
                if (log.IsDebugEnabled)
                    log.Debug("LFS: GetLargeFileSendOptions, Show UI = True, Expiry Days = {0}, NotifyOnAccess = {1}, SendLinkToSender = {2}, lfs mode = {3}, , Require Access Key = {4}",
                        metaData.LargeFileExpiryDays.ToString(), metaData.SendDownloadNotification, metaData.SendReceipt, metaData.LargeFileType.ToString(), metaData.ShouldSendPassword);
                return true;
            }
            else
            {
                //Cancel clicked
                return false;
            }
        }

        /// <summary>
        /// Receive-only counterpart of GetLargeFileSendOptions. Without UI, download notifications
        /// and the link to the sender are forced off, and only the access key rule follows the
        /// settings. The dialog receives the settings but no LFR flag.
        /// </summary>
        private bool GetLargeFileReceiveOptions(out LfsMetaData metaData)
        {
            var settings = LargeFileShareSettings.Current;

            if (!settings.ShowUI)
            {
                metaData = new LfsMetaData(LfsMetaData.FileShareMode.ReceiveOnly,
                    (int)settings.DefaultExpiryDays, false, false, 1, "", "SYSTEM", !settings.AllowKeyless);

                if (log.IsDebugEnabled)
                    log.Debug("LFS: GetLargeFileReceiveOptions, ShowUI = False, Expiry Days = {0}, Require Access Key = {1}",
                        metaData.LargeFileExpiryDays.ToString(), metaData.ShouldSendPassword);

                return true;
            }

            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("LfsMailOptions_Settings", settings);

            var windowHandle = AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle();
            metaData = BootstrapperFactory.Instance.ShowViewDialog<LfsMetaData>(
                Resources.LfsMailOptionsView_LargeFileReceive_Title,
                ViewNames.LfsReceiveMailOptionsView,
                parameters,
                windowHandle,
                SizeToContent.WidthAndHeight,
                ResizeMode.NoResize,
                helpRequestedAction: () =>
                {
                    OnlineHelp.ShowHelp(OnlineHelpAspectId.LargeFileSend);
                });

            if (metaData != null)
            {
                return true;
            }
            else
            {
                //Cancel clicked
                return false;
            }
        }

        #endregion

        #region ADXAddinModule Events

        // Events during IDTExtensibility2 interface method calls
        private void AddinModuleInitialize(object sender, EventArgs e)
        {
            // The null guard keeps setup, the panel registration and the time change subscription
            // to a single run, even if the initialize event fires again.
            if( _app == null )
            {
                _app = new AddInApplication(this, this, adx_outlook_events, InMemoryLog);

                // The offline handler is given the ribbon's online toggle command so that it can
                // refresh that control when the profile's offline state changes.
                var workOfflineUiRefreshmanager = new WorkOfflineHandler(_app.Profile, ui_main_ribbon_toggle_online_command);
                _app.Initialize(workOfflineUiRefreshmanager);

                AddSmartSearchPanel();

                // SystemEvents is static, so this subscription lives as long as the process unless
                // it is removed.
                SystemEvents.TimeChanged += new EventHandler(SystemEvents_TimeChanged);
            }
        }

        private void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            // Drops the cached local time zone, so conversions made after a clock or zone change
            // use the new setting instead of stale data.
            TimeZoneInfo.ClearCachedData();
        }

        private void AddinModuleStartupComplete(object sender, EventArgs e)
        {
            // Created at startup complete rather than on initialize, and it depends on _app, which
            // the initialize handler has already created.
            _mailItemManager = new MailItemManager(this, _app);
        }

        public void AddSmartSearchPanel()
        {
            ui_forms_manager.Items.Add(ui_panel_smart_search);
        }

        public ADXOlFormsManager FormsManager => ui_forms_manager;

        /// <summary>
        /// Each command uses IdMso to intercept a built-in Outlook control and routes its click to
        /// a handler. The mail item commands target the read inspector ribbon and the main ones
        /// target the explorer. Passing this.components ties their disposal to the module's
        /// container. Each call creates a new set of commands.
        /// </summary>
        public void HookRibbonReplyEvents()
        {
            this.ui_mailitem_ribbon_outlook_forward = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_mailitem_ribbon_outlook_forward_as_attachment = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_mailitem_ribbon_outlook_reply = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_mailitem_ribbon_outlook_replyall = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_main_ribbon_outlook_forward = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_main_ribbon_outlook_forward_as_attachment = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_main_ribbon_outlook_reply = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_main_ribbon_outlook_replyall = new AddinExpress.MSO.ADXRibbonCommand(this.components);

            // 
            // ui_mailitem_ribbon_outlook_forward
            // 
            this.ui_mailitem_ribbon_outlook_forward.Id = "adxRibbonCommand_6471bc3601624d8b8c79a3f97876a2df";
            this.ui_mailitem_ribbon_outlook_forward.IdMso = "Forward";
            this.ui_mailitem_ribbon_outlook_forward.Ribbons = AddinExpress.MSO.ADXRibbons.ADXMailRead;
            this.ui_mailitem_ribbon_outlook_forward.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_mailitem_ribbon_outlook_forward_OnAction);
            // 
            // ui_mailitem_ribbon_outlook_forward_as_attachment
            // 
            this.ui_mailitem_ribbon_outlook_forward_as_attachment.Id = "adxRibbonCommand_bffd4ef09eb34316bf1b3e04a1e0a339";
            this.ui_mailitem_ribbon_outlook_forward_as_attachment.IdMso = "ForwardAsAttachment";
            this.ui_mailitem_ribbon_outlook_forward_as_attachment.Ribbons = AddinExpress.MSO.ADXRibbons.ADXMailRead;
            this.ui_mailitem_ribbon_outlook_forward_as_attachment.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_mailitem_ribbon_outlook_forward_as_attachment_OnAction);
            // 
            // ui_mailitem_ribbon_outlook_reply
            // 
            this.ui_mailitem_ribbon_outlook_reply.Id = "adxRibbonCommand_1051e3d23d064a84bb1ec3f1b30f1281";
            this.ui_mailitem_ribbon_outlook_reply.IdMso = "Reply";
            this.ui_mailitem_ribbon_outlook_reply.Ribbons = AddinExpress.MSO.ADXRibbons.ADXMailRead;
            this.ui_mailitem_ribbon_outlook_reply.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_mailitem_ribbon_outlook_reply_OnAction);
            // 
            // ui_mailitem_ribbon_outlook_replyall
            // 
            this.ui_mailitem_ribbon_outlook_replyall.Id = "adxRibbonCommand_4536f0be7a6e435c90fe936533460760";
            this.ui_mailitem_ribbon_outlook_replyall.IdMso = "ReplyAll";
            // Unlike the other intercepted commands, Reply All on the mail item is hooked in both
            // the read and compose inspectors.
            this.ui_mailitem_ribbon_outlook_replyall.Ribbons = (AddinExpress.MSO.ADXRibbons)(AddinExpress.MSO.ADXRibbons.ADXMailRead | AddinExpress.MSO.ADXRibbons.ADXMailCompose);
            this.ui_mailitem_ribbon_outlook_replyall.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_mailitem_ribbon_outlook_replyall_OnAction);
            // 
            // ui_main_ribbon_outlook_forward
            // 
            this.ui_main_ribbon_outlook_forward.Id = "adxRibbonCommand_3471cc3601624d8b8c79a3f97576a2da";
            this.ui_main_ribbon_outlook_forward.IdMso = "Forward";
            this.ui_main_ribbon_outlook_forward.Ribbons = AddinExpress.MSO.ADXRibbons.ADXExplorer;
            this.ui_main_ribbon_outlook_forward.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_main_ribbon_outlook_forward_OnAction);
            // 
            // ui_main_ribbon_outlook_forward_as_attachment
            // 
            this.ui_main_ribbon_outlook_forward_as_attachment.Id = "adxRibbonCommand_9916f159b8b24014a790bbd34b66b5e4";
            this.ui_main_ribbon_outlook_forward_as_attachment.IdMso = "ForwardAsAttachment";
            this.ui_main_ribbon_outlook_forward_as_attachment.Ribbons = AddinExpress.MSO.ADXRibbons.ADXExplorer;
            this.ui_main_ribbon_outlook_forward_as_attachment.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_main_ribbon_outlook_forward_as_attachment_OnAction);
            // 
            // ui_main_ribbon_outlook_reply
            // 
            this.ui_main_ribbon_outlook_reply.Id = "adxRibbonCommand_94cb745b9c9543f3b1a203ee500708be";
            this.ui_main_ribbon_outlook_reply.IdMso = "Reply";
            this.ui_main_ribbon_outlook_reply.Ribbons = AddinExpress.MSO.ADXRibbons.ADXExplorer;
            this.ui_main_ribbon_outlook_reply.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_main_ribbon_outlook_reply_OnAction);
            // 
            // ui_main_ribbon_outlook_replyall
            // 
            this.ui_main_ribbon_outlook_replyall.Id = "adxRibbonCommand_9ee553e9f9e54c9581b89897a6699b86";
            this.ui_main_ribbon_outlook_replyall.IdMso = "ReplyAll";
            this.ui_main_ribbon_outlook_replyall.Ribbons = AddinExpress.MSO.ADXRibbons.ADXExplorer;
            this.ui_main_ribbon_outlook_replyall.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_main_ribbon_outlook_replyall_OnAction);
        }

        /// <summary>
        /// The changes are marshalled through UiScheduler to the UI thread. While the
        /// initialization group is visible, About and Options are disabled. An empty or whitespace
        /// status leaves the previous caption in place. Failures are logged and not rethrown.
        /// </summary>
        public void UpdateRibbonInitializationStatus(bool show, string statusText)
        {
            try
            {
                UiScheduler.UiExecute(() =>
                {
                    ui_main_ribbon_initialization_group.Visible = show;
                    ui_main_ribbon_services_about.Enabled = !show;
                    ui_mailitem_ribbon_compose_services_about.Enabled = !show;
                    ui_mailitem_ribbon_read_services_about.Enabled = !show;
                    ui_main_ribbon_services_options.Enabled = !show;

                    if (string.IsNullOrWhiteSpace(statusText))
                        return;

                    ui_main_ribbon_initialization_text_label_firstline.Caption = statusText;
                }, this);
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                    log.Error("Unable to UpdateRibbonInitializationStatus ", ex);
            }
        }

        /// <summary>
        /// The panel colour and icon theme are updated first, so that the glyphs reapplied by
        /// InitializeRibbon pick up the new theme.
        /// </summary>
        private void AddinModuleOfficeColorSchemeChanged(object sender, OfficeColorScheme theme)
        {
            UpdateSmartSearchPanelBackColour(OutlookSettings.GetOutlookThemeColor());
            Ribbon.UpdateIconTheme(OutlookSettings.GetRibbonIconTheme());
            InitializeRibbon();
        }

        private void InitializeRibbon()
        {
            // Version-specific setup runs until the flag is set, so later theme changes only
            // reapply glyphs.
            if (!_postComponentInitialized)
            {
                PostInitializeComponent();
            }

            Ribbon.SetGlyph(ui_main_ribbon_search_basic);
            // This copy must follow SetGlyph. Otherwise the Outlook search button keeps the glyph
            // from the previous theme.
            ui_main_ribbon_outlook_search_button.Glyph = ui_main_ribbon_search_basic.Glyph;

            Ribbon.SetGlyph(ui_main_ribbon_archive_folders);

            Ribbon.SetGlyph(ui_main_ribbon_gateway_report_spam_phishing_split_button);
            Ribbon.SetGlyph(ui_main_ribbon_gateway_report_spam_phishing_menu);
            Ribbon.SetGlyph(ui_main_ribbon_gateway_report_message_button);
            Ribbon.SetGlyph(ui_main_ribbon_gateway_senders_button);
            Ribbon.SetGlyph(ui_main_ribbon_gateway_senders_manage);
            Ribbon.SetGlyph(ui_main_ribbon_gateway_onholditems);

            Ribbon.SetGlyph(ui_main_ribbon_continuity_mailbox_receiveditems);
            Ribbon.SetGlyph(ui_main_ribbon_continuity_mailbox_sentitems);
            Ribbon.SetGlyph(ui_main_ribbon_continuity_active);

            Ribbon.SetGlyph(ui_main_ribbon_lfs_manager);
            Ribbon.SetGlyph(ui_main_ribbon_large_file_send);
            Ribbon.SetGlyph(ui_main_ribbon_large_file_receive);
            Ribbon.SetGlyph(ui_main_ribbon_lfs_queue_toggle);

            // The mail item block buttons share the senders glyph instead of loading their own, so
            // they change with it on every theme switch.
            ui_mailitem_ribbon_read_gateway_senders_blockaddress.Glyph = ui_main_ribbon_gateway_senders_button.Glyph;
            ui_mailitem_ribbon_read_gateway_senders_blockdomain.Glyph = ui_main_ribbon_gateway_senders_button.Glyph;

            ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Glyph = ui_main_ribbon_gateway_report_spam_phishing_split_button.Glyph;
            ui_mailitem_ribbon_read_gateway_senders_report_message.Glyph = ui_main_ribbon_gateway_report_message_button.Glyph;

            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_gateway_secure_menu);
            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_gateway_stationary_menu);
            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_gateway_documents_menu);
            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_gateway_striplink);
            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_lfs_attach);
            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_toggle_lfs);
            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_request_lfr);
            Ribbon.SetGlyph(ui_mailitem_ribbon_compose_smart_compose_attach);

            Ribbon.SetGlyph(ui_main_ribbon_services_options);
            Ribbon.SetGlyph(ui_main_ribbon_services_help);
            Ribbon.SetGlyph(ui_main_ribbon_services_about);
            Ribbon.SetGlyph(ui_main_ribbon_services_feedback);
            Ribbon.SetGlyph(ui_main_ribbon_security_ttp_recall_message);

            // The compose and read inspector copies mirror the main ribbon's services glyphs,
            // which were set just above.
            ui_mailitem_ribbon_compose_services_feedback.Glyph = ui_main_ribbon_services_feedback.Glyph;
            ui_mailitem_ribbon_compose_services_about.Glyph = ui_main_ribbon_services_about.Glyph;
            ui_mailitem_ribbon_compose_services_help.Glyph = ui_main_ribbon_services_help.Glyph;

            ui_mailitem_ribbon_read_services_help.Glyph = ui_main_ribbon_services_help.Glyph;
            ui_mailitem_ribbon_read_services_feedback.Glyph = ui_main_ribbon_services_feedback.Glyph;
            ui_mailitem_ribbon_read_services_about.Glyph = ui_main_ribbon_services_about.Glyph;
            ui_mailitem_ribbon_read_security_ttp_recall_message.Glyph = ui_main_ribbon_security_ttp_recall_message.Glyph;

            Ribbon.SetGlyph(ui_mailitem_menu_search_2013);
            Ribbon.SetGlyph(ui_mailitem_menu_gateway_user_stubbing_mark_2013);
            Ribbon.SetGlyph(ui_mailitem_menu_gateway_user_stubbing_unmark_2013);
            Ribbon.SetGlyph(ui_mailitem_menu_gateway_senders_2013);
            Ribbon.SetGlyph(ui_mailitem_menu_gateway_senders_report_spam_phishing_2013);
            Ribbon.SetGlyph(ui_mailitem_menu_gateway_report_message_2013);
        }

        /// <summary>
        /// Returns early during registration without setting the flag, so the version-specific work
        /// is retried on a later call. Only the 2010 and 2013 branches change controls. The unknown
        /// case is only logged, and other versions pass through unchanged.
        /// </summary>
        private void PostInitializeComponent()
        {
            if (IsInRegistration)
                return;

            switch (OutlookHelper.OutlookMajorVersion)
            {
                case OutlookVersion.Outlook2010:
                    Dispose2013ContextMenu();
                    break;
                case OutlookVersion.Outlook2013:
                    SetRibbonCaptionToUppercase();
                    break;
                case OutlookVersion.Unknown:
                    InMemoryLog.Add("Unknown outlook version - post initialize component - addin module startup");
                    break;
            }
            _postComponentInitialized = true;
        }

        private void SetRibbonCaptionToUppercase()
        {
            ui_mailitem_ribbon_compose.Caption = Resources.EVRANIA_1;
            ui_main_ribbon.Caption = Resources.EVRANIA_1;
            ui_mailitem_ribbon_read.Caption = Resources.EVRANIA_1;
        }

        private void Dispose2013ContextMenu()
        {
            // The menu's child controls are disposed before the menu itself.
            ui_mailitem_menu_2013.Controls.Dispose();
            ui_mailitem_menu_2013.Dispose();
        }

        /// <summary>
        /// Outside design mode, resources are read for the "en" culture. If that lookup throws, it
        /// falls back to a culture-neutral GetObject call, which can still throw to the caller.
        /// </summary>
        private ImageListStreamer GetImageListStream(ComponentResourceManager resourceManager, string key)
        {
            try
            {
                return DesignMode ? (ImageListStreamer)resourceManager.GetObject(key)
                    : (ImageListStreamer)resourceManager.GetObject(key, CultureInfo.GetCultureInfo("en"));
            }
            catch (Exception)
            {
                return (ImageListStreamer)resourceManager.GetObject(key);
            }
        }
        #endregion

        public IEnumerable<IMsoUiModule> CreateModules()
        {
            var modules = new List<IMsoUiModule>();
            // The continuity module receives the profile's support flag and a wrapper around the
            // ribbon's continuity button, so it can drive that control.
            modules.Add(new ContinuityUiModule(_app.Profile.IsContinuitySupported, new OButton(ui_main_ribbon_continuity_active)));

            return modules;
        }

        public System.Windows.Threading.Dispatcher UiDispatcher => _uiDispatcher;

        /// <summary>
        /// Triggered from the service/controller layer to update capabilities available to the user.
        /// </summary>
        /// <param name="capabilities">Current extension capabilities</param>
        public void UpdateCapabilities(ExtensionCapabilities capabilities)
        {
            // Kept as a thin public entry point so that the service layer does not reach into the
            // private display logic.
            DisplayAddInCapabilities(capabilities);
        }

        public void FatalShutdown(Exception ex)
        {
            // Public relay from the service layer to the module's fatal exit handling.
            FatalErrorExit(ex);
        }

        public void NotifyUpdateAvailable(Evrania.Services.Windows.Interfaces.Data.LatestVersion version)
        {
            // The alert has no title, is not persisted, and also shows as a toast. Responding to
            // it opens the About view, tagged with the update alert as its source.
            BootstrapperFactory.Instance.AlertService.CreateInformationAlert(
                string.Empty,
                $"{string.Format(Resources.ANewVersionOfMSOIsNowAvailableForDownload_FS, version.Version)}",
                persistency: AlertPersistencyMode.None,
                response: () =>
                {
                    ShowAbout(NavigationEventSource.UpdateAvailableAlert);
                }, 
                showToast: true);
        }

        public void UpdateRibbonRecallMessageStatus(bool enabled)
        {
            // Sets the explorer ribbon's recall button directly, without going through
            // UiScheduler.
            ui_main_ribbon_security_ttp_recall_message.Enabled = enabled;
        }
    }
}
