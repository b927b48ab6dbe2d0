#pragma warning disable 1591

namespace Evrania.Services.Outlook.Assets {
    public partial class Resources {
        
        public static string ManagedSenders_AddTrustedSendersConfirm_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSendersConfirm_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AutoPermittedMessage {
            get {
                return ResourceManager.GetString("ManagedSenders_AutoPermittedMessage", resourceCulture);
            }
        }
        
        public static string ManagedSenders_BlockedMessage {
            get {
                return ResourceManager.GetString("ManagedSenders_BlockedMessage", resourceCulture);
            }
        }
        
        public static string ManagedSenders_FailedToAddTrustedSender_FS {
            get {
                return ResourceManager.GetString("ManagedSenders_FailedToAddTrustedSender_FS", resourceCulture);
            }
        }
        
        public static string ManagedSenders_FailedToPermitBlockedSender_FormattedText {
            get {
                return ResourceManager.GetString("ManagedSenders_FailedToPermitBlockedSender_FormattedText", resourceCulture);
            }
        }
        
        public static string ManagedSenders_FilterAutoPermittedWatermark {
            get {
                return ResourceManager.GetString("ManagedSenders_FilterAutoPermittedWatermark", resourceCulture);
            }
        }
        
        public static string ManagedSenders_FilterBlockedWatermark {
            get {
                return ResourceManager.GetString("ManagedSenders_FilterBlockedWatermark", resourceCulture);
            }
        }
        
        public static string ManagedSenders_FilterPermittedWatermark {
            get {
                return ResourceManager.GetString("ManagedSenders_FilterPermittedWatermark", resourceCulture);
            }
        }
        
        public static string ManagedSenders_FilterTrustedWatermark {
            get {
                return ResourceManager.GetString("ManagedSenders_FilterTrustedWatermark", resourceCulture);
            }
        }
        
        public static string ManagedSenders_InvalidEmailOrDomain_FS {
            get {
                return ResourceManager.GetString("ManagedSenders_InvalidEmailOrDomain_FS", resourceCulture);
            }
        }
        
        public static string ManagedSenders_Loading {
            get {
                return ResourceManager.GetString("ManagedSenders_Loading", resourceCulture);
            }
        }
        
        public static string ManagedSenders_NoResultsFound {
            get {
                return ResourceManager.GetString("ManagedSenders_NoResultsFound", resourceCulture);
            }
        }
        
