namespace Evrania.Services.Outlook.Assets {
    public partial class Resources {
        
        public static string Settings_FeedbackStatus_Success {
            get {
                return ResourceManager.GetString("Settings_FeedbackStatus_Success", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackTitle {
            get {
                return ResourceManager.GetString("Settings_FeedbackTitle", resourceCulture);
            }
        }
        
        public static string Settings_FeedbackTooltip {
            get {
                return ResourceManager.GetString("Settings_FeedbackTooltip", resourceCulture);
            }
        }
        
        public static string Settings_LookAndFeel_AdconInlineHelp {
            get {
                return ResourceManager.GetString("Settings_LookAndFeel_AdconInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_LookAndFeel_ColorTheme {
            get {
                return ResourceManager.GetString("Settings_LookAndFeel_ColorTheme", resourceCulture);
            }
        }
        
        public static string Settings_LookAndFeel_DisableOnHoldNotifications {
            get {
                return ResourceManager.GetString("Settings_LookAndFeel_DisableOnHoldNotifications", resourceCulture);
            }
        }
        
        public static string Settings_LookAndFeel_DisableTracking {
            get {
                return ResourceManager.GetString("Settings_LookAndFeel_DisableTracking", resourceCulture);
            }
        }
        
        public static string Settings_LookAndFeel_InlineHelp {
            get {
                return ResourceManager.GetString("Settings_LookAndFeel_InlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_LookAndFeel_ReadingPane {
            get {
                return ResourceManager.GetString("Settings_LookAndFeel_ReadingPane", resourceCulture);
            }
        }
        
        public static string Settings_LookAndFeel_ShowTaskbarIcon {
            get {
                return ResourceManager.GetString("Settings_LookAndFeel_ShowTaskbarIcon", resourceCulture);
            }
        }
        
        public static string Settings_Password_AMinimumOfCharacters {
            get {
                return ResourceManager.GetString("Settings_Password_AMinimumOfCharacters", resourceCulture);
            }
        }
        
        public static string Settings_Password_CurrentAndNewPasswordAreTooSimilar {
            get {
                return ResourceManager.GetString("Settings_Password_CurrentAndNewPasswordAreTooSimilar", resourceCulture);
            }
        }
        
        public static string Settings_Password_IncludeAtLeastOneLowercaseCharacter {
            get {
                return ResourceManager.GetString("Settings_Password_IncludeAtLeastOneLowercaseCharacter", resourceCulture);
            }
        }
        
        public static string Settings_Password_IncludeAtLeastOneNumericCharacter {
            get {
                return ResourceManager.GetString("Settings_Password_IncludeAtLeastOneNumericCharacter", resourceCulture);
            }
        }
        
        public static string Settings_Password_IncludeAtLeastOneSpecialCharacter {
            get {
                return ResourceManager.GetString("Settings_Password_IncludeAtLeastOneSpecialCharacter", resourceCulture);
            }
        }
        
        public static string Settings_Password_IncludeAtLeastOneUppercaseCharacter {
            get {
                return ResourceManager.GetString("Settings_Password_IncludeAtLeastOneUppercaseCharacter", resourceCulture);
            }
        }
        
        public static string Settings_Password_NewAndConfirmPasswordsMustBeEquals {
            get {
                return ResourceManager.GetString("Settings_Password_NewAndConfirmPasswordsMustBeEquals", resourceCulture);
            }
        }
        
        public static string Settings_ProxyActive {
            get {
                return ResourceManager.GetString("Settings_ProxyActive", resourceCulture);
            }
        }
        
        public static string Settings_ProxyAuthentication {
            get {
                return ResourceManager.GetString("Settings_ProxyAuthentication", resourceCulture);
            }
        }
        
        public static string Settings_ProxyInlineHelp {
            get {
                return ResourceManager.GetString("Settings_ProxyInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_ProxyPassword {
            get {
                return ResourceManager.GetString("Settings_ProxyPassword", resourceCulture);
            }
        }
        
        public static string Settings_ProxyPort {
            get {
                return ResourceManager.GetString("Settings_ProxyPort", resourceCulture);
            }
        }
        
        public static string Settings_ProxyServerIP {
            get {
                return ResourceManager.GetString("Settings_ProxyServerIP", resourceCulture);
            }
        }
        
        public static string Settings_ProxyTitle {
            get {
                return ResourceManager.GetString("Settings_ProxyTitle", resourceCulture);
            }
        }
        
        public static string Settings_ProxyTooltip {
            get {
                return ResourceManager.GetString("Settings_ProxyTooltip", resourceCulture);
            }
        }
        
        public static string Settings_ProxyUsername {
            get {
                return ResourceManager.GetString("Settings_ProxyUsername", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_CantReadTheText {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_CantReadTheText", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ContinueButtonText {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ContinueButtonText", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_DeliveryMethod_Label {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_DeliveryMethod_Label", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_EnterCaptchaText {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_EnterCaptchaText", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_EnteredTextDoesNotMatch {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_EnteredTextDoesNotMatch", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_EnterNewPassword {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_EnterNewPassword", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_EnterTheResetCode {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_EnterTheResetCode", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_NextButton {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_NextButton", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_PasswordHasBeenReset_AlertMessage {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_PasswordHasBeenReset_AlertMessage", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_PasswordHasBeenReset_AlertTitle {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_PasswordHasBeenReset_AlertTitle", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_RequestNewCode {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_RequestNewCode", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ResetButton {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ResetButton", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ResetCodeDeliveryMethodTitle {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ResetCodeDeliveryMethodTitle", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ResetCodeSentToYourEmail {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ResetCodeSentToYourEmail", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ResetCodeSentToYourMobile {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ResetCodeSentToYourMobile", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ResetPasswordButton {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ResetPasswordButton", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ResetPasswordInlineHelp {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ResetPasswordInlineHelp", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ResetYourCloudPassword_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ResetYourCloudPassword_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_SmsDisclaimer_Part1_Text {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_SmsDisclaimer_Part1_Text", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_SmsDisclaimer_Part1_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_SmsDisclaimer_Part1_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_SmsDisclaimer_Part2_Text {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_SmsDisclaimer_Part2_Text", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_SmsDisclaimer_Part2_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_SmsDisclaimer_Part2_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_SmsDisclaimer_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_SmsDisclaimer_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_SmsPrivacyPolicy_LinkButton {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_SmsPrivacyPolicy_LinkButton", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_SomethingWentWrong {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_SomethingWentWrong", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part1_Text {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part1_Text", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part1_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part1_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part2_Text {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part2_Text", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part2_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part2_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part3_Text {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part3_Text", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part3_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part3_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part4_Text_Part1 {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part4_Text_Part1", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part4_Text_Part1_LinkText {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part4_Text_Part1_LinkText", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part4_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part4_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part5_Text {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part5_Text", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Part5_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Part5_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TaCDisclaimer_Title {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TaCDisclaimer_Title", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TermsAndConditions_LinkButton {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TermsAndConditions_LinkButton", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_ToPreventUnauthrisedAccessToYourAccount {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_ToPreventUnauthrisedAccessToYourAccount", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_TryAnother {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_TryAnother", resourceCulture);
            }
        }
        
        public static string Settings_ResetPasswordView_VerificationCodeExpired {
            get {
                return ResourceManager.GetString("Settings_ResetPasswordView_VerificationCodeExpired", resourceCulture);
            }
        }
        
        public static string Settings_Title {
            get {
                return ResourceManager.GetString("Settings_Title", resourceCulture);
            }
        }
        
        public static string Settings_Tooltip {
            get {
                return ResourceManager.GetString("Settings_Tooltip", resourceCulture);
            }
        }
        
        public static string Settings_TwoStepAuthenticationRegistrationUrlText {
            get {
                return ResourceManager.GetString("Settings_TwoStepAuthenticationRegistrationUrlText", resourceCulture);
            }
        }
        
        public static string SingleSignOnDialogHeaderText {
            get {
                return ResourceManager.GetString("SingleSignOnDialogHeaderText", resourceCulture);
            }
        }
        
        public static string SingleSignOnDialogTextHeader1 {
            get {
                return ResourceManager.GetString("SingleSignOnDialogTextHeader1", resourceCulture);
            }
        }
        
        public static string SingleSignOnDialogTextHeader2 {
            get {
                return ResourceManager.GetString("SingleSignOnDialogTextHeader2", resourceCulture);
            }
        }
        
        public static string SingleStepAlert_Description {
            get {
                return ResourceManager.GetString("SingleStepAlert_Description", resourceCulture);
            }
        }
        
        public static string SingleStepAlert_Title {
            get {
                return ResourceManager.GetString("SingleStepAlert_Title", resourceCulture);
            }
        }
        
        public static string SingleWordSuggestion {
            get {
                return ResourceManager.GetString("SingleWordSuggestion", resourceCulture);
            }
        }
        
        public static string SmartTag {
            get {
                return ResourceManager.GetString("SmartTag", resourceCulture);
            }
        }
        
        public static string SomeText {
            get {
                return ResourceManager.GetString("SomeText", resourceCulture);
            }
        }
        
        public static string SoundVideo {
            get {
                return ResourceManager.GetString("SoundVideo", resourceCulture);
            }
        }
        
        public static string SouthAfrica {
            get {
                return ResourceManager.GetString("SouthAfrica", resourceCulture);
            }
        }
        
        public static string Spreadsheets {
            get {
                return ResourceManager.GetString("Spreadsheets", resourceCulture);
            }
        }
        
        public static string SsoNextButtonText {
            get {
                return ResourceManager.GetString("SsoNextButtonText", resourceCulture);
            }
        }
        
        public static string Stationery {
            get {
                return ResourceManager.GetString("Stationery", resourceCulture);
            }
        }
        
        public static string StubbingFormRegionText {
            get {
                return ResourceManager.GetString("StubbingFormRegionText", resourceCulture);
            }
        }
        
        public static string Subject {
            get {
                return ResourceManager.GetString("Subject", resourceCulture);
            }
        }
        
        public static string Subject_1 {
            get {
                return ResourceManager.GetString("Subject_1", resourceCulture);
            }
        }
        
        public static string SubmitPasswordButtonText {
            get {
                return ResourceManager.GetString("SubmitPasswordButtonText", resourceCulture);
            }
        }
        
        public static string SuggestionListTextHeading {
            get {
                return ResourceManager.GetString("SuggestionListTextHeading", resourceCulture);
            }
        }
        
        public static string SuggestionsListFromContactHeading {
            get {
                return ResourceManager.GetString("SuggestionsListFromContactHeading", resourceCulture);
            }
        }
        
        public static string SuggestionsListSubjectHeading {
            get {
                return ResourceManager.GetString("SuggestionsListSubjectHeading", resourceCulture);
            }
        }
        
        public static string SuggestionsListToContactHeading {
            get {
                return ResourceManager.GetString("SuggestionsListToContactHeading", resourceCulture);
            }
        }
        
        public static string SuggestionsListWithContactHeading {
            get {
                return ResourceManager.GetString("SuggestionsListWithContactHeading", resourceCulture);
            }
        }
        
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        public static string TextFiles {
            get {
                return ResourceManager.GetString("TextFiles", resourceCulture);
            }
        }
        
        public static string TheCallTimedOut {
            get {
                return ResourceManager.GetString("TheCallTimedOut", resourceCulture);
            }
        }
        
        public static string TheConfigurationSystemFailedToInitializePleaseEnsureThatThe_T {
            get {
                return ResourceManager.GetString("TheConfigurationSystemFailedToInitializePleaseEnsureThatThe_T", resourceCulture);
            }
        }
        
        public static string TheCredentialsAreNotValid {
            get {
                return ResourceManager.GetString("TheCredentialsAreNotValid", resourceCulture);
            }
        }
        
        public static string TheMAPIProfileConfigurationIsNotSupported {
            get {
                return ResourceManager.GetString("TheMAPIProfileConfigurationIsNotSupported", resourceCulture);
            }
        }
        
        public static string TheEvraniaOutlookAddinFailedToStartCorrectly {
            get {
                return ResourceManager.GetString("TheEvraniaOutlookAddinFailedToStartCorrectly", resourceCulture);
            }
        }
        
        public static string TheRequestAuthenticatationMethodIsNotSupported {
            get {
                return ResourceManager.GetString("TheRequestAuthenticatationMethodIsNotSupported", resourceCulture);
            }
        }
        
        public static string TheWebCallFailed {
            get {
                return ResourceManager.GetString("TheWebCallFailed", resourceCulture);
            }
        }
        
        public static string TheWebProxyFailedToRespondInATimelyManner {
            get {
                return ResourceManager.GetString("TheWebProxyFailedToRespondInATimelyManner", resourceCulture);
            }
        }
        
        public static string TheWebProxyRejectedTheRequestAsATrustFailure {
            get {
                return ResourceManager.GetString("TheWebProxyRejectedTheRequestAsATrustFailure", resourceCulture);
            }
        }
        
        public static string TheWebProxyRequiresValidCredentials {
            get {
                return ResourceManager.GetString("TheWebProxyRequiresValidCredentials", resourceCulture);
            }
        }
        
        public static string ThisAccountIsNotAValidEvraniaAccount {
            get {
                return ResourceManager.GetString("ThisAccountIsNotAValidEvraniaAccount", resourceCulture);
            }
        }
        
        public static string ThisCallIsNotAllowed {
            get {
                return ResourceManager.GetString("ThisCallIsNotAllowed", resourceCulture);
            }
        }
        
        public static string ThisPolicyWillNotExpire {
            get {
                return ResourceManager.GetString("ThisPolicyWillNotExpire", resourceCulture);
            }
        }
        
        public static string To_1 {
            get {
                return ResourceManager.GetString("To_1", resourceCulture);
            }
        }
        
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        public static string ToMe {
            get {
                return ResourceManager.GetString("ToMe", resourceCulture);
            }
        }
        
        public static string Tomorrow {
            get {
                return ResourceManager.GetString("Tomorrow", resourceCulture);
            }
        }
        
        public static string TotalSizeOfTheMessageExceedsLfsLimit {
            get {
                return ResourceManager.GetString("TotalSizeOfTheMessageExceedsLfsLimit", resourceCulture);
            }
        }
        
        public static string TreeFilter_AllFolders_Text {
            get {
                return ResourceManager.GetString("TreeFilter_AllFolders_Text", resourceCulture);
            }
        }
        
        public static string TreeFilter_FavouriteFolders_Text {
            get {
                return ResourceManager.GetString("TreeFilter_FavouriteFolders_Text", resourceCulture);
            }
        }
        
        public static string TreeFilter_FilterResults_Text {
            get {
                return ResourceManager.GetString("TreeFilter_FilterResults_Text", resourceCulture);
            }
        }
        
        public static string TreeFilter_NoFavourites_Text {
            get {
                return ResourceManager.GetString("TreeFilter_NoFavourites_Text", resourceCulture);
            }
        }
        
        public static string TreeFilter_NoResults_Text {
            get {
                return ResourceManager.GetString("TreeFilter_NoResults_Text", resourceCulture);
            }
        }
        
        public static string TreeFilterTextWatermark {
            get {
                return ResourceManager.GetString("TreeFilterTextWatermark", resourceCulture);
            }
        }
        
        public static string Ttp_ExternalSenderWarningText {
            get {
                return ResourceManager.GetString("Ttp_ExternalSenderWarningText", resourceCulture);
            }
        }
        
        public static string Ttp_Impersonation_Protect_Title {
            get {
                return ResourceManager.GetString("Ttp_Impersonation_Protect_Title", resourceCulture);
            }
        }
        
        public static string Ttp_New_Recipient_Many_Recipients {
            get {
                return ResourceManager.GetString("Ttp_New_Recipient_Many_Recipients", resourceCulture);
            }
        }
        
        public static string Ttp_New_Recipient_NewExternalRecipientsText {
            get {
                return ResourceManager.GetString("Ttp_New_Recipient_NewExternalRecipientsText", resourceCulture);
            }
        }
        
        public static string Ttp_New_Recipient_NewInternalRecipientsText {
            get {
                return ResourceManager.GetString("Ttp_New_Recipient_NewInternalRecipientsText", resourceCulture);
            }
        }
        
        public static string Ttp_New_Recipient_One_Recipient_Text {
            get {
                return ResourceManager.GetString("Ttp_New_Recipient_One_Recipient_Text", resourceCulture);
            }
        }
        
        public static string Ttp_New_Recipient_Warning {
            get {
                return ResourceManager.GetString("Ttp_New_Recipient_Warning", resourceCulture);
            }
        }
        
        public static string Ttp_ProtectedPreview_ImperonationDetailsViewTitle {
            get {
                return ResourceManager.GetString("Ttp_ProtectedPreview_ImperonationDetailsViewTitle", resourceCulture);
            }
        }
        
        public static string Ttp_ProtectedPreview_LinkClickWarning {
            get {
                return ResourceManager.GetString("Ttp_ProtectedPreview_LinkClickWarning", resourceCulture);
            }
        }
        
        public static string Ttp_ProtectedPreview_OpenAttachmentMultipleWarning {
            get {
                return ResourceManager.GetString("Ttp_ProtectedPreview_OpenAttachmentMultipleWarning", resourceCulture);
            }
        }
        
        public static string Ttp_ProtectedPreview_OpenAttachmentWarning {
            get {
                return ResourceManager.GetString("Ttp_ProtectedPreview_OpenAttachmentWarning", resourceCulture);
            }
        }
        
        public static string Ttp_ProtectedPreview_SaveAttachmentMultipleWarning {
            get {
                return ResourceManager.GetString("Ttp_ProtectedPreview_SaveAttachmentMultipleWarning", resourceCulture);
            }
        }
        
        public static string Ttp_ProtectedPreview_SaveAttachmentWarning {
            get {
                return ResourceManager.GetString("Ttp_ProtectedPreview_SaveAttachmentWarning", resourceCulture);
            }
        }
        
        public static string Ttp_ProtectedPreview_Title {
            get {
                return ResourceManager.GetString("Ttp_ProtectedPreview_Title", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Inspector_Recall_Stubbed_Message {
            get {
                return ResourceManager.GetString("Ttp_Recall_Inspector_Recall_Stubbed_Message", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Inspector_Recalled_Message {
            get {
                return ResourceManager.GetString("Ttp_Recall_Inspector_Recalled_Message", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Failure {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Failure", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Message_Cannot_Be_Recalled {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Message_Cannot_Be_Recalled", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Message_Has_Already_Been_Recalled {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Message_Has_Already_Been_Recalled", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Message_User_Is_Not_The_Sender {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Message_User_Is_Not_The_Sender", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Only_MailMessagesCanBeRecalled {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Only_MailMessagesCanBeRecalled", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Secure_Message_Cannot_Be_Recalled {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Secure_Message_Cannot_Be_Recalled", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Success {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Success", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Title {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Title", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Warning {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Warning", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Warning_ContainsExternalAndInternalRecipients {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Warning_ContainsExternalAndInternalRecipients", resourceCulture);
            }
        }
        
        public static string Ttp_Recall_Message_Warning_ContainsExternalRecipients {
            get {
                return ResourceManager.GetString("Ttp_Recall_Message_Warning_ContainsExternalRecipients", resourceCulture);
            }
        }
        
        public static string Ttp_WarningFindOutMoreText {
            get {
                return ResourceManager.GetString("Ttp_WarningFindOutMoreText", resourceCulture);
            }
        }
        
        public static string Ttp_WarningReportPhishing {
            get {
                return ResourceManager.GetString("Ttp_WarningReportPhishing", resourceCulture);
            }
        }
        
        public static string Ttp_WarningText {
            get {
                return ResourceManager.GetString("Ttp_WarningText", resourceCulture);
            }
        }
        
        public static string Ttp_WarningText_Forward {
            get {
                return ResourceManager.GetString("Ttp_WarningText_Forward", resourceCulture);
            }
        }
        
        public static string Ttp_WarningText_Forward_NotAllowedByAdmin {
            get {
                return ResourceManager.GetString("Ttp_WarningText_Forward_NotAllowedByAdmin", resourceCulture);
            }
        }
        
        public static string Ttp_WarningText_Reply {
            get {
                return ResourceManager.GetString("Ttp_WarningText_Reply", resourceCulture);
            }
        }
        
        public static string Ttp_WarningText_Reply_NotAllowedByAdmin {
            get {
                return ResourceManager.GetString("Ttp_WarningText_Reply_NotAllowedByAdmin", resourceCulture);
            }
        }
        
        public static string Ttp_WarningTitle {
            get {
                return ResourceManager.GetString("Ttp_WarningTitle", resourceCulture);
            }
        }
        
        public static string TtpAdlpGeneralWarningBannerMessage {
            get {
                return ResourceManager.GetString("TtpAdlpGeneralWarningBannerMessage", resourceCulture);
            }
        }
        
        public static string TtpImpersonationProtectDetailsTitle {
            get {
                return ResourceManager.GetString("TtpImpersonationProtectDetailsTitle", resourceCulture);
            }
        }
        
        public static string TtpPolicyDetailsTitle {
            get {
                return ResourceManager.GetString("TtpPolicyDetailsTitle", resourceCulture);
            }
        }
        
        public static string TwoStepAuthenticationVerificationCodeRequired {
            get {
                return ResourceManager.GetString("TwoStepAuthenticationVerificationCodeRequired", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_report_spam_phishing_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_report_spam_phishing_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_report_spam_phishing_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_report_spam_phishing_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockaddress_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockaddress_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockaddress_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockaddress_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockaddress_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockaddress_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockaddress_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockaddress_TooltipText", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockdomain_2013_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockdomain_2013_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockdomain_2013_ScreenTip {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockdomain_2013_ScreenTip", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockdomain_Caption {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockdomain_Caption", resourceCulture);
            }
        }
        
        public static string ui_mailitem_menu_gateway_senders_blockdomain_TooltipText {
            get {
                return ResourceManager.GetString("ui_mailitem_menu_gateway_senders_blockdomain_TooltipText", resourceCulture);
            }
        }
    }
}
