namespace Evrania.Services.Outlook.Assets {
    public partial class Resources {
        
        public static string ui_main_ribbon_gateway_report_spam_button_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_button_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_button_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_button_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_button_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_button_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_phishing_menu_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_phishing_menu_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_phishing_menu_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_phishing_menu_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_phishing_menu_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_phishing_menu_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_phishing_split_button_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_phishing_split_button_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_phishing_split_button_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_phishing_split_button_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_report_spam_phishing_split_button_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_report_spam_phishing_split_button_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_blockaddress_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_blockaddress_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_blockaddress_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_blockaddress_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_blockaddress_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_blockaddress_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_blockdomain_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_blockdomain_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_blockdomain_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_blockdomain_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_blockdomain_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_blockdomain_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_button_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_button_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_button_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_button_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_button_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_button_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_manage_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_manage_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_manage_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_manage_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_gateway_senders_manage_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_gateway_senders_manage_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_initialization_image_button_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_initialization_image_button_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_initialization_text_label_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_initialization_text_label_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_initialization_text_label_firstline_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_initialization_text_label_firstline_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_receive_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_receive_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_receive_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_receive_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_receive_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_receive_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_send_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_send_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_send_group_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_send_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_send_group_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_send_group_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_send_group_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_send_group_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_send_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_send_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_large_file_send_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_large_file_send_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_lfs_manager_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_lfs_manager_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_lfs_manager_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_lfs_manager_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_lfs_manager_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_lfs_manager_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_lfs_queue_toggle_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_lfs_queue_toggle_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_lfs_queue_toggle_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_lfs_queue_toggle_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_lfs_queue_toggle_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_lfs_queue_toggle_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_new_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_new_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_search_basic_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_search_basic_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_search_basic_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_search_basic_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_search_basic_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_search_basic_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_search_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_search_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_search_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_search_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_search_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_search_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_security_group_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_security_group_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_security_ttp_recall_message_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_security_ttp_recall_message_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_security_ttp_recall_message_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_security_ttp_recall_message_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_security_ttp_recall_message_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_security_ttp_recall_message_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_about_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_about_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_about_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_about_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_about_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_about_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_feedback_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_feedback_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_feedback_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_feedback_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_feedback_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_feedback_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_help_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_help_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_help_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_help_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_help_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_help_SuperTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_options_Caption {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_options_Caption", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_options_ScreenTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_options_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_main_ribbon_services_options_SuperTip {
            get {
                return ResourceManager.GetString("ui_main_ribbon_services_options_SuperTip", resourceCulture);
            }
        }
        
        public static string UnableToAddAttachmentAsTheFileSizeIsZeroBytes {
            get {
                return ResourceManager.GetString("UnableToAddAttachmentAsTheFileSizeIsZeroBytes", resourceCulture);
            }
        }
        
        public static string UnableToAddAttachmentAsTheFileSizeIsZeroBytesFile {
            get {
                return ResourceManager.GetString("UnableToAddAttachmentAsTheFileSizeIsZeroBytesFile", resourceCulture);
            }
        }
        
        public static string UnableToAddAttachmentUnexpectedFileSize {
            get {
                return ResourceManager.GetString("UnableToAddAttachmentUnexpectedFileSize", resourceCulture);
            }
        }
        
        public static string UnableToAttachOneOrMoreOfTheSelectedFilesTotalSizeOfTheMessageHas_T {
            get {
                return ResourceManager.GetString("UnableToAttachOneOrMoreOfTheSelectedFilesTotalSizeOfTheMessageHas_T", resourceCulture);
            }
        }
        
        public static string UnableToBlockAsNoExternalSender {
            get {
                return ResourceManager.GetString("UnableToBlockAsNoExternalSender", resourceCulture);
            }
        }
        
        public static string UnableToBlockStubbedMessageFromExplorer {
            get {
                return ResourceManager.GetString("UnableToBlockStubbedMessageFromExplorer", resourceCulture);
            }
        }
        
