namespace Evrania.Services.Outlook.Assets {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Returns the delegate accounts number text.
        /// </summary>
        public static string Delegates_DelegatesAccountsNumber {
            get {
                return ResourceManager.GetString("Delegates_DelegatesAccountsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Switch To Your Account text for your body text.
        /// </summary>
        public static string Delegates_SwitchToYourAccount {
            get {
                return ResourceManager.GetString("Delegates_SwitchToYourAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Viewing As Delegate text for your body text.
        /// </summary>
        public static string Delegates_ViewingAsDelegate {
            get {
                return ResourceManager.GetString("Delegates_ViewingAsDelegate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your Account text for your body text.
        /// </summary>
        public static string Delegates_YourAccount {
            get {
                return ResourceManager.GetString("Delegates_YourAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Recipient with three string template place holders.
        /// </summary>
        public static string DeliveryMetadata_Recipient {
            get {
                return ResourceManager.GetString("DeliveryMetadata_Recipient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Acknowledgement plus string template placeholder expander.
        /// </summary>
        public static string DeliveryMetadataAcknowledgement {
            get {
                return ResourceManager.GetString("DeliveryMetadataAcknowledgement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Acknowledgement Status Text.
        /// </summary>
        public static string DeliveryMetadataAcknowledgementStatus {
            get {
                return ResourceManager.GetString("DeliveryMetadataAcknowledgementStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Menu option for copying the item to the clipboard.
        /// </summary>
        public static string DeliveryMetadataCopy_Menu {
            get {
                return ResourceManager.GetString("DeliveryMetadataCopy_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Menu option for Copy Details in the meta data context menu.
        /// </summary>
        public static string DeliveryMetadataCopyDetails_Menu {
            get {
                return ResourceManager.GetString("DeliveryMetadataCopyDetails_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the DeliveryMetadata plus string template placeholder for the delivery event.
        /// </summary>
        public static string DeliveryMetadataDeliveryEvent {
            get {
                return ResourceManager.GetString("DeliveryMetadataDeliveryEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Usage Details Tooltip for delivery metadata signup.
        /// </summary>
        public static string DeliveryMetadataDetails {
            get {
                return ResourceManager.GetString("DeliveryMetadataDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Description to be shown as error tool tip.
        /// </summary>
        public static string DeliveryMetadataErrorToolTip {
            get {
                return ResourceManager.GetString("DeliveryMetadataErrorToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Expires text for the delivery metadata.
        /// </summary>
        public static string DeliveryMetadataExpires {
            get {
                return ResourceManager.GetString("DeliveryMetadataExpires", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Header with two string template place holders.
        /// </summary>
        public static string DeliveryMetadataHeader {
            get {
                return ResourceManager.GetString("DeliveryMetadataHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the DeliveryMetadata plus string template placeholder for the message id.
        /// </summary>
        public static string DeliveryMetadataMessageId {
            get {
                return ResourceManager.GetString("DeliveryMetadataMessageId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Message Route plus string template placeholder.
        /// </summary>
        public static string DeliveryMetadataMessageRoute {
            get {
                return ResourceManager.GetString("DeliveryMetadataMessageRoute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Processing Server plus string template placeholder expander.
        /// </summary>
        public static string DeliveryMetadataProcessingServer {
            get {
                return ResourceManager.GetString("DeliveryMetadataProcessingServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Remote Greeting plus string template placeholder expander.
        /// </summary>
        public static string DeliveryMetadataRemoteGreeting {
            get {
                return ResourceManager.GetString("DeliveryMetadataRemoteGreeting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Remote Host plus string template placeholder expander.
        /// </summary>
        public static string DeliveryMetadataRemoteHost {
            get {
                return ResourceManager.GetString("DeliveryMetadataRemoteHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Remote IP plus string template placeholder expander.
        /// </summary>
        public static string DeliveryMetadataRemoteIP {
            get {
                return ResourceManager.GetString("DeliveryMetadataRemoteIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Status Text for Transmission Duration with two string template place holders.
        /// </summary>
        public static string DeliveryMetadataTransmissionDuration {
            get {
                return ResourceManager.GetString("DeliveryMetadataTransmissionDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Status of Transmission Encrypted.
        /// </summary>
        public static string DeliveryMetadataTransmissionEncrypted {
            get {
                return ResourceManager.GetString("DeliveryMetadataTransmissionEncrypted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the DeliveryMetadata plus string template placeholder for the message transmission end.
        /// </summary>
        public static string DeliveryMetadataTransmissionEnd {
            get {
                return ResourceManager.GetString("DeliveryMetadataTransmissionEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Status Text for Transmission Size with number string template place holders.
        /// </summary>
        public static string DeliveryMetadataTransmissionSize {
            get {
                return ResourceManager.GetString("DeliveryMetadataTransmissionSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the DeliveryMetadata plus string template placeholder for the message transmission start.
        /// </summary>
        public static string DeliveryMetadataTransmissionStart {
            get {
                return ResourceManager.GetString("DeliveryMetadataTransmissionStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Description text when the message was not delivered successfully.
        /// </summary>
        public static string DeliveryMetadataUndeliveredDescription {
            get {
                return ResourceManager.GetString("DeliveryMetadataUndeliveredDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Tool tip text for an undelivered message.
        /// </summary>
        public static string DeliveryMetadataUndeliveredToolTip {
            get {
                return ResourceManager.GetString("DeliveryMetadataUndeliveredToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Document Policies heading value for the
        /// multi select group in the right task pane.
        /// </summary>
        public static string DocumentPolicies {
            get {
                return ResourceManager.GetString("DocumentPolicies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Documents heading or section value.
        /// </summary>
        public static string Documents {
            get {
                return ResourceManager.GetString("Documents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Do you want to recall secure message question for your body text.
        /// </summary>
        public static string DoYouWantToRecallSecureMessageQuestion {
            get {
                return ResourceManager.GetString("DoYouWantToRecallSecureMessageQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Each search term must contain at least two characters For example Stew must specify two or more  for your body text.
        /// </summary>
        public static string EachSearchTermMustContainAtLeastTwoCharactersPleaseSpecifyTwoOrMore_T {
            get {
                return ResourceManager.GetString("EachSearchTermMustContainAtLeastTwoCharactersPleaseSpecifyTwoOrMore_T", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Message has one or more attachments text
        /// used as a tooltip in the folder grid.
        /// </summary>
        public static string Email_GridCellTooltip_Attachment {
            get {
                return ResourceManager.GetString("Email_GridCellTooltip_Attachment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Message is encrypted text
        /// used as a tooltip in the folder grid.
        /// </summary>
        public static string Email_GridCellTooltip_Encrypted {
            get {
                return ResourceManager.GetString("Email_GridCellTooltip_Encrypted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Secure Message used as a tooltip in the folder grid.
        /// </summary>
        public static string Email_GridCellTooltip_SecureMessage {
            get {
                return ResourceManager.GetString("Email_GridCellTooltip_SecureMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Message is signed text
        /// used as a tooltip in the folder grid.
        /// </summary>
        public static string Email_GridCellTooltip_SignedFor {
            get {
                return ResourceManager.GetString("Email_GridCellTooltip_SignedFor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the From text that appears in the folder grid.
        /// </summary>
        public static string Email_GridColumnHeader_From {
            get {
                return ResourceManager.GetString("Email_GridColumnHeader_From", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Received text that appears in the folder grid.
        /// </summary>
        public static string Email_GridColumnHeader_Received {
            get {
                return ResourceManager.GetString("Email_GridColumnHeader_Received", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Size text that appears in the folder grid.
        /// </summary>
        public static string Email_GridColumnHeader_Size {
            get {
                return ResourceManager.GetString("Email_GridColumnHeader_Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Subject text that appears in the folder grid.
        /// </summary>
        public static string Email_GridColumnHeader_Subject {
            get {
                return ResourceManager.GetString("Email_GridColumnHeader_Subject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the To text that appears in the folder grid.
        /// </summary>
        public static string Email_GridColumnHeader_To {
            get {
                return ResourceManager.GetString("Email_GridColumnHeader_To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email Attachment ContextMenu Heading MultiSelection for your body text.
        /// </summary>
        public static string EmailAttachment_ContextMenu_MultiSelectionTitle {
            get {
                return ResourceManager.GetString("EmailAttachment_ContextMenu_MultiSelectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email Attachment ContextMenu Heading SingleSelection for your body text.
        /// </summary>
        public static string EmailAttachment_ContextMenu_SingleSelectionTitle {
            get {
                return ResourceManager.GetString("EmailAttachment_ContextMenu_SingleSelectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the message Block as label used in the message bar.
        /// </summary>
        public static string Emailbar_Block {
            get {
                return ResourceManager.GetString("Emailbar_Block", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Block Entire Domain menu item label.
        /// </summary>
        public static string Emailbar_BlockDomain {
            get {
                return ResourceManager.GetString("Emailbar_BlockDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the block entire domain menu item which
        /// will be selected from the dropdown of the block email message bar button.
        /// </summary>
        public static string Emailbar_BlockDomain_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_BlockDomain_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Block This Senders Address menu item label.
        /// </summary>
        public static string Emailbar_BlockSender {
            get {
                return ResourceManager.GetString("Emailbar_BlockSender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the block senders address item which
        /// will be selected from the dropdown of the block email message bar button.
        /// </summary>
        public static string Emailbar_BlockSender_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_BlockSender_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the block email message bar button.
        /// </summary>
        public static string Emailbar_BlockTooltip {
            get {
                return ResourceManager.GetString("Emailbar_BlockTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Attachment Download for download notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Download cancelled. for download notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download_DownloadCancelled {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_DownloadCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Download complete for download notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download_DownloadComplete {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_DownloadComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Download complete with failures for download notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download_DownloadCompleteWithFailures {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_DownloadCompleteWithFailures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Downloading attachment for download notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download_DownloadingAttachments {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_DownloadingAttachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Progress text.
        /// </summary>
        public static string Emailbar_Extra_Download_ProgressText {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_ProgressText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Retrieving secure message attachments for Save all notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download_RetrievingAttachments {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_RetrievingAttachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Select a download folder for download notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download_SelectDownloadFolder {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_SelectDownloadFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the text Download in a few seconds. for download notification in the message bar.
        /// </summary>
        public static string Emailbar_Extra_Download_WaitingToDownload {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Download_WaitingToDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Download attachment label used in the message bar context more menu.
        /// </summary>
        public static string Emailbar_Extra_DownloadTooltip {
            get {
                return ResourceManager.GetString("Emailbar_Extra_DownloadTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Export label used in the message bar context more menu.
        /// </summary>
        public static string Emailbar_Extra_Export {
            get {
                return ResourceManager.GetString("Emailbar_Extra_Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the export the items button in
        /// the extra message bar menu.
        /// </summary>
        public static string Emailbar_Extra_ExportTooltip {
            get {
                return ResourceManager.GetString("Emailbar_Extra_ExportTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the Report Message button in the message bar.
        /// </summary>
        public static string Emailbar_Extra_ReportMessageTooltip {
            get {
                return ResourceManager.GetString("Emailbar_Extra_ReportMessageTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the save the items button in
        /// the extra message bar menu.
        /// </summary>
        public static string Emailbar_Extra_SaveTooltip {
            get {
                return ResourceManager.GetString("Emailbar_Extra_SaveTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Forward label used in the message bar.
        /// </summary>
        public static string Emailbar_Forward {
            get {
                return ResourceManager.GetString("Emailbar_Forward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the menu item label for Forwarding an email as an attachment.
        /// </summary>
        public static string Emailbar_Forward_As_Attachment {
            get {
                return ResourceManager.GetString("Emailbar_Forward_As_Attachment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the forward as attachment menu item.
        /// </summary>
        public static string Emailbar_Forward_As_Attachment_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Forward_As_Attachment_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Forward Message tooltip for the toolbar.
        /// </summary>
        public static string Emailbar_ForwardTooltip {
            get {
                return ResourceManager.GetString("Emailbar_ForwardTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Phishing label used in the message bar.
        /// </summary>
        public static string Emailbar_Phishing {
            get {
                return ResourceManager.GetString("Emailbar_Phishing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for reporting as phishing in
        ///     the message bar more actions menu.
        /// </summary>
        public static string Emailbar_Phishing_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Phishing_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Pop Out tooltip for the message bar.
        /// </summary>
        public static string Emailbar_PopOutTooltip {
            get {
                return ResourceManager.GetString("Emailbar_PopOutTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the message Reject as label used in the message bar.
        /// </summary>
        public static string Emailbar_Reject {
            get {
                return ResourceManager.GetString("Emailbar_Reject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the menu item label for Rejecting a single email item.
        /// </summary>
        public static string Emailbar_Reject_Email {
            get {
                return ResourceManager.GetString("Emailbar_Reject_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the menu item label for Rejecting single item and blocking address.
        /// </summary>
        public static string Emailbar_Reject_Email_And_Block_Address {
            get {
                return ResourceManager.GetString("Emailbar_Reject_Email_And_Block_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the reject as a email and block this senders address menu item.
        /// </summary>
        public static string Emailbar_Reject_Email_And_Block_Address_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Reject_Email_And_Block_Address_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the menu item label for Rejecting single item and blocking domain.
        /// </summary>
        public static string Emailbar_Reject_Email_And_Block_Domain {
            get {
                return ResourceManager.GetString("Emailbar_Reject_Email_And_Block_Domain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the reject as a email and block entire domain menu item.
        /// </summary>
        public static string Emailbar_Reject_Email_And_Block_Domain_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Reject_Email_And_Block_Domain_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the reject button with dropdown menu items for mail.
        /// </summary>
        public static string Emailbar_Reject_Email_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Reject_Email_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the reject command button.
        /// </summary>
        public static string Emailbar_RejectTooltip {
            get {
                return ResourceManager.GetString("Emailbar_RejectTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the message Release as label used in the message bar.
        /// </summary>
        public static string Emailbar_Release {
            get {
                return ResourceManager.GetString("Emailbar_Release", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the menu item label for Releasing single email item.
        /// </summary>
        public static string Emailbar_Release_Email {
            get {
                return ResourceManager.GetString("Emailbar_Release_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the menu item label for releasing a single email and permitting the sender address.
        /// </summary>
        public static string Emailbar_Release_Email_And_Permit_Address {
            get {
                return ResourceManager.GetString("Emailbar_Release_Email_And_Permit_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the release as email and permit senders address menu button.
        /// </summary>
        public static string Emailbar_Release_Email_And_Permit_Address_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Release_Email_And_Permit_Address_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the menu item label for releasing a single email and permitting entire domain.
        /// </summary>
        public static string Emailbar_Release_Email_And_Permit_Domain {
            get {
                return ResourceManager.GetString("Emailbar_Release_Email_And_Permit_Domain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the release as email and permit entire senders domain menu button.
        /// </summary>
        public static string Emailbar_Release_Email_And_Permit_Domain_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Release_Email_And_Permit_Domain_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the release email menu item.
        /// </summary>
        public static string Emailbar_Release_Email_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Release_Email_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for the release button.
        /// </summary>
        public static string Emailbar_ReleaseTooltip {
            get {
                return ResourceManager.GetString("Emailbar_ReleaseTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Reply Message for your body text.
        /// </summary>
        public static string Emailbar_Reply {
            get {
                return ResourceManager.GetString("Emailbar_Reply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Reply All label used in the message bar.
        /// </summary>
        public static string Emailbar_ReplyAll {
            get {
                return ResourceManager.GetString("Emailbar_ReplyAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Reply All Message tooltip.
        /// </summary>
        public static string Emailbar_ReplyAllTooltip {
            get {
                return ResourceManager.GetString("Emailbar_ReplyAllTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Reply tooltip for the toolbar.
        /// </summary>
        public static string Emailbar_ReplyTooltip {
            get {
                return ResourceManager.GetString("Emailbar_ReplyTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the message Spam label used in the message bar.
        /// </summary>
        public static string Emailbar_Spam {
            get {
                return ResourceManager.GetString("Emailbar_Spam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the tooltip for reporting as spam in
        ///     the message bar more actions menu.
        /// </summary>
        public static string Emailbar_Spam_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_Spam_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the message Spam/Phishing as label used in the message bar.
        /// </summary>
        public static string Emailbar_SpamPhishing {
            get {
                return ResourceManager.GetString("Emailbar_SpamPhishing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Spam/Phishing message bar button tooltip.
        /// </summary>
        public static string Emailbar_SpamPhishing_Tooltip {
            get {
                return ResourceManager.GetString("Emailbar_SpamPhishing_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the More Actions indicator in the message bar reflecting
        /// that there are more actions you can do and not meant to be literal.
        /// </summary>
        public static string Emailbar_ViewMoreActions {
            get {
                return ResourceManager.GetString("Emailbar_ViewMoreActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email Bcc to string format text.
        /// </summary>
        public static string EmailBccStringFormat {
            get {
                return ResourceManager.GetString("EmailBccStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email Cc to string format text.
        /// </summary>
        public static string EmailCcStringFormat {
            get {
                return ResourceManager.GetString("EmailCcStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the secure messaging encrypted message label for your body text.
        /// </summary>
        public static string EmailEncrypted {
            get {
                return ResourceManager.GetString("EmailEncrypted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the body text for if your users don&apos;t have S/MIME certificates.
        /// </summary>
        public static string EmailEncryptedNoCertificate {
            get {
                return ResourceManager.GetString("EmailEncryptedNoCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the message list folder empty.
        /// </summary>
        public static string EmailListFolderEmpty {
            get {
                return ResourceManager.GetString("EmailListFolderEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the All Safe List senders email addresses have already been released,
        ///     there are no more messages to show.
        /// </summary>
        public static string EmailListNoFilesToDisplay {
            get {
                return ResourceManager.GetString("EmailListNoFilesToDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the email list no items returned.
        /// </summary>
        public static string EmailListNoItemsReturned {
            get {
                return ResourceManager.GetString("EmailListNoItemsReturned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the No Folder Selected Text that appears in the message list holder control.
        /// </summary>
        public static string EmailNoFolderSelected {
            get {
                return ResourceManager.GetString("EmailNoFolderSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the No Message Selected Text that appears in the message holder control.
        /// </summary>
        public static string EmailNoMessagesSelected {
            get {
                return ResourceManager.GetString("EmailNoMessagesSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the No Messages to Display text.
        /// </summary>
        public static string EmailNoMessagesToDisplay {
            get {
                return ResourceManager.GetString("EmailNoMessagesToDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the No Search Selected Text that appears in the message holder control.
        /// </summary>
        public static string EmailNoSearchSelected {
            get {
                return ResourceManager.GetString("EmailNoSearchSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the no selected message action tip text.
        /// </summary>
        public static string EmailNoSelectedMessageActionTip {
            get {
                return ResourceManager.GetString("EmailNoSelectedMessageActionTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the No SmartTag Selected Text that appears in the message holder control.
        /// </summary>
        public static string EmailNoSmartTagSelected {
            get {
                return ResourceManager.GetString("EmailNoSmartTagSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email Other Count format string.
        /// </summary>
        public static string EmailOtherCountStringFormat {
            get {
                return ResourceManager.GetString("EmailOtherCountStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email Recipient Detail Show Tooltip.
        /// </summary>
        public static string EmailRecipientDetailShow_Tooltip {
            get {
                return ResourceManager.GetString("EmailRecipientDetailShow_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the 0 Selection count string format.
        /// </summary>
        public static string EmailSelectionCountStringFormat {
            get {
                return ResourceManager.GetString("EmailSelectionCountStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email Selection Multiple No Count format string.
        /// </summary>
        public static string EmailSelectionMultipleNoCount {
            get {
                return ResourceManager.GetString("EmailSelectionMultipleNoCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the S/MIME signed message label for your body text.
        /// </summary>
        public static string EmailSigned {
            get {
                return ResourceManager.GetString("EmailSigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Display message certificate button text that appears on the signed mime senders certificate window.
        /// </summary>
        public static string EmailSignedCertificateInfo {
            get {
                return ResourceManager.GetString("EmailSignedCertificateInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Status Bar More Messages Available Tooltip Text.
        /// </summary>
        public static string EmailStatusBarMoreMessagesAvailableTooltip {
            get {
                return ResourceManager.GetString("EmailStatusBarMoreMessagesAvailableTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Status Bar Multiple Messages Text.
        /// </summary>
        public static string EmailStatusBarMultipleMessages {
            get {
                return ResourceManager.GetString("EmailStatusBarMultipleMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Status Bar One Message Only Text.
        /// </summary>
        public static string EmailStatusBarOneMessageOnly {
            get {
                return ResourceManager.GetString("EmailStatusBarOneMessageOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Please scroll to check for more messages statement and safe delta text.
        /// </summary>
        public static string EmailStatusBarScrollDownForMore {
            get {
                return ResourceManager.GetString("EmailStatusBarScrollDownForMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email display format string.
        /// </summary>
        public static string EmailStringFormat {
            get {
                return ResourceManager.GetString("EmailStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email To to string format.
        /// </summary>
        public static string EmailToStringFormat {
            get {
                return ResourceManager.GetString("EmailToStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Encrpypted and Signed Mail Message Reply and Forward Warning text.
        /// </summary>
        public static string EncrpyptedSignedMailMessageReplyForwardWarning {
            get {
                return ResourceManager.GetString("EncrpyptedSignedMailMessageReplyForwardWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Encryption Options and Delivery Options and Stationery and Document Conversion and Attachment Protection for your body text.
        /// </summary>
        public static string EncryptionAndDeliveryOptionsStationeryDocumentConversionAndAttachment_T {
            get {
                return ResourceManager.GetString("EncryptionAndDeliveryOptionsStationeryDocumentConversionAndAttachment_T", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The accessKey needed to complete the desired request was not able to be refreshed or recovered..
        /// </summary>
        public static string Enum_AuthMethodStatus_AccessKeyCannotBeRefreshed {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_AccessKeyCannotBeRefreshed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your account is locked out. Please try again in a few moments..
        /// </summary>
        public static string Enum_AuthMethodStatus_AccountLockedOut {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_AccountLockedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The administrator has made changes to the login method..
        /// </summary>
        public static string Enum_AuthMethodStatus_AdministratorChangedLoginMethod {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_AdministratorChangedLoginMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Outlook for Windows has been disabled..
        /// </summary>
        public static string Enum_AuthMethodStatus_ApplicationDisabled {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_ApplicationDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your computer clock is set wrong..
        /// </summary>
        public static string Enum_AuthMethodStatus_DeviceTimeSkewed {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_DeviceTimeSkewed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the No service exists for the given domain - the domain has to be managed in grid..
        /// </summary>
        public static string Enum_AuthMethodStatus_DomainNotManagedOnGrid {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_DomainNotManagedOnGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Outlook for Windows has been deprecated and is targeted for end of life..
        /// </summary>
        public static string Enum_AuthMethodStatus_EndOfLifeDeprecated {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_EndOfLifeDeprecated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Outlook for Windows has reached end of life. Please upgrade to the latest version.
        /// </summary>
        public static string Enum_AuthMethodStatus_EndOfLifeExpired {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_EndOfLifeExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Unable to connect to the server..
        /// </summary>
        public static string Enum_AuthMethodStatus_Failed {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the You do not have permission to sign in..
        /// </summary>
        public static string Enum_AuthMethodStatus_Forbidden {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_Forbidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The login or password is incorrect..
        /// </summary>
        public static string Enum_AuthMethodStatus_InvalidCredential {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_InvalidCredential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your IP address is not in the allowed range..
        /// </summary>
        public static string Enum_AuthMethodStatus_InvalidIpRange {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_InvalidIpRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The verification code provide is invalid..
        /// </summary>
        public static string Enum_AuthMethodStatus_InvalidVerificationCode {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_InvalidVerificationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your account is configured for two-step verification..
        /// </summary>
        public static string Enum_AuthMethodStatus_LegacySingleStepBlocked {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_LegacySingleStepBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the No further information is available..
        /// </summary>
        public static string Enum_AuthMethodStatus_NeedCredential {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_NeedCredential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Connecting to the Internet is required to connect..
        /// </summary>
        public static string Enum_AuthMethodStatus_NoInternetConnection {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_NoInternetConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The server could not be found..
        /// </summary>
        public static string Enum_AuthMethodStatus_NotFound {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Unable to connect to the server. Please try again..
        /// </summary>
        public static string Enum_AuthMethodStatus_NotTried {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_NotTried", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your password has expired. Please reset your password..
        /// </summary>
        public static string Enum_AuthMethodStatus_PasswordExpired {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_PasswordExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your administrator has lost your device..
        /// </summary>
        public static string Enum_AuthMethodStatus_RemoteWipeRequested {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_RemoteWipeRequested", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your organization requires Single Sign-On. Please press full login..
        /// </summary>
        public static string Enum_AuthMethodStatus_SingleSignOnRequired {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_SingleSignOnRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Authentication was successful..
        /// </summary>
        public static string Enum_AuthMethodStatus_Succeeded {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_Succeeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your account is configured for two-step verification..
        /// </summary>
        public static string Enum_AuthMethodStatus_TooManyBindings {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_TooManyBindings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Email User is not configured for two-step verification..
        /// </summary>
        public static string Enum_AuthMethodStatus_TwoStepAuthenticationNotSupported {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_TwoStepAuthenticationNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The code has expired. Please request a new verification code..
        /// </summary>
        public static string Enum_AuthMethodStatus_VerificationCodeExpired {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_VerificationCodeExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your account is configured for two-step verification. Please enter the verification code sent via email..
        /// </summary>
        public static string Enum_AuthMethodStatus_VerificationCodeRequired {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_VerificationCodeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your account is configured for two-step verification. Please enter the code from your Authenticator App..
        /// </summary>
        public static string Enum_AuthMethodStatus_VerificationCodeRequiredTotp {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_VerificationCodeRequiredTotp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Too many authentication attempts. Please request a new verification code..
        /// </summary>
        public static string Enum_AuthMethodStatus_VerificationCodeTooManyAttempts {
            get {
                return ResourceManager.GetString("Enum_AuthMethodStatus_VerificationCodeTooManyAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Evrania Username &amp; Password.
        /// </summary>
        public static string Enum_AuthMethodType_BasicAd {
            get {
                return ResourceManager.GetString("Enum_AuthMethodType_BasicAd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Evrania/Email User Username &amp; Password.
        /// </summary>
        public static string Enum_AuthMethodType_BasicCloud {
            get {
                return ResourceManager.GetString("Enum_AuthMethodType_BasicCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Welcome to Outlook for Windows.
        /// </summary>
        public static string Enum_AuthMethodType_Integrated {
            get {
                return ResourceManager.GetString("Enum_AuthMethodType_Integrated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the None Assigned.
        /// </summary>
        public static string Enum_AuthMethodType_None {
            get {
                return ResourceManager.GetString("Enum_AuthMethodType_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Click connect to Sign-On.
        /// </summary>
        public static string Enum_AuthMethodType_SingleSignOn {
            get {
                return ResourceManager.GetString("Enum_AuthMethodType_SingleSignOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Adcon theme name for your body text.
        /// </summary>
        public static string Enum_ColorThemeNames_Adcon {
            get {
                return ResourceManager.GetString("Enum_ColorThemeNames_Adcon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Dark theme name for your body text.
        /// </summary>
        public static string Enum_ColorThemeNames_Dark {
            get {
                return ResourceManager.GetString("Enum_ColorThemeNames_Dark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Default theme name for your body text.
        /// </summary>
        public static string Enum_ColorThemeNames_Default {
            get {
                return ResourceManager.GetString("Enum_ColorThemeNames_Default", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Light theme name for your body text.
        /// </summary>
        public static string Enum_ColorThemeNames_Light {
            get {
                return ResourceManager.GetString("Enum_ColorThemeNames_Light", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The authentication was completed and the handling has been successfully handed off to the SSO provider..
        /// </summary>
        public static string Enum_FederationStates_AuthenticationCompleted {
            get {
                return ResourceManager.GetString("Enum_FederationStates_AuthenticationCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the There was a certificate conflict resolving the SSO provider..
        /// </summary>
        public static string Enum_FederationStates_CertificateError {
            get {
                return ResourceManager.GetString("Enum_FederationStates_CertificateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Unable to connect to the service..
        /// </summary>
        public static string Enum_FederationStates_Failed {
            get {
                return ResourceManager.GetString("Enum_FederationStates_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Authentication is awaiting client response..
        /// </summary>
        public static string Enum_FederationStates_FetchingBinding {
            get {
                return ResourceManager.GetString("Enum_FederationStates_FetchingBinding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Retrieving SSO provider data..
        /// </summary>
        public static string Enum_FederationStates_FetchingIdpData {
            get {
                return ResourceManager.GetString("Enum_FederationStates_FetchingIdpData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Handover to your SSO provider..
        /// </summary>
        public static string Enum_FederationStates_HandoverToSsoProvider {
            get {
                return ResourceManager.GetString("Enum_FederationStates_HandoverToSsoProvider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the SSO provider retrieved..
        /// </summary>
        public static string Enum_FederationStates_IdpDataRetrieved {
            get {
                return ResourceManager.GetString("Enum_FederationStates_IdpDataRetrieved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the An error occurred on the server..
        /// </summary>
        public static string Enum_FederationStates_InternalServerError {
            get {
                return ResourceManager.GetString("Enum_FederationStates_InternalServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the The service could not authenticate the identity credentials..
        /// </summary>
        public static string Enum_FederationStates_InvalidCredentials {
            get {
                return ResourceManager.GetString("Enum_FederationStates_InvalidCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the There was an error accessing the SSO provider..
        /// </summary>
        public static string Enum_FederationStates_InvalidSamlKey {
            get {
                return ResourceManager.GetString("Enum_FederationStates_InvalidSamlKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the SSO provider did not respond..
        /// </summary>
        public static string Enum_FederationStates_PageError {
            get {
                return ResourceManager.GetString("Enum_FederationStates_PageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Authentication has been completed. Preparing for finalization of authentication..
        /// </summary>
        public static string Enum_FederationStates_Ready {
            get {
                return ResourceManager.GetString("Enum_FederationStates_Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Your SSO provider has completed..
        /// </summary>
        public static string Enum_FederationStates_SsoProviderCompleted {
            get {
                return ResourceManager.GetString("Enum_FederationStates_SsoProviderCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the An unknown error has occurred. Please contact your administrator.
        /// </summary>
        public static string Enum_FederationStates_Unknown {
            get {
                return ResourceManager.GetString("Enum_FederationStates_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Full folder state name for your body text.
        /// </summary>
        public static string Enum_FolderViewStateNames_Full {
            get {
                return ResourceManager.GetString("Enum_FolderViewStateNames_Full", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Retrieve the full folder contents for your body text.
        /// </summary>
        public static string Enum_FolderViewStateNames_Full_Switch {
            get {
                return ResourceManager.GetString("Enum_FolderViewStateNames_Full_Switch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Live folder state name for your body text.
        /// </summary>
        public static string Enum_FolderViewStateNames_Live {
            get {
                return ResourceManager.GetString("Enum_FolderViewStateNames_Live", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Retrieve the live folder contents for your body text.
        /// </summary>
        public static string Enum_FolderViewStateNames_Live_Switch {
            get {
                return ResourceManager.GetString("Enum_FolderViewStateNames_Live_Switch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Recommended category name for your body text.
        /// </summary>
        public static string Enum_HelpItemCategoryNames_Recommended {
            get {
                return ResourceManager.GetString("Enum_HelpItemCategoryNames_Recommended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Search result category name for your body text.
        /// </summary>
        public static string Enum_HelpItemCategoryNames_SearchResult {
            get {
                return ResourceManager.GetString("Enum_HelpItemCategoryNames_SearchResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Cancelled for item mail item status for your body text.
        /// </summary>
        public static string Enum_LfsMailItemStatus_Cancelled {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Cancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Committing for item mail item status for your body text.
        /// </summary>
        public static string Enum_LfsMailItemStatus_Committing {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Committing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns the Created for item mail item status for your body text.
        /// </summary>
        public static string Enum_LfsMailItemStatus_Created {
            get {
                return ResourceManager.GetString("Enum_LfsMailItemStatus_Created", resourceCulture);
            }
        }
    }
}
