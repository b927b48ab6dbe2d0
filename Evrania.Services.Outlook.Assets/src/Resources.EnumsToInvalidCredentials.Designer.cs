namespace Evrania.Services.Outlook.Assets {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        public static string Enum_LfsMailItemStatus_Failed {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Failed", resourceCulture);
            }
        }
        
        public static string Enum_LfsMailItemStatus_Queued {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Queued", resourceCulture);
            }
        }
        
        public static string Enum_LfsMailItemStatus_Sending {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Sending", resourceCulture);
            }
        }
        
        public static string Enum_LfsMailItemStatus_SentActive {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_SentActive", resourceCulture);
            }
        }
        
        public static string Enum_LfsMailItemStatus_SentExpired {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_SentExpired", resourceCulture);
            }
        }
        
        public static string Enum_LfsMailItemStatus_Unknown {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Unknown", resourceCulture);
            }
        }
        
        public static string Enum_LfsMailItemStatus_Uploading {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Uploading", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_Active {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_Active", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_All {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_All", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_Cancelled {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_Cancelled", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_Errors {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_Errors", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_Expired {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_Expired", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_ExpiredToday {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_ExpiredToday", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_ExpiringThisWeek {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_ExpiringThisWeek", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_Queued {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_Queued", resourceCulture);
            }
        }
        
        public static string Enum_LfsShowOptions_Uploads {
            get {
                return ResourceManager.GetString("Enum_LfsShowOptions_Uploads", resourceCulture);
            }
        }
        
        public static string Enum_MailRoute_Inbound {
            get {
                return ResourceManager.GetString("Enum_MailRoute_Inbound", resourceCulture);
            }
        }
        
        public static string Enum_MailRoute_Internal {
            get {
                return ResourceManager.GetString("Enum_MailRoute_Internal", resourceCulture);
            }
        }
        
        public static string Enum_MailRoute_NoRoute {
            get {
                return ResourceManager.GetString("Enum_MailRoute_NoRoute", resourceCulture);
            }
        }
        
        public static string Enum_MailRoute_Outbound {
            get {
                return ResourceManager.GetString("Enum_MailRoute_Outbound", resourceCulture);
            }
        }
        
        public static string Enum_ManagedSendersShowOptionNames_All {
            get {
                return ResourceManager.GetString("Enum_ManagedSendersShowOptionNames_All", resourceCulture);
            }
        }
        
        public static string Enum_ManagedSendersShowOptionNames_Domains {
            get {
                return ResourceManager.GetString("Enum_ManagedSendersShowOptionNames_Domains", resourceCulture);
            }
        }
        
        public static string Enum_ManagedSendersShowOptionNames_EmailAddresses {
            get {
                return ResourceManager.GetString("Enum_ManagedSendersShowOptionNames_EmailAddresses", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Any {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Any", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Any_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Any_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Documents {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Documents", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Documents_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Documents_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Images {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Images", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Images_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Images_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Media {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Media", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Media_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Media_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_None {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_None", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_None_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_None_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Optional {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Optional", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Optional_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Optional_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Presentations {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Presentations", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Presentations_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Presentations_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Spreadsheets {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Spreadsheets", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Spreadsheets_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Spreadsheets_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Text {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Text", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Text_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Text_Short", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Zips {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Zips", resourceCulture);
            }
        }
        
        public static string Enum_MuseAttachmentType_Zips_Short {
            get {
                return ResourceManager.GetString("Enum_MuseAttachmentType_Zips_Short", resourceCulture);
            }
        }
        
        public static string Enum_PanePositionNames_Bottom {
            get {
                return ResourceManager.GetString("Enum_PanePositionNames_Bottom", resourceCulture);
            }
        }
        
        public static string Enum_PanePositionNames_Bottom_Icon {
            get {
                return ResourceManager.GetString("Enum_PanePositionNames_Bottom_Icon", resourceCulture);
            }
        }
        
        public static string Enum_PanePositionNames_Off {
            get {
                return ResourceManager.GetString("Enum_PanePositionNames_Off", resourceCulture);
            }
        }
        
        public static string Enum_PanePositionNames_Off_Icon {
            get {
                return ResourceManager.GetString("Enum_PanePositionNames_Off_Icon", resourceCulture);
            }
        }
        
        public static string Enum_PanePositionNames_Right {
            get {
                return ResourceManager.GetString("Enum_PanePositionNames_Right", resourceCulture);
            }
        }
        
        public static string Enum_PanePositionNames_Right_Icon {
            get {
                return ResourceManager.GetString("Enum_PanePositionNames_Right_Icon", resourceCulture);
            }
        }
        
        public static string Enum_PasswordResetNotificationType_Email {
            get {
                return ResourceManager.GetString("Enum_PasswordResetNotificationType_Email", resourceCulture);
            }
        }
        
        public static string Enum_PasswordResetNotificationType_None {
            get {
                return ResourceManager.GetString("Enum_PasswordResetNotificationType_None", resourceCulture);
            }
        }
        
        public static string Enum_PasswordResetNotificationType_Sms {
            get {
                return ResourceManager.GetString("Enum_PasswordResetNotificationType_Sms", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_AllTime {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_AllTime", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_AllTime_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_AllTime_Short", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Between {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Between", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Between_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Between_Short", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Last5Years {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Last5Years", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Last5Years_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Last5Years_Short", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_LastMonth {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_LastMonth", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_LastMonth_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_LastMonth_Short", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_LastWeek {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_LastWeek", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_LastWeek_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_LastWeek_Short", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_LastYear {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_LastYear", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_LastYear_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_LastYear_Short", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Today {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Today", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Today_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Today_Short", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Yesterday {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Yesterday", resourceCulture);
            }
        }
        
        public static string Enum_QueryTimePeriodType_Yesterday_Short {
            get {
                return ResourceManager.GetString("Enum_QueryTimePeriodType_Yesterday_Short", resourceCulture);
            }
        }
        
        public static string Enum_RejectionReasonNames_INAPPROPRIATE_COMMUNICATION {
            get {
                return ResourceManager.GetString("Enum_RejectionReasonNames_INAPPROPRIATE_COMMUNICATION", resourceCulture);
            }
        }
        
        public static string Enum_RejectionReasonNames_MESSAGE_CONTAINS_CONFIDENTIAL_INFORMATION {
            get {
                return ResourceManager.GetString("Enum_RejectionReasonNames_MESSAGE_CONTAINS_CONFIDENTIAL_INFORMATION", resourceCulture);
            }
        }
        
        public static string Enum_RejectionReasonNames_MESSAGE_CONTAINS_UNDESIRABLE_CONTENT {
            get {
                return ResourceManager.GetString("Enum_RejectionReasonNames_MESSAGE_CONTAINS_UNDESIRABLE_CONTENT", resourceCulture);
            }
        }
        
        public static string Enum_RejectionReasonNames_MESSAGE_GOES_AGAINST_EMAIL_POLICIES {
            get {
                return ResourceManager.GetString("Enum_RejectionReasonNames_MESSAGE_GOES_AGAINST_EMAIL_POLICIES", resourceCulture);
            }
        }
        
        public static string Enum_RejectionReasonNames_REVIEWER_DISAPPROVES_OF_CONTENT {
            get {
                return ResourceManager.GetString("Enum_RejectionReasonNames_REVIEWER_DISAPPROVES_OF_CONTENT", resourceCulture);
            }
        }
        
        public static string Enum_SendDirection_From {
            get {
                return ResourceManager.GetString("Enum_SendDirection_From", resourceCulture);
            }
        }
        
        public static string Enum_SendDirection_To {
            get {
                return ResourceManager.GetString("Enum_SendDirection_To", resourceCulture);
            }
        }
        
        public static string Enum_SendDirection_With {
            get {
                return ResourceManager.GetString("Enum_SendDirection_With", resourceCulture);
            }
        }
        
        public static string Enum_SortDirection_Asc {
            get {
                return ResourceManager.GetString("Enum_SortDirection_Asc", resourceCulture);
            }
        }
        
        public static string Enum_SortDirection_Desc {
            get {
                return ResourceManager.GetString("Enum_SortDirection_Desc", resourceCulture);
            }
        }
        
        public static string Enum_SuggestionCategoryNames_From {
            get {
                return ResourceManager.GetString("Enum_SuggestionCategoryNames_From", resourceCulture);
            }
        }
        
        public static string Enum_SuggestionCategoryNames_Search {
            get {
                return ResourceManager.GetString("Enum_SuggestionCategoryNames_Search", resourceCulture);
            }
        }
        
        public static string Enum_SuggestionCategoryNames_To {
            get {
                return ResourceManager.GetString("Enum_SuggestionCategoryNames_To", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string Error_SettingsInvalidPassword {
            get {
                return ResourceManager.GetString("Error_SettingsInvalidPassword", resourceCulture);
            }
        }
        
        public static string Error_SettingsInvalidPortNumber {
            get {
                return ResourceManager.GetString("Error_SettingsInvalidPortNumber", resourceCulture);
            }
        }
        
        public static string Error_SettingsInvalidPortNumberRange {
            get {
                return ResourceManager.GetString("Error_SettingsInvalidPortNumberRange", resourceCulture);
            }
        }
        
        public static string Error_SettingsInvalidServerNameOrIPAddress {
            get {
                return ResourceManager.GetString("Error_SettingsInvalidServerNameOrIPAddress", resourceCulture);
            }
        }
        
        public static string Error_SettingsInvalidUsername {
            get {
                return ResourceManager.GetString("Error_SettingsInvalidUsername", resourceCulture);
            }
        }

        public static string ErrorDialogTitle {
            get {
                return ResourceManager.GetString("ErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_AreYouSureYouWantToCancelThisExport_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_AreYouSureYouWantToCancelThisExport_FormattedTe" +
                        "xt", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_Cancel_Button {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_Cancel_Button", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_Cancel_ButtonTooltip {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_Cancel_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_CancelExport_Title {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_CancelExport_Title", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportCancelled_Text {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportCancelled_Text", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportCompleted_Text {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportCompleted_Text", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportFailedToStart_Text {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportFailedToStart_Text", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportFailedToStartError_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportFailedToStartError_FormattedText", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportingTo_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportingTo_FormattedText", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportMailbox_Text {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportMailbox_Text", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportToCancelled_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportToCancelled_FormattedText", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportToCompleted_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportToCompleted_FormattedText", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_ExportToCompletedWithFailures_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_ExportToCompletedWithFailures_FormattedText", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_FilterWatermark_Text {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_FilterWatermark_Text", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_Folders_Title {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_Folders_Title", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_Header {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_Header", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_Ok_Button {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_Ok_Button", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_Ok_ButtonTooltip {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_Ok_ButtonTooltip", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_SelectDestinationFolder {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_SelectDestinationFolder", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_TokenExportFailed_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_TokenExportFailed_FormattedText", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_TokenExportProgress_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_TokenExportProgress_FormattedText", resourceCulture);
            }
        }
        
        public static string ExportDestinationSlidingPanel_WaitingToExport_FormattedText {
            get {
                return ResourceManager.GetString("ExportDestinationSlidingPanel_WaitingToExport_FormattedText", resourceCulture);
            }
        }
        
        public static string Extend {
            get {
                return ResourceManager.GetString("Extend", resourceCulture);
            }
        }
        
        public static string Extended {
            get {
                return ResourceManager.GetString("Extended", resourceCulture);
            }
        }
        
        public static string ExtendedPasswordBox_Mask {
            get {
                return ResourceManager.GetString("ExtendedPasswordBox_Mask", resourceCulture);
            }
        }
        
        public static string ExtendedPasswordBox_Unmask {
            get {
                return ResourceManager.GetString("ExtendedPasswordBox_Unmask", resourceCulture);
            }
        }
        
        public static string ExtendSecureMessageExpiryDialogTitle {
            get {
                return ResourceManager.GetString("ExtendSecureMessageExpiryDialogTitle", resourceCulture);
            }
        }
        
        public static string ExternalRecipientsCan {
            get {
                return ResourceManager.GetString("ExternalRecipientsCan", resourceCulture);
            }
        }
        
        public static string ExternalRecipientsCant {
            get {
                return ResourceManager.GetString("ExternalRecipientsCant", resourceCulture);
            }
        }
        
        public static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        public static string FailedRetrievedData {
            get {
                return ResourceManager.GetString("FailedRetrievedData", resourceCulture);
            }
        }
        
        public static string FailedToAddManagedSender {
            get {
                return ResourceManager.GetString("FailedToAddManagedSender", resourceCulture);
            }
        }
        
        public static string FailedToBlockSender {
            get {
                return ResourceManager.GetString("FailedToBlockSender", resourceCulture);
            }
        }
        
        public static string FailedToConnectToTheSpecifiedWebProxy {
            get {
                return ResourceManager.GetString("FailedToConnectToTheSpecifiedWebProxy", resourceCulture);
            }
        }
        
        public static string FailedToForwardThisMessage {
            get {
                return ResourceManager.GetString("FailedToForwardThisMessage", resourceCulture);
            }
        }
        
        public static string FailedToOpenAttachment_FS {
            get {
                return ResourceManager.GetString("FailedToOpenAttachment_FS", resourceCulture);
            }
        }
        
        public static string FailedToProcessRequest {
            get {
                return ResourceManager.GetString("FailedToProcessRequest", resourceCulture);
            }
        }
        
        public static string FailedToRemoveManagedSender {
            get {
                return ResourceManager.GetString("FailedToRemoveManagedSender", resourceCulture);
            }
        }
        
        public static string FailedToReplyToThisMessage {
            get {
                return ResourceManager.GetString("FailedToReplyToThisMessage", resourceCulture);
            }
        }
        
        public static string FailedToReportMessage {
            get {
                return ResourceManager.GetString("FailedToReportMessage", resourceCulture);
            }
        }
        
        public static string FailedToReportPhishing {
            get {
                return ResourceManager.GetString("FailedToReportPhishing", resourceCulture);
            }
        }
        
        public static string FailedToReportSpam {
            get {
                return ResourceManager.GetString("FailedToReportSpam", resourceCulture);
            }
        }
        
        public static string FailedToRespondToMessage {
            get {
                return ResourceManager.GetString("FailedToRespondToMessage", resourceCulture);
            }
        }
        
        public static string FailedToSaveAttachment_FS {
            get {
                return ResourceManager.GetString("FailedToSaveAttachment_FS", resourceCulture);
            }
        }
        
        public static string FailedToUpdateManagedSenders {
            get {
                return ResourceManager.GetString("FailedToUpdateManagedSenders", resourceCulture);
            }
        }
        
        public static string FatalError {
            get {
                return ResourceManager.GetString("FatalError", resourceCulture);
            }
        }
        
        public static string FetchingMessage {
            get {
                return ResourceManager.GetString("FetchingMessage", resourceCulture);
            }
        }
        
        public static string Files_FS {
            get {
                return ResourceManager.GetString("Files_FS", resourceCulture);
            }
        }
        
        public static string FilterControl_FilterMessages {
            get {
                return ResourceManager.GetString("FilterControl_FilterMessages", resourceCulture);
            }
        }
        
        public static string Forward_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("Forward_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string From_1 {
            get {
                return ResourceManager.GetString("From_1", resourceCulture);
            }
        }
        
        public static string FromMe {
            get {
                return ResourceManager.GetString("FromMe", resourceCulture);
            }
        }
        
        public static string GatewayPoliciesNullAccountCodeErrorMessage {
            get {
                return ResourceManager.GetString("GatewayPoliciesNullAccountCodeErrorMessage", resourceCulture);
            }
        }
        
        public static string General_Apply {
            get {
                return ResourceManager.GetString("General_Apply", resourceCulture);
            }
        }
        
        public static string General_Authentication {
            get {
                return ResourceManager.GetString("General_Authentication", resourceCulture);
            }
        }
        
        public static string General_Cancel {
            get {
                return ResourceManager.GetString("General_Cancel", resourceCulture);
            }
        }
        
        public static string General_Close {
            get {
                return ResourceManager.GetString("General_Close", resourceCulture);
            }
        }
        
        public static string General_Edit {
            get {
                return ResourceManager.GetString("General_Edit", resourceCulture);
            }
        }
        
        public static string General_EditFix {
            get {
                return ResourceManager.GetString("General_EditFix", resourceCulture);
            }
        }
        
        public static string General_MandatoryField {
            get {
                return ResourceManager.GetString("General_MandatoryField", resourceCulture);
            }
        }
        
        public static string General_No {
            get {
                return ResourceManager.GetString("General_No", resourceCulture);
            }
        }
        
        public static string General_Ok {
            get {
                return ResourceManager.GetString("General_Ok", resourceCulture);
            }
        }
        
        public static string General_Open {
            get {
                return ResourceManager.GetString("General_Open", resourceCulture);
            }
        }
        
        public static string General_Save {
            get {
                return ResourceManager.GetString("General_Save", resourceCulture);
            }
        }
        
        public static string General_Send {
            get {
                return ResourceManager.GetString("General_Send", resourceCulture);
            }
        }
        
        public static string General_Yes {
            get {
                return ResourceManager.GetString("General_Yes", resourceCulture);
            }
        }
        
        public static string HasBeenAddedToYourPersonalManagedSendersList_FS {
            get {
                return ResourceManager.GetString("HasBeenAddedToYourPersonalManagedSendersList_FS", resourceCulture);
            }
        }
        
        public static string HeaderFrom {
            get {
                return ResourceManager.GetString("HeaderFrom", resourceCulture);
            }
        }
        
        public static string Help_NoArticlesFound {
            get {
                return ResourceManager.GetString("Help_NoArticlesFound", resourceCulture);
            }
        }
        
        public static string Help_PanelTitle {
            get {
                return ResourceManager.GetString("Help_PanelTitle", resourceCulture);
            }
        }
        
        public static string Help_SearchingForArticles {
            get {
                return ResourceManager.GetString("Help_SearchingForArticles", resourceCulture);
            }
        }
        
        public static string Help_SearchSuggestionsHeader {
            get {
                return ResourceManager.GetString("Help_SearchSuggestionsHeader", resourceCulture);
            }
        }
        
        public static string Help_SearchSuggestionsList {
            get {
                return ResourceManager.GetString("Help_SearchSuggestionsList", resourceCulture);
            }
        }
        
        public static string Help_SearchWatermark {
            get {
                return ResourceManager.GetString("Help_SearchWatermark", resourceCulture);
            }
        }
        
        public static string HintsAndOperatorDescription {
            get {
                return ResourceManager.GetString("HintsAndOperatorDescription", resourceCulture);
            }
        }
        
        public static string HintsAttachmentContainsdescription {
            get {
                return ResourceManager.GetString("HintsAttachmentContainsdescription", resourceCulture);
            }
        }
        
        public static string HintsBodyContainsDescription {
            get {
                return ResourceManager.GetString("HintsBodyContainsDescription", resourceCulture);
            }
        }
        
        public static string HintsFromContactDescription {
            get {
                return ResourceManager.GetString("HintsFromContactDescription", resourceCulture);
            }
        }
        
        public static string HintsNotOperatorDescription {
            get {
                return ResourceManager.GetString("HintsNotOperatorDescription", resourceCulture);
            }
        }
        
        public static string HintsOrOperatorDescription {
            get {
                return ResourceManager.GetString("HintsOrOperatorDescription", resourceCulture);
            }
        }
        
        public static string HintsSubjectContainsDescription {
            get {
                return ResourceManager.GetString("HintsSubjectContainsDescription", resourceCulture);
            }
        }
        
        public static string HintsToContactDescription {
            get {
                return ResourceManager.GetString("HintsToContactDescription", resourceCulture);
            }
        }
        
        public static string HintsWithContactDescription {
            get {
                return ResourceManager.GetString("HintsWithContactDescription", resourceCulture);
            }
        }
        
        public static string HostName {
            get {
                return ResourceManager.GetString("HostName", resourceCulture);
            }
        }
        
        public static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        public static string Idle {
            get {
                return ResourceManager.GetString("Idle", resourceCulture);
            }
        }
        
        public static string IE_PrintPreviewDialogTitle {
            get {
                return ResourceManager.GetString("IE_PrintPreviewDialogTitle", resourceCulture);
            }
        }
        
        public static string ImagesPhotos {
            get {
                return ResourceManager.GetString("ImagesPhotos", resourceCulture);
            }
        }
        
        public static string InArchiveFolder_FS {
            get {
                return ResourceManager.GetString("InArchiveFolder_FS", resourceCulture);
            }
        }
        
        public static string Initialising {
            get {
                return ResourceManager.GetString("Initialising", resourceCulture);
            }
        }
        
        public static string InLastMonth {
            get {
                return ResourceManager.GetString("InLastMonth", resourceCulture);
            }
        }
        
        public static string InLastWeek {
            get {
                return ResourceManager.GetString("InLastWeek", resourceCulture);
            }
        }
        
        public static string InLastYear {
            get {
                return ResourceManager.GetString("InLastYear", resourceCulture);
            }
        }
        
        public static string InlineMuseAttachmentContains {
            get {
                return ResourceManager.GetString("InlineMuseAttachmentContains", resourceCulture);
            }
        }
        
        public static string InlineMuseContentContains {
            get {
                return ResourceManager.GetString("InlineMuseContentContains", resourceCulture);
            }
        }
        
        public static string InlineResponseDoesNotSupportLFSMessage {
            get {
                return ResourceManager.GetString("InlineResponseDoesNotSupportLFSMessage", resourceCulture);
            }
        }
        
        public static string InternalTesting {
            get {
                return ResourceManager.GetString("InternalTesting", resourceCulture);
            }
        }
        
        public static string InvalidCredentialsAdministratorChangedLoginMethod {
            get {
                return ResourceManager.GetString("InvalidCredentialsAdministratorChangedLoginMethod", resourceCulture);
            }
        }
    }
}
