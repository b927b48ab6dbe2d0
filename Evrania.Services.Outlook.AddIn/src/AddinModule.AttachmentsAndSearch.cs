/*
 * Handles the add-in's ribbon commands for help, feedback, about, message recall, large-file
 * attachments, the document and stationery policy menus, search and the email-address context
 * menu. Most handlers call ValidateServiceStatus first, then either stop or send an analytics
 * event before asking BootstrapperFactory.Instance to activate a view for a MenuNames target and a
 * NavigationEventSource. AttachFileToMailItem is the shared attachment path: it takes file names
 * from a dialog or from the caller and sorts each one by the size class LargeFileProxy returns.
 * The two policy menus are filled once each, the first time Outlook builds them, and the
 * c_..._filled flags stop later builds from adding the buttons again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.AddIn.LargeFileSend;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.AddIn
{
    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        #region private methods

        /// <summary>
        /// Returns true only when the inspector shows a MailItem whose recall status reports
        /// IsRecalled; a null inspector or any other item type gives false.
        /// </summary>
        private bool ShouldShowRecallMessageRegion(Inspector inspector)
        {
            if (inspector == null)
            {
                return false;
            }
            
            // CurrentItem is read once and kept so the same object can be either wrapped or
            // released below.
            var mailItemObj = inspector.CurrentItem;
            var mailItem = mailItemObj as MailItem;
            var featureEnabled = false;
            
            if (mailItem != null)
            {
                // The mail item is wrapped for the recall status query, and the using block
                // disposes the wrapper as soon as the status has been read.
                using (var safeItem = new Ttp.SafeTtpMailItem(AddInApplication.Instance.Profile, mailItem))
                {
                    var status = safeItem.GetRecallMessageStatus();
                    featureEnabled = status.IsRecalled;
                }
            }
            else
            {
                // A non-mail item is not wrapped, so it is released here to keep its object from
                // outliving this check.
                mailItemObj.SafeRelease(false);
            }

            return featureEnabled;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The compose and read help buttons call ShowHelp with the same help aspect and analytics
        /// event.
        /// </summary>
        private void Inspector_Compose_Help_Click(object sender, IRibbonControl control, bool pressed)
        {
            ShowHelp(OnlineHelpAspectId.OutlookPlugin, AnalyticEvents.OutlookPlugin_Help);
        }

        private void Inspector_Read_Help_Click(object sender, IRibbonControl control, bool pressed)
        {
            ShowHelp(OnlineHelpAspectId.OutlookPlugin, AnalyticEvents.OutlookPlugin_Help);
        }

        private void ShowHelp(OnlineHelpAspectId aspectId, AnalyticEvents analyticEvent)
        {
            var productInstallation = ServiceAgent.IsInitialised
                ? new ProductVersion(
                    ServiceAgent.Instance.InstalledProductVersionString,
                    Environment.Is64BitProcess ? "64" : "32")
                : null;

            // Help opens whatever the service state is; only the analytics event below depends on
            // ValidateServiceStatus.
            OnlineHelp.ShowHelp(aspectId);
            if (ValidateServiceStatus())
            {
                TrackEvent(analyticEvent);
            }
        }

        /// <summary>
        /// The Feedback view opens even when the service check fails; only the analytics event is
        /// skipped in that case.
        /// </summary>
        private void Feedback_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (ValidateServiceStatus())
            {
            TrackEvent(AnalyticEvents.OutlookPlugin_Feedback);
        }
            
            BootstrapperFactory.Instance.ActivateView(MenuNames.Feedback, NavigationEventSource.External);
        }

        /// <summary>
        /// Does the same as Feedback_Click for an inspector window, with its own analytics event
        /// and the InspectorExternal source, so the view can tell where the request came from.
        /// </summary>
        private void Feedback_Click_Inspector(object sender, IRibbonControl control, bool pressed)
        {
            if (ValidateServiceStatus())
            {
            TrackEvent(AnalyticEvents.OutlookPlugin_InspectorFeedback);
            }

            BootstrapperFactory.Instance.ActivateView(MenuNames.Feedback, NavigationEventSource.InspectorExternal);
        }

        private void About_Click(object sender, IRibbonControl control, bool pressed)
        {
            ShowAbout(NavigationEventSource.External);
        }

        private void About_Click_Inspector(object sender, IRibbonControl control, bool pressed)
        {
            ShowAbout(NavigationEventSource.InspectorExternal);
        }

        /// <summary>
        /// The recall button of the main and the read ribbon: RecallMessage recalls the mail selected in
        /// the explorer or open in the inspector the command came from.
        /// </summary>
        private void RecallMessage_Click(object sender, IRibbonControl control, bool pressed)
        {
            // The ribbon control is passed on so that RecallMessage can work out which window the
            // command came from.
            RecallMessage(control);
        }
        
        /// <summary>
        /// The analytics event depends on the source: External sends OutlookPlugin_About, and any
        /// other source, in practice InspectorExternal, sends OutlookPlugin_InspectorAbout.
        /// </summary>
        private void ShowAbout(NavigationEventSource navigationEventSource)
        {
            if (ValidateServiceStatus())
            {
                TrackEvent(
                    navigationEventSource == NavigationEventSource.External
                        ? AnalyticEvents.OutlookPlugin_About
                        : AnalyticEvents.OutlookPlugin_InspectorAbout);
            }

            // The About view opens even when the service check fails.
            BootstrapperFactory.Instance.ActivateView(
                MenuNames.About,
                navigationEventSource);
        }

        /// <summary>
        /// Does nothing beyond the service check and an analytics event.
        /// </summary>
        private void Inspector_Compose_StripLink_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (!ValidateServiceStatus())
            {
                return;
            }

            TrackEvent(AnalyticEvents.Plugin_StripLink);
        }

        /// <summary>
        /// Entry point of the large-file button: it checks the service, records the click, rejects
        /// RTF messages, then runs the attach dialog in large-file mode.
        /// </summary>
        private void Inspector_Compose_Large_File_Attach_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (!ValidateServiceStatus())
            {
                return;
            }

            TrackEvent(AnalyticEvents.Plugin_AttachLargeFiles);

            // Large-file send is refused for RTF messages. The information box is owned by the
            // active Outlook window, or by no window (IntPtr.Zero) when Utils is null.
            if (_app.Utils.IsRtfEmail())
            {
                var service = BootstrapperFactory.Instance.WindowService;

                service.ShowInformation(
                    Resources.LargeFileSend, 
                    Resources.LargeFileSendNotSupportedForRTFEmails, 
                    AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle() ?? IntPtr.Zero);
                return;
            }

            // The large-file menu state and the inspector region are shown only when at least one
            // file was actually attached as large. Standard and Cancelled results leave the UI as
            // it was.
            if (AttachFileToMailItem(true) == AddinModule.AttachFileResult.Large)
            {
                UpdateMutuallyExclusiveMenuStates(
                    MutuallyExclusiveMenuSelected.LargeFileSend,
                    true);

                // The region opens in Downgrade mode once large-file send becomes the selected
                // mutually exclusive option.
                ShowInspectorFormRegion(
                    true,
                    InspectorRegionMode.Downgrade);
            }
        }

        /// <summary>
        /// Attaches files to a mail item and reports Large when at least one file went in as a
        /// large file, Standard when files were processed but none went in as large, and Cancelled
        /// on a dialog cancel, an empty file list, a failed service check or an exception. With
        /// lfsButtonClicked true, normal-sized files are also sent as large files.
        /// </summary>
        private AttachFileResult AttachFileToMailItem(
            bool lfsButtonClicked = false, 
            MailItem mailItem = null, 
            string[] filenames = null)
        {
            // The service check is repeated here only for the large-file button path. Other
            // callers reach the dialog without it.
            if (lfsButtonClicked && !ValidateServiceStatus())
            {
                return AttachFileResult.Cancelled;
            }

            object mailItemObj = null;

            try
            {
                OpenFileDialog openFileDlg = new OpenFileDialog();

                openFileDlg.CheckFileExists = true;
                openFileDlg.CheckPathExists = true;
                openFileDlg.Multiselect = true;
                openFileDlg.SupportMultiDottedExtensions = true;
                openFileDlg.DereferenceLinks = true;
                openFileDlg.ValidateNames = false;
                openFileDlg.Title = lfsButtonClicked ? Resources.AttachLargeFiles : Resources.AttachFiles;
                IWin32Window owner = null;

                // When the caller passes the mail item, it stays the caller's to release and no
                // dialog owner is set, so message boxes below get IntPtr.Zero as owner.
                if (mailItem != null)
                {
                    mailItemObj = mailItem;
                }
                else
                {
                    // Without a passed item, the active inspector supplies both the item and the
                    // window handle that owns the file dialog and the error boxes.
                    var currentInspector  = _app.Utils.GetActiveInspectorFromOOM();
                    owner = _app.Utils.GetInspectorHandle(currentInspector);

                    mailItemObj = currentInspector.CurrentItem;

                    // Only the inspector is released here; the item taken from it lives until the
                    // finally block.
                    currentInspector.SafeRelease(true);
                }

                // Passing filenames skips the dialog. If the dialog is cancelled, filenames stays
                // null and the method falls through to return Cancelled.
                if (filenames == null)
                {
                    DialogResult result = openFileDlg.ShowDialog(owner);
                    if (result == DialogResult.OK)
                    {
                        filenames = openFileDlg.FileNames;
                    }
                }

                if (filenames != null && filenames.Any())
                {
                    bool foundLargeFile = false;
                    var mItem = mailItemObj as MailItem;
                    // The current message size is passed by ref to every GetFileSize call, so
                    // whatever size one file's check leaves in it is used when the next file is
                    // checked.
                    long mailItemSize = LargeFileMailItem.GetMessageSize(mItem);
                    var largeFileMailItem = new LargeFileMailItem(mItem);
                    var exceedsLimit = false;
                    foreach (var filename in filenames)
                    {
                        // ContainsLargeFiles is evaluated again for each file, so a large file
                        // attached earlier in this loop affects how the later files are
                        // classified.
                        switch (LargeFileProxy.GetFileSize(
                            filename, 
                            ref mailItemSize, 
                            lfsButtonClicked, 
                            largeFileMailItem.ContainsLargeFiles()))
                        {
                            // A zero-byte file is reported and skipped, and the loop moves on to
                            // the next file.
                            case LargeFileProxy.FileSize.ZeroByte:
                                BootstrapperFactory.Instance.WindowService.ShowError(
                                    Resources.LargeFileSend, 
                                    Resources.UnableToAddAttachmentAsTheFileSizeIsZeroBytes + " \r\n" + filename, 
                                    owner != null ? owner.Handle : IntPtr.Zero);                              
                                break;
                            // Exceeding the limit shows one error and stops the loop after this
                            // file. Files attached before this one stay attached.
                            case LargeFileProxy.FileSize.ExceedsLimit:
                                BootstrapperFactory.Instance.WindowService.ShowError(
                                    Resources.LargeFileSend, 
                                    Resources.UnableToAttachOneOrMoreOfTheSelectedFilesTotalSizeOfTheMessageHas_T, 
                                    owner != null ? owner.Handle : IntPtr.Zero);
                                exceedsLimit = true;
                                break;
                            // A large file is attached through a LargeFileProxy only while the
                            // service check passes. Otherwise it is skipped with no message.
                            case LargeFileProxy.FileSize.Large:
                                if (ValidateServiceStatus())
                                {
                                    ILargeFileProxy file = new LargeFileProxy(filename);

                                    largeFileMailItem.AddAttachment(file);
                                    foundLargeFile = true;
                                }
                                
                                break;
                            // A normal-sized file goes in as a large file when the large-file
                            // button was used, and as an ordinary attachment otherwise.
                            case LargeFileProxy.FileSize.Normal:
                                if (lfsButtonClicked)
                                {
                                    // form LFS service means user sends normal as large
                                    var file = new LargeFileProxy(filename);

                                    largeFileMailItem.AddAttachment(file);
                                    foundLargeFile = true;
                                }
                                else
                                {
                                    // adding regular attachment usually by the user
                                    largeFileMailItem.AddAttachment(filename);
                                }

                                break;
                            // Any other size class is logged and reported as an error, and the
                            // loop continues.
                            default:
                                if (log.IsErrorEnabled)
                                {
                                    log.Error("LFS: AttachFileToMailItem, unexpected filesize");
                                }

                                BootstrapperFactory.Instance.WindowService.ShowError(
                                    Resources.LargeFileSend,
                                    Resources.UnableToAddAttachmentUnexpectedFileSize,
                                    owner != null ? owner.Handle : IntPtr.Zero);
                                break;
                        }

                        // The break inside the switch leaves only the switch, so this flag is what
                        // ends the foreach.
                        if (exceedsLimit)
                        {
                            break;
                        }
                    }

                    // The item is marked unsaved even when nothing was attached, for example when
                    // every file was zero bytes.
                    largeFileMailItem.MarkAsUnsaved();
                    
                    // Skipped or rejected files do not change the result: a list with no large
                    // attachments returns Standard.
                    return foundLargeFile ? AttachFileResult.Large : AttachFileResult.Standard;
                }
            }
            catch (System.Exception jex)
            {
                // Exceptions are only logged, with no message to the user, and the method returns
                // Cancelled.
                if (log.IsErrorEnabled)
                {
                    log.Error("LFS: AttachFileToMailItem, exception thrown while attaching file. Exception :" + jex.ToString());
                }
            }
            finally
            {
                // Only an item taken from the inspector is released; a passed-in item is left to
                // its caller.
                if (mailItem == null)
                {
                    mailItemObj.SafeRelease(true);
                }

                // A full collection followed by waiting for finalizers makes the wrappers of the
                // Outlook objects used in this call finalize now rather than at some later
                // collection.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }

            return AttachFileResult.Cancelled;
        }
        
        /// <summary>
        /// Builds the dynamic document-policy menu. The analytics event is sent on every open, but
        /// the buttons are added only the first time.
        /// </summary>
        private void ui_mailitem_ribbon_compose_attachments_menu_OnCreate(object sender, ADXRibbonCreateMenuEventArgs e)
        {
            if (ValidateServiceStatus())
            {
            TrackEvent(AnalyticEvents.Plugin_Policies);
            }

            // The flag is set before the try block, so a fill that throws, or that is skipped
            // because the service is not functional, is not retried on later opens.
            if (c_mailitem_ribbon_compose_attachments_menu_filled)
            {
                return;
            }

            c_mailitem_ribbon_compose_attachments_menu_filled = true;

            try
            {
                // Document Policy sub-menu logic
                if (ServiceAgent.IsFunctional && _app.DocumentPolicies != null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("adding gpd attachment ribbon menu items");
                    }

                    // At most MaxDropDownPolicies buttons are added. Any further policies are
                    // reached through the view-all button added below.
                    foreach (var p in _app.DocumentPolicies.Take(MaxDropDownPolicies))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("adding document policy [{0}] {1}", p.ItemId, p.Description);
                        }

                        // Every policy button is a toggle that shares
                        // Inspector_Ribbon_RadioMenu_Click. Its Tag carries the policy ItemId, and
                        // its Id adds the ItemId to a fixed prefix so that each button's Id
                        // differs from the others.
                        var policyButton = new ADXRibbonButton();

                        policyButton.Caption = p.Description;
                        policyButton.Tag = p.ItemId;
                        policyButton.ToggleButton = true;
                        policyButton.Id =
                            "ui_mailitem_ribbon_compose_gateway_documents_policy" + p.ItemId;
                        // InsertAfterId places each new button after the policy separator in the
                        // compose ribbon.
                        policyButton.InsertAfterId = "ui_mailitem_ribbon_compose_gateway_documents_split";

                        policyButton.Ribbons = ADXRibbons.msrOutlookMailCompose;
                        policyButton.ParseMsoXmlTypeAs = ADXParseMsoXmlTypeAs.ADXParseMsoXmlType_1_6;
                        policyButton.OnClick += Inspector_Ribbon_RadioMenu_Click;

                        e.AddControl(policyButton);
                    }

                    // Count() enumerates DocumentPolicies again, after the Take above. The extra
                    // entry appears only with six or more policies.
                    if (_app.DocumentPolicies.Count() > MaxDropDownPolicies)
                    {
                        // The view-all button is kept in a field and opens the full
                        // document-policy list through its own click handler.
                        ui_mailitem_ribbon_compose_documentpolicies_menu_more = new ADXRibbonButton
                        {
                            Caption = Resources.ViewAllPolicies,
                            Id = "adxRibbonButton_C060C2281F404939861E79511FF5DFC8",
                            ImageTransparentColor = Color.Transparent,
                            Ribbons = ADXRibbons.msrOutlookMailCompose
                        };
                        ui_mailitem_ribbon_compose_documentpolicies_menu_more.OnClick += Inspector_Ribbon_DocumentPoliciesMenu_More_Click;

                        ui_mailitem_ribbon_compose_documentpolicies_menu_more_split = new ADXRibbonMenuSeparator {
                            Id = "ui_mailitem_ribbon_compose_gateway_policies_split_more1",
                            Ribbons = ADXRibbons.msrOutlookMailCompose,
                        };

                        // The separator is added before the view-all button so that it appears
                        // directly above it in the menu.
                        e.AddControl(ui_mailitem_ribbon_compose_documentpolicies_menu_more_split);
                        e.AddControl(ui_mailitem_ribbon_compose_documentpolicies_menu_more);
                    }
                }
            }
            catch (System.Exception oex)
            {
                // Pending window messages are processed before any warning is shown.
                System.Windows.Forms.Application.DoEvents();

                // The exception message is compared exactly (ordinal) with the operation name.
                // Only GetDocumentPolicies failures of these two exception types show a warning;
                // everything else is only logged below.
                if (oex is ServiceAgentDataNotFoundException)
                {
                    if (string.CompareOrdinal(oex.Message, "GetDocumentPolicies") == 0)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowWarning(
                            Resources.DocumentPolicies,
                            Resources.UnableToRetrieveDocumentPoliciesBecauseTheWebRequestDidNotReturnAny_T,
                            AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero);
                    }
                }
                else if (
                    (oex is ServiceAgentChannelTimeoutException)
                    && (string.CompareOrdinal(oex.Message, "GetDocumentPolicies") == 0))
                {
                    BootstrapperFactory.Instance.WindowService.ShowWarning(
                            Resources.DocumentPolicies,
                            Resources.UnableToRetrieveDocumentPoliciesBecauseTheRequestedConnectionHasTimed_T,
                            AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero);
                }

                // Every exception is logged, including those that already showed a warning.
                if (log.IsErrorEnabled)
                {
                    log.Error("Unable to initialize document policies menus", oex);
                }
            }

        }

        /// <summary>
        /// Builds the dynamic stationery menu with the same fill-once, cap-and-view-all logic as
        /// the document-policy menu, using StationeryPolicies and its own Ids and flag.
        /// </summary>
        private void ui_mailitem_ribbon_compose_stationary_menu_OnCreate(object sender, ADXRibbonCreateMenuEventArgs e)
        {
            if (ValidateServiceStatus())
            {
            TrackEvent(AnalyticEvents.Plugin_Stationery);
            }

            // The analytics event above is sent on each open; this flag stops the buttons from
            // being added twice.
            if (c_mailitem_ribbon_compose_stationary_menu_filled)
            {
                return;
            }

            c_mailitem_ribbon_compose_stationary_menu_filled = true;

            try
            {
                if (ServiceAgent.IsFunctional
                    && _app.StationeryPolicies != null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("adding gpd stationary ribbon menu items");
                    }

                    foreach (var p in _app.StationeryPolicies.Take(MaxDropDownPolicies))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("adding stationary policy [{0}] {1}", p.ItemId, p.Description);
                        }

                        var policyButton = new ADXRibbonButton();

                        policyButton.Caption = p.Description;
                        policyButton.Tag = p.ItemId;
                        policyButton.ToggleButton = true;
                        policyButton.Id =
                            "ui_mailitem_ribbon_compose_gateway_stationary_policy" + p.ItemId;
                        policyButton.InsertAfterId = "ui_mailitem_ribbon_compose_gateway_stationary_split";
                        policyButton.Ribbons = ADXRibbons.msrOutlookMailCompose;
                        policyButton.ParseMsoXmlTypeAs = ADXParseMsoXmlTypeAs.ADXParseMsoXmlType_1_6;
                        policyButton.OnClick += Inspector_Ribbon_RadioMenu_Click;

                        e.AddControl(policyButton);
                    }

                    // The separator and view-all button are added only when there are more
                    // stationery policies than the menu shows.
                    if (_app.StationeryPolicies.Count() > MaxDropDownPolicies)
                    {
                        ui_mailitem_ribbon_compose_documentstationary_menu_more = new ADXRibbonButton
                        {
                            Caption = Resources.ViewAllStationery,
                            Id = "adxRibbonButton_FC8400FF4B9A4697A4CEC00D7450AD9C",
                            ImageTransparentColor = Color.Transparent,
                            Ribbons = ADXRibbons.msrOutlookMailCompose
                        };
                        ui_mailitem_ribbon_compose_documentstationary_menu_more.OnClick += Inspector_Ribbon_DocumentStationariesMenu_More_Click;

                        ui_mailitem_ribbon_compose_documentstationary_menu_split = new ADXRibbonMenuSeparator
                        {
                            Id = "ui_mailitem_ribbon_compose_gateway_stationary_split_more1",
                            Ribbons = ADXRibbons.msrOutlookMailCompose,
                        };

                        e.AddControl(ui_mailitem_ribbon_compose_documentstationary_menu_split);
                        e.AddControl(ui_mailitem_ribbon_compose_documentstationary_menu_more);
                    }
                }
            }
            catch (System.Exception oex)
            {
                // Warnings are shown only when the message matches GetStationaryPolicies exactly.
                // Unlike the document menu, no DoEvents call comes first.
                if (oex is ServiceAgentDataNotFoundException)
                {
                    if (string.CompareOrdinal(oex.Message, "GetStationaryPolicies") == 0)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowWarning(
                            Resources.Stationery,
                            Resources.UnableToRetrieveStationeryPoliciesBecauseTheWebRequestDidNotReturnAny_T,
                            AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero);
                    }
                }
                else if (
                    (oex is ServiceAgentChannelTimeoutException)
                    && (string.CompareOrdinal(oex.Message, "GetStationaryPolicies") == 0))
                {
                    BootstrapperFactory.Instance.WindowService.ShowWarning(
                        Resources.Stationery,
                        Resources.UnableToRetrieveStationeryPoliciesBecauseTheRequestedConnectionHas_T,
                        AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero);
                }

                if (log.IsErrorEnabled)
                {
                    log.Error("Unable to initialize stationary policies menus", oex);
                }
            }

        }

        #region Search

        private void ManageSearches_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (!ValidateServiceStatus())
            {
                return;
            }
            
            ADXRibbonButton button = sender as ADXRibbonButton;
        }

        /// <summary>
        /// Public entry for running a search: it stops when the service check fails, sends the
        /// search analytics event only for External requests, and passes the query to the target
        /// view.
        /// </summary>
        public void PerformSearch(
            MenuNames navigationTarget, IQuery query, NavigationEventSource navigationEventSource)
        {
            if (!ValidateServiceStatus())
            {
                return;
            }

            // Quick actions and inspector sources run the search without sending an analytics
            // event.
            if (navigationEventSource == NavigationEventSource.External)
            {
                TrackEvent(AnalyticEvents.Plugin_Search);
            }

            BootstrapperFactory.Instance.ActivateView(
                navigationTarget, navigationEventSource, query);
        }

        /// <summary>
        /// Short form that always targets the SearchResults view.
        /// </summary>
        public void PerformSearch(IQuery query, NavigationEventSource navigationEventSource)
        {
            PerformSearch(MenuNames.SearchResults, query, navigationEventSource);
        }

        /// <summary>
        /// Opens the search results view without a query and sends the search analytics event
        /// itself rather than going through PerformSearch.
        /// </summary>
        private void BasicSearch_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (!ValidateServiceStatus())
            {
                return;
            }

            TrackEvent(AnalyticEvents.Plugin_Search);
            BootstrapperFactory.Instance.ActivateView(MenuNames.SearchResults, NavigationEventSource.External);
        }

        /// <summary>
        /// Opens the folder picker for searching and sends no analytics event.
        /// </summary>
        private void ArchiveFolders_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            if (!ValidateServiceStatus())
            {
                return;
            }

            BootstrapperFactory.Instance.ActivateView(MenuNames.PickSearchFolders, NavigationEventSource.External);
        }

        /// <summary>
        /// Returns whether FieldValidator accepts the query. When it does not and showWarning is
        /// true, a warning owned by the current explorer window is shown first.
        /// </summary>
        private bool ValidateQuickSearchQuery(string query, bool showWarning = false)
        {
            var queryParser = new Extension.FieldValidators.FieldValidator();

            if (queryParser.ValidateField(query))
            {
                return true;
            }

            if (showWarning)
            {
                BootstrapperFactory.Instance.WindowService.ShowWarning(
                    Resources.QuickSearch,
                    Resources.EachSearchTermMustContainAtLeastTwoCharactersPleaseSpecifyTwoOrMore_T,
                    AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero);
            }

            return false;
        }

        #endregion

        #region Email Address Context Menu

        /// <summary>
        /// Searches for mail involving the addresses of the selected mail item, in the direction
        /// GetSelectedMailItemEmailAddress reports.
        /// </summary>
        private void EmailContext_Sender_Click(object sender)
        {
            if (!ValidateServiceStatus())
            {
                return;
            }

            SendDirection sendDirection;
            var selected = _app.Utils.GetSelectedMailItemEmailAddress(out sendDirection);

            // Nothing happens when the selection gives no addresses.
            if (selected != null && selected.Any())
            {
                // The query combines the user's primary addresses from the service agent with the
                // selected addresses and the direction.
                var query = Extension.ArchiveSearch.Muse.QuickSearches.GetMailAddressDirectionQuery(
                    ServiceAgent.Instance.GetPrimaryAddresses(), selected, sendDirection);

                // The QuickAction source sends the query to SearchResults without an analytics
                // event. PerformSearch repeats the service check.
                PerformSearch(query, NavigationEventSource.QuickAction);
            }
        }

        #endregion

        #endregion
    }
}