        public static string UnableToForwardStubbedMessageFromExplorer {
            get {
                return ResourceManager.GetString("UnableToForwardStubbedMessageFromExplorer", resourceCulture);
            }
        }
        
        public static string UnableToForwardStubbedMessageFromExplorer_Title {
            get {
                return ResourceManager.GetString("UnableToForwardStubbedMessageFromExplorer_Title", resourceCulture);
            }
        }
        
        public static string UnableToReplyStubbedMessageFromExplorer {
            get {
                return ResourceManager.GetString("UnableToReplyStubbedMessageFromExplorer", resourceCulture);
            }
        }
        
        public static string UnableToResolveTheSpecifiedWebProxyHostName {
            get {
                return ResourceManager.GetString("UnableToResolveTheSpecifiedWebProxyHostName", resourceCulture);
            }
        }
        
        public static string UnableToRetrieveDocumentPoliciesBecauseTheRequestedConnectionHasTimed_T {
            get {
                return ResourceManager.GetString("UnableToRetrieveDocumentPoliciesBecauseTheRequestedConnectionHasTimed_T", resourceCulture);
            }
        }
        
        public static string UnableToRetrieveDocumentPoliciesBecauseTheWebRequestDidNotReturnAny_T {
            get {
                return ResourceManager.GetString("UnableToRetrieveDocumentPoliciesBecauseTheWebRequestDidNotReturnAny_T", resourceCulture);
            }
        }
        
        public static string UnableToRetrieveStationeryPoliciesBecauseTheRequestedConnectionHas_T {
            get {
                return ResourceManager.GetString("UnableToRetrieveStationeryPoliciesBecauseTheRequestedConnectionHas_T", resourceCulture);
            }
        }
        
        public static string UnableToRetrieveStationeryPoliciesBecauseTheWebRequestDidNotReturnAny_T {
            get {
                return ResourceManager.GetString("UnableToRetrieveStationeryPoliciesBecauseTheWebRequestDidNotReturnAny_T", resourceCulture);
            }
        }
        
        public static string UnableToSendEmailViaEvraniaLargeFileSendPleaseCheckThatTheServiceIs_T {
            get {
                return ResourceManager.GetString("UnableToSendEmailViaEvraniaLargeFileSendPleaseCheckThatTheServiceIs_T", resourceCulture);
            }
        }
        
        public static string UnhandledException {
            get {
                return ResourceManager.GetString("UnhandledException", resourceCulture);
            }
        }
        
        public static string UnitedKingdom {
            get {
                return ResourceManager.GetString("UnitedKingdom", resourceCulture);
            }
        }
        
