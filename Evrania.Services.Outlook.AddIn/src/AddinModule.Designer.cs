using System;

using AddinExpress.MSO;
using AddinExpress.OL;

using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Ttp;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// Add-in Express add-in module
    /// </summary>
    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        /// <summary>
        /// Builds every ribbon, context menu and panel; most gateway controls start hidden until
        /// shown at runtime.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ui_mailitem_menu = new AddinExpress.MSO.ADXContextMenu(this.components);
            this.ui_mailitem_menu_gateway_senders_spam = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_gateway_senders_phishing = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_gateway_report_message = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_gateway_senders = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.ui_mailitem_menu_gateway_report_spam_phishing = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.ui_mailitem_menu_gateway_senders_blockaddress = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_gateway_senders_blockdomain = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_search = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.ui_mailitem_menu_search_sender = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_search_subject = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_gateway_user_stubbing_mark = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_gateway_user_stubbing_unmark = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.ui_mailitem_menu_2013 = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.ui_mailitem_menu_separator_2013 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.ui_mailitem_menu_gateway_senders_spam_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_gateway_senders_phishing_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_gateway_report_message_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_gateway_senders_2013 = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013 = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_mailitem_menu_gateway_senders_blockaddress_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_gateway_senders_blockdomain_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_search_2013 = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_mailitem_menu_search_sender_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_search_subject_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.ui_mailitem_ribbon_compose_gateway_secure_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_compose_gateway_secure_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_gateway_send_secure_split = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.ui_mailitem_ribbon_compose_gateway_transport_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_mailitem_ribbon_compose_gateway_stationary_default = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_gateway_stationary_none = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_gateway_stationary_split = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.ui_mailitem_ribbon_compose_gateway_documents_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_mailitem_ribbon_compose_gateway_documents_default = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_gateway_documents_none = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_gateway_documents_split = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.ui_mailitem_ribbon_compose_gateway_striplink = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_gateway_attach_document = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_lfs_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_compose_smart_compose_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_compose_lfs_attach = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_toggle_lfs = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_toggle_smart_compose = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_smart_compose_settings = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_smart_compose_attach = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_request_lfr = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_services_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_compose_services_help = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_services_feedback = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_compose_services_about = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.ui_main_ribbon_outlook_search = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.ui_main_ribbon_search = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_outlook_search_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_search_basic = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_outlook_search_button = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_archive_folders = new AddinExpress.MSO.ADXRibbonSplitButton(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu_01 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu_02 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu_03 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu_04 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu_05 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_gateway_report_spam_phishing_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button = new AddinExpress.MSO.ADXRibbonSplitButton(this.components);
            this.ui_main_ribbon_gateway_report_spam_button = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_report_phishing_button = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_report_message_button = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_senders_button = new AddinExpress.MSO.ADXRibbonSplitButton(this.components);
            this.ui_main_ribbon_gateway_senders_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_main_ribbon_gateway_senders_blockaddress = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_senders_blockdomain = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_senders_manage = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_onholditems = new AddinExpress.MSO.ADXRibbonSplitButton(this.components);
            this.ui_main_ribbon_gateway_onholditems_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_main_ribbon_gateway_onholditems_personal = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_gateway_onholditems_moderated = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_continuity = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_continuity_mailbox_receiveditems = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_continuity_mailbox_sentitems = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_continuity_active = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_large_file_send_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_lfs_manager = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_large_file_send = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_large_file_receive = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_lfs_queue_toggle = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_services = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_services_options = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_services_help = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_services_feedback = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_services_about = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu_separator = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.ui_main_ribbon_archive_folders_favourite_menu_more = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.ui_mailitem_ribbon_read_gateway_senders_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.ui_mailitem_ribbon_read_gateway_senders_spam = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_gateway_senders_phishing = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_gateway_senders_report_message = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_gateway_senders_blockaddress = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_gateway_senders_blockdomain = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_services_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_read_services_help = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_services_feedback = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_services_about = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adx_outlook_events = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.adx_outlook_events.HandleEvents = new AddinExpress.MSO.ADXOutlookAppEvents.HandledOutlookEvents(false, false);
            this.ui_forms_manager = new AddinExpress.OL.ADXOlFormsManager(this.components);
            this.ui_forms_collection = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.ui_form_inspector_panel = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.ui_form_ttp_mail_preview = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.ui_panel_smart_search = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.ui_panel_ttp_warning = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.ui_main_ribbon_toggle_online_command = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_mailitem_ribbon_outlook_attach_file = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_mailitem_ribbon_outlook_browse_to_attach = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.ui_main_ribbon_new = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_new_mail = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_main_ribbon_initialization_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_initialization_text_label_firstline = new AddinExpress.MSO.ADXRibbonLabel(this.components);
            this.ui_main_ribbon_initialization_text_label = new AddinExpress.MSO.ADXRibbonLabel(this.components);
            this.ui_main_ribbon_security_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_main_ribbon_security_ttp_recall_message = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ui_mailitem_ribbon_read_security_group = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.ui_mailitem_ribbon_read_security_ttp_recall_message = new AddinExpress.MSO.ADXRibbonButton(this.components);
            
            // 
            // ui_mailitem_menu
            // 
            this.ui_mailitem_menu.CommandBarName = "Context Menu";
            this.ui_mailitem_menu.CommandBarTag = "f0308567-9bd2-440f-99f4-d6399909f425";
            this.ui_mailitem_menu.Controls.Add(this.ui_mailitem_menu_gateway_report_spam_phishing);
            this.ui_mailitem_menu.Controls.Add(this.ui_mailitem_menu_gateway_report_message);
            this.ui_mailitem_menu.Controls.Add(this.ui_mailitem_menu_gateway_senders);
            this.ui_mailitem_menu.Controls.Add(this.ui_mailitem_menu_search);
            this.ui_mailitem_menu.Controls.Add(this.ui_mailitem_menu_gateway_user_stubbing_mark);
            this.ui_mailitem_menu.Controls.Add(this.ui_mailitem_menu_gateway_user_stubbing_unmark);
            this.ui_mailitem_menu.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.ui_mailitem_menu.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.ui_mailitem_menu.Temporary = true;
            this.ui_mailitem_menu.UpdateCounter = 183;
            this.ui_mailitem_menu.BeforeAddControls += new System.EventHandler(this.ui_mailitem_menu_BeforeAddControls);
            // 
            // ui_mailitem_menu_gateway_senders_spam
            // 
            this.ui_mailitem_menu_gateway_senders_spam.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_spam_Caption;
            this.ui_mailitem_menu_gateway_senders_spam.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_spam_TooltipText;
            this.ui_mailitem_menu_gateway_senders_spam.ControlTag = "e2a5d243-4144-4775-b8db-51752cc6d928";
            this.ui_mailitem_menu_gateway_senders_spam.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonCaption;
            this.ui_mailitem_menu_gateway_senders_spam.Temporary = true;
            this.ui_mailitem_menu_gateway_senders_spam.UpdateCounter = 38;
            this.ui_mailitem_menu_gateway_senders_spam.Visible = false;
            this.ui_mailitem_menu_gateway_senders_spam.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Explorer_ReportSpam_Click);
            // 
            // ui_mailitem_menu_gateway_senders_phishing
            // 
            this.ui_mailitem_menu_gateway_senders_phishing.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_phishing_Caption;
            this.ui_mailitem_menu_gateway_senders_phishing.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_phishing_TooltipText;
            this.ui_mailitem_menu_gateway_senders_phishing.ControlTag = "0a468fb0-7d32-4be8-9f06-e5f30c28f8e5";
            this.ui_mailitem_menu_gateway_senders_phishing.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonCaption;
            this.ui_mailitem_menu_gateway_senders_phishing.Temporary = true;
            this.ui_mailitem_menu_gateway_senders_phishing.UpdateCounter = 39;
            this.ui_mailitem_menu_gateway_senders_phishing.Visible = true;
            this.ui_mailitem_menu_gateway_senders_phishing.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Explorer_ReportPhishing_Click);
            // 
            // ui_mailitem_menu_gateway_senders
            // 
            this.ui_mailitem_menu_gateway_senders.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_Caption;
            this.ui_mailitem_menu_gateway_senders.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_TooltipText;
            this.ui_mailitem_menu_gateway_senders.Controls.Add(this.ui_mailitem_menu_gateway_senders_blockaddress);
            this.ui_mailitem_menu_gateway_senders.Controls.Add(this.ui_mailitem_menu_gateway_senders_blockdomain);
            this.ui_mailitem_menu_gateway_senders.ControlTag = "2a8259eb-695d-49e8-a8c0-d4793245a224";
            this.ui_mailitem_menu_gateway_senders.Temporary = true;
            this.ui_mailitem_menu_gateway_senders.UpdateCounter = 11;
            this.ui_mailitem_menu_gateway_senders.Visible = false;
            // 
            // ui_mailitem_menu_gateway_report_spam_phishing
            // 
            this.ui_mailitem_menu_gateway_report_spam_phishing.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_report_spam_phishing_Caption;
            this.ui_mailitem_menu_gateway_report_spam_phishing.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_report_spam_phishing_TooltipText;
            this.ui_mailitem_menu_gateway_report_spam_phishing.Controls.Add(this.ui_mailitem_menu_gateway_senders_spam);
            this.ui_mailitem_menu_gateway_report_spam_phishing.Controls.Add(this.ui_mailitem_menu_gateway_senders_phishing);
            this.ui_mailitem_menu_gateway_report_spam_phishing.ControlTag = "201553a5-5741-4155-ad3d-a6715ee56665";
            this.ui_mailitem_menu_gateway_report_spam_phishing.Temporary = true;
            this.ui_mailitem_menu_gateway_report_spam_phishing.UpdateCounter = 12;
            this.ui_mailitem_menu_gateway_report_spam_phishing.Visible = false;
            // 
            // ui_mailitem_menu_gateway_report_message
            // 
            this.ui_mailitem_menu_gateway_report_message.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_Caption;
            this.ui_mailitem_menu_gateway_report_message.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_SuperTip;
            this.ui_mailitem_menu_gateway_report_message.ControlTag = "ui_mailitem_menu_gateway_report_message";
            this.ui_mailitem_menu_gateway_report_message.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.ui_mailitem_menu_gateway_report_message.Temporary = true;
            this.ui_mailitem_menu_gateway_report_message.UpdateCounter = 49;
            this.ui_mailitem_menu_gateway_report_message.Visible = false;
            this.ui_mailitem_menu_gateway_report_message.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Explorer_ReportMessage_Click);
            // 
            // ui_mailitem_menu_gateway_senders_blockaddress
            // 
            this.ui_mailitem_menu_gateway_senders_blockaddress.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockaddress_Caption;
            this.ui_mailitem_menu_gateway_senders_blockaddress.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockaddress_TooltipText;
            this.ui_mailitem_menu_gateway_senders_blockaddress.ControlTag = "37ea75c5-67a4-4a5b-b2ef-c4e0b5d3c94b";
            this.ui_mailitem_menu_gateway_senders_blockaddress.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonCaption;
            this.ui_mailitem_menu_gateway_senders_blockaddress.Temporary = true;
            this.ui_mailitem_menu_gateway_senders_blockaddress.UpdateCounter = 52;
            this.ui_mailitem_menu_gateway_senders_blockaddress.Visible = false;
            this.ui_mailitem_menu_gateway_senders_blockaddress.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Explorer_BlockAddress_Click);
            // 
            // ui_mailitem_menu_gateway_senders_blockdomain
            // 
            this.ui_mailitem_menu_gateway_senders_blockdomain.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockdomain_Caption;
            this.ui_mailitem_menu_gateway_senders_blockdomain.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockdomain_TooltipText;
            this.ui_mailitem_menu_gateway_senders_blockdomain.ControlTag = "547aaa5b-48a9-46d1-80dc-71f0deaea6db";
            this.ui_mailitem_menu_gateway_senders_blockdomain.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonCaption;
            this.ui_mailitem_menu_gateway_senders_blockdomain.Temporary = true;
            this.ui_mailitem_menu_gateway_senders_blockdomain.UpdateCounter = 42;
            this.ui_mailitem_menu_gateway_senders_blockdomain.Visible = false;
            this.ui_mailitem_menu_gateway_senders_blockdomain.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Explorer_BlockDomain_Click);
            // 
            // ui_mailitem_menu_search
            // 
            this.ui_mailitem_menu_search.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_Caption;
            this.ui_mailitem_menu_search.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_TooltipText;
            this.ui_mailitem_menu_search.Controls.Add(this.ui_mailitem_menu_search_sender);
            this.ui_mailitem_menu_search.Controls.Add(this.ui_mailitem_menu_search_subject);
            this.ui_mailitem_menu_search.ControlTag = "f5bfcb78-fa7a-46a8-9ae9-7c42f042f262";
            this.ui_mailitem_menu_search.Temporary = true;
            this.ui_mailitem_menu_search.UpdateCounter = 5;
            this.ui_mailitem_menu_search.Visible = false;
            // 
            // ui_mailitem_menu_search_sender
            // 
            this.ui_mailitem_menu_search_sender.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_sender_Caption;
            this.ui_mailitem_menu_search_sender.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_sender_TooltipText;
            this.ui_mailitem_menu_search_sender.ControlTag = "ui_mailitem_menu_search_sender";
            this.ui_mailitem_menu_search_sender.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonCaption;
            this.ui_mailitem_menu_search_sender.Temporary = true;
            this.ui_mailitem_menu_search_sender.UpdateCounter = 22;
            this.ui_mailitem_menu_search_sender.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.EmailContext_Sender_Click);
            // 
            // ui_mailitem_menu_search_subject
            // 
            this.ui_mailitem_menu_search_subject.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_subject_Caption;
            this.ui_mailitem_menu_search_subject.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_subject_TooltipText;
            this.ui_mailitem_menu_search_subject.ControlTag = "ui_mailitem_menu_search_subject";
            this.ui_mailitem_menu_search_subject.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonCaption;
            this.ui_mailitem_menu_search_subject.Temporary = true;
            this.ui_mailitem_menu_search_subject.UpdateCounter = 20;
            this.ui_mailitem_menu_search_subject.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.EmailContext_Subject_Click);
            // 
            // ui_mailitem_menu_gateway_user_stubbing_mark
            // 
            this.ui_mailitem_menu_gateway_user_stubbing_mark.BeginGroup = true;
            this.ui_mailitem_menu_gateway_user_stubbing_mark.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_mark_Caption;
            this.ui_mailitem_menu_gateway_user_stubbing_mark.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_mark_TooltipText;
            this.ui_mailitem_menu_gateway_user_stubbing_mark.ControlTag = "ui_mailitem_menu_gateway_user_stubbing_mark";
            this.ui_mailitem_menu_gateway_user_stubbing_mark.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.ui_mailitem_menu_gateway_user_stubbing_mark.Temporary = true;
            this.ui_mailitem_menu_gateway_user_stubbing_mark.UpdateCounter = 46;
            this.ui_mailitem_menu_gateway_user_stubbing_mark.Visible = false;
            this.ui_mailitem_menu_gateway_user_stubbing_mark.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Explorer_UserStubbing_Mark_Click);
            // 
            // ui_mailitem_menu_gateway_user_stubbing_unmark
            // 
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.BeginGroup = true;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_unmark_Caption;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.TooltipText = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_unmark_TooltipText;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.ControlTag = "ui_mailitem_menu_gateway_user_stubbing_unmark";
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.Temporary = true;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.UpdateCounter = 47;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.Visible = false;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.Explorer_UserStubbing_Unmark_Click);
            // 
            // ui_mailitem_menu_2013
            // 
            this.ui_mailitem_menu_2013.ContextMenuNames.AddRange(new string[] {
            "Outlook.Explorer.ContextMenuMailItem",
            "Outlook.Explorer.ContextMenuMultipleItems"});
            this.ui_mailitem_menu_2013.Controls.Add(this.ui_mailitem_menu_separator_2013);
            this.ui_mailitem_menu_2013.Controls.Add(this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013);
            this.ui_mailitem_menu_2013.Controls.Add(this.ui_mailitem_menu_gateway_report_message_2013);
            this.ui_mailitem_menu_2013.Controls.Add(this.ui_mailitem_menu_gateway_senders_2013);
            this.ui_mailitem_menu_2013.Controls.Add(this.ui_mailitem_menu_search_2013);
            this.ui_mailitem_menu_2013.Controls.Add(this.ui_mailitem_menu_gateway_user_stubbing_mark_2013);
            this.ui_mailitem_menu_2013.Controls.Add(this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013);
            this.ui_mailitem_menu_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_mailitem_menu_separator_2013
            // 
            this.ui_mailitem_menu_separator_2013.Id = "adxRibbonMenuSeparator_330497c7537e4be6bcaf44abe7a0ef4f";
            this.ui_mailitem_menu_separator_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_mailitem_menu_gateway_senders_spam_2013
            // 
            this.ui_mailitem_menu_gateway_senders_spam_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_spam_2013_Caption;
            this.ui_mailitem_menu_gateway_senders_spam_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_spam_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_senders_spam_2013.Id = "ui_mailitem_menu_gateway_senders_spam_2013";
            this.ui_mailitem_menu_gateway_senders_spam_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_senders_spam_2013.Visible = false;
            this.ui_mailitem_menu_gateway_senders_spam_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_ReportSpam_2013_Click);
            // 
            // ui_mailitem_menu_gateway_senders_phishing_2013
            // 
            this.ui_mailitem_menu_gateway_senders_phishing_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_phishing_2013_Caption;
            this.ui_mailitem_menu_gateway_senders_phishing_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_phishing_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_senders_phishing_2013.Id = "ui_mailitem_menu_gateway_senders_phishing_2013";
            this.ui_mailitem_menu_gateway_senders_phishing_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_senders_phishing_2013.Visible = true;
            this.ui_mailitem_menu_gateway_senders_phishing_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_ReportPhishing_2013_Click);
            // 
            // ui_mailitem_menu_gateway_report_message_2013
            // 
            this.ui_mailitem_menu_gateway_report_message_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_Caption;
            this.ui_mailitem_menu_gateway_report_message_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_SuperTip;
            this.ui_mailitem_menu_gateway_report_message_2013.Id = "ui_mailitem_menu_gateway_report_message_2013";
            this.ui_mailitem_menu_gateway_report_message_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_report_message_2013.Visible = false;
            this.ui_mailitem_menu_gateway_report_message_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_ReportMessage_2013_Click);
            // 
            // ui_mailitem_menu_gateway_senders_report_spam_phishing_2013
            // 
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013_Caption;
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Controls.Add(this.ui_mailitem_menu_gateway_senders_spam_2013);
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Controls.Add(this.ui_mailitem_menu_gateway_senders_phishing_2013);
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Id = "ui_mailitem_menu_gateway_senders_report_spam_phishing_2013";
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.Visible = false;
            this.ui_mailitem_menu_gateway_senders_report_spam_phishing_2013.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.ui_mailitem_menu_2013_PropertyChanging);
            // 
            // ui_mailitem_menu_gateway_senders_2013
            // 
            this.ui_mailitem_menu_gateway_senders_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_2013_Caption;
            this.ui_mailitem_menu_gateway_senders_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_senders_2013.Controls.Add(this.ui_mailitem_menu_gateway_senders_blockaddress_2013);
            this.ui_mailitem_menu_gateway_senders_2013.Controls.Add(this.ui_mailitem_menu_gateway_senders_blockdomain_2013);
            this.ui_mailitem_menu_gateway_senders_2013.Id = "ui_mailitem_menu_gateway_senders_2013";
            this.ui_mailitem_menu_gateway_senders_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_senders_2013.Visible = false;
            // 
            // ui_mailitem_menu_gateway_senders_blockaddress_2013
            // 
            this.ui_mailitem_menu_gateway_senders_blockaddress_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockaddress_2013_Caption;
            this.ui_mailitem_menu_gateway_senders_blockaddress_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockaddress_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_senders_blockaddress_2013.Id = "ui_mailitem_menu_gateway_senders_blockaddress_2013";
            this.ui_mailitem_menu_gateway_senders_blockaddress_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_senders_blockaddress_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_BlockAddress_2013_Click);
            // 
            // ui_mailitem_menu_gateway_senders_blockdomain_2013
            // 
            this.ui_mailitem_menu_gateway_senders_blockdomain_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockdomain_2013_Caption;
            this.ui_mailitem_menu_gateway_senders_blockdomain_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_senders_blockdomain_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_senders_blockdomain_2013.Id = "ui_mailitem_menu_gateway_senders_blockdomain_2013";
            this.ui_mailitem_menu_gateway_senders_blockdomain_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_senders_blockdomain_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_BlockDomain_2013_Click);
            // 
            // ui_mailitem_menu_search_2013
            // 
            this.ui_mailitem_menu_search_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_2013_Caption;
            this.ui_mailitem_menu_search_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_2013_ScreenTip;
            this.ui_mailitem_menu_search_2013.Controls.Add(this.ui_mailitem_menu_search_sender_2013);
            this.ui_mailitem_menu_search_2013.Controls.Add(this.ui_mailitem_menu_search_subject_2013);
            this.ui_mailitem_menu_search_2013.Id = "ui_mailitem_menu_search_2013";
            this.ui_mailitem_menu_search_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_search_2013.Visible = false;
            // 
            // ui_mailitem_menu_search_sender_2013
            // 
            this.ui_mailitem_menu_search_sender_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_sender_2013_Caption;
            this.ui_mailitem_menu_search_sender_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_sender_2013_ScreenTip;
            this.ui_mailitem_menu_search_sender_2013.Id = "ui_mailitem_menu_search_sender_2013";
            this.ui_mailitem_menu_search_sender_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_search_sender_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.EmailContext_Sender_2013_Click);
            this.ui_mailitem_menu_search_sender_2013.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.ui_mailitem_menu_2013_PropertyChanging);
            // 
            // ui_mailitem_menu_search_subject_2013
            // 
            this.ui_mailitem_menu_search_subject_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_subject_2013_Caption;
            this.ui_mailitem_menu_search_subject_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_search_subject_2013_ScreenTip;
            this.ui_mailitem_menu_search_subject_2013.Id = "ui_mailitem_menu_search_subject_2013";
            this.ui_mailitem_menu_search_subject_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_search_subject_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.EmailContext_Subject_2013_Click);
            // 
            // ui_mailitem_menu_gateway_user_stubbing_mark_2013
            // 
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_mark_2013_Caption;
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_mark_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013.Id = "ui_mailitem_menu_gateway_user_stubbing_mark_2013";
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013.Visible = false;
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_UserStubbing_Mark_2013_Click);
            this.ui_mailitem_menu_gateway_user_stubbing_mark_2013.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.ui_mailitem_menu_2013_PropertyChanging);
            // 
            // ui_mailitem_menu_gateway_user_stubbing_unmark_2013
            // 
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_unmark_2013_Caption;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_menu_gateway_user_stubbing_unmark_2013_ScreenTip;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Id = "ui_mailitem_menu_gateway_user_stubbing_unmark_2013";
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013.Visible = false;
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_UserStubbing_Unmark_2013_Click);
            this.ui_mailitem_menu_gateway_user_stubbing_unmark_2013.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.ui_mailitem_menu_2013_PropertyChanging);
            // 
            // ui_mailitem_ribbon_compose
            // 
            this.ui_mailitem_ribbon_compose.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_Caption;
            this.ui_mailitem_ribbon_compose.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_secure_group);
            this.ui_mailitem_ribbon_compose.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_transport_group);
            this.ui_mailitem_ribbon_compose.Controls.Add(this.ui_mailitem_ribbon_compose_lfs_group);
            this.ui_mailitem_ribbon_compose.Controls.Add(this.ui_mailitem_ribbon_compose_smart_compose_group);
            this.ui_mailitem_ribbon_compose.Controls.Add(this.ui_mailitem_ribbon_compose_services_group);
            this.ui_mailitem_ribbon_compose.Id = "ui_mailitem_ribbon_compose";
            this.ui_mailitem_ribbon_compose.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // ui_mailitem_ribbon_compose_gateway_secure_group
            // 
            this.ui_mailitem_ribbon_compose_gateway_secure_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_secure_group_Caption;
            this.ui_mailitem_ribbon_compose_gateway_secure_group.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_secure_menu);
            this.ui_mailitem_ribbon_compose_gateway_secure_group.Id = "ui_mailitem_ribbon_compose_gateway_secure_group";
            this.ui_mailitem_ribbon_compose_gateway_secure_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_gateway_secure_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_secure_group.Visible = false;
            // 
            // ui_mailitem_ribbon_compose_gateway_secure_menu
            // 
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_secure_menu_Caption;
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_secure_menu_ScreenTip;
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_secure_menu_SuperTip;
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_send_secure_none);
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_send_secure_split);
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.Dynamic = true;
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.Id = "ui_mailitem_ribbon_compose_gateway_secure_menu";
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_gateway_secure_menu.OnCreate += new AddinExpress.MSO.ADXRibbonCreateMenu_EventHandler(this.Inspector_Ribbon_SendSecure_OnCreate);
            // 
            // ui_mailitem_ribbon_compose_gateway_send_secure_none
            // 
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_send_secure_none_Caption;
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.Id = "ui_mailitem_ribbon_compose_gateway_send_secure_none";
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.Pressed = true;
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.Tag = -1;
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_gateway_send_secure_none.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Send_Secure_Menu_None_Click);
            // 
            // ui_mailitem_ribbon_compose_gateway_send_secure_split
            // 
            this.ui_mailitem_ribbon_compose_gateway_send_secure_split.Id = "ui_mailitem_ribbon_compose_gateway_send_secure_split";
            this.ui_mailitem_ribbon_compose_gateway_send_secure_split.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // ui_mailitem_ribbon_compose_gateway_transport_group
            // 
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_transport_group_Caption;
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_stationary_menu);
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_documents_menu);
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_striplink);
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_attach_document);
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Id = "ui_mailitem_ribbon_compose_gateway_transport_group";
            this.ui_mailitem_ribbon_compose_gateway_transport_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_transport_group.Visible = false;
            // 
            // ui_mailitem_ribbon_compose_gateway_stationary_menu
            // 
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_stationary_menu_Caption;
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_stationary_menu_ScreenTip;
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_stationary_menu_SuperTip;
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_stationary_default);
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_stationary_none);
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_stationary_split);
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Dynamic = true;
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Id = "ui_mailitem_ribbon_compose_gateway_stationary_menu";
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_gateway_stationary_menu.OnCreate += new AddinExpress.MSO.ADXRibbonCreateMenu_EventHandler(this.ui_mailitem_ribbon_compose_stationary_menu_OnCreate);
            // 
            // ui_mailitem_ribbon_compose_gateway_stationary_default
            // 
            this.ui_mailitem_ribbon_compose_gateway_stationary_default.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_stationary_default_Caption;
            this.ui_mailitem_ribbon_compose_gateway_stationary_default.Id = "ui_mailitem_ribbon_compose_gateway_stationary_default";
            this.ui_mailitem_ribbon_compose_gateway_stationary_default.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_gateway_stationary_default.Pressed = true;
            this.ui_mailitem_ribbon_compose_gateway_stationary_default.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_stationary_default.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_gateway_stationary_default.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Ribbon_RadioMenu_Click);
            // 
            // ui_mailitem_ribbon_compose_gateway_stationary_none
            // 
            this.ui_mailitem_ribbon_compose_gateway_stationary_none.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_stationary_none_Caption;
            this.ui_mailitem_ribbon_compose_gateway_stationary_none.Id = "ui_mailitem_ribbon_compose_gateway_stationary_none";
            this.ui_mailitem_ribbon_compose_gateway_stationary_none.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_gateway_stationary_none.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_stationary_none.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_gateway_stationary_none.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Ribbon_RadioMenu_Click);
            // 
            // ui_mailitem_ribbon_compose_gateway_stationary_split
            // 
            this.ui_mailitem_ribbon_compose_gateway_stationary_split.Id = "ui_mailitem_ribbon_compose_gateway_stationary_split";
            this.ui_mailitem_ribbon_compose_gateway_stationary_split.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // ui_mailitem_ribbon_compose_gateway_documents_menu
            // 
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_documents_menu_Caption;
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_documents_menu_ScreenTip;
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_documents_menu_SuperTip;
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_documents_default);
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_documents_none);
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Controls.Add(this.ui_mailitem_ribbon_compose_gateway_documents_split);
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Dynamic = true;
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Id = "ui_mailitem_ribbon_compose_gateway_documents_menu";
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_gateway_documents_menu.OnCreate += new AddinExpress.MSO.ADXRibbonCreateMenu_EventHandler(this.ui_mailitem_ribbon_compose_attachments_menu_OnCreate);
            // 
            // ui_mailitem_ribbon_compose_gateway_documents_default
            // 
            this.ui_mailitem_ribbon_compose_gateway_documents_default.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_documents_default_Caption;
            this.ui_mailitem_ribbon_compose_gateway_documents_default.Id = "ui_mailitem_ribbon_compose_gateway_documents_default";
            this.ui_mailitem_ribbon_compose_gateway_documents_default.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_gateway_documents_default.Pressed = true;
            this.ui_mailitem_ribbon_compose_gateway_documents_default.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_documents_default.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_gateway_documents_default.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Ribbon_RadioMenu_Click);
            // 
            // ui_mailitem_ribbon_compose_gateway_documents_none
            // 
            this.ui_mailitem_ribbon_compose_gateway_documents_none.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_documents_none_Caption;
            this.ui_mailitem_ribbon_compose_gateway_documents_none.Id = "ui_mailitem_ribbon_compose_gateway_documents_none";
            this.ui_mailitem_ribbon_compose_gateway_documents_none.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_gateway_documents_none.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_documents_none.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_gateway_documents_none.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Ribbon_RadioMenu_Click);
            // 
            // ui_mailitem_ribbon_compose_gateway_documents_split
            // 
            this.ui_mailitem_ribbon_compose_gateway_documents_split.Id = "ui_mailitem_ribbon_compose_gateway_documents_split";
            this.ui_mailitem_ribbon_compose_gateway_documents_split.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // ui_mailitem_ribbon_compose_gateway_striplink
            // 
            this.ui_mailitem_ribbon_compose_gateway_striplink.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_striplink_Caption;
            this.ui_mailitem_ribbon_compose_gateway_striplink.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_striplink_ScreenTip;
            this.ui_mailitem_ribbon_compose_gateway_striplink.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_striplink_SuperTip;
            this.ui_mailitem_ribbon_compose_gateway_striplink.Id = "ui_mailitem_ribbon_compose_gateway_striplink";
            this.ui_mailitem_ribbon_compose_gateway_striplink.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_striplink.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_gateway_striplink.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_gateway_striplink.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Compose_StripLink_Click);
            // 
            // ui_mailitem_ribbon_compose_gateway_attach_document
            // 
            this.ui_mailitem_ribbon_compose_gateway_attach_document.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_attach_document_Caption;
            this.ui_mailitem_ribbon_compose_gateway_attach_document.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_attach_document_ScreenTip;
            this.ui_mailitem_ribbon_compose_gateway_attach_document.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_gateway_attach_document_SuperTip;
            this.ui_mailitem_ribbon_compose_gateway_attach_document.Enabled = false;
            this.ui_mailitem_ribbon_compose_gateway_attach_document.Id = "ui_mailitem_ribbon_compose_gateway_attach_document";
            this.ui_mailitem_ribbon_compose_gateway_attach_document.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_gateway_attach_document.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_gateway_attach_document.Visible = false;
            // 
            // ui_mailitem_ribbon_compose_lfs_group
            // 
            this.ui_mailitem_ribbon_compose_lfs_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_lfs_group_Caption;
            this.ui_mailitem_ribbon_compose_lfs_group.Controls.Add(this.ui_mailitem_ribbon_compose_lfs_attach);
            this.ui_mailitem_ribbon_compose_lfs_group.Controls.Add(this.ui_mailitem_ribbon_compose_toggle_lfs);
            this.ui_mailitem_ribbon_compose_lfs_group.Controls.Add(this.ui_mailitem_ribbon_compose_request_lfr);
            this.ui_mailitem_ribbon_compose_lfs_group.Id = "ui_mailitem_ribbon_compose_lfs_group";
            this.ui_mailitem_ribbon_compose_lfs_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_lfs_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_lfs_group.Visible = false;
            // 
            // ui_mailitem_ribbon_compose_smart_compose_group
            // 
            this.ui_mailitem_ribbon_compose_smart_compose_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_smart_compose_group_Caption;
            this.ui_mailitem_ribbon_compose_smart_compose_group.Controls.Add(this.ui_mailitem_ribbon_compose_smart_compose_attach);
            this.ui_mailitem_ribbon_compose_smart_compose_group.Controls.Add(this.ui_mailitem_ribbon_compose_toggle_smart_compose);
            this.ui_mailitem_ribbon_compose_smart_compose_group.Controls.Add(this.ui_mailitem_ribbon_compose_smart_compose_settings);
            this.ui_mailitem_ribbon_compose_smart_compose_group.Id = "ui_mailitem_ribbon_compose_smart_compose_group";
            this.ui_mailitem_ribbon_compose_smart_compose_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_smart_compose_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_smart_compose_group.Visible = false;
            // 
            // ui_mailitem_ribbon_compose_lfs_attach
            // 
            this.ui_mailitem_ribbon_compose_lfs_attach.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_lfs_attach_Caption;
            this.ui_mailitem_ribbon_compose_lfs_attach.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_lfs_attach_ScreenTip;
            this.ui_mailitem_ribbon_compose_lfs_attach.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_lfs_attach_SuperTip;
            this.ui_mailitem_ribbon_compose_lfs_attach.Id = "ui_mailitem_ribbon_compose_lfs_attach";
            this.ui_mailitem_ribbon_compose_lfs_attach.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_lfs_attach.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_lfs_attach.Visible = false;
            this.ui_mailitem_ribbon_compose_lfs_attach.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Compose_Large_File_Attach_Click);
            // 
            // ui_mailitem_ribbon_compose_toggle_lfs
            // 
            this.ui_mailitem_ribbon_compose_toggle_lfs.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_toggle_lfs_Caption;
            this.ui_mailitem_ribbon_compose_toggle_lfs.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_toggle_lfs_ScreenTip;
            this.ui_mailitem_ribbon_compose_toggle_lfs.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_toggle_lfs_SuperTip;
            this.ui_mailitem_ribbon_compose_toggle_lfs.Id = "ui_mailitem_ribbon_compose_toggle_lfs";
            this.ui_mailitem_ribbon_compose_toggle_lfs.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_toggle_lfs.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_toggle_lfs.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_toggle_lfs.Visible = false;
            this.ui_mailitem_ribbon_compose_toggle_lfs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Large_File_Send_Click);
            // 
            // ui_mailitem_ribbon_compose_request_lfr
            // 
            this.ui_mailitem_ribbon_compose_request_lfr.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_request_lfr_Caption;
            this.ui_mailitem_ribbon_compose_request_lfr.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_request_lfr_ScreenTip;
            this.ui_mailitem_ribbon_compose_request_lfr.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_request_lfr_SuperTip;
            this.ui_mailitem_ribbon_compose_request_lfr.Id = "ui_mailitem_ribbon_compose_request_lfr";
            this.ui_mailitem_ribbon_compose_request_lfr.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_request_lfr.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_request_lfr.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_request_lfr.Visible = false;
            this.ui_mailitem_ribbon_compose_request_lfr.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Large_File_Receive_Click);
            // 
            // ui_mailitem_ribbon_compose_toggle_smart_compose
            // 
            this.ui_mailitem_ribbon_compose_toggle_smart_compose.Caption = "Smart Compose";
            this.ui_mailitem_ribbon_compose_toggle_smart_compose.Id = "ui_mailitem_ribbon_compose_toggle_smart_compose";
            this.ui_mailitem_ribbon_compose_toggle_smart_compose.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_toggle_smart_compose.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_toggle_smart_compose.ToggleButton = true;
            this.ui_mailitem_ribbon_compose_toggle_smart_compose.Visible = false;
            this.ui_mailitem_ribbon_compose_toggle_smart_compose.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Smart_Compose_Click);
            // 
            // ui_mailitem_ribbon_compose_smart_compose_settings
            // 
            this.ui_mailitem_ribbon_compose_smart_compose_settings.Caption = "Settings";
            this.ui_mailitem_ribbon_compose_smart_compose_settings.Id = "ui_mailitem_ribbon_compose_smart_compose_settings";
            this.ui_mailitem_ribbon_compose_smart_compose_settings.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_smart_compose_settings.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_smart_compose_settings.Visible = false;
            this.ui_mailitem_ribbon_compose_smart_compose_settings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Smart_Compose_Settings_Click);
            // 
            // ui_mailitem_ribbon_compose_smart_compose_attach
            // 
            this.ui_mailitem_ribbon_compose_smart_compose_attach.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_smart_compose_attach_Caption;
            this.ui_mailitem_ribbon_compose_smart_compose_attach.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_smart_compose_attach_ScreenTip;
            this.ui_mailitem_ribbon_compose_smart_compose_attach.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_smart_compose_attach_SuperTip;
            this.ui_mailitem_ribbon_compose_smart_compose_attach.Id = "ui_mailitem_ribbon_compose_smart_compose_attach";
            this.ui_mailitem_ribbon_compose_smart_compose_attach.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_smart_compose_attach.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_compose_smart_compose_attach.Visible = true;
            this.ui_mailitem_ribbon_compose_smart_compose_attach.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Smart_Compose_AttachFromCloud_Click);
            // 
            // ui_mailitem_ribbon_compose_services_group
            // 
            this.ui_mailitem_ribbon_compose_services_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_group_Caption;
            this.ui_mailitem_ribbon_compose_services_group.Controls.Add(this.ui_mailitem_ribbon_compose_services_help);
            this.ui_mailitem_ribbon_compose_services_group.Controls.Add(this.ui_mailitem_ribbon_compose_services_feedback);
            this.ui_mailitem_ribbon_compose_services_group.Controls.Add(this.ui_mailitem_ribbon_compose_services_about);
            this.ui_mailitem_ribbon_compose_services_group.Id = "ui_mailitem_ribbon_compose_services_group";
            this.ui_mailitem_ribbon_compose_services_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_compose_services_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // ui_mailitem_ribbon_compose_services_help
            // 
            this.ui_mailitem_ribbon_compose_services_help.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_help_Caption;
            this.ui_mailitem_ribbon_compose_services_help.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_help_ScreenTip;
            this.ui_mailitem_ribbon_compose_services_help.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_help_SuperTip;
            this.ui_mailitem_ribbon_compose_services_help.Id = "ui_mailitem_ribbon_compose_services_help";
            this.ui_mailitem_ribbon_compose_services_help.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_services_help.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Compose_Help_Click);
            // 
            // ui_mailitem_ribbon_compose_services_feedback
            // 
            this.ui_mailitem_ribbon_compose_services_feedback.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_feedback_Caption;
            this.ui_mailitem_ribbon_compose_services_feedback.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_feedback_ScreenTip;
            this.ui_mailitem_ribbon_compose_services_feedback.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_feedback_SuperTip;
            this.ui_mailitem_ribbon_compose_services_feedback.Id = "ui_mailitem_ribbon_compose_services_feedback";
            this.ui_mailitem_ribbon_compose_services_feedback.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_services_feedback.Visible = false;
            this.ui_mailitem_ribbon_compose_services_feedback.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Feedback_Click_Inspector);
            // 
            // ui_mailitem_ribbon_compose_services_about
            // 
            this.ui_mailitem_ribbon_compose_services_about.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_about_Caption;
            this.ui_mailitem_ribbon_compose_services_about.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_about_ScreenTip;
            this.ui_mailitem_ribbon_compose_services_about.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_compose_services_about_SuperTip;
            this.ui_mailitem_ribbon_compose_services_about.Id = "ui_mailitem_ribbon_compose_services_about";
            this.ui_mailitem_ribbon_compose_services_about.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_compose_services_about.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.About_Click_Inspector);
            // 
            // ui_main_ribbon
            // 
            this.ui_main_ribbon.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_Caption;
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_new);
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_search);
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_gateway_group);
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_continuity);
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_large_file_send_group);
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_security_group);
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_services);
            this.ui_main_ribbon.Controls.Add(this.ui_main_ribbon_initialization_group);
            this.ui_main_ribbon.Id = "adxRibbonTab_c4dc3496375345748858382774b12030";
            this.ui_main_ribbon.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_outlook_search
            // 
            this.ui_main_ribbon_outlook_search.Controls.Add(this.ui_main_ribbon_outlook_search_group);
            this.ui_main_ribbon_outlook_search.Id = "adxRibbonTab_a1dc0130385345748158382774b12477";
            this.ui_main_ribbon_outlook_search.Context = "TabSetSearch";
            this.ui_main_ribbon_outlook_search.IdMso = "TabSearchQuery";
            this.ui_main_ribbon_outlook_search.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_new
            // 
            this.ui_main_ribbon_new.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_new_Caption;
            this.ui_main_ribbon_new.Controls.Add(this.ui_main_ribbon_new_mail);
            this.ui_main_ribbon_new.Id = "adxRibbonGroup_01ccc27f8c814a1d9b37e816ad2f72e6";
            this.ui_main_ribbon_new.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_new.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_new_mail
            // 
            this.ui_main_ribbon_new_mail.Id = "adxRibbonButton_ea0109ab352f40cb96ce20ee6341d63c";
            this.ui_main_ribbon_new_mail.IdMso = "NewItem";
            this.ui_main_ribbon_new_mail.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_new_mail.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_new_mail.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            // 
            // ui_main_ribbon_search
            // 
            this.ui_main_ribbon_search.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_Caption;
            this.ui_main_ribbon_search.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_ScreenTip;
            this.ui_main_ribbon_search.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_SuperTip;
            this.ui_main_ribbon_search.Controls.Add(this.ui_main_ribbon_search_basic);
            this.ui_main_ribbon_search.Controls.Add(this.ui_main_ribbon_archive_folders);
            this.ui_main_ribbon_search.Id = "ui_main_ribbon_search";
            this.ui_main_ribbon_search.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_search.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_search.Visible = false;
            // 
            // ui_main_ribbon_outlook_search_group
            // 
            this.ui_main_ribbon_outlook_search_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.Evrania;
            this.ui_main_ribbon_outlook_search_group.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_ScreenTip;
            this.ui_main_ribbon_outlook_search_group.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_SuperTip;
            this.ui_main_ribbon_outlook_search_group.Controls.Add(this.ui_main_ribbon_outlook_search_button);
            this.ui_main_ribbon_outlook_search_group.InsertAfterIdMso = "GroupSearchOptions";
            this.ui_main_ribbon_outlook_search_group.Id = "adxRibbonGroup_1357301f132b4f9e65dd1a849ef2d004";
            this.ui_main_ribbon_outlook_search_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_outlook_search_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_outlook_search_group.Visible = false;
            // 
            // ui_main_ribbon_search_basic
            // 
            this.ui_main_ribbon_search_basic.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_basic_Caption;
            this.ui_main_ribbon_search_basic.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_basic_ScreenTip;
            this.ui_main_ribbon_search_basic.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_basic_SuperTip;
            this.ui_main_ribbon_search_basic.Id = "ui_main_ribbon_search_basic";
            this.ui_main_ribbon_search_basic.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_search_basic.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_search_basic.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.BasicSearch_Click);
            // 
            // ui_main_ribbon_outlook_search_button
            // 
            this.ui_main_ribbon_outlook_search_button.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_basic_Caption;
            this.ui_main_ribbon_outlook_search_button.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_basic_ScreenTip;
            this.ui_main_ribbon_outlook_search_button.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_search_basic_SuperTip;
            this.ui_main_ribbon_outlook_search_button.Id = "ui_main_ribbon_outlook_search_button";
            this.ui_main_ribbon_outlook_search_button.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_outlook_search_button.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_outlook_search_button.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.BasicSearch_Click);
            // 
            // ui_main_ribbon_archive_folders
            // 
            this.ui_main_ribbon_archive_folders.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_archive_folders_Caption;
            this.ui_main_ribbon_archive_folders.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_archive_folders_ScreenTip;
            this.ui_main_ribbon_archive_folders.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_archive_folders_SuperTip;
            this.ui_main_ribbon_archive_folders.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu);
            this.ui_main_ribbon_archive_folders.Id = "ui_main_ribbon_archive_folders";
            this.ui_main_ribbon_archive_folders.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_archive_folders.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_archive_folders.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ArchiveFolders_OnClick);
            this.ui_main_ribbon_archive_folders.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.BrowseArchive_OnPropertyChanging);
            // 
            // ui_main_ribbon_archive_folders_favourite_menu
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu_01);
            this.ui_main_ribbon_archive_folders_favourite_menu.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu_02);
            this.ui_main_ribbon_archive_folders_favourite_menu.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu_03);
            this.ui_main_ribbon_archive_folders_favourite_menu.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu_04);
            this.ui_main_ribbon_archive_folders_favourite_menu.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu_05);
            this.ui_main_ribbon_archive_folders_favourite_menu.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu_separator);
            this.ui_main_ribbon_archive_folders_favourite_menu.Controls.Add(this.ui_main_ribbon_archive_folders_favourite_menu_more);
            this.ui_main_ribbon_archive_folders_favourite_menu.Dynamic = true;
            this.ui_main_ribbon_archive_folders_favourite_menu.Id = "adxRibbonMenu_e47ec6f9cddb492aa557fa1a2b8c71f9";
            this.ui_main_ribbon_archive_folders_favourite_menu.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_archive_folders_favourite_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_archive_folders_favourite_menu_01
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu_01.Id = "ui_main_ribbon_archive_folders_favourite_menu_01";
            this.ui_main_ribbon_archive_folders_favourite_menu_01.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_archive_folders_favourite_menu_01.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_archive_folders_favourite_menu_01.Visible = false;
            this.ui_main_ribbon_archive_folders_favourite_menu_01.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ArchiveBrowse_Favourites_OnClick);
            // 
            // ui_main_ribbon_archive_folders_favourite_menu_02
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu_02.Id = "ui_main_ribbon_archive_folders_favourite_menu_02";
            this.ui_main_ribbon_archive_folders_favourite_menu_02.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_archive_folders_favourite_menu_02.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_archive_folders_favourite_menu_02.Visible = false;
            this.ui_main_ribbon_archive_folders_favourite_menu_02.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ArchiveBrowse_Favourites_OnClick);
            // 
            // ui_main_ribbon_archive_folders_favourite_menu_03
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu_03.Id = "ui_main_ribbon_archive_folders_favourite_menu_03";
            this.ui_main_ribbon_archive_folders_favourite_menu_03.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_archive_folders_favourite_menu_03.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_archive_folders_favourite_menu_03.Visible = false;
            this.ui_main_ribbon_archive_folders_favourite_menu_03.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ArchiveBrowse_Favourites_OnClick);
            // 
            // ui_main_ribbon_archive_folders_favourite_menu_04
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu_04.Id = "ui_main_ribbon_archive_folders_favourite_menu_04";
            this.ui_main_ribbon_archive_folders_favourite_menu_04.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_archive_folders_favourite_menu_04.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_archive_folders_favourite_menu_04.Visible = false;
            this.ui_main_ribbon_archive_folders_favourite_menu_04.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ArchiveBrowse_Favourites_OnClick);
            // 
            // ui_main_ribbon_archive_folders_favourite_menu_05
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu_05.Id = "ui_main_ribbon_archive_folders_favourite_menu_05";
            this.ui_main_ribbon_archive_folders_favourite_menu_05.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_archive_folders_favourite_menu_05.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_archive_folders_favourite_menu_05.Visible = false;
            this.ui_main_ribbon_archive_folders_favourite_menu_05.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ArchiveBrowse_Favourites_OnClick);
            // 
            // ui_main_ribbon_gateway_group
            // 
            this.ui_main_ribbon_gateway_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_group_Caption;
            this.ui_main_ribbon_gateway_group.Controls.Add(this.ui_main_ribbon_gateway_report_spam_phishing_split_button);
            this.ui_main_ribbon_gateway_group.Controls.Add(this.ui_main_ribbon_gateway_report_message_button);
            this.ui_main_ribbon_gateway_group.Controls.Add(this.ui_main_ribbon_gateway_senders_button);
            this.ui_main_ribbon_gateway_group.Controls.Add(this.ui_main_ribbon_gateway_senders_manage);
            this.ui_main_ribbon_gateway_group.Controls.Add(this.ui_main_ribbon_gateway_onholditems);
            this.ui_main_ribbon_gateway_group.Id = "ui_main_ribbon_gateway_group";
            this.ui_main_ribbon_gateway_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_gateway_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_group.Visible = false;
            // 
            // ui_main_ribbon_gateway_report_spam_phishing_split_button
            // 
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_phishing_split_button_Caption;
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_phishing_split_button_ScreenTip;
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_phishing_split_button_SuperTip;
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.Controls.Add(this.ui_main_ribbon_gateway_report_spam_phishing_menu);
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.Id = "ui_main_ribbon_gateway_report_spam_phishing_split_button";
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_gateway_report_spam_phishing_split_button.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_ReportSpam_Click);
            // 
            // ui_main_ribbon_gateway_report_spam_phishing_menu
            // 
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_phishing_menu_Caption;
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_phishing_menu_ScreenTip;
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_phishing_menu_SuperTip;
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.Controls.Add(this.ui_main_ribbon_gateway_report_spam_button);
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.Controls.Add(this.ui_main_ribbon_gateway_report_phishing_button);
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.Id = "ui_main_ribbon_gateway_report_spam_phishing_menu";
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_report_spam_phishing_menu.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            // 
            // ui_main_ribbon_gateway_report_spam_button
            // 
            this.ui_main_ribbon_gateway_report_spam_button.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_button_Caption;
            this.ui_main_ribbon_gateway_report_spam_button.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_button_ScreenTip;
            this.ui_main_ribbon_gateway_report_spam_button.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_spam_button_SuperTip;
            this.ui_main_ribbon_gateway_report_spam_button.Id = "adxRibbonButton_ui_main_ribbon_gateway_report_spam_button";
            this.ui_main_ribbon_gateway_report_spam_button.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_report_spam_button.Visible = true;
            this.ui_main_ribbon_gateway_report_spam_button.Size = AddinExpress.MSO.ADXRibbonXControlSize.Regular;
            this.ui_main_ribbon_gateway_report_spam_button.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_ReportSpam_DropDown_Click);
            // 
            // ui_main_ribbon_gateway_report_phishing_button
            // 
            this.ui_main_ribbon_gateway_report_phishing_button.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_phishing_button_Caption;
            this.ui_main_ribbon_gateway_report_phishing_button.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_phishing_button_ScreenTip;
            this.ui_main_ribbon_gateway_report_phishing_button.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_phishing_button_SuperTip;
            this.ui_main_ribbon_gateway_report_phishing_button.Id = "adxRibbonButton_ui_main_ribbon_gateway_report_phishing_button";
            this.ui_main_ribbon_gateway_report_phishing_button.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_report_phishing_button.Visible = true;
            this.ui_main_ribbon_gateway_report_phishing_button.Size = AddinExpress.MSO.ADXRibbonXControlSize.Regular;
            this.ui_main_ribbon_gateway_report_phishing_button.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_ReportPhishing_Click);
            // 
            // ui_main_ribbon_gateway_report_message_button
            // 
            this.ui_main_ribbon_gateway_report_message_button.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_Caption;
            this.ui_main_ribbon_gateway_report_message_button.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_ScreenTip;
            this.ui_main_ribbon_gateway_report_message_button.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_SuperTip;
            this.ui_main_ribbon_gateway_report_message_button.Id = "ui_main_ribbon_gateway_report_message_button";
            this.ui_main_ribbon_gateway_report_message_button.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_report_message_button.Visible = true;
            this.ui_main_ribbon_gateway_report_message_button.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_gateway_report_message_button.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_ReportMessage_Click);
            // 
            // ui_main_ribbon_gateway_senders_button
            // 
            this.ui_main_ribbon_gateway_senders_button.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_button_Caption;
            this.ui_main_ribbon_gateway_senders_button.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_button_ScreenTip;
            this.ui_main_ribbon_gateway_senders_button.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_button_SuperTip;
            this.ui_main_ribbon_gateway_senders_button.Controls.Add(this.ui_main_ribbon_gateway_senders_menu);
            this.ui_main_ribbon_gateway_senders_button.Id = "ui_main_ribbon_gateway_senders_button";
            this.ui_main_ribbon_gateway_senders_button.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_senders_button.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_BlockAddress_Click);
            // 
            // ui_main_ribbon_gateway_senders_menu
            // 
            this.ui_main_ribbon_gateway_senders_menu.Controls.Add(this.ui_main_ribbon_gateway_senders_blockaddress);
            this.ui_main_ribbon_gateway_senders_menu.Controls.Add(this.ui_main_ribbon_gateway_senders_blockdomain);
            this.ui_main_ribbon_gateway_senders_menu.Id = "ui_main_ribbon_gateway_senders_menu";
            this.ui_main_ribbon_gateway_senders_menu.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_gateway_senders_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_gateway_senders_blockaddress
            // 
            this.ui_main_ribbon_gateway_senders_blockaddress.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_blockaddress_Caption;
            this.ui_main_ribbon_gateway_senders_blockaddress.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_blockaddress_ScreenTip;
            this.ui_main_ribbon_gateway_senders_blockaddress.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_blockaddress_SuperTip;
            this.ui_main_ribbon_gateway_senders_blockaddress.Id = "ui_main_ribbon_gateway_senders_blockaddress";
            this.ui_main_ribbon_gateway_senders_blockaddress.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_senders_blockaddress.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_BlockAddress_DropDown_Click);
            // 
            // ui_main_ribbon_gateway_senders_blockdomain
            // 
            this.ui_main_ribbon_gateway_senders_blockdomain.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_blockdomain_Caption;
            this.ui_main_ribbon_gateway_senders_blockdomain.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_blockdomain_ScreenTip;
            this.ui_main_ribbon_gateway_senders_blockdomain.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_blockdomain_SuperTip;
            this.ui_main_ribbon_gateway_senders_blockdomain.Id = "ui_main_ribbon_gateway_senders_blockdomain";
            this.ui_main_ribbon_gateway_senders_blockdomain.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_senders_blockdomain.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_BlockDomain_Click);
            // 
            // ui_main_ribbon_gateway_senders_manage
            // 
            this.ui_main_ribbon_gateway_senders_manage.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_manage_Caption;
            this.ui_main_ribbon_gateway_senders_manage.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_manage_ScreenTip;
            this.ui_main_ribbon_gateway_senders_manage.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_senders_manage_SuperTip;
            this.ui_main_ribbon_gateway_senders_manage.Id = "ui_main_ribbon_gateway_senders_manage";
            this.ui_main_ribbon_gateway_senders_manage.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_senders_manage.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ManageSenders_Click);
            // 
            // ui_main_ribbon_gateway_onholditems
            // 
            this.ui_main_ribbon_gateway_onholditems.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_Caption;
            this.ui_main_ribbon_gateway_onholditems.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_ScreenTip;
            this.ui_main_ribbon_gateway_onholditems.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_SuperTip;
            this.ui_main_ribbon_gateway_onholditems.Controls.Add(this.ui_main_ribbon_gateway_onholditems_menu);
            this.ui_main_ribbon_gateway_onholditems.Id = "ui_main_ribbon_gateway_onholditems";
            this.ui_main_ribbon_gateway_onholditems.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_onholditems.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.PersonalOnHoldItems_Click);
            // 
            // ui_main_ribbon_gateway_onholditems_menu
            // 
            this.ui_main_ribbon_gateway_onholditems_menu.Controls.Add(this.ui_main_ribbon_gateway_onholditems_personal);
            this.ui_main_ribbon_gateway_onholditems_menu.Controls.Add(this.ui_main_ribbon_gateway_onholditems_moderated);
            this.ui_main_ribbon_gateway_onholditems_menu.Id = "ui_main_ribbon_gateway_onholditems_menu";
            this.ui_main_ribbon_gateway_onholditems_menu.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_gateway_onholditems_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_gateway_onholditems_personal
            // 
            this.ui_main_ribbon_gateway_onholditems_personal.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_personal_Caption;
            this.ui_main_ribbon_gateway_onholditems_personal.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_personal_ScreenTip;
            this.ui_main_ribbon_gateway_onholditems_personal.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_personal_SuperTip;
            this.ui_main_ribbon_gateway_onholditems_personal.Id = "ui_main_ribbon_gateway_onholditems_personal";
            this.ui_main_ribbon_gateway_onholditems_personal.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_onholditems_personal.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_gateway_onholditems_personal.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.PersonalOnHoldItems_DropDown_Click);
            // 
            // ui_main_ribbon_gateway_onholditems_moderated
            // 
            this.ui_main_ribbon_gateway_onholditems_moderated.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_moderated_Caption;
            this.ui_main_ribbon_gateway_onholditems_moderated.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_moderated_ScreenTip;
            this.ui_main_ribbon_gateway_onholditems_moderated.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_onholditems_moderated_SuperTip;
            this.ui_main_ribbon_gateway_onholditems_moderated.Id = "ui_main_ribbon_gateway_onholditems_moderated";
            this.ui_main_ribbon_gateway_onholditems_moderated.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_gateway_onholditems_moderated.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ModeratedOnHoldItems_Click);
            // 
            // ui_main_ribbon_continuity
            // 
            this.ui_main_ribbon_continuity.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_Caption;
            this.ui_main_ribbon_continuity.Controls.Add(this.ui_main_ribbon_continuity_mailbox_receiveditems);
            this.ui_main_ribbon_continuity.Controls.Add(this.ui_main_ribbon_continuity_mailbox_sentitems);
            this.ui_main_ribbon_continuity.Controls.Add(this.ui_main_ribbon_continuity_active);
            this.ui_main_ribbon_continuity.Id = "adxRibbonGroup_1b01cd28ba2842b88e1248d38e306907";
            this.ui_main_ribbon_continuity.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_continuity.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_continuity.Visible = false;
            // 
            // ui_main_ribbon_continuity_mailbox_receiveditems
            // 
            this.ui_main_ribbon_continuity_mailbox_receiveditems.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_mailbox_receiveditems_Caption;
            this.ui_main_ribbon_continuity_mailbox_receiveditems.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_mailbox_receiveditems_ScreenTip;
            this.ui_main_ribbon_continuity_mailbox_receiveditems.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_mailbox_receiveditems_SuperTip;
            this.ui_main_ribbon_continuity_mailbox_receiveditems.Id = "ui_main_ribbon_continuity_mailbox_receiveditems";
            this.ui_main_ribbon_continuity_mailbox_receiveditems.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_continuity_mailbox_receiveditems.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnlineInbox_Click);
            // 
            // ui_main_ribbon_continuity_mailbox_sentitems
            // 
            this.ui_main_ribbon_continuity_mailbox_sentitems.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_mailbox_sentitems_Caption;
            this.ui_main_ribbon_continuity_mailbox_sentitems.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_mailbox_sentitems_ScreenTip;
            this.ui_main_ribbon_continuity_mailbox_sentitems.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_mailbox_sentitems_SuperTip;
            this.ui_main_ribbon_continuity_mailbox_sentitems.Id = "ui_main_ribbon_continuity_mailbox_sentitems";
            this.ui_main_ribbon_continuity_mailbox_sentitems.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_continuity_mailbox_sentitems.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnlineSentItems_Click);
            // 
            // ui_main_ribbon_continuity_active
            // 
            this.ui_main_ribbon_continuity_active.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_active_Caption;
            this.ui_main_ribbon_continuity_active.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_active_ScreenTip;
            this.ui_main_ribbon_continuity_active.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_continuity_active_SuperTip;
            this.ui_main_ribbon_continuity_active.Id = "ui_main_ribbon_continuity_active";
            this.ui_main_ribbon_continuity_active.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_continuity_active.ToggleButton = true;
            this.ui_main_ribbon_continuity_active.Visible = false;
            // 
            // ui_main_ribbon_large_file_send_group
            // 
            this.ui_main_ribbon_large_file_send_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_send_group_Caption;
            this.ui_main_ribbon_large_file_send_group.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_send_group_ScreenTip;
            this.ui_main_ribbon_large_file_send_group.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_send_group_SuperTip;
            this.ui_main_ribbon_large_file_send_group.Controls.Add(this.ui_main_ribbon_lfs_manager);
            this.ui_main_ribbon_large_file_send_group.Controls.Add(this.ui_main_ribbon_large_file_send);
            this.ui_main_ribbon_large_file_send_group.Controls.Add(this.ui_main_ribbon_large_file_receive);
            this.ui_main_ribbon_large_file_send_group.Controls.Add(this.ui_main_ribbon_lfs_queue_toggle);
            this.ui_main_ribbon_large_file_send_group.Id = "adxRibbonGroup_328f142cef0146d0884794df8a39dc10";
            this.ui_main_ribbon_large_file_send_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_large_file_send_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_large_file_send_group.Visible = false;
            // 
            // ui_main_ribbon_lfs_manager
            // 
            this.ui_main_ribbon_lfs_manager.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_lfs_manager_Caption;
            this.ui_main_ribbon_lfs_manager.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_lfs_manager_ScreenTip;
            this.ui_main_ribbon_lfs_manager.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_lfs_manager_SuperTip;
            this.ui_main_ribbon_lfs_manager.Id = "ui_main_ribbon_lfs_manager";
            this.ui_main_ribbon_lfs_manager.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_lfs_manager.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_lfs_manager.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_Lfs_Manager_Click);
            // 
            // ui_main_ribbon_large_file_send
            // 
            this.ui_main_ribbon_large_file_send.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_send_Caption;
            this.ui_main_ribbon_large_file_send.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_send_ScreenTip;
            this.ui_main_ribbon_large_file_send.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_send_SuperTip;
            this.ui_main_ribbon_large_file_send.Id = "ui_main_ribbon_large_file_send";
            this.ui_main_ribbon_large_file_send.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_large_file_send.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_Large_File_Send_Click);
            // 
            // ui_main_ribbon_large_file_receive
            // 
            this.ui_main_ribbon_large_file_receive.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_receive_Caption;
            this.ui_main_ribbon_large_file_receive.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_receive_ScreenTip;
            this.ui_main_ribbon_large_file_receive.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_large_file_receive_SuperTip;
            this.ui_main_ribbon_large_file_receive.Id = "ui_main_ribbon_large_file_receive";
            this.ui_main_ribbon_large_file_receive.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_large_file_receive.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_Large_File_Receive_Click);
            // 
            // ui_main_ribbon_lfs_queue_toggle
            // 
            this.ui_main_ribbon_lfs_queue_toggle.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_lfs_queue_toggle_Caption;
            this.ui_main_ribbon_lfs_queue_toggle.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_lfs_queue_toggle_ScreenTip;
            this.ui_main_ribbon_lfs_queue_toggle.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_lfs_queue_toggle_SuperTip;
            this.ui_main_ribbon_lfs_queue_toggle.Id = "ui_main_ribbon_lfs_queue_toggle";
            this.ui_main_ribbon_lfs_queue_toggle.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_lfs_queue_toggle.ToggleButton = true;
            this.ui_main_ribbon_lfs_queue_toggle.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_Lfs_Pause_Click);
            // 
            // ui_main_ribbon_services
            // 
            this.ui_main_ribbon_services.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_Caption;
            this.ui_main_ribbon_services.Controls.Add(this.ui_main_ribbon_services_options);
            this.ui_main_ribbon_services.Controls.Add(this.ui_main_ribbon_services_help);
            this.ui_main_ribbon_services.Controls.Add(this.ui_main_ribbon_services_feedback);
            this.ui_main_ribbon_services.Controls.Add(this.ui_main_ribbon_services_about);
            this.ui_main_ribbon_services.Id = "adxRibbonGroup_328f142cef0146d0884794df8a3d90c0";
            this.ui_main_ribbon_services.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_services.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_services_options
            // 
            this.ui_main_ribbon_services_options.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_options_Caption;
            this.ui_main_ribbon_services_options.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_options_ScreenTip;
            this.ui_main_ribbon_services_options.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_options_SuperTip;
            this.ui_main_ribbon_services_options.Id = "ui_main_ribbon_services_options";
            this.ui_main_ribbon_services_options.Enabled = false;
            this.ui_main_ribbon_services_options.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_services_options.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_services_options.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ShowOptions_Click);
            // 
            // ui_main_ribbon_services_help
            // 
            this.ui_main_ribbon_services_help.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_help_Caption;
            this.ui_main_ribbon_services_help.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_help_ScreenTip;
            this.ui_main_ribbon_services_help.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_help_SuperTip;
            this.ui_main_ribbon_services_help.Id = "ui_main_ribbon_services_help";
            this.ui_main_ribbon_services_help.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_services_help.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Explorer_Help_Click);
            // 
            // ui_main_ribbon_services_feedback
            // 
            this.ui_main_ribbon_services_feedback.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_feedback_Caption;
            this.ui_main_ribbon_services_feedback.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_feedback_ScreenTip;
            this.ui_main_ribbon_services_feedback.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_feedback_SuperTip;
            this.ui_main_ribbon_services_feedback.Id = "ui_main_ribbon_services_feedback";
            this.ui_main_ribbon_services_feedback.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_services_feedback.Visible = false;
            this.ui_main_ribbon_services_feedback.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Feedback_Click);
            // 
            // ui_main_ribbon_services_about
            // 
            this.ui_main_ribbon_services_about.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_about_Caption;
            this.ui_main_ribbon_services_about.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_about_ScreenTip;
            this.ui_main_ribbon_services_about.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_services_about_SuperTip;
            this.ui_main_ribbon_services_about.Id = "ui_main_ribbon_services_about";
            this.ui_main_ribbon_services_about.Enabled = false;
            this.ui_main_ribbon_services_about.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_services_about.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.About_Click);
            // 
            // ui_main_ribbon_archive_folders_favourite_menu_separator
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu_separator.Id = "ui_main_ribbon_archive_folders_favourite_menu_separator";
            this.ui_main_ribbon_archive_folders_favourite_menu_separator.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_archive_folders_favourite_menu_more
            // 
            this.ui_main_ribbon_archive_folders_favourite_menu_more.Id = "adxRibbonButton_f0e1d6815f5041669d8513daf126dacd";
            this.ui_main_ribbon_archive_folders_favourite_menu_more.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_archive_folders_favourite_menu_more.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ManageSearches_Click);
            // 
            // ui_mailitem_ribbon_read
            // 
            this.ui_mailitem_ribbon_read.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_Caption;
            this.ui_mailitem_ribbon_read.Controls.Add(this.ui_mailitem_ribbon_read_gateway_senders_group);
            this.ui_mailitem_ribbon_read.Controls.Add(this.ui_mailitem_ribbon_read_security_group);
            this.ui_mailitem_ribbon_read.Controls.Add(this.ui_mailitem_ribbon_read_services_group);
            this.ui_mailitem_ribbon_read.Id = "ui_mailitem_ribbon_read";
            this.ui_mailitem_ribbon_read.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            // 
            // ui_mailitem_ribbon_read_gateway_senders_group
            // 
            this.ui_mailitem_ribbon_read_gateway_senders_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_group_Caption;
            this.ui_mailitem_ribbon_read_gateway_senders_group.Controls.Add(this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu);
            this.ui_mailitem_ribbon_read_gateway_senders_group.Controls.Add(this.ui_mailitem_ribbon_read_gateway_senders_report_message);
            this.ui_mailitem_ribbon_read_gateway_senders_group.Controls.Add(this.ui_mailitem_ribbon_read_gateway_senders_blockaddress);
            this.ui_mailitem_ribbon_read_gateway_senders_group.Controls.Add(this.ui_mailitem_ribbon_read_gateway_senders_blockdomain);
            this.ui_mailitem_ribbon_read_gateway_senders_group.Id = "ui_mailitem_ribbon_read_gateway_senders_group";
            this.ui_mailitem_ribbon_read_gateway_senders_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_read_gateway_senders_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            // 
            // ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu
            // 
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_Caption;
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_ScreenTip;
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_SuperTip;
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Controls.Add(this.ui_mailitem_ribbon_read_gateway_senders_spam);
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Controls.Add(this.ui_mailitem_ribbon_read_gateway_senders_phishing);
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Id = "adxRibbonMenu_eee1842485324bc18a9a64adbd2147fd";
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Visible = true;
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            // 
            // ui_mailitem_ribbon_read_gateway_senders_spam
            // 
            this.ui_mailitem_ribbon_read_gateway_senders_spam.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_spam_Caption;
            this.ui_mailitem_ribbon_read_gateway_senders_spam.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_spam_ScreenTip;
            this.ui_mailitem_ribbon_read_gateway_senders_spam.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_spam_SuperTip;
            this.ui_mailitem_ribbon_read_gateway_senders_spam.Id = "ui_mailitem_ribbon_read_gateway_senders_spam";
            this.ui_mailitem_ribbon_read_gateway_senders_spam.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_gateway_senders_spam.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_read_gateway_senders_spam.Visible = true;
            this.ui_mailitem_ribbon_read_gateway_senders_spam.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_ReportSpam_Click);
            // 
            // ui_mailitem_ribbon_read_gateway_senders_phishing
            // 
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_phishing_Caption;
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_phishing_ScreenTip;
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_phishing_SuperTip;
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.Id = "ui_mailitem_ribbon_read_gateway_senders_phishing";
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.Visible = true;
            this.ui_mailitem_ribbon_read_gateway_senders_phishing.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Reportphishing_Click);
            // 
            // ui_mailitem_ribbon_read_gateway_senders_report_message
            // 
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_Caption;
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_ScreenTip;
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_gateway_report_message_button_SuperTip;
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.Id = "ui_mailitem_ribbon_read_gateway_senders_report_message";
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.Visible = true;
            this.ui_mailitem_ribbon_read_gateway_senders_report_message.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_ReportMessage_Click);
            // 
            // ui_mailitem_ribbon_read_gateway_senders_blockaddress
            // 
            this.ui_mailitem_ribbon_read_gateway_senders_blockaddress.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_blockaddress_Caption;
            this.ui_mailitem_ribbon_read_gateway_senders_blockaddress.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_blockaddress_ScreenTip;
            this.ui_mailitem_ribbon_read_gateway_senders_blockaddress.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_blockaddress_SuperTip;
            this.ui_mailitem_ribbon_read_gateway_senders_blockaddress.Id = "ui_mailitem_ribbon_read_gateway_senders_blockaddress";
            this.ui_mailitem_ribbon_read_gateway_senders_blockaddress.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_gateway_senders_blockaddress.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_BlockAddress_Click);
            // 
            // ui_mailitem_ribbon_read_gateway_senders_blockdomain
            // 
            this.ui_mailitem_ribbon_read_gateway_senders_blockdomain.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_blockdomain_Caption;
            this.ui_mailitem_ribbon_read_gateway_senders_blockdomain.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_blockdomain_ScreenTip;
            this.ui_mailitem_ribbon_read_gateway_senders_blockdomain.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_gateway_senders_blockdomain_SuperTip;
            this.ui_mailitem_ribbon_read_gateway_senders_blockdomain.Id = "ui_mailitem_ribbon_read_gateway_senders_blockdomain";
            this.ui_mailitem_ribbon_read_gateway_senders_blockdomain.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_gateway_senders_blockdomain.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_BlockDomain_Click);
            // 
            // ui_mailitem_ribbon_read_services_group
            // 
            this.ui_mailitem_ribbon_read_services_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_group_Caption;
            this.ui_mailitem_ribbon_read_services_group.Controls.Add(this.ui_mailitem_ribbon_read_services_help);
            this.ui_mailitem_ribbon_read_services_group.Controls.Add(this.ui_mailitem_ribbon_read_services_feedback);
            this.ui_mailitem_ribbon_read_services_group.Controls.Add(this.ui_mailitem_ribbon_read_services_about);
            this.ui_mailitem_ribbon_read_services_group.Id = "ui_mailitem_ribbon_read_services_group";
            this.ui_mailitem_ribbon_read_services_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_mailitem_ribbon_read_services_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            // 
            // ui_mailitem_ribbon_read_services_help
            // 
            this.ui_mailitem_ribbon_read_services_help.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_help_Caption;
            this.ui_mailitem_ribbon_read_services_help.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_help_ScreenTip;
            this.ui_mailitem_ribbon_read_services_help.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_help_SuperTip;
            this.ui_mailitem_ribbon_read_services_help.Id = "ui_mailitem_ribbon_read_services_help";
            this.ui_mailitem_ribbon_read_services_help.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_services_help.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Inspector_Read_Help_Click);
            // 
            // ui_mailitem_ribbon_read_services_feedback
            // 
            this.ui_mailitem_ribbon_read_services_feedback.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_feedback_Caption;
            this.ui_mailitem_ribbon_read_services_feedback.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_feedback_ScreenTip;
            this.ui_mailitem_ribbon_read_services_feedback.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_feedback_SuperTip;
            this.ui_mailitem_ribbon_read_services_feedback.Id = "ui_mailitem_ribbon_read_services_feedback";
            this.ui_mailitem_ribbon_read_services_feedback.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_services_feedback.Visible = false;
            this.ui_mailitem_ribbon_read_services_feedback.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Feedback_Click_Inspector);
            // 
            // ui_mailitem_ribbon_read_services_about
            // 
            this.ui_mailitem_ribbon_read_services_about.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_about_Caption;
            this.ui_mailitem_ribbon_read_services_about.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_about_ScreenTip;
            this.ui_mailitem_ribbon_read_services_about.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_services_about_SuperTip;
            this.ui_mailitem_ribbon_read_services_about.Id = "ui_mailitem_ribbon_read_services_about";
            this.ui_mailitem_ribbon_read_services_about.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_services_about.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.About_Click_Inspector);
            // 
            // ui_main_ribbon_security_group
            // 
            this.ui_main_ribbon_security_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_security_group_Caption;
            this.ui_main_ribbon_security_group.Controls.Add(this.ui_main_ribbon_security_ttp_recall_message);
            this.ui_main_ribbon_security_group.Id = "ui_main_ribbon_security_group";
            this.ui_main_ribbon_security_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_security_group.Visible = false;
            // 
            // ui_main_ribbon_security_ttp_recall_message
            // 
            this.ui_main_ribbon_security_ttp_recall_message.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_security_ttp_recall_message_Caption;
            this.ui_main_ribbon_security_ttp_recall_message.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_security_ttp_recall_message_ScreenTip;
            this.ui_main_ribbon_security_ttp_recall_message.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_security_ttp_recall_message_SuperTip;
            this.ui_main_ribbon_security_ttp_recall_message.Id = "ui_main_ribbon_security_ttp_recall_message";
            this.ui_main_ribbon_security_ttp_recall_message.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.ui_main_ribbon_security_ttp_recall_message.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_main_ribbon_security_ttp_recall_message.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RecallMessage_Click);
            // 
            // ui_mailitem_ribbon_read_security_group
            // 
            this.ui_mailitem_ribbon_read_security_group.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_security_group_Caption;
            this.ui_mailitem_ribbon_read_security_group.Controls.Add(this.ui_mailitem_ribbon_read_security_ttp_recall_message);
            this.ui_mailitem_ribbon_read_security_group.Id = "ui_mailitem_ribbon_read_security_group";
            this.ui_mailitem_ribbon_read_security_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_security_group.Visible = false;
            // 
            // ui_mailitem_ribbon_read_security_ttp_recall_message
            // 
            this.ui_mailitem_ribbon_read_security_ttp_recall_message.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_security_ttp_recall_message_Caption;
            this.ui_mailitem_ribbon_read_security_ttp_recall_message.ScreenTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_security_ttp_recall_message_ScreenTip;
            this.ui_mailitem_ribbon_read_security_ttp_recall_message.SuperTip = global::Evrania.Services.Outlook.Assets.Resources.ui_mailitem_ribbon_read_security_ttp_recall_message_SuperTip;
            this.ui_mailitem_ribbon_read_security_ttp_recall_message.Id = "ui_mailitem_ribbon_read_security_ttp_recall_message";
            this.ui_mailitem_ribbon_read_security_ttp_recall_message.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead;
            this.ui_mailitem_ribbon_read_security_ttp_recall_message.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.ui_mailitem_ribbon_read_security_ttp_recall_message.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RecallMessage_Click);
            // 
            // adx_outlook_events
            // 
            this.adx_outlook_events.ItemSend += new AddinExpress.MSO.ADXOlItemSend_EventHandler(this.OutlookEvents_ItemSend);
            this.adx_outlook_events.InspectorActivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.OutlookEvents_InspectorActivate);
            this.adx_outlook_events.InspectorDeactivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.OutlookEvents_InspectorDeactivate);
            this.adx_outlook_events.InspectorClose += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.OutlookEvents_InspectorClose);
            this.adx_outlook_events.ExplorerSelectionChange += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.OutlookEvents_ExplorerSelectionChange);
            this.adx_outlook_events.NewInspector += new ADXOlInspector_EventHandler(this.Adx_Outlook_Events_NewInspector);
            // 
            // ui_forms_manager
            // 
            this.ui_forms_manager.Items.Add(this.ui_forms_collection);
            this.ui_forms_manager.Items.Add(this.ui_form_inspector_panel);
            this.ui_forms_manager.Items.Add(this.ui_panel_ttp_warning);
            this.ui_forms_manager.Items.Add(this.ui_form_ttp_mail_preview);
            this.ui_forms_manager.ADXBeforeFormInstanceCreate += new AddinExpress.OL.ADXOlFormsManager.BeforeFormInstanceCreate_EventHandler(this.Forms_Manager_ADXBeforeFormInstanceCreate);
            this.ui_forms_manager.SetOwner(this);
            // 
            // ui_forms_collection
            // 
            this.ui_forms_collection.DefaultRegionState = AddinExpress.OL.ADXRegionState.Hidden;
            this.ui_forms_collection.Enabled = false;
            // 
            // ui_form_inspector_panel
            // 
            this.ui_form_inspector_panel.FormClassName = "Evrania.Services.Outlook.AddIn.Forms.Panels.InspectorPanel";
            this.ui_form_inspector_panel.InspectorItemTypes = AddinExpress.OL.ADXOlInspectorItemTypes.adxInspectorMessage;
            this.ui_form_inspector_panel.InspectorLayout = AddinExpress.OL.ADXOlInspectorLayout.adxInspectorTop;
            this.ui_form_inspector_panel.InspectorMessageClass = "IPM.Note";
            this.ui_form_inspector_panel.IsHiddenStateAllowed = false;
            this.ui_form_inspector_panel.IsMinimizedStateAllowed = false;
            this.ui_form_inspector_panel.RestoreFromMinimizedState = true;
            this.ui_form_inspector_panel.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.adxSplitterHoldProportion;
            // 
            // ui_form_ttp_mail_preview
            // 
            this.ui_form_ttp_mail_preview.AlwaysShowHeader = true;
            this.ui_form_ttp_mail_preview.CloseButton = false;
            this.ui_form_ttp_mail_preview.Cached = AddinExpress.OL.ADXOlCachingStrategy.adxPerItemCashing;
            this.ui_form_ttp_mail_preview.ExplorerAllowedDropRegions = AddinExpress.OL.ADXOlExplorerAllowedDropRegions.adxRegionReadingRight;
            this.ui_form_ttp_mail_preview.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.adxExplorerMail;
            this.ui_form_ttp_mail_preview.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.adxExplorerRight;
            this.ui_form_ttp_mail_preview.ExplorerMessageClass = "*";
            this.ui_form_ttp_mail_preview.InspectorItemTypes = AddinExpress.OL.ADXOlInspectorItemTypes.adxInspectorMessage;
            this.ui_form_ttp_mail_preview.InspectorLayout = AddinExpress.OL.ADXOlInspectorLayout.adxInspectorRight;
            this.ui_form_ttp_mail_preview.InspectorMessageClass = "*";
            this.ui_form_ttp_mail_preview.Enabled = false;
            this.ui_form_ttp_mail_preview.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.adxRegionBorderNone;
            this.ui_form_ttp_mail_preview.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.adxSplitterHoldProportion;
            this.ui_form_ttp_mail_preview.FormClassName = TtpFormClassNames.MailPreviewPanel;
            this.ui_form_ttp_mail_preview.IsMinimizedStateAllowed = false;
            this.ui_form_ttp_mail_preview.IsHiddenStateAllowed = false;
            this.ui_form_ttp_mail_preview.IsDragDropAllowed = true;
            // 
            // ui_panel_smart_search
            // 
            this.ui_panel_smart_search.Cached = AddinExpress.OL.ADXOlCachingStrategy.adxPerItemCashing;
            this.ui_panel_smart_search.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.adxExplorerAllSupportedItems;
            this.ui_panel_smart_search.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.adxExplorerTop;
            this.ui_panel_smart_search.ExplorerMessageClass = "*";
            this.ui_panel_smart_search.FormClassName = "Evrania.Services.Outlook.AddIn.Forms.Panels.SmartSearchPanel";
            this.ui_panel_smart_search.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.adxRegionBorderNone;
            this.ui_panel_smart_search.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.adxSplitterHoldProportion;
            // 
            // ui_panel_ttp_warning
            // 
            this.ui_panel_ttp_warning.Cached = AddinExpress.OL.ADXOlCachingStrategy.adxPerItemCashing;
            this.ui_panel_ttp_warning.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.adxExplorerMail;
            this.ui_panel_ttp_warning.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.adxExplorerInformationBar;
            this.ui_panel_ttp_warning.ExplorerMessageClass = "*";
            this.ui_panel_ttp_warning.InspectorItemTypes = AddinExpress.OL.ADXOlInspectorItemTypes.adxInspectorMessage;
            this.ui_panel_ttp_warning.InspectorMessageClass = "*";
            this.ui_panel_ttp_warning.InspectorLayout = AddinExpress.OL.ADXOlInspectorLayout.adxInspectorTop;
            this.ui_panel_ttp_warning.IsHiddenStateAllowed = false;
            this.ui_panel_ttp_warning.IsMinimizedStateAllowed = false;
            this.ui_panel_ttp_warning.AlwaysShowHeader = false;
            this.ui_panel_ttp_warning.FormClassName = TtpFormClassNames.MailPreviewWarningPanel;
            this.ui_panel_ttp_warning.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.adxRegionBorderNone;
            this.ui_panel_ttp_warning.Splitter = AddinExpress.OL.ADXOlSplitterBehavior.adxSplitterHoldProportion;
            this.ui_panel_ttp_warning.Enabled = false;
            // 
            // ui_main_ribbon_toggle_online_command
            // 
            this.ui_main_ribbon_toggle_online_command.ActionTarget = AddinExpress.MSO.ADXRibbonCommandTarget.NonButtonControl;
            this.ui_main_ribbon_toggle_online_command.Id = "adxRibbonCommand_35670f713d044af2961b2920939dcd83";
            this.ui_main_ribbon_toggle_online_command.IdMso = "ToggleOnline";
            this.ui_main_ribbon_toggle_online_command.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_mailitem_ribbon_outlook_attach_file
            // 
            this.ui_mailitem_ribbon_outlook_attach_file.Id = "adxRibbonCommand_6472bc3601724d8b9c79a3e9787652df";
            this.ui_mailitem_ribbon_outlook_attach_file.IdMso = "AttachFile";
            this.ui_mailitem_ribbon_outlook_attach_file.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_outlook_attach_file.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_mailitem_ribbon_outlook_attach_file_OnAction);
            // 
            // ui_mailitem_ribbon_outlook_browse_to_attach
            // 
            this.ui_mailitem_ribbon_outlook_browse_to_attach.Id = "adxRibbonCommand_5473bc3602724d8c9c79b3e9757651df";
            this.ui_mailitem_ribbon_outlook_browse_to_attach.IdMso = "BrowseToAttach";
            this.ui_mailitem_ribbon_outlook_browse_to_attach.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.ui_mailitem_ribbon_outlook_browse_to_attach.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.ui_mailitem_ribbon_outlook_attach_file_OnAction);
            // 
            // ui_main_ribbon_initialization_group
            // 
            this.ui_main_ribbon_initialization_group.Caption = string.Empty;
            this.ui_main_ribbon_initialization_group.Controls.Add(this.ui_main_ribbon_initialization_text_label_firstline);
            this.ui_main_ribbon_initialization_group.Controls.Add(this.ui_main_ribbon_initialization_text_label);
            this.ui_main_ribbon_initialization_group.Id = "adxRibbonGroup_af8891894a0e47ef85572115c54abd73";
            this.ui_main_ribbon_initialization_group.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ui_main_ribbon_initialization_group.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_initialization_text_label_firstline
            // 
            this.ui_main_ribbon_initialization_text_label_firstline.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_initialization_text_label_firstline_Caption;
            this.ui_main_ribbon_initialization_text_label_firstline.Id = "adxRibbonLabel_a27162f60c9e4adcb04c01c58d912f7e";
            this.ui_main_ribbon_initialization_text_label_firstline.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // ui_main_ribbon_initialization_text_label
            // 
            this.ui_main_ribbon_initialization_text_label.Caption = global::Evrania.Services.Outlook.Assets.Resources.ui_main_ribbon_initialization_text_label_Caption;
            this.ui_main_ribbon_initialization_text_label.Id = "adxRibbonLabel_221fe9f969cf49c78f4bbc3a90d38dc6";
            this.ui_main_ribbon_initialization_text_label.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // AddinModule
            // 
            this.AddinName = global::Evrania.Services.Outlook.Assets.Resources.EvraniaForOutlook;
            this.Description = global::Evrania.Services.Outlook.Assets.Resources.EvraniaForOutlookAddinDescriptionField;
            this.HandleShortcuts = true;
            this.RegisterForAllUsers = true;
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModuleInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModuleStartupComplete);
            this.OfficeColorSchemeChanged += new AddinExpress.MSO.OfficeColorSchemeChanged_EventHandler(this.AddinModuleOfficeColorSchemeChanged);
        }
    }
}
