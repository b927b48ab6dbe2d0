namespace Evrania.Services.Outlook.Assets {
    public partial class Resources {

        public static string ui_mailitem_menu_gateway_senders_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_phishing_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_phishing_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_phishing_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_phishing_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_phishing_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_phishing_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_phishing_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_phishing_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_report_spam_phishing_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_report_spam_phishing_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_report_spam_phishing_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_report_spam_phishing_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_spam_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_spam_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_spam_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_spam_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_spam_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_spam_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_spam_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_spam_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_mark_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_mark_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_mark_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_mark_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_mark_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_mark_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_mark_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_mark_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_unmark_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_unmark_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_unmark_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_unmark_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_unmark_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_unmark_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_user_stubbing_unmark_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_user_stubbing_unmark_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_sender_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_sender_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_sender_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_sender_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_sender_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_sender_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_sender_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_sender_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_subject_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_subject_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_subject_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_subject_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_subject_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_subject_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_subject_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_subject_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_search_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_search_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_separator_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_separator_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_attach_document_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_attach_document_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_attach_document_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_attach_document_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_attach_document_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_attach_document_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_documents_default_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_documents_default_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_documents_menu_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_documents_menu_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_documents_menu_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_documents_menu_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_documents_menu_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_documents_menu_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_documents_none_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_documents_none_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_secure_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_secure_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_secure_menu_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_secure_menu_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_secure_menu_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_secure_menu_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_secure_menu_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_secure_menu_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_send_secure_none_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_send_secure_none_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_stationary_default_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_stationary_default_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_stationary_menu_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_stationary_menu_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_stationary_menu_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_stationary_menu_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_stationary_menu_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_stationary_menu_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_stationary_none_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_stationary_none_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_striplink_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_striplink_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_striplink_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_striplink_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_striplink_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_striplink_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_gateway_transport_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_gateway_transport_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_lfs_attach_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_lfs_attach_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_lfs_attach_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_lfs_attach_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_lfs_attach_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_lfs_attach_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_lfs_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_lfs_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_request_lfr_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_request_lfr_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_request_lfr_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_request_lfr_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_request_lfr_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_request_lfr_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_about_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_about_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_about_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_about_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_about_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_about_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_feedback_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_feedback_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_feedback_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_feedback_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_feedback_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_feedback_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_help_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_help_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_help_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_help_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_services_help_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_services_help_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_smart_compose_attach_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_smart_compose_attach_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_smart_compose_attach_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_smart_compose_attach_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_smart_compose_attach_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_smart_compose_attach_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_smart_compose_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_smart_compose_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_smart_compose_group_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_smart_compose_group_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_smart_compose_group_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_smart_compose_group_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_toggle_lfs_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_toggle_lfs_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_toggle_lfs_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_toggle_lfs_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_compose_toggle_lfs_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_compose_toggle_lfs_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_blockaddress_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_blockaddress_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_blockaddress_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_blockaddress_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_blockaddress_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_blockaddress_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_blockdomain_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_blockdomain_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_blockdomain_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_blockdomain_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_blockdomain_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_blockdomain_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_phishing_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_phishing_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_phishing_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_phishing_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_phishing_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_phishing_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_spam_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_spam_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_spam_phishing_menu_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_spam_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_spam_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_gateway_senders_spam_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_gateway_senders_spam_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_security_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_security_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_security_ttp_recall_message_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_security_ttp_recall_message_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_security_ttp_recall_message_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_security_ttp_recall_message_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_security_ttp_recall_message_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_security_ttp_recall_message_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_about_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_about_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_about_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_about_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_about_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_about_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_feedback_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_feedback_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_feedback_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_feedback_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_feedback_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_feedback_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_group_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_help_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_help_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_help_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_help_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_ribbon_read_services_help_SuperTip {
            get {
                return ResourceManager.GetString("ui_mailitem_ribbon_read_services_help_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_archive_folders_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_archive_folders_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_archive_folders_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_archive_folders_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_archive_folders_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_archive_folders_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_active_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_active_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_active_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_active_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_active_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_active_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_mailbox_receiveditems_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_mailbox_receiveditems_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_mailbox_receiveditems_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_mailbox_receiveditems_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_mailbox_receiveditems_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_mailbox_receiveditems_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_mailbox_sentitems_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_mailbox_sentitems_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_mailbox_sentitems_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_mailbox_sentitems_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_continuity_mailbox_sentitems_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_continuity_mailbox_sentitems_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_group_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_moderated_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_moderated_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_moderated_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_moderated_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_moderated_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_moderated_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_personal_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_personal_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_personal_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_personal_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_personal_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_personal_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_onholditems_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_onholditems_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_message_button_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_message_button_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_message_button_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_message_button_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_message_button_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_message_button_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_phishing_button_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_phishing_button_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_phishing_button_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_phishing_button_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_phishing_button_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_phishing_button_SuperTip", resourceCulture);
            }
        }
    }
}
