/*
 * Handles the add-in's Outlook ribbon clicks and decides which custom form regions Outlook may
 * create. Inspector handlers first check service status, then record analytics, then update ribbon
 * toggle states, and only then show or hide the inspector form region. The form-creation filter
 * later reads those same toggle Pressed values. Smart compose dialogs live in a dictionary keyed
 * by inspector identifier, and entries are removed on un-toggle or on the dialog's inspector-close
 * event. COM objects taken from inspectors and items are released explicitly once each handler is
 * done with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.SmartCompose;
using Evrania.Services.Outlook.SmartCompose.Downloaders;
using Evrania.Services.Outlook.SmartCompose.Settings;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.AddIn.LargeFileSend;
using Evrania.Services.Outlook.Ttp;
using Evrania.Services.Outlook.Ttp.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using IWindowService = Evrania.Services.Outlook.UI.Infrastructure.Services.IWindowService;

namespace Evrania.Services.Outlook.AddIn
{
    public partial class AddinModule
        : ADXAddinModule,
        IAddInAppUiEvents
    {
        #region UI Action Methods

        void Inspector_ReportMessage_Click(object sender, IRibbonControl control, bool pressed)
        {
            // Marks the open item for spam training, tagging the report with the inspector ribbon
            // as its source and its analytics event.
            ReportAsSpamForCurrentMailItems(ReportSpamType.TrainAsSpam, OutlookEventSource.InspectorRibbon,
                                            AnalyticEvents.InspectorRibbonReportEvent);
        }

        void Explorer_Help_Click(object sender, IRibbonControl control, bool pressed)
        {
            ShowHelp(OnlineHelpAspectId.Platform, AnalyticEvents.ExplorerRibbonHelpButtonEvent);
        }

        void Explorer_Lfs_Manager_Click(object sender, IRibbonControl control, bool pressed)
        {
            LfsManageSentItems();
        }

        void Explorer_Lfs_Pause_Click(object sender, IRibbonControl control, bool pressed)
        {
            // When the service check fails, the queue toggle is un-pressed if it is shown, so the
            // button does not look paused while nothing changed.
            if(!this.ValidateServiceStatus())
            {
                if(ui_main_ribbon_lfs_queue_toggle != null && ui_main_ribbon_lfs_queue_toggle.Visible)
                {
                    ui_main_ribbon_lfs_queue_toggle.Pressed = false;
                }

                return;
            }

            TrackEvent(AnalyticEvents.ExplorerRibbonLfsTogglePauseEvent);
            // Pressed means paused, so the queue is enabled with the inverse: pressing the toggle
            // (pressed = true) calls LfsEnableUploadQueue(false).
            LfsEnableUploadQueue(!pressed);
        }

        void Explorer_Large_File_Send_Click(object sender, IRibbonControl control, bool pressed)
        {
            this.LargeFileSendCreateNewEmail();
        }

        void Explorer_Large_File_Receive_Click(object sender, IRibbonControl control, bool pressed)
        {
            this.LargeFileReceiveCreateNewEmail();
        }

        void Inspector_Large_File_Receive_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (!this.ValidateServiceStatus())
            {
                return;
            }

            TrackEvent(AnalyticEvents.InspectorRibbonRequestLargeFileReceiveEvent);
            // Ribbon states are updated before the region is shown, because form-region creation
            // reads the toggle Pressed values.
            UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.LargeFileReceive);
            ShowInspectorFormRegion(pressed, InspectorRegionMode.LargeFileReceive);
        }

        void Inspector_Large_File_Send_Click(object sender, IRibbonControl control, bool pressed)
        {
            if(!this.ValidateServiceStatus())
            {
                return;
            }

            TrackEvent(AnalyticEvents.InspectorRibbonToggleLargeFileSendEvent);

            // Becomes false only when the user declines to strip large attachments; in that case
            // the toggle is re-pressed and the region is left as it was.
            var attachmentsAreRetained = true;

            // The large-attachment check applies only when the toggle is being turned off.
            if (!pressed)
            {
                var inspector = this._app.Utils.GetActiveInspectorFromOOM();
                var currentItem = inspector?.CurrentItem;
                // The inspector is released as soon as its current item is taken; the item itself
                // stays held until it is released below.
                ComObj<object>.SafeRelease(inspector, true);
                if (currentItem != null)
                {
                    var mailItem = currentItem as MailItem;
                    if(mailItem != null && LargeFileMailItem.ContainsLargeFiles(mailItem))
                    {
                        IWindowService windowsService = BootstrapperFactory.Instance.WindowService;
                        // The confirmation is parented to the current inspector window, or to
                        // IntPtr.Zero when no handle is available.
                        var result = windowsService.ShowConfirmation(Resources.LargeFileSend,
                            Resources.LargeFileSendNeedToRemoveAttachments,
                            AddInApplication.Instance.Utils?.GetCurrentInspectorHandle()?.Handle ?? IntPtr.Zero);

                        if(result)
                        {
                            LargeFileMailItem.RemoveLargeFiles(mailItem);
                        }
                        else
                        {
                            attachmentsAreRetained = false;
                            // Restores the pressed state the user just clicked away, keeping the
                            // ribbon consistent with the attachments that remain.
                            ui_mailitem_ribbon_compose_toggle_lfs.Pressed = true;
                        }
                    }

                    // Released whether or not the item was a MailItem.
                    ComObj<object>.SafeRelease(currentItem, true);
                }
            }

            if (attachmentsAreRetained)
            {
                UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.LargeFileSend);
                ShowInspectorFormRegion(pressed, InspectorRegionMode.LargeFileSend);
            }
        }

        void Inspector_Smart_Compose_AttachFromCloud_Click(object sender, IRibbonControl control, bool pressed)
        {
            if(!this.ValidateServiceStatus())
            {
                return;
            }

            TrackEvent(AnalyticEvents.InspectorRibbonToggleAttachFilesEvent);

            // The dialog receives the document policies under the "AttachFileFromCloud" key.
            var navigationParameters = new NavigationParameters{{"AttachFileFromCloud", _app.DocumentPolicies}};
            var parentWindowHandle = AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle();
            var attachments = BootstrapperFactory.Instance.ShowViewDialog<IEnumerable<DownloadedMailAttachment>>(Resources.AttachFileFromCloudDialogTitle,
                ViewNames.AttachFileFromCloudAttachmentList, 
                navigationParameters, 
                parentWindowHandle, 
                System.Windows.SizeToContent.WidthAndHeight, 
                System.Windows.ResizeMode.NoResize,
                () => OnlineHelp.ShowHelp(OnlineHelpAspectId.Platform));
            // A null result leaves the mail item untouched.
            if(attachments == null)
            {
                return;
            }
            // Declared outside the try so that the finally block can release whichever COM objects
            // were obtained before a failure.
            dynamic context = null;
            dynamic currentMailItem = null;
            try
            {
                var attachmentPaths = attachments.Select(attachment => attachment.Path).ToArray();
                context = control.Context;
                currentMailItem = context.CurrentItem;
                // The result decides whether the compose window must switch into large-file-send
                // mode.
                AttachFileResult outcome = AttachFileToMailItem(false, currentMailItem, attachmentPaths);
                if (log.IsDebugEnabled)
                {
                    log.Debug($"Attach File From Cloud: LFS Attach File Result: {outcome}");
                }
                
                // Only the Large outcome changes the ribbon, pressing the LFS toggle and showing
                // the send region; every other outcome falls through with no UI change.
                switch (outcome)
                {
                    case AttachFileResult.Large:
                        UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.LargeFileSend, 
                            selectDefaultMenuItem: true);
                        ShowInspectorFormRegion(true, InspectorRegionMode.LargeFileSend);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Failures are logged and shown to the user as an alert; they are not rethrown to
                // the ribbon.
                if (log.IsErrorEnabled)
                {
                    log.Error("Attach File From Cloud: " + ex.Message);
                }
                BootstrapperFactory.Instance.AlertService.CreateErrorAlert(Resources.AttachFileFromCloudDialogTitle,
                    $"{Resources.AttachFileFromCloudGenericError}. {ex.Message}");
            }
            finally
            {
                // The item and its context are released in the reverse order of acquisition.
                if (currentMailItem != null)
                {
                    Marshal.ReleaseComObject(currentMailItem);
                }
                if (context != null)
                {
                    Marshal.ReleaseComObject(context);
                }
            }
        }
        
        void Inspector_Smart_Compose_Click(object sender, IRibbonControl control, bool pressed)
        {
            Inspector inspector = _app.Utils.GetActiveInspector();
            // This identifier keys the dialog dictionary and must match the identifier that the
            // close event later reports through its sender.
            var inspectorIdentifier = _app.Utils.GetInspectorIdentifier(inspector);
            
            if (pressed)
            {
                var smartComposerDialog = new SmartComposerDialog(_app.Utils.GetActiveInspector(), inspectorIdentifier, sender as ADXRibbonButton, AddInApplication.Instance.Profile.Padea);
                // Any existing entry is removed first, because Dictionary.Add throws on a
                // duplicate key.
                if (_smartComposeDialogs.ContainsKey(inspectorIdentifier))
                    _smartComposeDialogs.Remove(inspectorIdentifier);
                _smartComposeDialogs.Add(inspectorIdentifier, smartComposerDialog);
                // Subscribing lets the dictionary entry be cleaned up when the inspector window
                // closes on its own.
                smartComposerDialog.OnInspectorWindowClose += Smart_Compose_OnInspectorWindowClose;
                smartComposerDialog.ShowComposer();
            }
            else
            {
                // Un-pressing for an inspector that has no tracked dialog does nothing.
                if (!_smartComposeDialogs.ContainsKey(inspectorIdentifier))
                    return;

                var smartComposerDialog = _smartComposeDialogs[inspectorIdentifier];
                // The handler is detached before Close, so only this path removes the entry.
                smartComposerDialog.OnInspectorWindowClose -= Smart_Compose_OnInspectorWindowClose;
                smartComposerDialog.Close();
                smartComposerDialog.Dispose();
                _smartComposeDialogs.Remove(inspectorIdentifier);
            }
        }

        void Smart_Compose_OnInspectorWindowClose(object sender, EventArgs e)
        {
            // The sender's string form is used as the dictionary key, so it must equal the
            // identifier passed to the dialog when it was stored.
            var inspectorIdentifier = sender.ToString();
            if (!_smartComposeDialogs.ContainsKey(inspectorIdentifier))
                return;

            var smartComposerDialog = _smartComposeDialogs[inspectorIdentifier];
            
            smartComposerDialog.OnInspectorWindowClose -= Smart_Compose_OnInspectorWindowClose;
            smartComposerDialog.Dispose();
            _smartComposeDialogs.Remove(inspectorIdentifier);
        }

        void Inspector_Smart_Compose_Settings_Click(object sender, IRibbonControl control, bool pressed)
        {
            // The settings dialog is modal and is disposed once it closes.
            using (SettingsDialog filterSettings = new SettingsDialog())
                filterSettings.ShowDialog();
        }
        #endregion UI Action Methods

        #region Form Region and UI Management

        /// <summary>
        /// Switches a mail item's compose window into large-file-send mode after an attachment was
        /// routed there: it presses the LFS toggle, shows the region on the item's own inspector,
        /// releases that inspector and brings the compose ribbon tab forward.
        /// </summary>
        public void HandleLfsAddAttachment(MailItem mailItem)
        {
            UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.LargeFileSend, true);
            var inspector = mailItem.GetInspector;
            ShowInspectorFormRegion(true, InspectorRegionMode.LargeFileSend, inspector);
            ComObj<object>.SafeRelease(inspector, true);
            ui_mailitem_ribbon_compose.Activate();
        }

        /// <summary>
        /// Keeps large-file send/receive and the secure gateway menu mutually exclusive. The None
        /// case clears both toggles and enables everything. The LFS and LFR cases optionally press
        /// their toggle, then enable the gateway menu only when neither toggle is pressed; for
        /// example, if LFS is pressed, the menu becomes disabled. The SecureMessaging case disables
        /// all three large-file controls while a secure policy is selected and enables them
        /// otherwise.
        /// </summary>
        void UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected menuSelected,
            Boolean selectDefaultMenuItem = false)
        {
            switch (menuSelected)
            {
                case MutuallyExclusiveMenuSelected.None:
                    ui_mailitem_ribbon_compose_toggle_lfs.Pressed =
                            ui_mailitem_ribbon_compose_request_lfr.Pressed = false;
                    ui_mailitem_ribbon_compose_toggle_lfs.Enabled =
                            ui_mailitem_ribbon_compose_request_lfr.Enabled =
                            ui_mailitem_ribbon_compose_lfs_attach.Enabled = true;
                    ui_mailitem_ribbon_compose_gateway_secure_menu.Enabled = true;
                    break;

                case MutuallyExclusiveMenuSelected.LargeFileSend:
                    if (selectDefaultMenuItem)
                        ui_mailitem_ribbon_compose_toggle_lfs.Pressed = true;
                    ui_mailitem_ribbon_compose_gateway_secure_menu.Enabled =
                        !ui_mailitem_ribbon_compose_toggle_lfs.Pressed &&
                        !ui_mailitem_ribbon_compose_request_lfr.Pressed;
                    break;

                case MutuallyExclusiveMenuSelected.LargeFileReceive:
                    if (selectDefaultMenuItem)
                        ui_mailitem_ribbon_compose_request_lfr.Pressed = true;
                    ui_mailitem_ribbon_compose_gateway_secure_menu.Enabled =
                        !ui_mailitem_ribbon_compose_toggle_lfs.Pressed &&
                        !ui_mailitem_ribbon_compose_request_lfr.Pressed;
                    break;

                case MutuallyExclusiveMenuSelected.SecureMessaging:
                    if (!SecureMessagePolicyIsSelected)
                    {
                        ui_mailitem_ribbon_compose_toggle_lfs.Enabled =
                        ui_mailitem_ribbon_compose_request_lfr.Enabled =
                        ui_mailitem_ribbon_compose_lfs_attach.Enabled = true;
                    }
                    else
                    {
                        ui_mailitem_ribbon_compose_toggle_lfs.Enabled =
                        ui_mailitem_ribbon_compose_request_lfr.Enabled =
                        ui_mailitem_ribbon_compose_lfs_attach.Enabled = false;
                    }
                    break;
            }
        }

        void Forms_Manager_ADXBeforeFormInstanceCreate(object sender, BeforeFormInstanceCreateEventArgs args)
        {
            // Class names are compared case-insensitively; setting Cancel to true stops Outlook
            // from creating that region instance.
            if (String.Compare(args.Item.FormClassName, "Evrania.Services.Outlook.AddIn.Forms.Panels.InspectorPanel", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                try
                {
                    var showSecure = ShouldShowSendSecureFormRegion(args.InspectorObj as Inspector);
                    var showLargeFileSend = ui_mailitem_ribbon_compose_request_lfr.Pressed;
                    var showLargeFileReceive = ui_mailitem_ribbon_compose_toggle_lfs.Pressed;
                    var showMarkForStubbingRegion = ShouldShowMarkForStubbingRegion(args.InspectorObj as Inspector);
                    var showRecallMessageRegion = ShouldShowRecallMessageRegion(args.InspectorObj as Inspector);
                    // The inspector panel is kept if any one of the five conditions holds; when
                    // all are false, Cancel is true.
                    args.Cancel = !(showSecure || showLargeFileSend || showLargeFileReceive || showMarkForStubbingRegion || showRecallMessageRegion);
                }
                catch (System.Exception ex)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("Unable to determine if secure form region will be shown. Action will be cancelled.", ex);
                    }

                    // If any check throws, the region is suppressed instead of being shown in an
                    // unknown state.
                    args.Cancel = true;
                }
            }
            else if (String.Compare(args.Item.FormClassName, "Evrania.Services.Outlook.AddIn.Forms.Panels.SmartSearchPanel", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                args.Cancel = !IsSmartSearchPanelEnabled(CurrentCapabilities);
            }
            else if (String.Compare(args.Item.FormClassName, TtpFormClassNames.MailPreviewWarningPanel, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // Cancelled by default. The warning banner appears only when the TTP manager
                // exists and the banner capability is on. Then, for an inspector, the message must
                // carry a TTP policy in the manager's cache; for an explorer, it is always
                // allowed.
                var cancelAction = true;
                var ttpManager = AddInApplication.Instance?.TtpAddinManager;
                if (ttpManager != null && TtpCapabilities.Instance.IsTtpIpSuspiciousMessageBannerEnabled)
                {
                    if (args.InspectorObj is Inspector inspector)
                        cancelAction = !inspector.HasTtpPolicy(ttpManager.TtpMessageCache);
                    else if (args.ExplorerObj != null)
                        cancelAction = false;
                }

                args.Cancel = cancelAction;
            }
            else if (String.Compare(args.Item.FormClassName, TtpFormClassNames.MailPreviewPanel, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // The protected preview needs both a TTP service and the preview capability;
                // without the service, it is always cancelled.
                var ttpService = BootstrapperFactory.Instance?.TtpService;
                if (ttpService != null)
                    args.Cancel = !TtpCapabilities.Instance.IsTtpProtectedPreviewEnabled;
                else
                    args.Cancel = true;
            }
        }

        /// <summary>
        /// Decides whether the secure-send region belongs in this inspector. A null inspector gives
        /// false and the force flag gives true. Next, a policy read from the ribbon state decides:
        /// any policy other than the "none" button's Tag shows the region. With no ribbon policy,
        /// the region shows only for a sent mail item that is in Sent Items and is a secure
        /// message.
        /// </summary>
        bool ShouldShowSendSecureFormRegion(Inspector inspector)
        {
            if (inspector == null)
            {
                return false;
            }

            if (shouldForceShowSecureSendFormRegion)
            {
                return true;
            }

            var policyTag = GetPolicyIdFromRibbonState(inspector, GpdEncryptionPolicy);
            if (policyTag != null)
            {
                // The "none" button's Tag holds its policy id as an int, so any other id means an
                // encryption policy was chosen.
                if (policyTag != (int)ui_mailitem_ribbon_compose_gateway_send_secure_none.Tag)
                {
                    return true;
                }

                return false;
            }
            
            var currentItem = inspector.CurrentItem;
            var mailItem = currentItem as MailItem;

            if (mailItem == null || !SafeMailItem.IsMailItemSent(mailItem))
            {
                // Non-mail or unsent items are released before returning false.
                ComObj<MailItem>.SafeRelease(currentItem, false);
                return false;
            }

            using (var safeMailItem = new SafeMailItem(AddInApplication.Instance.Profile, mailItem, false))
            {
                // Both conditions must hold, so a sent secure message that was moved out of Sent
                // Items gets no region.
                return safeMailItem.IsInSentItems(false) && safeMailItem.IsSecureMessage;
            }
        }

        /// <summary>
        /// Shows the mark-for-stubbing region only when the "Archive.Stubbing" capability is
        /// enabled and the item is a sent MailItem.
        /// </summary>
        bool ShouldShowMarkForStubbingRegion(Inspector inspector)
        {
            if (inspector == null || CurrentCapabilities == null || !CurrentCapabilities.IsEnabled("Archive.Stubbing"))
            {
                return false;
            }
            
            var currentItem = inspector.CurrentItem;
            var mailItem = currentItem as MailItem;
            if (mailItem == null || !SafeMailItem.IsMailItemSent(mailItem))
            {
                ComObj<MailItem>.SafeRelease(currentItem, false);
                return false;
            }
            
            using (var safeMailItem = new SafeMailItem(AddInApplication.Instance.Profile, mailItem, false))
            {
                bool isStubbed = false;
                // When IsStubbed returns true, the region is hidden whatever the out value holds;
                // only a false return lets isStubbed decide the result.
                if(safeMailItem.IsStubbed(out isStubbed))
                {
                    return false;
                }

                return isStubbed;
            }
        }
        #endregion Form Region and UI Management
    }
}
