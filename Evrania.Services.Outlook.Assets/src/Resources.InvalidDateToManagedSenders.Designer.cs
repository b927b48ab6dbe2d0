namespace Evrania.Services.Outlook.Assets {
    public partial class Resources {

        public static string InvalidDateErrorText {
            get {
                return ResourceManager.GetString("InvalidDateErrorText", resourceCulture);
            }
        }
        
        public static string InvalidQueryLengthWarningMessage {
            get {
                return ResourceManager.GetString("InvalidQueryLengthWarningMessage", resourceCulture);
            }
        }
        
        public static string InvalidSearchSyntax {
            get {
                return ResourceManager.GetString("InvalidSearchSyntax", resourceCulture);
            }
        }
        
        public static string Is {
            get {
                return ResourceManager.GetString("Is", resourceCulture);
            }
        }
        
        public static string IsNot {
            get {
                return ResourceManager.GetString("IsNot", resourceCulture);
            }
        }
        
        public static string ItAppearsThatTheMSOServiceIsEitherNotInitializedOrNotRunningPlease_T {
            get {
                return ResourceManager.GetString("ItAppearsThatTheMSOServiceIsEitherNotInitializedOrNotRunningPlease_T", resourceCulture);
            }
        }
        
        public static string ItAppearsThatTheMSOServiceIsNotRunningPleaseEnsureTheServiceIsRunning_T {
            get {
                return ResourceManager.GetString("ItAppearsThatTheMSOServiceIsNotRunningPleaseEnsureTheServiceIsRunning_T", resourceCulture);
            }
        }
        
        public static string ItAppearsThatYouAreNotAuthenticatedPleaseEnterValidCredentialsAndTry_T {
            get {
                return ResourceManager.GetString("ItAppearsThatYouAreNotAuthenticatedPleaseEnterValidCredentialsAndTry_T", resourceCulture);
            }
        }
        
        public static string IWouldLikeTo_FS {
            get {
                return ResourceManager.GetString("IWouldLikeTo_FS", resourceCulture);
            }
        }
        
        public static string JustNow {
            get {
                return ResourceManager.GetString("JustNow", resourceCulture);
            }
        }
        
        public static string LargeFileReceiveFromRegionText {
            get {
                return ResourceManager.GetString("LargeFileReceiveFromRegionText", resourceCulture);
            }
        }
        
        public static string LargeFileSend {
            get {
                return ResourceManager.GetString("LargeFileSend", resourceCulture);
            }
        }
        
        public static string LargeFileSendFormRegionText {
            get {
                return ResourceManager.GetString("LargeFileSendFormRegionText", resourceCulture);
            }
        }
        
        public static string LargeFileSendMaximumAttachmentNumberExceededRemoveMany {
            get {
                return ResourceManager.GetString("LargeFileSendMaximumAttachmentNumberExceededRemoveMany", resourceCulture);
            }
        }
        
        public static string LargeFileSendMaximumAttachmentNumberExceededRemoveOne {
            get {
                return ResourceManager.GetString("LargeFileSendMaximumAttachmentNumberExceededRemoveOne", resourceCulture);
            }
        }
        
        public static string LargeFileSendNeedToRemoveAttachments {
            get {
                return ResourceManager.GetString("LargeFileSendNeedToRemoveAttachments", resourceCulture);
            }
        }
        
        public static string LargeFileSendNotSupportedForOnlyEmbeddedAttachments {
            get {
                return ResourceManager.GetString("LargeFileSendNotSupportedForOnlyEmbeddedAttachments", resourceCulture);
            }
        }
        
        public static string LargeFileSendNotSupportedForRTFEmail_Remove {
            get {
                return ResourceManager.GetString("LargeFileSendNotSupportedForRTFEmail_Remove", resourceCulture);
            }
        }
        
        public static string LargeFileSendNotSupportedForRTFEmails {
            get {
                return ResourceManager.GetString("LargeFileSendNotSupportedForRTFEmails", resourceCulture);
            }
        }
        
        public static string LastMonths_FS {
            get {
                return ResourceManager.GetString("LastMonths_FS", resourceCulture);
            }
        }
        
        public static string LegacyClosedCircuitMessageTooltip {
            get {
                return ResourceManager.GetString("LegacyClosedCircuitMessageTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledColumnHeaderDateCreated {
            get {
                return ResourceManager.GetString("Lfs_CancelledColumnHeaderDateCreated", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledColumnHeaderRecipientSubject {
            get {
                return ResourceManager.GetString("Lfs_CancelledColumnHeaderRecipientSubject", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledColumnHeaderStatus {
            get {
                return ResourceManager.GetString("Lfs_CancelledColumnHeaderStatus", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledColumnHeaderUploaded {
            get {
                return ResourceManager.GetString("Lfs_CancelledColumnHeaderUploaded", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledDeleteButtonText {
            get {
                return ResourceManager.GetString("Lfs_CancelledDeleteButtonText", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledDeleteButtonTooltip {
            get {
                return ResourceManager.GetString("Lfs_CancelledDeleteButtonTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledItemDetail_Label_Progress {
            get {
                return ResourceManager.GetString("Lfs_CancelledItemDetail_Label_Progress", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledItemDetail_Label_Recipient {
            get {
                return ResourceManager.GetString("Lfs_CancelledItemDetail_Label_Recipient", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledItemDetail_Label_SentDate {
            get {
                return ResourceManager.GetString("Lfs_CancelledItemDetail_Label_SentDate", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledItemDetail_Label_Status {
            get {
                return ResourceManager.GetString("Lfs_CancelledItemDetail_Label_Status", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledItemDetail_Label_Subject {
            get {
                return ResourceManager.GetString("Lfs_CancelledItemDetail_Label_Subject", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledResendButtonText {
            get {
                return ResourceManager.GetString("Lfs_CancelledResendButtonText", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledResendButtonTooltip {
            get {
                return ResourceManager.GetString("Lfs_CancelledResendButtonTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledRestoreButtonText {
            get {
                return ResourceManager.GetString("Lfs_CancelledRestoreButtonText", resourceCulture);
            }
        }
        
        public static string Lfs_CancelledRestoreButtonTooltip {
            get {
                return ResourceManager.GetString("Lfs_CancelledRestoreButtonTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_CancelQueuedConfirmationView_ThisWillCancel_Text {
            get {
                return ResourceManager.GetString("Lfs_CancelQueuedConfirmationView_ThisWillCancel_Text", resourceCulture);
            }
        }
        
        public static string Lfs_DeleteCancelledConfirmation_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("Lfs_DeleteCancelledConfirmation_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string Lfs_DeleteCancelledConfirmationView_ThisWillDelete_Text {
            get {
                return ResourceManager.GetString("Lfs_DeleteCancelledConfirmationView_ThisWillDelete_Text", resourceCulture);
            }
        }
        
        public static string Lfs_ExpireSentItemConfirmation_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("Lfs_ExpireSentItemConfirmation_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string Lfs_ExpireSentItemConfirmationView_ThisWillExpire_Text {
            get {
                return ResourceManager.GetString("Lfs_ExpireSentItemConfirmationView_ThisWillExpire_Text", resourceCulture);
            }
        }
        
        public static string Lfs_FailedToSaveOutlookSentItem {
            get {
                return ResourceManager.GetString("Lfs_FailedToSaveOutlookSentItem", resourceCulture);
            }
        }
        
        public static string Lfs_LargeFileSendMessageProperties {
            get {
                return ResourceManager.GetString("Lfs_LargeFileSendMessageProperties", resourceCulture);
            }
        }
        
        public static string Lfs_LoadingData {
            get {
                return ResourceManager.GetString("Lfs_LoadingData", resourceCulture);
            }
        }
        
        public static string Lfs_MessagesRetrievedTodayAt_TextFormat {
            get {
                return ResourceManager.GetString("Lfs_MessagesRetrievedTodayAt_TextFormat", resourceCulture);
            }
        }
        
        public static string Lfs_NoResultsFound {
            get {
                return ResourceManager.GetString("Lfs_NoResultsFound", resourceCulture);
            }
        }
        
        public static string Lfs_ProgressMessage_FS {
            get {
                return ResourceManager.GetString("Lfs_ProgressMessage_FS", resourceCulture);
            }
        }
        
        public static string Lfs_QueueCancelButtonText {
            get {
                return ResourceManager.GetString("Lfs_QueueCancelButtonText", resourceCulture);
            }
        }
        
        public static string Lfs_QueueCancelButtonTooltip {
            get {
                return ResourceManager.GetString("Lfs_QueueCancelButtonTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_QueueColumnHeaderProgress {
            get {
                return ResourceManager.GetString("Lfs_QueueColumnHeaderProgress", resourceCulture);
            }
        }
        
        public static string Lfs_QueueColumnHeaderRecipientSubject {
            get {
                return ResourceManager.GetString("Lfs_QueueColumnHeaderRecipientSubject", resourceCulture);
            }
        }
        
        public static string Lfs_QueueColumnHeaderStatus {
            get {
                return ResourceManager.GetString("Lfs_QueueColumnHeaderStatus", resourceCulture);
            }
        }
        
        public static string Lfs_QueuedItemDetail_Label_Progress {
            get {
                return ResourceManager.GetString("Lfs_QueuedItemDetail_Label_Progress", resourceCulture);
            }
        }
        
        public static string Lfs_QueuedItemDetail_Label_Recipient {
            get {
                return ResourceManager.GetString("Lfs_QueuedItemDetail_Label_Recipient", resourceCulture);
            }
        }
        
        public static string Lfs_QueuedItemDetail_Label_Status {
            get {
                return ResourceManager.GetString("Lfs_QueuedItemDetail_Label_Status", resourceCulture);
            }
        }
        
        public static string Lfs_QueuedItemDetail_Label_Subject {
            get {
                return ResourceManager.GetString("Lfs_QueuedItemDetail_Label_Subject", resourceCulture);
            }
        }
        
        public static string Lfs_RestoreCancelledConfirmation_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("Lfs_RestoreCancelledConfirmation_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string Lfs_RestoreCancelledConfirmationView_ThisWillRestore_Text {
            get {
                return ResourceManager.GetString("Lfs_RestoreCancelledConfirmationView_ThisWillRestore_Text", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemDetail_Label_Accessed {
            get {
                return ResourceManager.GetString("Lfs_SentItemDetail_Label_Accessed", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemDetail_Label_Recipient {
            get {
                return ResourceManager.GetString("Lfs_SentItemDetail_Label_Recipient", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemDetail_Label_SentDate {
            get {
                return ResourceManager.GetString("Lfs_SentItemDetail_Label_SentDate", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemDetail_Label_Status {
            get {
                return ResourceManager.GetString("Lfs_SentItemDetail_Label_Status", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemDetail_Label_Subject {
            get {
                return ResourceManager.GetString("Lfs_SentItemDetail_Label_Subject", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemDetail_Label_TotalSize {
            get {
                return ResourceManager.GetString("Lfs_SentItemDetail_Label_TotalSize", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemDetail_Label_ValidUntil {
            get {
                return ResourceManager.GetString("Lfs_SentItemDetail_Label_ValidUntil", resourceCulture);
            }
        }
        
        public static string Lfs_SentItems_SetExpiryButton {
            get {
                return ResourceManager.GetString("Lfs_SentItems_SetExpiryButton", resourceCulture);
            }
        }
        
        public static string Lfs_SentItems_SetExpiryButton_Tooltip {
            get {
                return ResourceManager.GetString("Lfs_SentItems_SetExpiryButton_Tooltip", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsCancelButton {
            get {
                return ResourceManager.GetString("Lfs_SentItemsCancelButton", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsCancelButtonTooltip {
            get {
                return ResourceManager.GetString("Lfs_SentItemsCancelButtonTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsColumnHeader_Accessed {
            get {
                return ResourceManager.GetString("Lfs_SentItemsColumnHeader_Accessed", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsColumnHeaderRecipientSubject {
            get {
                return ResourceManager.GetString("Lfs_SentItemsColumnHeaderRecipientSubject", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsColumnHeaderSentDate {
            get {
                return ResourceManager.GetString("Lfs_SentItemsColumnHeaderSentDate", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsColumnHeaderStatus {
            get {
                return ResourceManager.GetString("Lfs_SentItemsColumnHeaderStatus", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsColumnHeaderTotalSize {
            get {
                return ResourceManager.GetString("Lfs_SentItemsColumnHeaderTotalSize", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsColumnHeaderValidUntil {
            get {
                return ResourceManager.GetString("Lfs_SentItemsColumnHeaderValidUntil", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsExpireButton {
            get {
                return ResourceManager.GetString("Lfs_SentItemsExpireButton", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsExpireButtonTooltip {
            get {
                return ResourceManager.GetString("Lfs_SentItemsExpireButtonTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsSetExpiry_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("Lfs_SentItemsSetExpiry_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string Lfs_SentItemsSetExpiry_ConfirmButtonTooltip {
            get {
                return ResourceManager.GetString("Lfs_SentItemsSetExpiry_ConfirmButtonTooltip", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_DownloadLinkText {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_DownloadLinkText", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_Header_Text {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_Header_Text", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_InvalidDateMessage_TextFormat {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_InvalidDateMessage_TextFormat", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_NewExpiryDate_Text {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_NewExpiryDate_Text", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_ThisMailItemWillExpireIn_TextFormat {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_ThisMailItemWillExpireIn_TextFormat", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_ThisMailItemWillExpireToday_Text {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_ThisMailItemWillExpireToday_Text", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_ThisMailItemWillExpireTomorrow_Text {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_ThisMailItemWillExpireTomorrow_Text", resourceCulture);
            }
        }
        
        public static string Lfs_SetExpiryView_YouCanExtend_Text {
            get {
                return ResourceManager.GetString("Lfs_SetExpiryView_YouCanExtend_Text", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_Cancel_ButtonTooltip {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_Cancel_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_ExpireAccessToTheAttachmentsAfter {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_ExpireAccessToTheAttachmentsAfter", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_ExpiryDate_FormatString {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_ExpiryDate_FormatString", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_ExpiryDays_Custom {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_ExpiryDays_Custom", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_ExpiryDays_FormatString {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_ExpiryDays_FormatString", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_ExpiryDays_Perpetual {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_ExpiryDays_Perpetual", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_InviteRecipientsToSendMeLargeFiles {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_InviteRecipientsToSendMeLargeFiles", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_LargeFileReceive_Title {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_LargeFileReceive_Title", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_LargeFileSend_Title {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_LargeFileSend_Title", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_NotifyMeWhenAttachmentsAreAccessed {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_NotifyMeWhenAttachmentsAreAccessed", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_Send_ButtonTooltip {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_Send_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_SendMeALinkToTheAttachments {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_SendMeALinkToTheAttachments", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_TheMessageAndAttachmentsWillBeSentViaEvrania {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_TheMessageAndAttachmentsWillBeSentViaEvrania", resourceCulture);
            }
        }
        
        public static string LfsMailOptionsView_UseAnAccessKeyForAdditionalSecurity {
            get {
                return ResourceManager.GetString("LfsMailOptionsView_UseAnAccessKeyForAdditionalSecurity", resourceCulture);
            }
        }
        
        public static string LFSMessageDeleted {
            get {
                return ResourceManager.GetString("LFSMessageDeleted", resourceCulture);
            }
        }
        
        public static string LFSMessageSent {
            get {
                return ResourceManager.GetString("LFSMessageSent", resourceCulture);
            }
        }
        
        public static string LfsPreparingToSend {
            get {
                return ResourceManager.GetString("LfsPreparingToSend", resourceCulture);
            }
        }
        
        public static string LFSSendCancelled {
            get {
                return ResourceManager.GetString("LFSSendCancelled", resourceCulture);
            }
        }
        
        public static string LfsSending_FS {
            get {
                return ResourceManager.GetString("LfsSending_FS", resourceCulture);
            }
        }
        
        public static string LFSUnableToSend {
            get {
                return ResourceManager.GetString("LFSUnableToSend", resourceCulture);
            }
        }
        
        public static string MailActionBlockFetchOneOrMoreMessagesFailed {
            get {
                return ResourceManager.GetString("MailActionBlockFetchOneOrMoreMessagesFailed", resourceCulture);
            }
        }
        
        public static string MailActionForwardFetchOneOrMoreMessagesFailed {
            get {
                return ResourceManager.GetString("MailActionForwardFetchOneOrMoreMessagesFailed", resourceCulture);
            }
        }
        
        public static string MailActionSaveFetchOneOrMoreMessagesFailed {
            get {
                return ResourceManager.GetString("MailActionSaveFetchOneOrMoreMessagesFailed", resourceCulture);
            }
        }
        
        public static string Mailbox {
            get {
                return ResourceManager.GetString("Mailbox", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_CancelButtonText {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_CancelButtonText", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_CancelButtonTooltip {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_CancelButtonTooltip", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_Narrative {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_Narrative", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_NarrativeWatermark {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_NarrativeWatermark", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_RejectButtonText {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_RejectButtonText", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_RejectButtonTooltip {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_RejectButtonTooltip", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_RejectionReason {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_RejectionReason", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_RejectionSuccessMessage {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_RejectionSuccessMessage", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_RejectOnHoldItemsTitle {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_RejectOnHoldItemsTitle", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_RejectSlidingPanel_IntroText {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_RejectSlidingPanel_IntroText", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_ReleasedSuccessMessage {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_ReleasedSuccessMessage", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_ReleaseOnHoldItemsTitle {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_ReleaseOnHoldItemsTitle", resourceCulture);
            }
        }
        
        public static string Mailbox_OnHoldItems_SendRejectionNotice {
            get {
                return ResourceManager.GetString("Mailbox_OnHoldItems_SendRejectionNotice", resourceCulture);
            }
        }
        
        public static string MailFromHasBeenReported {
            get {
                return ResourceManager.GetString("MailFromHasBeenReported", resourceCulture);
            }
        }
        
        public static string MailFromHasBeenReportedAsPhishing_FS {
            get {
                return ResourceManager.GetString("MailFromHasBeenReportedAsPhishing_FS", resourceCulture);
            }
        }
        
        public static string MailFromHasBeenReportedAsSpam_FS {
            get {
                return ResourceManager.GetString("MailFromHasBeenReportedAsSpam_FS", resourceCulture);
            }
        }
        
        public static string MailItemSubjectPrefixForward {
            get {
                return ResourceManager.GetString("MailItemSubjectPrefixForward", resourceCulture);
            }
        }
        
        public static string MailMessageBodyHeader_Copy_ContextMenu {
            get {
                return ResourceManager.GetString("MailMessageBodyHeader_Copy_ContextMenu", resourceCulture);
            }
        }
        
        public static string MailMessageBodyHeader_SendMail_ContextMenu {
            get {
                return ResourceManager.GetString("MailMessageBodyHeader_SendMail_ContextMenu", resourceCulture);
            }
        }
        
        public static string MailWasNotSavedInFolderInboxEvraniaSavedEmails {
            get {
                return ResourceManager.GetString("MailWasNotSavedInFolderInboxEvraniaSavedEmails", resourceCulture);
            }
        }
        
        public static string MailWasSavedInFolderInboxEvraniaSavedEmails {
            get {
                return ResourceManager.GetString("MailWasSavedInFolderInboxEvraniaSavedEmails", resourceCulture);
            }
        }
        
        public static string ManagedSenders {
            get {
                return ResourceManager.GetString("ManagedSenders", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSenders_AddressWatermark {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSenders_AddressWatermark", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSenders_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSenders_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSenders_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSenders_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSenders_DeleteButton_Tooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSenders_DeleteButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSenders_Header {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSenders_Header", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSenders_Message {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSenders_Message", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSendersAdd_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSendersAdd_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSendersAdd_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSendersAdd_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSendersCancel_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSendersCancel_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSendersCancel_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSendersCancel_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSendersOk_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSendersOk_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddBlockedSendersOk_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddBlockedSendersOk_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_CancelButton_Tooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_CancelButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_ConfirmButton {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_ConfirmButton", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_ConfirmButton_Tooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_ConfirmButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_DeleteButton_Tooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_DeleteButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_Header {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_Header", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddPermittedSenders_Message {
            get {
                return ResourceManager.GetString("ManagedSenders_AddPermittedSenders_Message", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSender_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSender_Button", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSender_ButtonTooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSender_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSenders_AddressWatermark {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSenders_AddressWatermark", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSenders_DeleteButton_Tooltip {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSenders_DeleteButton_Tooltip", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSenders_Header {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSenders_Header", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSenders_Message {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSenders_Message", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSenders_SenderBlocked {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSenders_SenderBlocked", resourceCulture);
            }
        }
        
        public static string ManagedSenders_AddTrustedSendersConfirm_Button {
            get {
                return ResourceManager.GetString("ManagedSenders_AddTrustedSendersConfirm_Button", resourceCulture);
            }
        }
    }
}