        public static string ManagedSenders_PermitBlockedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_PermitBlockedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_PermitBlockedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_PermitBlockedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_PermittedMessage {
            get {
                return ResourceManager.GetString("ManagedSenders_PermittedMessage", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemoveAutoPermitted_RemoveTrust {
            get {
                return ResourceManager.GetString("ManagedSenders_RemoveAutoPermitted_RemoveTrust", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemoveAutoPermittedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_RemoveAutoPermittedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemoveAutoPermittedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_RemoveAutoPermittedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemoveBlockedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_RemoveBlockedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemoveBlockedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_RemoveBlockedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemovePermittedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_RemovePermittedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemovePermittedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_RemovePermittedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemoveTrustedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_RemoveTrustedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_RemoveTrustedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_RemoveTrustedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_Show_TextBlock {
            get {
                return ResourceManager.GetString("ManagedSenders_Show_TextBlock", resourceCulture);
            }
        }
        
        public static string ManagedSenders_TrustAutoPermittedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_TrustAutoPermittedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_TrustAutoPermittedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_TrustAutoPermittedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_Trusted_InfoMessage {
            get {
                return ResourceManager.GetString("ManagedSenders_Trusted_InfoMessage", resourceCulture);
            }
        }
        
        public static string ManagedSenders_TrustedSenderAdded_FS {
            get {
                return ResourceManager.GetString("ManagedSenders_TrustedSenderAdded_FS", resourceCulture);
            }
        }
        
        public static string ManagedSenders_TrustPermittedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_TrustPermittedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_TrustPermittedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_TrustPermittedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSendersDialogTitle {
            get {
                return ResourceManager.GetString("ManagedSendersDialogTitle", resourceCulture);
            }
        }
        
        public static string ManagedSenderStatusBarStringFormat {
            get {
                return ResourceManager.GetString("ManagedSenderStatusBarStringFormat", resourceCulture);
            }
        }
        
        public static string ManagedSenderStatusBarStringFormat_1Sender {
            get {
                return ResourceManager.GetString("ManagedSenderStatusBarStringFormat_1Sender", resourceCulture);
            }
        }
        
        public static string Me {
            get {
                return ResourceManager.GetString("Me", resourceCulture);
            }
        }
        
        public static string MeetingLocation {
            get {
                return ResourceManager.GetString("MeetingLocation", resourceCulture);
            }
        }
        
        public static string MeetingResponseText {
            get {
                return ResourceManager.GetString("MeetingResponseText", resourceCulture);
            }
        }
        
        public static string Menu_AllFolders {
            get {
                return ResourceManager.GetString("Menu_AllFolders", resourceCulture);
            }
        }
        
        public static string Menu_AllFolders_Tooltip {
            get {
                return ResourceManager.GetString("Menu_AllFolders_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_ArchiveFolder {
            get {
                return ResourceManager.GetString("Menu_ArchiveFolder", resourceCulture);
            }
        }
        
        public static string Menu_ArchiveFolder_Tooltip {
            get {
                return ResourceManager.GetString("Menu_ArchiveFolder_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_BounceAndReject {
            get {
                return ResourceManager.GetString("Menu_BounceAndReject", resourceCulture);
            }
        }
        
        public static string Menu_BounceAndReject_Bounces {
            get {
                return ResourceManager.GetString("Menu_BounceAndReject_Bounces", resourceCulture);
            }
        }
        
        public static string Menu_BounceAndReject_Bounces_Tooltip {
            get {
                return ResourceManager.GetString("Menu_BounceAndReject_Bounces_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_BounceAndReject_Rejections {
            get {
                return ResourceManager.GetString("Menu_BounceAndReject_Rejections", resourceCulture);
            }
        }
        
        public static string Menu_BounceAndReject_Rejections_Tooltip {
            get {
                return ResourceManager.GetString("Menu_BounceAndReject_Rejections_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_BounceAndReject_Tooltip {
            get {
                return ResourceManager.GetString("Menu_BounceAndReject_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Favourites {
            get {
                return ResourceManager.GetString("Menu_Favourites", resourceCulture);
            }
        }
        
        public static string Menu_Favourites_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Favourites_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Lfs {
            get {
                return ResourceManager.GetString("Menu_Lfs", resourceCulture);
            }
        }
        
        public static string Menu_Lfs_Cancelled {
            get {
                return ResourceManager.GetString("Menu_Lfs_Cancelled", resourceCulture);
            }
        }
        
        public static string Menu_Lfs_Cancelled_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Lfs_Cancelled_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Lfs_Queue {
            get {
                return ResourceManager.GetString("Menu_Lfs_Queue", resourceCulture);
            }
        }
        
        public static string Menu_Lfs_Queue_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Lfs_Queue_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Lfs_SentItems {
            get {
                return ResourceManager.GetString("Menu_Lfs_SentItems", resourceCulture);
            }
        }
        
        public static string Menu_Lfs_SentItems_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Lfs_SentItems_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Lfs_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Lfs_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_LookAndFeel {
            get {
                return ResourceManager.GetString("Menu_LookAndFeel", resourceCulture);
            }
        }
        
        public static string Menu_LookAndFeel_Tooltip {
            get {
                return ResourceManager.GetString("Menu_LookAndFeel_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_AutoPermitted {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_AutoPermitted", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_AutoPermitted_Tooltip {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_AutoPermitted_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_Blocked {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_Blocked", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_Blocked_Tooltip {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_Blocked_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_Permitted {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_Permitted", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_Permitted_Tooltip {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_Permitted_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_Tooltip {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_Trusted {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_Trusted", resourceCulture);
            }
        }
        
        public static string Menu_ManagedSenders_Trusted_Tooltip {
            get {
                return ResourceManager.GetString("Menu_ManagedSenders_Trusted_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Maximize_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Maximize_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Messages {
            get {
                return ResourceManager.GetString("Menu_Messages", resourceCulture);
            }
        }
        
        public static string Menu_Messages_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Messages_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Minimize_Tooltip {
            get {
                return ResourceManager.GetString("Menu_Minimize_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_OnHoldItems {
            get {
                return ResourceManager.GetString("Menu_OnHoldItems", resourceCulture);
            }
        }
        
        public static string Menu_OnHoldItems_Moderated {
            get {
                return ResourceManager.GetString("Menu_OnHoldItems_Moderated", resourceCulture);
            }
        }
        
        public static string Menu_OnHoldItems_Moderated_Tooltip {
            get {
                return ResourceManager.GetString("Menu_OnHoldItems_Moderated_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_OnHoldItems_Personal {
            get {
                return ResourceManager.GetString("Menu_OnHoldItems_Personal", resourceCulture);
            }
        }
        
        public static string Menu_OnHoldItems_Personal_Tooltip {
            get {
                return ResourceManager.GetString("Menu_OnHoldItems_Personal_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_OnHoldItems_Tooltip {
            get {
                return ResourceManager.GetString("Menu_OnHoldItems_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_OnlineInbox {
            get {
                return ResourceManager.GetString("Menu_OnlineInbox", resourceCulture);
            }
        }
        
        public static string Menu_OnlineInbox_Tooltip {
            get {
                return ResourceManager.GetString("Menu_OnlineInbox_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_OnlineSentItems {
            get {
                return ResourceManager.GetString("Menu_OnlineSentItems", resourceCulture);
            }
        }
        
        public static string Menu_OnlineSentItems_Tooltip {
            get {
                return ResourceManager.GetString("Menu_OnlineSentItems_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_Searches {
            get {
                return ResourceManager.GetString("Menu_Searches", resourceCulture);
            }
        }
        
        public static string Menu_SmartTags {
            get {
                return ResourceManager.GetString("Menu_SmartTags", resourceCulture);
            }
        }
        
        public static string Menu_SmartTags_Tooltip {
            get {
                return ResourceManager.GetString("Menu_SmartTags_Tooltip", resourceCulture);
            }
        }
        
        public static string Menu_ViewingAsDelegate {
            get {
                return ResourceManager.GetString("Menu_ViewingAsDelegate", resourceCulture);
            }
        }
        
        public static string MessageBody {
            get {
                return ResourceManager.GetString("MessageBody", resourceCulture);
            }
        }
        
        public static string MessageHasExpired {
            get {
                return ResourceManager.GetString("MessageHasExpired", resourceCulture);
            }
        }
        
        public static string MessageId {
            get {
                return ResourceManager.GetString("MessageId", resourceCulture);
            }
        }
        
        public static string MessageNotFoundInArchive {
            get {
                return ResourceManager.GetString("MessageNotFoundInArchive", resourceCulture);
            }
        }
        
        public static string MessagesHaveBeenReported {
            get {
                return ResourceManager.GetString("MessagesHaveBeenReported", resourceCulture);
            }
        }
        
        public static string MessagesHaveBeenReportedAsPhishing_FS {
            get {
                return ResourceManager.GetString("MessagesHaveBeenReportedAsPhishing_FS", resourceCulture);
            }
        }
        
        public static string MessagesHaveBeenReportedAsSpam_FS {
            get {
                return ResourceManager.GetString("MessagesHaveBeenReportedAsSpam_FS", resourceCulture);
            }
        }
        
        public static string MessageWillExpireIn_FS {
            get {
                return ResourceManager.GetString("MessageWillExpireIn_FS", resourceCulture);
            }
        }
        
        public static string Evrania {
            get {
                return ResourceManager.GetString("Evrania", resourceCulture);
            }
        }
        
        public static string EVRANIA_1 {
            get {
                return ResourceManager.GetString("EVRANIA_1", resourceCulture);
            }
        }
        
        public static string EvraniaForOutlook {
            get {
                return ResourceManager.GetString("EvraniaForOutlook", resourceCulture);
            }
        }
        
        public static string EvraniaForOutlookAddinDescriptionField {
            get {
                return ResourceManager.GetString("EvraniaForOutlookAddinDescriptionField", resourceCulture);
            }
        }
        
        public static string EvraniaMailboxMonitor {
            get {
                return ResourceManager.GetString("EvraniaMailboxMonitor", resourceCulture);
            }
        }
        
        public static string EvraniaSavedEmails {
            get {
                return ResourceManager.GetString("EvraniaSavedEmails", resourceCulture);
            }
        }
        
        public static string EvraniaServicesForOutlook {
            get {
                return ResourceManager.GetString("EvraniaServicesForOutlook", resourceCulture);
            }
        }
        
        public static string EvraniaServicesForOutlookExitedUnexpectedly {
            get {
                return ResourceManager.GetString("EvraniaServicesForOutlookExitedUnexpectedly", resourceCulture);
            }
        }
        
        public static string EvraniaServicesForOutlookUpdateAvailable_FS {
            get {
                return ResourceManager.GetString("EvraniaServicesForOutlookUpdateAvailable_FS", resourceCulture);
            }
        }
        
        public static string EvraniaTrayIconContexMenuHideTrayIconText {
            get {
                return ResourceManager.GetString("EvraniaTrayIconContexMenuHideTrayIconText", resourceCulture);
            }
        }
        
        public static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        public static string MissingRequiredInformation {
            get {
                return ResourceManager.GetString("MissingRequiredInformation", resourceCulture);
            }
        }
        
        public static string MSO {
            get {
                return ResourceManager.GetString("MSO", resourceCulture);
            }
        }
        
        public static string MsoNotifications {
            get {
                return ResourceManager.GetString("MsoNotifications", resourceCulture);
            }
        }
        
        public static string MsoNotificationsEmailAddress {
            get {
                return ResourceManager.GetString("MsoNotificationsEmailAddress", resourceCulture);
            }
        }
        
        public static string MultiLanguageMessageDisclaimer {
            get {
                return ResourceManager.GetString("MultiLanguageMessageDisclaimer", resourceCulture);
            }
        }
        
        public static string MultiLanguageMessageNoContent {
            get {
                return ResourceManager.GetString("MultiLanguageMessageNoContent", resourceCulture);
            }
        }
        
        public static string MultipleNewEmailsDetected {
            get {
                return ResourceManager.GetString("MultipleNewEmailsDetected", resourceCulture);
            }
        }
        
        public static string MultiWordSuggestionAll {
            get {
                return ResourceManager.GetString("MultiWordSuggestionAll", resourceCulture);
            }
        }
        
        public static string MultiWordSuggestionAny {
            get {
                return ResourceManager.GetString("MultiWordSuggestionAny", resourceCulture);
            }
        }
        
        public static string MultiWordSuggestionExact {
            get {
                return ResourceManager.GetString("MultiWordSuggestionExact", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string NewMessagesReceived_FS {
            get {
                return ResourceManager.GetString("NewMessagesReceived_FS", resourceCulture);
            }
        }
        
        public static string NewVersionAvailable {
            get {
                return ResourceManager.GetString("NewVersionAvailable", resourceCulture);
            }
        }
        
        public static string NoAttachments {
            get {
                return ResourceManager.GetString("NoAttachments", resourceCulture);
            }
        }
        
        public static string NoAuthenticationMethods {
            get {
                return ResourceManager.GetString("NoAuthenticationMethods", resourceCulture);
            }
        }
        
        public static string NoBodyPreviewContentText {
            get {
                return ResourceManager.GetString("NoBodyPreviewContentText", resourceCulture);
            }
        }
        
        public static string NoBodyPreviewContentUnavailable {
            get {
                return ResourceManager.GetString("NoBodyPreviewContentUnavailable", resourceCulture);
            }
        }
        
        public static string NoBodyPreviewEncryptedMessageText {
            get {
                return ResourceManager.GetString("NoBodyPreviewEncryptedMessageText", resourceCulture);
            }
        }
        
        public static string NoBodyPreviewSignedMessageText {
            get {
                return ResourceManager.GetString("NoBodyPreviewSignedMessageText", resourceCulture);
            }
        }
        
        public static string NoDataAvailable {
            get {
                return ResourceManager.GetString("NoDataAvailable", resourceCulture);
            }
        }
        
        public static string NoExternalAddressesWereFoundToAddToYourPersonalManagedSendersList {
            get {
                return ResourceManager.GetString("NoExternalAddressesWereFoundToAddToYourPersonalManagedSendersList", resourceCulture);
            }
        }
        
        public static string NoExternalMessagesWereFoundToReport {
            get {
                return ResourceManager.GetString("NoExternalMessagesWereFoundToReport", resourceCulture);
            }
        }
        
        public static string NoExternalMessagesWereFoundToReportAsPhishing {
            get {
                return ResourceManager.GetString("NoExternalMessagesWereFoundToReportAsPhishing", resourceCulture);
            }
        }
        
        public static string NoExternalMessagesWereFoundToReportAsSpam {
            get {
                return ResourceManager.GetString("NoExternalMessagesWereFoundToReportAsSpam", resourceCulture);
            }
        }
        
        public static string NoFiles {
            get {
                return ResourceManager.GetString("NoFiles", resourceCulture);
            }
        }
        
        public static string NoMSOPermission {
            get {
                return ResourceManager.GetString("NoMSOPermission", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string NoNetwork {
            get {
                return ResourceManager.GetString("NoNetwork", resourceCulture);
            }
        }
        
        public static string NoReadReceipts {
            get {
                return ResourceManager.GetString("NoReadReceipts", resourceCulture);
            }
        }
        
        public static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        public static string Now {
            get {
                return ResourceManager.GetString("Now", resourceCulture);
            }
        }
        
        public static string OnHoldItemsDisplayImagesPanelActionText {
            get {
                return ResourceManager.GetString("OnHoldItemsDisplayImagesPanelActionText", resourceCulture);
            }
        }
        
        public static string OnHoldItemsDisplayImagesPanelText {
            get {
                return ResourceManager.GetString("OnHoldItemsDisplayImagesPanelText", resourceCulture);
            }
        }
        
        public static string OnHoldItemsFailedToReject {
            get {
                return ResourceManager.GetString("OnHoldItemsFailedToReject", resourceCulture);
            }
        }
        
        public static string OnHoldItemsNewItemsAvailableTitle {
            get {
                return ResourceManager.GetString("OnHoldItemsNewItemsAvailableTitle", resourceCulture);
            }
        }
        
        public static string OnHoldItemsReleaseFailed {
            get {
                return ResourceManager.GetString("OnHoldItemsReleaseFailed", resourceCulture);
            }
        }
        
        public static string OnHoldItemsTitle {
            get {
                return ResourceManager.GetString("OnHoldItemsTitle", resourceCulture);
            }
        }
        
        public static string OnHoldReasonStringFormat {
            get {
                return ResourceManager.GetString("OnHoldReasonStringFormat", resourceCulture);
            }
        }
        
        public static string OnlyFilesiteIDRecipientWarning {
            get {
                return ResourceManager.GetString("OnlyFilesiteIDRecipientWarning", resourceCulture);
            }
        }
        
        public static string OpeningAllSelectedMessagesCouldTakeAFewMinutesSelectOKToContinue {
            get {
                return ResourceManager.GetString("OpeningAllSelectedMessagesCouldTakeAFewMinutesSelectOKToContinue", resourceCulture);
            }
        }
        
        public static string OpenEvraniaForOutlook {
            get {
                return ResourceManager.GetString("OpenEvraniaForOutlook", resourceCulture);
            }
        }
        
        public static string OperationFailedForUnknownReasonPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("OperationFailedForUnknownReasonPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string Optional {
            get {
                return ResourceManager.GetString("Optional", resourceCulture);
            }
        }
        
        public static string OptionsCannotBeShownAtThisTime {
            get {
                return ResourceManager.GetString("OptionsCannotBeShownAtThisTime", resourceCulture);
            }
        }
        
        public static string OutlookEncryptionAndSigningNotCompatibleWithLfs {
            get {
                return ResourceManager.GetString("OutlookEncryptionAndSigningNotCompatibleWithLfs", resourceCulture);
            }
        }
        
        public static string OutlookEnteredContinuityMode {
            get {
                return ResourceManager.GetString("OutlookEnteredContinuityMode", resourceCulture);
            }
        }
        
        public static string OutlookLeftContinuityMode {
            get {
                return ResourceManager.GetString("OutlookLeftContinuityMode", resourceCulture);
            }
        }
        
        public static string OutlookLeftContinuityModeCheckOnlineWarning {
            get {
                return ResourceManager.GetString("OutlookLeftContinuityModeCheckOnlineWarning", resourceCulture);
            }
        }
        
        public static string OutlookProfile_NoApp {
            get {
                return ResourceManager.GetString("OutlookProfile_NoApp", resourceCulture);
            }
        }
        
        public static string PleaseRestartOutlookAndIfTheIssuePersistsContactYourAdministrator {
            get {
                return ResourceManager.GetString("PleaseRestartOutlookAndIfTheIssuePersistsContactYourAdministrator", resourceCulture);
            }
        }
        
        public static string PleaseWaitWhileWeProcessYourRequest {
            get {
                return ResourceManager.GetString("PleaseWaitWhileWeProcessYourRequest", resourceCulture);
            }
        }
        
        public static string PoliciesView_Cancel_ButtonTooltip {
            get {
                return ResourceManager.GetString("PoliciesView_Cancel_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string PoliciesView_Ok_ButtonTooltip {
            get {
                return ResourceManager.GetString("PoliciesView_Ok_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string Presentations {
            get {
                return ResourceManager.GetString("Presentations", resourceCulture);
            }
        }
        
        public static string Primary {
            get {
                return ResourceManager.GetString("Primary", resourceCulture);
            }
        }
        
        public static string PrimaryAccountForTheUserCannotBeDetermined {
            get {
                return ResourceManager.GetString("PrimaryAccountForTheUserCannotBeDetermined", resourceCulture);
            }
        }
        
        public static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        public static string Print_CancelThisPrintPreview {
            get {
                return ResourceManager.GetString("Print_CancelThisPrintPreview", resourceCulture);
            }
        }
        
        public static string Print_CompletionProgress {
            get {
                return ResourceManager.GetString("Print_CompletionProgress", resourceCulture);
            }
        }
        
        public static string Print_FailedToPrintMultipleMessages {
            get {
                return ResourceManager.GetString("Print_FailedToPrintMultipleMessages", resourceCulture);
            }
        }
        
        public static string Print_FetchOneOrMoreMessagesFailed {
            get {
                return ResourceManager.GetString("Print_FetchOneOrMoreMessagesFailed", resourceCulture);
            }
        }
        
        public static string Print_PreparingContentsForPrint {
            get {
                return ResourceManager.GetString("Print_PreparingContentsForPrint", resourceCulture);
            }
        }
        
        public static string Print_PreviewHasBeenCancelled {
            get {
                return ResourceManager.GetString("Print_PreviewHasBeenCancelled", resourceCulture);
            }
        }
        
        public static string Print_Tooltip {
            get {
                return ResourceManager.GetString("Print_Tooltip", resourceCulture);
            }
        }
        
        public static string PrivateMessageExceptionString {
            get {
                return ResourceManager.GetString("PrivateMessageExceptionString", resourceCulture);
            }
        }
        
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        public static string Progress {
            get {
                return ResourceManager.GetString("Progress", resourceCulture);
            }
        }
        
        public static string QualityAssurance {
            get {
                return ResourceManager.GetString("QualityAssurance", resourceCulture);
            }
        }
        
        public static string QuickSearch {
            get {
                return ResourceManager.GetString("QuickSearch", resourceCulture);
            }
        }
        
        public static string ReadReceipts {
            get {
                return ResourceManager.GetString("ReadReceipts", resourceCulture);
            }
        }
        
        public static string RecallSecureMessageDialogTitle {
            get {
                return ResourceManager.GetString("RecallSecureMessageDialogTitle", resourceCulture);
            }
        }
        
        public static string RecentDocuments {
            get {
                return ResourceManager.GetString("RecentDocuments", resourceCulture);
            }
        }
        
        public static string RemoteWipeRequestedNotificationSubject {
            get {
                return ResourceManager.GetString("RemoteWipeRequestedNotificationSubject", resourceCulture);
            }
        }
        
        public static string Reply {
            get {
                return ResourceManager.GetString("Reply", resourceCulture);
            }
        }
        
        public static string Reply_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("Reply_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string ReplyAll {
            get {
                return ResourceManager.GetString("ReplyAll", resourceCulture);
            }
        }
        
        public static string ReportMessage {
            get {
                return ResourceManager.GetString("ReportMessage", resourceCulture);
            }
        }
        
        public static string ReportMessage_Multiple_ConfirmTitle {
            get {
                return ResourceManager.GetString("ReportMessage_Multiple_ConfirmTitle", resourceCulture);
            }
        }
        
        public static string ReportMessage_Single_ConfirmTitle {
            get {
                return ResourceManager.GetString("ReportMessage_Single_ConfirmTitle", resourceCulture);
            }
        }
        
        public static string ReportPhishing {
            get {
                return ResourceManager.GetString("ReportPhishing", resourceCulture);
            }
        }
        
        public static string ReportPhishing_AreYouSureYouWantToReportTheseItemsAsPhishing {
            get {
                return ResourceManager.GetString("ReportPhishing_AreYouSureYouWantToReportTheseItemsAsPhishing", resourceCulture);
            }
        }
        
        public static string ReportPhishing_AreYouSureYouWantToReportThisItemAsPhishing {
            get {
                return ResourceManager.GetString("ReportPhishing_AreYouSureYouWantToReportThisItemAsPhishing", resourceCulture);
            }
        }
        
        public static string ReportPhishing_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("ReportPhishing_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string ReportPhishing_DismissButton_Text {
            get {
                return ResourceManager.GetString("ReportPhishing_DismissButton_Text", resourceCulture);
            }
        }
        
        public static string ReportPhishing_Multiple_ConfirmTitle {
            get {
                return ResourceManager.GetString("ReportPhishing_Multiple_ConfirmTitle", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