        public static string UnitedStatesOfAmerica {
            get {
                return ResourceManager.GetString("UnitedStatesOfAmerica", resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        public static string Unknown_1 {
            get {
                return ResourceManager.GetString("Unknown_1", resourceCulture);
            }
        }
        
        public static string UnrecognizedContentCannotBeIncluded {
            get {
                return ResourceManager.GetString("UnrecognizedContentCannotBeIncluded", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string Url {
            get {
                return ResourceManager.GetString("Url", resourceCulture);
            }
        }
        
        public static string UserHasUnsentLfsMessages {
            get {
                return ResourceManager.GetString("UserHasUnsentLfsMessages", resourceCulture);
            }
        }
        
        public static string ViewAllPolicies {
            get {
                return ResourceManager.GetString("ViewAllPolicies", resourceCulture);
            }
        }
        
        public static string ViewAllStationery {
            get {
                return ResourceManager.GetString("ViewAllStationery", resourceCulture);
            }
        }
        
        public static string WebBrowserContextMenuCopy {
            get {
                return ResourceManager.GetString("WebBrowserContextMenuCopy", resourceCulture);
            }
        }
        
        public static string WebBrowserContextMenuPrint {
            get {
                return ResourceManager.GetString("WebBrowserContextMenuPrint", resourceCulture);
            }
        }
        
        public static string WebBrowserContextMenuSelectAll {
            get {
                return ResourceManager.GetString("WebBrowserContextMenuSelectAll", resourceCulture);
            }
        }
        
        public static string WebBrowserWatermark {
            get {
                return ResourceManager.GetString("WebBrowserWatermark", resourceCulture);
            }
        }
        
        public static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        public static string WindowCloseTooltip {
            get {
                return ResourceManager.GetString("WindowCloseTooltip", resourceCulture);
            }
        }
        
        public static string WindowExpandTooltip {
            get {
                return ResourceManager.GetString("WindowExpandTooltip", resourceCulture);
            }
        }
        
        public static string WindowMainTitle {
            get {
                return ResourceManager.GetString("WindowMainTitle", resourceCulture);
            }
        }
        
        public static string WindowReduceTooltip {
            get {
                return ResourceManager.GetString("WindowReduceTooltip", resourceCulture);
            }
        }
        
        public static string WindowRestoreTooltip {
            get {
                return ResourceManager.GetString("WindowRestoreTooltip", resourceCulture);
            }
        }
        
        public static string WithAttachmentContent {
            get {
                return ResourceManager.GetString("WithAttachmentContent", resourceCulture);
            }
        }
        
        public static string WithAttachmentName {
            get {
                return ResourceManager.GetString("WithAttachmentName", resourceCulture);
            }
        }
        
        public static string WithAttachments {
            get {
                return ResourceManager.GetString("WithAttachments", resourceCulture);
            }
        }
        
        public static string WithAttachmentType {
            get {
                return ResourceManager.GetString("WithAttachmentType", resourceCulture);
            }
        }
        
        public static string WithSubject {
            get {
                return ResourceManager.GetString("WithSubject", resourceCulture);
            }
        }
        
        public static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
        
        public static string YouAreAboutToExitAnAdministratorDeclaredEmailContinuityEventByGoing_T {
            get {
                return ResourceManager.GetString("YouAreAboutToExitAnAdministratorDeclaredEmailContinuityEventByGoing_T", resourceCulture);
            }
        }
        
        public static string YouAreNotLoggedIntoTheCloud {
            get {
                return ResourceManager.GetString("YouAreNotLoggedIntoTheCloud", resourceCulture);
            }
        }
        
        public static string YouAreNotYetAuthenticatedPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("YouAreNotYetAuthenticatedPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string YouHaveNotEnteredAnyCredentials {
            get {
                return ResourceManager.GetString("YouHaveNotEnteredAnyCredentials", resourceCulture);
            }
        }
        
        public static string YourAccountDoesNotHavePermissionToUseEvraniaServicesForOutlook {
            get {
                return ResourceManager.GetString("YourAccountDoesNotHavePermissionToUseEvraniaServicesForOutlook", resourceCulture);
            }
        }
        
        public static string YourCredentialsCouldNotBeValidatedBecauseNoAuthenticationMethodsHave_T {
            get {
                return ResourceManager.GetString("YourCredentialsCouldNotBeValidatedBecauseNoAuthenticationMethodsHave_T", resourceCulture);
            }
        }
        
        public static string YourCredentialsCouldNotBeValidatedBecauseYourAccountHasNotBeen_T {
            get {
                return ResourceManager.GetString("YourCredentialsCouldNotBeValidatedBecauseYourAccountHasNotBeen_T", resourceCulture);
            }
        }
        
        public static string YourCredentialsCouldNotBeValidatedPleaseContactYourAdministrator {
            get {
                return ResourceManager.GetString("YourCredentialsCouldNotBeValidatedPleaseContactYourAdministrator", resourceCulture);
            }
        }
        
        public static string YourDefaultAccountIsNotAnExchangeAccount {
            get {
                return ResourceManager.GetString("YourDefaultAccountIsNotAnExchangeAccount", resourceCulture);
            }
        }
        
        public static string YourLocationIsNotAuthorizedForEvraniaAuthentication {
            get {
                return ResourceManager.GetString("YourLocationIsNotAuthorizedForEvraniaAuthentication", resourceCulture);
            }
        }
    }
}
