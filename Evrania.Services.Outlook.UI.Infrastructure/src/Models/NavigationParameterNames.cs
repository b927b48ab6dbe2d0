/*
 * Collects the string keys that name parameters passed with navigation requests, grouped by the
 * view or data they belong to. Each key's value is spelled the same as its member name, so the key
 * text and the member read alike at every call site. The view keys are static fields, while the
 * text keys at the end are const.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// List of all the parameter names supported by each navigation request.
    /// </summary>
    public static class NavigationParameterNames
    {
        /// <summary>
        /// A convenient place for all the parameter names.
        /// </summary>

        #region UI Models
        
        public static string PrintPreviewView_PrintButtonText = "PrintPreviewView_PrintButtonText";
        /// <summary>
        /// These keys are static fields rather than const, so they are read at run time, and an
        /// assignment anywhere changes the key that every later reader sees.
        /// </summary>
        public static string PrintPreviewView_CancelButtonText = "PrintPreviewView_CancelButtonText";
        #endregion

        #region Notification View Parameter Names
        /// <summary>
        /// The notification view uses the same three roles as the confirmation view below (content,
        /// detail content and buttons), but with separate strings, so a parameter set for one view
        /// is not picked up under the other view's key.
        /// </summary>
        public static string DefaultNotificationView_Content = "DefaultNotificationView_Content";
        public static string DefaultNotificationView_DetailContent = "DefaultNotificationView_DetailContent";
        public static string DefaultNotificationView_ConfirmationButtons = "DefaultNotificationView_ConfirmationButtons";
        #endregion
        
        #region Confirmation View Parameter Names
        public static string DefaultConfirmationView_Content = "DefaultConfirmationView_Content";
        public static string DefaultConfirmationView_DetailContent = "DefaultConfirmationView_DetailContent";
        public static string DefaultConfirmationView_ConfirmationButtons = "DefaultConfirmationView_ConfirmationButtons";
        /// <summary>
        /// The confirmation view has two more keys than the notification view, one for the text of
        /// the confirm button and one for the dismiss button.
        /// </summary>
        public static string DefaultConfirmationView_ConfirmButtonText = "DefaultConfirmationView_ConfirmButtonText";
        public static string DefaultConfirmationView_DismissButtonText = "DefaultConfirmationView_DismissButtonText";

        #endregion

        #region Text constants
        /// <summary>
        /// Because these are const, their values are copied into any calling code when it is
        /// compiled; changing a value here reaches other assemblies only after they are rebuilt.
        /// </summary>
        public const string MailboxType = "MailboxType";
        public const string HasMessages = "HasMessages";
        public const string FolderInfo = "FolderInfo";
        public const string DataContainerContext = "DataContainerContext";
        public const string MessageDetailsContext = "MessageDetailsContext";
        public const string DeliveryMetadata = "DeliveryMetadata";
        public const string Tokens = "Tokens";
        public const string Commands = "Commands";
        public const string IsPopupWindow = "IsPopupWindow";
        public const string RetainSearchType = "RetainSearchType";   
        public const string SearchQuery = "SearchQuery";
        public const string Publisher = "Publisher";
        public const string DocumentPolicies = "DocumentPolicies";
        public const string StationaryPolicies = "StationaryPolicies";
        public const string SecureMessagePolicies = "SecureMessagePolicies";
        public const string SecureMessageExtendSettings = "SecureMessageExtendSettings";
        public const string LfsMailOptions_Settings = "LfsMailOptions_Settings";
        public const string LfsMailOptions_RequestLfr = "LfsMailOptions_RequestLfr";
        public const string TtpMailPreviewData = "TtpMailPreviewData";
        public const string TtpFormRegionHeight = "TtpFormRegionHeight";
        public const string TtpMailPreviewStatus = "TtpMailPreviewStatus";
        public const string TtpMailPreviewSelectedItemCount = "TtpMailPreviewSelectedItemCount";
        public const string AuthMethod = "AuthMethod";
        public const string AttachFileFromCloud = "AttachFileFromCloud";
        #endregion
    }
}
