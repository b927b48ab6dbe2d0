namespace Evrania.Services.Outlook.Assets {
    public partial class Resources {
        
        public static string ReportPhishing_Single_ConfirmTitle {
            get {
                return ResourceManager.GetString("ReportPhishing_Single_ConfirmTitle", resourceCulture);
            }
        }
        
        public static string ReportSpam {
            get {
                return ResourceManager.GetString("ReportSpam", resourceCulture);
            }
        }
        
        public static string ReportSpam_AreYouSureYouWantToReportTheseItemsAsSpam {
            get {
                return ResourceManager.GetString("ReportSpam_AreYouSureYouWantToReportTheseItemsAsSpam", resourceCulture);
            }
        }
        
        public static string ReportSpam_AreYouSureYouWantToReportThisItemAsSpam {
            get {
                return ResourceManager.GetString("ReportSpam_AreYouSureYouWantToReportThisItemAsSpam", resourceCulture);
            }
        }
        
        public static string ReportSpam_ConfirmButton_Text {
            get {
                return ResourceManager.GetString("ReportSpam_ConfirmButton_Text", resourceCulture);
            }
        }
        
        public static string ReportSpam_DismissButton_Text {
            get {
                return ResourceManager.GetString("ReportSpam_DismissButton_Text", resourceCulture);
            }
        }
        
        public static string ReportSpam_Multiple_ConfirmTitle {
            get {
                return ResourceManager.GetString("ReportSpam_Multiple_ConfirmTitle", resourceCulture);
            }
        }
        
        public static string ReportSpam_Single_ConfirmTitle {
            get {
                return ResourceManager.GetString("ReportSpam_Single_ConfirmTitle", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string RetainTypeRecent {
            get {
                return ResourceManager.GetString("RetainTypeRecent", resourceCulture);
            }
        }
        
        public static string RetainTypeSaved {
            get {
                return ResourceManager.GetString("RetainTypeSaved", resourceCulture);
            }
        }
        
        public static string RibbonProgressTextAddInAuthenticating {
            get {
                return ResourceManager.GetString("RibbonProgressTextAddInAuthenticating", resourceCulture);
            }
        }
        
        public static string Routing {
            get {
                return ResourceManager.GetString("Routing", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string Save_Completed {
            get {
                return ResourceManager.GetString("Save_Completed", resourceCulture);
            }
        }
        
        public static string Save_CompletedWithFailures {
            get {
                return ResourceManager.GetString("Save_CompletedWithFailures", resourceCulture);
            }
        }
        
        public static string Save_ProgressText {
            get {
                return ResourceManager.GetString("Save_ProgressText", resourceCulture);
            }
        }
        
        public static string Save_SavingEmails {
            get {
                return ResourceManager.GetString("Save_SavingEmails", resourceCulture);
            }
        }
        
        public static string SaveAttachments {
            get {
                return ResourceManager.GetString("SaveAttachments", resourceCulture);
            }
        }
        
        public static string Saved {
            get {
                return ResourceManager.GetString("Saved", resourceCulture);
            }
        }
        
        public static string SavedMail {
            get {
                return ResourceManager.GetString("SavedMail", resourceCulture);
            }
        }
        
        public static string SaveSearch {
            get {
                return ResourceManager.GetString("SaveSearch", resourceCulture);
            }
        }
        
        public static string Screenshotpng {
            get {
                return ResourceManager.GetString("Screenshotpng", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string Search_AllMail {
            get {
                return ResourceManager.GetString("Search_AllMail", resourceCulture);
            }
        }
        
        public static string Search_CloseSearchOptionsTooltip {
            get {
                return ResourceManager.GetString("Search_CloseSearchOptionsTooltip", resourceCulture);
            }
        }
        
        public static string Search_Date {
            get {
                return ResourceManager.GetString("Search_Date", resourceCulture);
            }
        }
        
        public static string Search_Keywords {
            get {
                return ResourceManager.GetString("Search_Keywords", resourceCulture);
            }
        }
        
        public static string Search_QueryValidatorAtLeastOneSearchParameterRequired {
            get {
                return ResourceManager.GetString("Search_QueryValidatorAtLeastOneSearchParameterRequired", resourceCulture);
            }
        }
        
        public static string Search_SearchWatermark {
            get {
                return ResourceManager.GetString("Search_SearchWatermark", resourceCulture);
            }
        }
        
        public static string Search_SendEditWatermark {
            get {
                return ResourceManager.GetString("Search_SendEditWatermark", resourceCulture);
            }
        }
        
        public static string Search_ToggleSearchOptions {
            get {
                return ResourceManager.GetString("Search_ToggleSearchOptions", resourceCulture);
            }
        }
        
        public static string Search_ToggleSearchOptionsTooltip {
            get {
                return ResourceManager.GetString("Search_ToggleSearchOptionsTooltip", resourceCulture);
            }
        }
        
        public static string Searching {
            get {
                return ResourceManager.GetString("Searching", resourceCulture);
            }
        }
        
        public static string SearchNameLabel {
            get {
                return ResourceManager.GetString("SearchNameLabel", resourceCulture);
            }
        }
        
        public static string SearchTooltip {
            get {
                return ResourceManager.GetString("SearchTooltip", resourceCulture);
            }
        }
        
        public static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        public static string SecureMessageActive {
            get {
                return ResourceManager.GetString("SecureMessageActive", resourceCulture);
            }
        }
        
        public static string SecureMessageAlreadyBeenRecalled {
            get {
                return ResourceManager.GetString("SecureMessageAlreadyBeenRecalled", resourceCulture);
            }
        }
        
        public static string SecureMessageButtonTextExtendExpiry {
            get {
                return ResourceManager.GetString("SecureMessageButtonTextExtendExpiry", resourceCulture);
            }
        }
        
        public static string SecureMessageButtonTextRecallMessage {
            get {
                return ResourceManager.GetString("SecureMessageButtonTextRecallMessage", resourceCulture);
            }
        }
        
        public static string SecureMessageCannotBeExtendedBecauseIsRecalled {
            get {
                return ResourceManager.GetString("SecureMessageCannotBeExtendedBecauseIsRecalled", resourceCulture);
            }
        }
        
        public static string SecureMessageCannotBeRecalled {
            get {
                return ResourceManager.GetString("SecureMessageCannotBeRecalled", resourceCulture);
            }
        }
        
        public static string SecureMessageComposeFormRegionTitle {
            get {
                return ResourceManager.GetString("SecureMessageComposeFormRegionTitle", resourceCulture);
            }
        }
        
        public static string SecureMessageDetailsFormRegionTitle {
            get {
                return ResourceManager.GetString("SecureMessageDetailsFormRegionTitle", resourceCulture);
            }
        }
        
        public static string SecureMessageDownloadAttachments {
            get {
                return ResourceManager.GetString("SecureMessageDownloadAttachments", resourceCulture);
            }
        }
        
        public static string SecureMessageExpired {
            get {
                return ResourceManager.GetString("SecureMessageExpired", resourceCulture);
            }
        }
        
        public static string SecureMessageExpiresInXDaysOn {
            get {
                return ResourceManager.GetString("SecureMessageExpiresInXDaysOn", resourceCulture);
            }
        }
        
        public static string SecureMessageExpiryDate {
            get {
                return ResourceManager.GetString("SecureMessageExpiryDate", resourceCulture);
            }
        }
        
        public static string SecureMessageExpiryDateCannotBeExtended {
            get {
                return ResourceManager.GetString("SecureMessageExpiryDateCannotBeExtended", resourceCulture);
            }
        }
        
        public static string SecureMessageExtendExpiryDateExtendBy {
            get {
                return ResourceManager.GetString("SecureMessageExtendExpiryDateExtendBy", resourceCulture);
            }
        }
        
        public static string SecureMessageExtendExpiryDateForDialogTitle {
            get {
                return ResourceManager.GetString("SecureMessageExtendExpiryDateForDialogTitle", resourceCulture);
            }
        }
        
        public static string SecureMessageExtendExpiryDateNewExpiryDate {
            get {
                return ResourceManager.GetString("SecureMessageExtendExpiryDateNewExpiryDate", resourceCulture);
            }
        }
        
        public static string SecureMessageExtendExpiryDateRecipientsOutside {
            get {
                return ResourceManager.GetString("SecureMessageExtendExpiryDateRecipientsOutside", resourceCulture);
            }
        }
        
        public static string SecureMessageExtendExpiryDateYouCanExtend {
            get {
                return ResourceManager.GetString("SecureMessageExtendExpiryDateYouCanExtend", resourceCulture);
            }
        }
        
        public static string SecureMessageExtendExpiryDay {
            get {
                return ResourceManager.GetString("SecureMessageExtendExpiryDay", resourceCulture);
            }
        }
        
        public static string SecureMessageExtendExpiryDays {
            get {
                return ResourceManager.GetString("SecureMessageExtendExpiryDays", resourceCulture);
            }
        }
        
        public static string SecureMessageForbiddenToLoadMessage {
            get {
                return ResourceManager.GetString("SecureMessageForbiddenToLoadMessage", resourceCulture);
            }
        }
        
        public static string SecureMessageGeneralTitle {
            get {
                return ResourceManager.GetString("SecureMessageGeneralTitle", resourceCulture);
            }
        }
        
        public static string SecureMessageHasBeenRead {
            get {
                return ResourceManager.GetString("SecureMessageHasBeenRead", resourceCulture);
            }
        }
        
        public static string SecureMessageHasExpired {
            get {
                return ResourceManager.GetString("SecureMessageHasExpired", resourceCulture);
            }
        }
        
        public static string SecureMessageHasNotBeenRead {
            get {
                return ResourceManager.GetString("SecureMessageHasNotBeenRead", resourceCulture);
            }
        }
        
        public static string SecureMessageIncompatibleWithBcc {
            get {
                return ResourceManager.GetString("SecureMessageIncompatibleWithBcc", resourceCulture);
            }
        }
        
        public static string SecureMessageMessageNotFoundInTheArchive {
            get {
                return ResourceManager.GetString("SecureMessageMessageNotFoundInTheArchive", resourceCulture);
            }
        }
        
        public static string SecureMessageNo {
            get {
                return ResourceManager.GetString("SecureMessageNo", resourceCulture);
            }
        }
        
        public static string SecureMessageNoRecipientInformation {
            get {
                return ResourceManager.GetString("SecureMessageNoRecipientInformation", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_ExternalRecipientsCan {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_ExternalRecipientsCan", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_MessageExpiration {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_MessageExpiration", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_MessageExpiration_TextFormat {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_MessageExpiration_TextFormat", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_NoExpiry {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_NoExpiry", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_PolicyDetails {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_PolicyDetails", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_Print {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_Print", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_Reply {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_Reply", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_ReplyAll {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_ReplyAll", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SelectaEvraniaSecureMessageOption {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SelectaEvraniaSecureMessageOption", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SelectAPolicyForThisMessage {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SelectAPolicyForThisMessage", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SenderOptions {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SenderOptions", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SenderOptions_CanExtend {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SenderOptions_CanExtend", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SenderOptions_CannotExtend {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SenderOptions_CannotExtend", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SenderOptions_WillNotifyOnRead {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SenderOptions_WillNotifyOnRead", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SenderOptions_WillNotNotifyOnRead {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SenderOptions_WillNotNotifyOnRead", resourceCulture);
            }
        }
        
        public static string SecureMessagePolicyView_SendSecure_Title {
            get {
                return ResourceManager.GetString("SecureMessagePolicyView_SendSecure_Title", resourceCulture);
            }
        }
        
        public static string SecureMessageRecalled {
            get {
                return ResourceManager.GetString("SecureMessageRecalled", resourceCulture);
            }
        }
        
        public static string SecureMessageRecipientHeader {
            get {
                return ResourceManager.GetString("SecureMessageRecipientHeader", resourceCulture);
            }
        }
        
        public static string SecureMessageSetExpiryButtonText {
            get {
                return ResourceManager.GetString("SecureMessageSetExpiryButtonText", resourceCulture);
            }
        }
        
        public static string SecureMessageStatusFormRegionTitle {
            get {
                return ResourceManager.GetString("SecureMessageStatusFormRegionTitle", resourceCulture);
            }
        }
        
        public static string SecureMessageThisIsNotASecureMessage {
            get {
                return ResourceManager.GetString("SecureMessageThisIsNotASecureMessage", resourceCulture);
            }
        }
        
        public static string SecureMessageThisRecipientCan {
            get {
                return ResourceManager.GetString("SecureMessageThisRecipientCan", resourceCulture);
            }
        }
        
        public static string SecureMessageWasSentUsingEvraniaSecureMessaging {
            get {
                return ResourceManager.GetString("SecureMessageWasSentUsingEvraniaSecureMessaging", resourceCulture);
            }
        }
        
        public static string SecureMessageYes {
            get {
                return ResourceManager.GetString("SecureMessageYes", resourceCulture);
            }
        }
        
        public static string SecureMessageYouWillBeAbleToExtendExpiryDate {
            get {
                return ResourceManager.GetString("SecureMessageYouWillBeAbleToExtendExpiryDate", resourceCulture);
            }
        }
        
        public static string SecureMessageYouWillNotBeAbleToExtendExpiryDate {
            get {
                return ResourceManager.GetString("SecureMessageYouWillNotBeAbleToExtendExpiryDate", resourceCulture);
            }
        }
        
        public static string SecureMessaging {
            get {
                return ResourceManager.GetString("SecureMessaging", resourceCulture);
            }
        }
        
        public static string SecurityAndDeliveryFailedToApply {
            get {
                return ResourceManager.GetString("SecurityAndDeliveryFailedToApply", resourceCulture);
            }
        }
        
        public static string SecurityAndDeliveryOptions {
            get {
                return ResourceManager.GetString("SecurityAndDeliveryOptions", resourceCulture);
            }
        }
        
        public static string SendersHaveBeenAddedToYourPersonalManagedSendersList_FS {
            get {
                return ResourceManager.GetString("SendersHaveBeenAddedToYourPersonalManagedSendersList_FS", resourceCulture);
            }
        }
        
        public static string SensitivityPrivateReplyForwardWarning {
            get {
                return ResourceManager.GetString("SensitivityPrivateReplyForwardWarning", resourceCulture);
            }
        }
        
        public static string SensitivityPrivateReplyForwardWarning_Title {
            get {
                return ResourceManager.GetString("SensitivityPrivateReplyForwardWarning_Title", resourceCulture);
            }
        }
        
        public static string Sent {
            get {
                return ResourceManager.GetString("Sent", resourceCulture);
            }
        }
        
        public static string SentInPeriod {
            get {
                return ResourceManager.GetString("SentInPeriod", resourceCulture);
            }
        }
        
        public static string ServiceNotInstalled {
            get {
                return ResourceManager.GetString("ServiceNotInstalled", resourceCulture);
            }
        }
        
        public static string ServiceNotStarted {
            get {
                return ResourceManager.GetString("ServiceNotStarted", resourceCulture);
            }
        }
        
        public static string Settings_AboutTitle {
            get {
                return ResourceManager.GetString("Settings_AboutTitle", resourceCulture);
            }
        }
        
        public static string Settings_AboutTooltip {
            get {
                return ResourceManager.GetString("Settings_AboutTooltip", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_32Bit {
            get {
                return ResourceManager.GetString("Settings_AboutView_32Bit", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_64Bit {
            get {
                return ResourceManager.GetString("Settings_AboutView_64Bit", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_CheckingForUpdate {
            get {
                return ResourceManager.GetString("Settings_AboutView_CheckingForUpdate", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_Copyright {
            get {
                return ResourceManager.GetString("Settings_AboutView_Copyright", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_DownloadUrl {
            get {
                return ResourceManager.GetString("Settings_AboutView_DownloadUrl", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_FipsCompliantText {
            get {
                return ResourceManager.GetString("Settings_AboutView_FipsCompliantText", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_NewVersionAvailable {
            get {
                return ResourceManager.GetString("Settings_AboutView_NewVersionAvailable", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_PrivacyStatement {
            get {
                return ResourceManager.GetString("Settings_AboutView_PrivacyStatement", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_PrivacyStatementUrl {
            get {
                return ResourceManager.GetString("Settings_AboutView_PrivacyStatementUrl", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_ProductName {
            get {
                return ResourceManager.GetString("Settings_AboutView_ProductName", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_Update {
            get {
                return ResourceManager.GetString("Settings_AboutView_Update", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_Version {
            get {
                return ResourceManager.GetString("Settings_AboutView_Version", resourceCulture);
            }
        }
        
        public static string Settings_AboutView_Version_UpToDate {
            get {
                return ResourceManager.GetString("Settings_AboutView_Version_UpToDate", resourceCulture);
            }
        }
        
        public static string Settings_AuthAboutLink {
            get {
                return ResourceManager.GetString("Settings_AuthAboutLink", resourceCulture);
            }
        }
        
        public static string Settings_AuthChangePassword {
            get {
                return ResourceManager.GetString("Settings_AuthChangePassword", resourceCulture);
            }
        }
        
        public static string Settings_AuthConfirmNewPassword {
            get {
                return ResourceManager.GetString("Settings_AuthConfirmNewPassword", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialCloud_InlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialCloud_InlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialCloudDomainTotpRegistered_InlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialCloudDomainTotpRegistered_InlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialCloudDomainTotpUnregistered_InlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialCloudDomainTotpUnregistered_InlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialCloudDomainTwoStepOnly_SMS_InlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialCloudDomainTwoStepOnly_SMS_InlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialCloudDomainTwoStepOnly_SMS_TheCodeIsValidFor15Minutes {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialCloudDomainTwoStepOnly_SMS_TheCodeIsValidFor15Minutes", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialCloudDomainTwoStepOnly_SMS_VerificationCode_DataRates {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialCloudDomainTwoStepOnly_SMS_VerificationCode_DataRates", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialCloudDomainTwoStepOnly_VerificationCode_Watermark {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialCloudDomainTwoStepOnly_VerificationCode_Watermark", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialInlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthCredentialVerificationCode_InlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthCredentialVerificationCode_InlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthCurrentPassword {
            get {
                return ResourceManager.GetString("Settings_AuthCurrentPassword", resourceCulture);
            }
        }
        
        public static string Settings_AuthEmailAddress {
            get {
                return ResourceManager.GetString("Settings_AuthEmailAddress", resourceCulture);
            }
        }
        
        public static string Settings_AuthInlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthIntegratedInlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthIntegratedInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthMethodCurrent {
            get {
                return ResourceManager.GetString("Settings_AuthMethodCurrent", resourceCulture);
            }
        }
        
        public static string Settings_AuthNewPassword {
            get {
                return ResourceManager.GetString("Settings_AuthNewPassword", resourceCulture);
            }
        }
        
        public static string Settings_AuthPassword {
            get {
                return ResourceManager.GetString("Settings_AuthPassword", resourceCulture);
            }
        }
        
        public static string Settings_AuthPasswordChangeInlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthPasswordChangeInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthPasswordChangeInlineLogOutHelp {
            get {
                return ResourceManager.GetString("Settings_AuthPasswordChangeInlineLogOutHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthResetPassword {
            get {
                return ResourceManager.GetString("Settings_AuthResetPassword", resourceCulture);
            }
        }
        
        public static string Settings_AuthSomethingWentWrong {
            get {
                return ResourceManager.GetString("Settings_AuthSomethingWentWrong", resourceCulture);
            }
        }
        
        public static string Settings_AuthSsoInlineHelp {
            get {
                return ResourceManager.GetString("Settings_AuthSsoInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_AuthStatus {
            get {
                return ResourceManager.GetString("Settings_AuthStatus", resourceCulture);
            }
        }
        
        public static string Settings_AuthTitle {
            get {
                return ResourceManager.GetString("Settings_AuthTitle", resourceCulture);
            }
        }
        
        public static string Settings_AuthTooltip {
            get {
                return ResourceManager.GetString("Settings_AuthTooltip", resourceCulture);
            }
        }
        
        public static string Settings_AuthTotpCodeIsValidFor30Seconds {
            get {
                return ResourceManager.GetString("Settings_AuthTotpCodeIsValidFor30Seconds", resourceCulture);
            }
        }
        
        public static string Settings_AuthTotpPleaseEnterValidVerificationCode {
            get {
                return ResourceManager.GetString("Settings_AuthTotpPleaseEnterValidVerificationCode", resourceCulture);
            }
        }
        
        public static string Settings_AuthTotpRegisterButtonText {
            get {
                return ResourceManager.GetString("Settings_AuthTotpRegisterButtonText", resourceCulture);
            }
        }
        
        public static string Settings_AuthTotpRegistered {
            get {
                return ResourceManager.GetString("Settings_AuthTotpRegistered", resourceCulture);
            }
        }
        
        public static string Settings_AuthTotpRegisterWithAnAuthenticatorApp {
            get {
                return ResourceManager.GetString("Settings_AuthTotpRegisterWithAnAuthenticatorApp", resourceCulture);
            }
        }
        
        public static string Settings_AuthTotpVerificationCodeRequired {
            get {
                return ResourceManager.GetString("Settings_AuthTotpVerificationCodeRequired", resourceCulture);
            }
        }
        
        public static string Settings_AuthUpdateOrResetPassword {
            get {
                return ResourceManager.GetString("Settings_AuthUpdateOrResetPassword", resourceCulture);
            }
        }
        
        public static string Settings_AuthVerificationCode {
            get {
                return ResourceManager.GetString("Settings_AuthVerificationCode", resourceCulture);
            }
        }
        
        public static string Settings_AuthVerify {
            get {
                return ResourceManager.GetString("Settings_AuthVerify", resourceCulture);
            }
        }
        
        public static string Settings_CloseTooltip {
            get {
                return ResourceManager.GetString("Settings_CloseTooltip", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_AskAQuestion {
            get {
                return ResourceManager.GetString("Settings_Feedback_AskAQuestion", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_CaseReferenceLabel {
            get {
                return ResourceManager.GetString("Settings_Feedback_CaseReferenceLabel", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_CaseReferenceWatermark {
            get {
                return ResourceManager.GetString("Settings_Feedback_CaseReferenceWatermark", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_ContactSupport {
            get {
                return ResourceManager.GetString("Settings_Feedback_ContactSupport", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_Description {
            get {
                return ResourceManager.GetString("Settings_Feedback_Description", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_IncludeClipboard {
            get {
                return ResourceManager.GetString("Settings_Feedback_IncludeClipboard", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_MessageLabel {
            get {
                return ResourceManager.GetString("Settings_Feedback_MessageLabel", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_Send {
            get {
                return ResourceManager.GetString("Settings_Feedback_Send", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_SendTooltip {
            get {
                return ResourceManager.GetString("Settings_Feedback_SendTooltip", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_ShareAnIdea {
            get {
                return ResourceManager.GetString("Settings_Feedback_ShareAnIdea", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_SubmitTechnicalInformation {
            get {
                return ResourceManager.GetString("Settings_Feedback_SubmitTechnicalInformation", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_SubmitTechnicalInformation_Description {
            get {
                return ResourceManager.GetString("Settings_Feedback_SubmitTechnicalInformation_Description", resourceCulture);
            }
        }
        
        public static string Settings_Feedback_YourLogsWillBeSent {
            get {
                return ResourceManager.GetString("Settings_Feedback_YourLogsWillBeSent", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_AddingClipboardFileFileNumFileCount {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_AddingClipboardFileFileNumFileCount", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_AddingClipboardImage {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_AddingClipboardImage", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_AddingClipboardText {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_AddingClipboardText", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_Compressing {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_Compressing", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_FeedbackFailedToSend {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_FeedbackFailedToSend", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_FeedbackSentSuccessfully {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_FeedbackSentSuccessfully", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_PreparingAddInConfFile {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_PreparingAddInConfFile", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_PreparingAddInExpressLoaderLog {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_PreparingAddInExpressLoaderLog", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_PreparingInstallerLog {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_PreparingInstallerLog", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_PreparingMapiUtils {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_PreparingMapiUtils", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_PreparingEvraniaFormServerLog {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_PreparingEvraniaFormServerLog", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_PreparingSettingsMcx {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_PreparingSettingsMcx", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackAlert_Uploading {
            get {
                return ResourceManager.GetString("Settings_FeedbackAlert_Uploading", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackStatus_Failed {
            get {
                return ResourceManager.GetString("Settings_FeedbackStatus_Failed", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackStatus_Preparing {
            get {
                return ResourceManager.GetString("Settings_FeedbackStatus_Preparing", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackStatus_Sending {
            get {
                return ResourceManager.GetString("Settings_FeedbackStatus_Sending", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackStatus_Sent {
            get {
                return ResourceManager.GetString("Settings_FeedbackStatus_Sent", resourceCulture);
            }
        }
        
    }
}
