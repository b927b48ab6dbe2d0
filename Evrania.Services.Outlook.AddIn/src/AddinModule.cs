/*
 * This partial AddinModule class is the COM-visible Add-in Express module for Outlook. It holds
 * the ribbon, context-menu and form-region controls, and this part turns an ExtensionCapabilities
 * object into the Visible and Enabled states of those controls. DisplayAddInCapabilities hands the
 * work to UiScheduler.UiExecute. The Impl method then loads the capabilities into the
 * QueryCapabilities singleton before it calls the per-area Display methods, because the archive
 * step reads that singleton back. Ribbon invalidation happens only once the AddInApplication has
 * started. EnableSpamPhishing is driven separately by how many items the explorer has selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Threading;
using AddinExpress.MSO;
using AddinExpress.OL;
using Evrania.Logging;
using Evrania.Mapi.Forms;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.SmartCompose;
using Evrania.Services.Outlook.Ttp.Extensions;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Explorer = Microsoft.Office.Interop.Outlook.Explorer;
using Inspector = Microsoft.Office.Interop.Outlook.Inspector;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// Manages the main part of the Outlook add-in.
    /// </summary>
    [Guid("FB44DE85-4BF9-4F79-BBAD-F6AEE009F844")]
    [ProgId("EvraniaServicesForOutlook.AddinModule")]
    [ComVisible(true)]
    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        private const int MaxDropDownPolicies = 5;
        /// <summary>
        /// Set to true by DisplayAddInCapabilitiesImpl the first time a non-null capabilities
        /// object is displayed. The method that sets it never sets it back to false.
        /// </summary>
        private bool _uiOptionsInitialized;

        private bool? _isInRegistration;

        /// <summary>
        /// One logger is shared by every instance. Calls below check IsDebugEnabled or
        /// IsErrorEnabled first, so the format argument arrays are only built when that level is
        /// on.
        /// </summary>
        private static readonly ILog log = Log.Default.GetLogger<AddinModule>();

        private readonly Dispatcher _uiDispatcher;
        /// <summary>
        /// Of the controls declared from here on, the capability methods below switch the Visible
        /// and Enabled properties. Several mail-item menu entries exist twice, as a command-bar
        /// control and as a ribbon control whose name ends in _2013. The code sets both of each
        /// pair to the same value, for example ui_mailitem_menu_search and
        /// ui_mailitem_menu_search_2013.
        /// </summary>
        private ADXRibbonCommand ui_main_ribbon_toggle_online_command;
        private ADXRibbonMenuSeparator ui_main_ribbon_archive_folders_favourite_menu_separator;
        private ADXRibbonCommand ui_mailitem_ribbon_outlook_attach_file;
        private ADXRibbonCommand ui_mailitem_ribbon_outlook_browse_to_attach;
        private ADXRibbonCommand ui_mailitem_ribbon_outlook_forward;
        private ADXRibbonCommand ui_mailitem_ribbon_outlook_forward_as_attachment;
        private ADXRibbonCommand ui_mailitem_ribbon_outlook_reply;
        private ADXRibbonCommand ui_mailitem_ribbon_outlook_replyall;
        private ADXRibbonCommand ui_main_ribbon_outlook_forward;
        private ADXRibbonCommand ui_main_ribbon_outlook_forward_as_attachment;
        private ADXRibbonCommand ui_main_ribbon_outlook_reply;
        private ADXRibbonCommand ui_main_ribbon_outlook_replyall;
        private ADXRibbonButton ui_main_ribbon_services_help;
        private ADXRibbonButton ui_main_ribbon_services_feedback;
        private ADXRibbonMenu ui_mailitem_ribbon_compose_gateway_documents_menu;
        private ADXRibbonButton ui_mailitem_ribbon_compose_gateway_documents_default;
        private ADXRibbonButton ui_mailitem_ribbon_compose_gateway_documents_none;
        private ADXRibbonMenu ui_mailitem_ribbon_compose_gateway_stationary_menu;
        private ADXRibbonMenuSeparator ui_mailitem_ribbon_compose_gateway_documents_split;
        private ADXRibbonButton ui_mailitem_ribbon_compose_gateway_stationary_default;
        private ADXRibbonButton ui_mailitem_ribbon_compose_gateway_stationary_none;
        private ADXRibbonButton ui_mailitem_ribbon_compose_gateway_send_secure_none;
        private ADXRibbonMenuSeparator ui_mailitem_ribbon_compose_gateway_stationary_split;
        private ADXRibbonMenuSeparator ui_mailitem_ribbon_compose_gateway_send_secure_split;
        private ADXRibbonMenu ui_mailitem_ribbon_compose_gateway_secure_menu;
        private ADXRibbonGroup ui_mailitem_ribbon_compose_services_group;
        private ADXRibbonButton ui_mailitem_ribbon_compose_services_help;
        private ADXRibbonButton ui_mailitem_ribbon_compose_services_about;
        private ADXRibbonGroup ui_mailitem_ribbon_read_services_group;
        private ADXRibbonButton ui_mailitem_ribbon_read_services_help;
        private ADXRibbonButton ui_mailitem_ribbon_read_services_feedback;

        private ADXRibbonButton ui_mailitem_ribbon_read_services_about;
        private ADXRibbonButton ui_mailitem_ribbon_compose_services_feedback;
        private ADXRibbonSplitButton ui_main_ribbon_gateway_senders_button;
        private ADXRibbonMenu ui_main_ribbon_gateway_senders_menu;
        private ADXRibbonButton ui_main_ribbon_gateway_senders_blockaddress;
        private ADXRibbonButton ui_main_ribbon_gateway_senders_blockdomain;
        private ADXRibbonButton ui_mailitem_ribbon_compose_gateway_striplink;
        private ADXRibbonButton ui_mailitem_ribbon_compose_gateway_attach_document;
        private ADXRibbonSplitButton ui_main_ribbon_gateway_report_spam_phishing_split_button;
        private ADXRibbonMenu ui_main_ribbon_gateway_report_spam_phishing_menu;
        private ADXRibbonButton ui_main_ribbon_gateway_report_spam_button;
        private ADXRibbonButton ui_main_ribbon_gateway_report_phishing_button;
        private ADXRibbonButton ui_main_ribbon_gateway_report_message_button;
        private ADXRibbonButton ui_mailitem_ribbon_compose_documentstationary_menu_more;
        private ADXRibbonButton ui_mailitem_ribbon_compose_documentpolicies_menu_more;
        private ADXRibbonMenuSeparator ui_mailitem_ribbon_compose_documentstationary_menu_split;
        private ADXRibbonMenuSeparator ui_mailitem_ribbon_compose_documentpolicies_menu_more_split;
        private ADXRibbonButton ui_main_ribbon_continuity_mailbox_receiveditems;
        private ADXRibbonButton ui_main_ribbon_continuity_mailbox_sentitems;
        /// <summary>
        /// Both kinds of mail-item context menu are declared: the command-bar style ADXContextMenu
        /// and the ribbon style ADXRibbonContextMenu. The items under each are toggled together.
        /// </summary>
        private ADXContextMenu ui_mailitem_menu;
        private ADXRibbonContextMenu ui_mailitem_menu_2013;
        private ADXRibbonMenuSeparator ui_mailitem_menu_separator_2013;
        private ADXRibbonMenu ui_mailitem_menu_gateway_senders_report_spam_phishing_2013;
        private ADXRibbonButton ui_mailitem_menu_gateway_senders_spam_2013;
        private ADXRibbonButton ui_mailitem_menu_gateway_senders_phishing_2013;
        private ADXRibbonMenu ui_mailitem_menu_gateway_senders_2013;
        private ADXRibbonButton ui_mailitem_menu_gateway_senders_blockaddress_2013;
        private ADXRibbonButton ui_mailitem_menu_gateway_senders_blockdomain_2013;
        private ADXRibbonMenu ui_mailitem_menu_search_2013;
        private ADXRibbonButton ui_mailitem_menu_search_sender_2013;
        private ADXRibbonButton ui_mailitem_menu_search_subject_2013;
        private ADXRibbonButton ui_mailitem_menu_gateway_user_stubbing_mark_2013;
        private ADXRibbonButton ui_mailitem_menu_gateway_user_stubbing_unmark_2013;

        private ADXCommandBarPopup ui_mailitem_menu_search;
        private ADXCommandBarButton ui_mailitem_menu_search_sender;
        private ADXCommandBarButton ui_mailitem_menu_search_subject;
        private ADXCommandBarButton ui_mailitem_menu_gateway_senders_blockaddress;
        private ADXCommandBarButton ui_mailitem_menu_gateway_senders_blockdomain;
        private ADXCommandBarButton ui_mailitem_menu_gateway_senders_spam;
        private ADXCommandBarButton ui_mailitem_menu_gateway_senders_phishing;
        private ADXCommandBarButton ui_mailitem_menu_gateway_report_message;
        private ADXRibbonButton ui_mailitem_menu_gateway_report_message_2013;
        private ADXRibbonTab ui_mailitem_ribbon_compose;
        private ADXRibbonGroup ui_mailitem_ribbon_compose_gateway_secure_group;
        private ADXRibbonGroup ui_mailitem_ribbon_compose_gateway_transport_group;
        private ADXRibbonTab ui_main_ribbon;
        private ADXRibbonTab ui_main_ribbon_outlook_search;
        private ADXRibbonTab ui_mailitem_ribbon_read;
        private ADXRibbonGroup ui_main_ribbon_search;
        private ADXRibbonGroup ui_main_ribbon_outlook_search_group;
        private ADXRibbonButton ui_main_ribbon_search_basic;

        private ADXRibbonButton ui_main_ribbon_outlook_search_button;
        private ADXRibbonSplitButton ui_main_ribbon_archive_folders;
        private ADXRibbonGroup ui_mailitem_ribbon_read_gateway_senders_group;
        private ADXRibbonButton ui_mailitem_ribbon_read_gateway_senders_blockaddress;
        private ADXRibbonButton ui_mailitem_ribbon_read_gateway_senders_blockdomain;
        private ADXRibbonMenu ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu;
        private ADXRibbonButton ui_mailitem_ribbon_read_gateway_senders_spam;
        private ADXRibbonButton ui_mailitem_ribbon_read_gateway_senders_phishing;
        private ADXRibbonButton ui_mailitem_ribbon_read_gateway_senders_report_message;
        private ADXRibbonGroup ui_main_ribbon_continuity;
        private ADXRibbonButton ui_main_ribbon_continuity_active;
        private ADXRibbonGroup ui_main_ribbon_gateway_group;
        private ADXRibbonButton ui_main_ribbon_gateway_onholditems_personal;
        private ADXRibbonGroup ui_main_ribbon_services;
        private ADXRibbonButton ui_main_ribbon_services_options;
        private ADXRibbonButton ui_main_ribbon_services_about;
        private ADXOutlookAppEvents adx_outlook_events;
        private ADXRibbonButton ui_main_ribbon_gateway_senders_manage;
        private ADXCommandBarPopup ui_mailitem_menu_gateway_senders;
        private ADXCommandBarPopup ui_mailitem_menu_gateway_report_spam_phishing;
        private global::AddinExpress.OL.ADXOlFormsManager ui_forms_manager;
        private ADXOlFormsCollectionItem ui_forms_collection;
        private ADXOlFormsCollectionItem ui_form_inspector_panel;
        private ADXOlFormsCollectionItem ui_form_ttp_mail_preview;
        private ADXRibbonSplitButton ui_main_ribbon_gateway_onholditems;
        private ADXRibbonMenu ui_main_ribbon_gateway_onholditems_menu;
        private ADXRibbonButton ui_main_ribbon_gateway_onholditems_moderated;
        private ADXOlFormsCollectionItem ui_panel_smart_search;
        private ADXOlFormsCollectionItem ui_panel_ttp_warning;
        private ADXRibbonGroup ui_mailitem_ribbon_compose_lfs_group;
        private ADXRibbonGroup ui_mailitem_ribbon_compose_smart_compose_group;
        private ADXRibbonButton ui_mailitem_ribbon_compose_lfs_attach;
        private ADXRibbonGroup ui_main_ribbon_large_file_send_group;
        private ADXRibbonButton ui_main_ribbon_lfs_manager;
        private ADXRibbonButton ui_main_ribbon_large_file_send;
        private ADXRibbonButton ui_main_ribbon_lfs_queue_toggle;
        private ADXCommandBarButton ui_mailitem_menu_gateway_user_stubbing_mark;
        private ADXCommandBarButton ui_mailitem_menu_gateway_user_stubbing_unmark;
        private ADXRibbonButton ui_main_ribbon_large_file_receive;

        private ADXRibbonButton ui_mailitem_ribbon_compose_request_lfr;
        private ADXRibbonButton ui_mailitem_ribbon_compose_toggle_lfs;
        private ADXRibbonButton ui_mailitem_ribbon_compose_toggle_smart_compose;
        private ADXRibbonButton ui_mailitem_ribbon_compose_smart_compose_settings;
        private ADXRibbonButton ui_mailitem_ribbon_compose_smart_compose_attach;
        private ADXRibbonButton ui_main_ribbon_archive_folders_favourite_menu_01;
        private ADXRibbonButton ui_main_ribbon_archive_folders_favourite_menu_02;
        private ADXRibbonButton ui_main_ribbon_archive_folders_favourite_menu_03;
        private ADXRibbonButton ui_main_ribbon_archive_folders_favourite_menu_04;
        private ADXRibbonButton ui_main_ribbon_archive_folders_favourite_menu_05;
        private ADXRibbonButton ui_main_ribbon_archive_folders_favourite_menu_more;
        private ADXRibbonMenu ui_main_ribbon_archive_folders_favourite_menu;
        private ADXRibbonGroup ui_main_ribbon_new;
        private ADXRibbonButton ui_main_ribbon_new_mail;
        private ADXRibbonGroup ui_main_ribbon_initialization_group;
        private ADXRibbonLabel ui_main_ribbon_initialization_text_label_firstline;
        private ADXRibbonLabel ui_main_ribbon_initialization_text_label;
        private ADXRibbonGroup ui_main_ribbon_security_group;
        private ADXRibbonButton ui_main_ribbon_security_ttp_recall_message;
        private ADXRibbonGroup ui_mailitem_ribbon_read_security_group;
        private ADXRibbonButton ui_mailitem_ribbon_read_security_ttp_recall_message;
        private IContainer components;
        /// <summary>
        /// Keyed by two strings and holding a string value per pair.
        /// </summary>
        private readonly MultiKeyDictionary<string, string, string> c_compose_ribbon_options = new MultiKeyDictionary<string, string, string>();
        private const string GpdEncryptionPolicy = "mcGpdEncryptionPolicy";
        private const string GpdStationaryPolicy = "mcGpdStationaryPolicy";
        private const string GpdDocumentPolicy = "mcGpdDocumentPolicy";
        private const string GpdStripLinkPolicy = "mcGpdStripLinkPolicy";
        private const string LfrEnabled = "mcLfrEnabled";
        private const string LfsEnabled = "mcLfsEnabled";
        private const string LfrPressed = "mcLfrPressed";
        private const string LfsPressed = "mcLfsPressed";
        private const string LfsAttachEnabled = "mcLfsAttachEnabled";
        private const string SmEnabled = "mcSmEnabled";
        private const string SmartComposePressed = "mcSmartComposePressed";
        private string c_last_inspector_activated;
        private string c_inspector_to_deactivate;
        private Dictionary<string, Policy> _selectedPolicies;
        private const int DynamicMenuPolicyPosition = 3;
        private const int DynamicMenuPolicyPositionCCM = 2;
        private AddinModule.MailItemManager _mailItemManager;
        private AddInApplication _app;
        /// <summary>
        /// Static, so one list is shared by all AddinModule instances in the process rather than
        /// kept per module.
        /// </summary>
        private static readonly List<string> InMemoryLog = new List<string>();
        private bool _postComponentInitialized;
        /// <summary>
        /// Favourites are stored per string key. A duplicate key would replace or collide with the
        /// existing entry, depending on how it is added.
        /// </summary>
        private readonly Dictionary<string, ArchiveFoldersFavourite> c_favourites = new Dictionary<string, ArchiveFoldersFavourite>();
        private readonly Dictionary<string, SmartComposerDialog> _smartComposeDialogs = new Dictionary<string, SmartComposerDialog>();
        private bool c_mailitem_ribbon_send_secure_menu_filled;
        private bool shouldForceShowSecureSendFormRegion;
        private bool c_mailitem_ribbon_compose_attachments_menu_filled;
        private bool c_mailitem_ribbon_compose_stationary_menu_filled;

        /// <summary>
        /// Control state is only set inside DisplayAddInCapabilitiesImpl, and that call goes
        /// through UiScheduler.UiExecute rather than running here. The lambda captures caps, so the
        /// object passed in is the one later displayed, even if the caller builds a newer one in
        /// the meantime.
        /// </summary>
        private void DisplayAddInCapabilities(ExtensionCapabilities caps)
        {
            UiScheduler.UiExecute(() => DisplayAddInCapabilitiesImpl(caps), this, false, 0, null);
        }

        private void DisplayAddInCapabilitiesImpl(ExtensionCapabilities newcaps)
        {
            // A null capabilities object is logged as an error tagged "CAPS" and nothing else
            // happens. No control changes and _uiOptionsInitialized stays as it was, so the ribbon
            // keeps showing whatever the last non-null call set.
            if (newcaps == null)
            {
                if (log.IsErrorEnabled)
                    log.Error("{0}: AddinModule.Capabilities: Capabilities is null.", new object[1]
                    {
                        "CAPS"
                    });
            }
            else
            {
                if (log.IsDebugEnabled)
                    log.Debug("{0}: Displaying Ribbon Capabilities: {1} ", new object[2]
                    {
                        "CAPS",
                        newcaps
                    });
                if (!this._uiOptionsInitialized)
                    this._uiOptionsInitialized = true;
                // These three are made visible unconditionally before the per-area methods run.
                // DisplayArchiveCapabilities may hide ui_main_ribbon_search again, and when
                // archive search is enabled it relies on this line to have shown the group,
                // because it never sets that group to true itself in that branch.
                this.ui_main_ribbon_search.Visible = true;
                this.ui_mailitem_ribbon_compose.Visible = true;
                this.ui_mailitem_ribbon_read.Visible = true;
                // This must come before DisplayArchiveCapabilities, which reads
                // QueryCapabilities.Instance.IsArchiveSearchEnabled. Resolving afterwards would
                // make the archive controls follow the previously resolved capabilities instead of
                // newcaps.
                QueryCapabilities.Instance.ResolveCapabilities(newcaps);
                this.DisplayArchiveCapabilities(newcaps);
                this.DisplayContinuityCapabilities(newcaps);
                this.DisplayGatewayCapabilities(newcaps);
                this.DisplayLargeFileShareCapabilities(newcaps);
                this.DisplayFeedbackCapabilities(newcaps);
                this.DisplayTtpCapabilities(newcaps);
                // Before the application reports Started, the method returns after setting the
                // properties without invalidating the main ribbon. Invalidate is called only when
                // startup is complete and the ribbon field exists.
                if (!this._app.Started)
                    return;
                if (this.ui_main_ribbon != null)
                    ((ADXRibbonCustomControl)this.ui_main_ribbon).Invalidate();
            }
        }

        /// <summary>
        /// The order of steps decides the final state of ui_main_ribbon_search. If search is off
        /// and folders are on, the search group is hidden, then shown again without the basic
        /// search button, and archive folders is shown. If both are off, it is hidden twice, at the
        /// search branch and at the closing check. If search is on and the context capability is
        /// off, the group stays visible, the basic button and the Outlook search group are shown,
        /// and both context search menus are hidden.
        /// </summary>
        private void DisplayArchiveCapabilities(ExtensionCapabilities caps)
        {
            // The smart search panel is decided by IsSmartSearchPanelEnabled on its own,
            // independent of the archive search branch below.
            this.ShowSmartSearchPanel(IsSmartSearchPanelEnabled(caps));
            // Hidden first so that this group only ends visible when archive search is enabled on
            // this call. A group shown by an earlier capability set is switched off again if
            // search has since been withdrawn.
            this.ui_mailitem_ribbon_compose_smart_compose_group.Visible = false;
            if (QueryCapabilities.Instance.IsArchiveSearchEnabled)
            {
                this.ui_mailitem_ribbon_compose_smart_compose_group.Visible = true;
                this.ui_main_ribbon_search_basic.Visible = true;
                this.ui_main_ribbon_outlook_search_group.Visible = true;
                if (AddinModule.log.IsDebugEnabled)
                    AddinModule.log.Debug("Archive.Search:true");
                // "Archive.Search.Context" is only consulted when archive search itself is
                // enabled. Otherwise both context search menus are hidden whatever that capability
                // says.
                if (caps.IsEnabled("Archive.Search.Context"))
                {
                    if (AddinModule.log.IsDebugEnabled)
                        AddinModule.log.Debug("Archive.Search.Context:true");
                    this.ui_mailitem_menu_search.Visible = true;
                    this.ui_mailitem_menu_search_2013.Visible = true;
                }
                else
                {
                    if (AddinModule.log.IsDebugEnabled)
                        AddinModule.log.Debug("Archive.Search.Context:false");
                    this.ui_mailitem_menu_search.Visible = false;
                    this.ui_mailitem_menu_search_2013.Visible = false;
                }
            }
            else
            {
                if (AddinModule.log.IsDebugEnabled)
                    AddinModule.log.Debug("Archive.Search:false");
                this.ui_main_ribbon_search.Visible = false;
                this.ui_mailitem_menu_search.Visible = false;
                this.ui_mailitem_menu_search_2013.Visible = false;
            }
            if (caps.IsEnabled("Archive.Folders"))
            {
                if (AddinModule.log.IsDebugEnabled)
                    AddinModule.log.Debug("Archive.Folders:true");
                // With folders but no search, the search group is reused to host the archive
                // folders button, so the group is shown and only its basic search button is
                // hidden.
                if (!QueryCapabilities.Instance.IsArchiveSearchEnabled)
                {
                    this.ui_main_ribbon_search.Visible = true;
                    this.ui_main_ribbon_search_basic.Visible = false;
                }
                this.ui_main_ribbon_archive_folders.Visible = true;
            }
            else
            {
                if (AddinModule.log.IsDebugEnabled)
                    AddinModule.log.Debug("Archive.Folders:false");
                this.ui_main_ribbon_archive_folders.Visible = false;
            }
            // The search group survives only if at least one of archive search or archive folders
            // is on. This closing check repeats the hide from the search-disabled branch as a
            // final guard.
            if (QueryCapabilities.Instance.IsArchiveSearchEnabled || caps.IsEnabled("Archive.Folders"))
                return;
            this.ui_main_ribbon_search.Visible = false;
        }

        /// <summary>
        /// All continuity controls are hidden and disabled before any capability is read. Buttons
        /// from an earlier call therefore disappear when the capability is withdrawn. Trace:
        /// Continuity on, Monitor.User off, Mailbox on, ReceivedItems true, SentItems false leaves
        /// the received-items button visible and enabled, the sent-items button hidden, and the
        /// group made visible by the final line.
        /// </summary>
        private void DisplayContinuityCapabilities(ExtensionCapabilities caps)
        {
            if (AddinModule.log.IsDebugEnabled)
                AddinModule.log.Debug(string.Format("{0}: {1}", "Continuity", caps.IsEnabled("Continuity")));
            // The chained assignment sets Visible first and then gives Enabled the same value, so
            // each button is never visible while disabled through this code.
            this.ui_main_ribbon_continuity_mailbox_receiveditems.Enabled = this.ui_main_ribbon_continuity_mailbox_receiveditems.Visible = false;
            this.ui_main_ribbon_continuity_mailbox_sentitems.Enabled = this.ui_main_ribbon_continuity_mailbox_sentitems.Visible = false;
            this.ui_main_ribbon_continuity.Visible = false;
            if (!caps.IsEnabled("Continuity"))
                return;
            // The group can become visible here for user monitoring alone. The early return below
            // does not undo that, so the group may show with no mailbox buttons in it.
            if (caps.IsEnabled("Continuity.Monitor.User"))
                this.ui_main_ribbon_continuity.Visible = true;
            // Mailbox sub-capabilities are read through the indexer rather than IsEnabled. The
            // buttons stay hidden from the reset above when "Continuity.Mailbox" is not set.
            if (!caps["Continuity.Mailbox"])
                return;
            if (AddinModule.log.IsDebugEnabled)
                AddinModule.log.Debug("Continuity.Mailbox:true");
            this.ui_main_ribbon_continuity_mailbox_receiveditems.Enabled = this.ui_main_ribbon_continuity_mailbox_receiveditems.Visible = caps["Continuity.Mailbox.ReceivedItems"];
            this.ui_main_ribbon_continuity_mailbox_sentitems.Enabled = this.ui_main_ribbon_continuity_mailbox_sentitems.Visible = caps["Continuity.Mailbox.SentItems"];
            // Reaching this point with both mailbox buttons hidden returns without touching the
            // group, which keeps whatever the Monitor.User check decided.
            if (!this.ui_main_ribbon_continuity_mailbox_receiveditems.Visible && !this.ui_main_ribbon_continuity_mailbox_sentitems.Visible)
                return;
            this.ui_main_ribbon_continuity.Visible = true;
        }

        /// <summary>
        /// A null caps returns immediately, so both report buttons keep their previous Enabled
        /// values. Any exception inside the try leaves them as they were at the point of failure,
        /// and it is logged only as a fixed message without the exception details.
        /// </summary>
        private void EnableSpamPhishing(ExtensionCapabilities caps, object explorer = null)
        {
            if (caps == null)
                return;
            try
            {
                bool oneButtonEnabled = IsOneButtonExperienceEnabled(caps);
                // Because && binds tighter than ||, the condition reads as one-button experience
                // OR (Gateway AND Gateway.Block AND Gateway.Block.ReportSpam). The one-button flag
                // alone is enough to take this branch even when the gateway capabilities are off.
                if (oneButtonEnabled || caps.IsEnabled("Gateway") && caps.IsEnabled("Gateway.Block") && caps.IsEnabled("Gateway.Block.ReportSpam"))
                {
                    // The explorer parameter is typed object and converted with as, so an argument
                    // that is not an Explorer reaches GetSelectedItemsCount as null. Whatever that
                    // call throws lands in the catch below before either button is changed.
                    int explorerSelectedItemsCount = (explorer as Explorer).GetSelectedItemsCount();
                    // The buttons act on a single message: a count of 0 or 1 enables them and a
                    // count of 3 disables both. The split button and the separate report-message
                    // button always receive the same value here.
                    this.ui_main_ribbon_gateway_report_spam_phishing_split_button.Enabled = explorerSelectedItemsCount <= 1;
                    this.ui_main_ribbon_gateway_report_message_button.Enabled = explorerSelectedItemsCount <= 1;
                }
                else
                {
                    // When the capabilities rule reporting out, both buttons are disabled without
                    // reading the selection. Their visibility is not touched by this method.
                    this.ui_main_ribbon_gateway_report_spam_phishing_split_button.Enabled = false;
                    this.ui_main_ribbon_gateway_report_message_button.Enabled = false;
                }
            }
            catch
            {
                if (!AddinModule.log.IsErrorEnabled)
                    return;
                AddinModule.log.Error("EnableSpamPhishing: Unexpected error while attempting to update SpamPhishing ribbon.");
            }
        }
    }
}
