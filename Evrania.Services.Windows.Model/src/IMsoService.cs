using System;
using System.IO;
using Evrania.Services.Windows.Interfaces.Data;
using System.Collections.Generic;
using System.Net;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using System.Collections.Specialized;
using Evrania.Services.Windows.Model.LargeFileSend;

namespace Evrania.Services.Windows.Model
{


    /// <summary>
    /// Main client contract for the remote mail service. It is IDisposable, so whoever creates an
    /// instance owns its disposal. Token, AuthState and IsOnline are mutable shared state that
    /// calls such as CheckServiceOnline may change.
    /// </summary>
    public interface IMsoService : IDisposable
    {
        #region Properties

        /// <summary>
        /// Configured mailbox
        /// </summary>
        string MailboxName { get; set; }

        /// <summary>
        /// Account Code - may not be initialised until login/authenticatin
        /// </summary>
        string AccountCode { get; set; }

        /// <summary>
        /// Proxy to use
        /// </summary>
        WebProxy Proxy { set; }

        /// <summary>
        /// Endpoint URI
        /// </summary>
        Uri EndpointAddress { get; set; }

        /// <summary>
        /// Security Token
        /// </summary>
        string Token { get; set; }

        /// <summary>
        /// Authentication Method Used
        /// </summary>
        AuthMethodType TokenAuthMethodType { get; }

        /// <summary>
        /// Current state of authentication
        /// </summary>
        AuthState AuthState { get; set; }

        /// <summary>
        /// Last time service was called
        /// </summary>
        DateTime LastCallTimeUtc { get; set; }

        /// <summary>
        /// Boolean to determine if service is online
        /// </summary>
        bool IsOnline { get; set; }        
        #endregion

        /// <summary>
        /// Registers this device for the given platform and product key. The persistence store is
        /// passed in so the returned UserEnvironment can be tied to local storage.
        /// </summary>
        UserEnvironment RegisterDevice(Platform platform, ProductKey productKey, IPersistence persistence);

        /// <summary>
        /// Capability set for the client, settable so that it can be assigned after registration or
        /// sign-in.
        /// </summary>
        ClientCapability[] Capabilities { get; set; }


        /// <summary>
        /// Returns the current continuity event, if any, for the signed-in account.
        /// </summary>
        ContinuityEvent GetCurrentContinuityEvent();

        /// <summary>
        /// Returns the white list/block list  
        /// </summary>
        /// <param name="accountAddress">white list/block list owner</param>
        /// <param name="blockTypesFilter">list of block types to filter on, if empty will return all types</param>
        /// <returns>list of white list/block list</returns>

        IEnumerable<ManagedSource> GetAllWhiteList(string accountAddress, params BlockType[] blockTypesFilter);

        /// <summary>
        /// Adds white list/block list  
        /// </summary>
        /// <param name="accountAddress">white list/block list owner</param>
        /// <param name="entries">list of White list/Block list entries to add</param>      
        /// <returns>list of added white list/block list</returns>

        IEnumerable<ManagedSource> AddWhiteListEntries(string accountAddress, IEnumerable<ManagedSource> entries);

        /// <summary>
        /// Adds a new White List entry
        /// </summary>
        /// <param name="accountAddress">white list owner</param>
        /// <param name="entry">White List entry to add</param>
        /// <returns>new White List entry inc. id</returns>
        ManagedSource AddWhiteListEntry(string accountAddress, ManagedSource entry);


        /// <summary>
        /// Deletes the white list entries.  
        /// </summary>
        /// <param name="accountAddress">white list owner</param>
        /// <param name="entryIds">the list of item id's</param>
        void DeleteWhiteListEntries(string accountAddress, IEnumerable<string> entryIds);

        /// <summary>
        /// Deletes white list entry.  
        /// </summary>
        /// <param name="accountAddress">white list owner</param>
        /// <param name="entryId">item id</param>
        void DeleteWhiteListEntry(string accountAddress, string entryId);


        /// <summary>
        /// Gets items on the Personal Hold Queue
        /// </summary>
        /// <param name="accountAddress">The address of the user whose holds we want to access.</param>
        /// <param name="pageSize">Number of items to fetch. If 0 will return unpaged results.</param>
        /// <param name="nextPageToken">The token for the page to fetch. If null or empty gets the first page</param>
        /// <returns>All matching messages.</returns>        
        HoldQueueItemResult GetPersonalOnHoldItems(string accountAddress, int pageSize, string nextPageToken);

        /// <summary>
        /// Gets items on the Moderated Hold Queue
        /// </summary>
        /// <param name="accountAddress">The address of the user whose holds we want to access.</param>
        /// <param name="pageSize">Number of items to fetch. If 0 will return unpaged results.</param>
        /// <param name="nextPageToken">The token for the page to fetch. If null or empty gets the first page</param>
        /// <returns>All matching messages.</returns>        
        HoldQueueItemResult GetModeratedOnHoldItems(string accountAddress, int pageSize, string nextPageToken);

        /// <summary>
        /// Releases items from Hold Queue (Personal or Moderated).
        /// </summary>
        /// <param name="tokens">An collection of x-tokens identifying the messages</param>
        void ReleaseHoldQueueItems(IEnumerable<string> tokens);


        /// <summary>
        /// Rejects items from Hold Queue without specifying the reason for rejection.
        /// </summary>
        /// <param name="tokens">An collection of x-tokens identifying the messages</param>
        /// <param name="notify">If set to <c>true</c> notify sender of rejected message.</param>
        void RejectHoldQueueItems(IEnumerable<string> tokens, bool notify);

        /// <summary>
        /// Rejects items from Hold Queue and specifies the reason for rejection.
        /// </summary>
        /// <param name="tokens">An collection of x-tokens identifying the messages</param>
        /// <param name="reason">Reason for rejection</param>
        /// <param name="narrative">Narrative for rejection/additional information</param>
        /// <param name="notify">If set to <c>true</c> notify sender of rejected message.</param>
        void RejectHoldQueueItemsWithReason(IEnumerable<string> tokens, string reason, string narrative, bool notify);

        /// <summary>
        /// Gets a list of stationery policies
        /// </summary>
        /// <returns>All stationery policies.</returns>
        IEnumerable<Policy> GetStationeryPolicies();

        /// <summary>
        /// Gets a list of policies to be used for attaching documents to Secure Message
        /// </summary>
        /// <returns>All document policies.</returns>
        IEnumerable<Policy> GetDocumentPolicies();

        /// <summary>
        /// Two queries over the same result type; which policies each one returns is decided by the
        /// implementation.
        /// </summary>
        IEnumerable<SecureMessagePolicy> GetSecureMessagePolicies();
        IEnumerable<SecureMessagePolicy> GetAllSecureMessagePolicies();

        /// <summary>
        /// Looks up secure message detail either by smash or by message id.
        /// </summary>
        SecureMessageDetail GetSecureMessageDetail(MailXSmash mailXSmash);
        SecureMessageDetail GetSecureMessageDetailFromId(string messageId);

        /// <summary>
        /// The number of days to extend by is passed as a string, not as an int.
        /// </summary>
        void ExtendSecureMessageExpiryDate(string messageId, string days);

        /// <summary>
        /// The new expiry date must be a string in ISO 8601 form, as the parameter name requires.
        /// </summary>
        void SetSecureMessageExpiryDate(string messageId, string dateInIso8601);

        /// <summary>
        /// Recalls the sent secure message with this id.
        /// </summary>
        void RecallSecureMessage(string messageId);

        /// <summary>
        /// Gets items in an archive folder - used to populate the 'Online Archive View' in Outlook.
        /// </summary>
        /// <param name="accountAddress">The address of the users account, if null or empty the calling user's primary account address will be used.</param>
        /// <param name="folderKind">Determines which archive folder will be returned.</param>
        /// <param name="nextPageMetadata"></param>
        /// <param name="culture"></param>
        /// <returns>Returns the items requested</returns>
        OnlineItemsResult ViewOnlineFolder(string accountAddress, OnlineFolderKind folderKind, NextPageMetadata nextPageMetadata, string culture);

        /// <summary>
        /// Gets sent Secure Messages.
        /// </summary>
        /// <param name="nextPageMetadata"></param>
        /// <returns>Returns the items requested</returns>
        /// 
        OnlineItemsResult GetSecureMessageSentItems(NextPageMetadata nextPageMetadata);

        /// <summary>
        /// Gets the specified MailMessage detail.      
        /// </summary>
        /// <param name="accountAddress">The address of the users account, if null or empty the calling user's primary account address will be used.</param>
        /// <param name="messageId">mToken that identifies the message. This should have been obtained from a previous call to QueryArchive.</param>
        /// <returns>Returns the items requested</returns>
        MailMessage GetMessageDetail(string accountAddress, string messageId);

        /// <summary>
        /// Gets message delivery info
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="recipient"></param>
        /// <returns></returns>
        DeliveryMetadata GetDeliveryMetadata(string messageId, string recipient);

        /// <summary>
        /// Gets the Metadata for a batch of mails
        /// </summary>
        /// <param name="messageIdList">List of IDs representing messages that should be included in the results.</param>
        /// <param name="previewSize">The amount of characters to include in the preview.</param>
        /// <returns></returns>
        IEnumerable<MailMessage> GetBatchMessageDetail(IEnumerable<string> messageIdList, int previewSize);

        /// <summary>
        /// The message date is passed alongside the token, which is consistent with the repository
        /// contract using it to select a partition.
        /// </summary>
        MailMessage GetStubbedMessageDetail(string accountAddress, string messageSmashOrXToken, DateTime messageDate);
        /// <summary>
        /// The culture string is passed through for localised results.
        /// </summary>
        MailMessage GetMailMessageBySmash(MailXSmash mailXSmash, string culture);


        /// <summary>
        /// Gets the actual body of an email from Evrania
        /// </summary>
        /// <param name="accountAddress">The account address for the user we're grabbing a message for.</param>
        /// <param name="messageId">The mToken used to identify the message.</param>
        /// <param name="bodyType">The BodyType - currently represents encoded format (HTML/TEXT)</param>
        /// <param name="bodyExists">OUT Boolean indicating whether the body exists in Evrania or was not modified (304).</param>
        /// <returns>The message body as the type specified</returns>
        string GetMessageBody(string accountAddress, string messageId, BodyType bodyType, out bool bodyExists);


        /// <summary>
        /// Downloads the physical MIME message body.
        /// </summary>
        /// <param name="accountAddress">The account address.</param>
        /// <param name="attachmentId">The attachment id.</param>
        /// <returns>Returns a System.IO.Stream containing the data requested.</returns>
        Stream DownloadMessageAttachment(string accountAddress, string attachmentId);

        /// <summary>
        /// Unlike IMailRepository.DownloadRfcAttachment, this returns the content as a string
        /// rather than a MailMessage.
        /// </summary>
        string DownloadRfcAttachment(string accountAddress, string attachmentId);

        /// <summary>
        /// Returns the raw message as a string.
        /// </summary>
        string DownloadRawMessage(string accountAddress, string messageId);

        /// <summary>
        /// Uploads the file to the repository.
        /// </summary>
        /// <param name="sha256">The SHA256 token for the content uploaded.</param>
        /// <param name="size">The size of the content uploaded.</param>
        /// <param name="content">The content stream to upload.</param>
        /// <returns>An auth token that forms part of a request header in subsequent communication with the SmartSend service</returns>
        string UploadFile(string sha256, long size, Stream content);

        /// <summary>
        /// Finds the last message id before the date. Its result is the kind of value
        /// GetContinuityTokens takes as lastMessageId, which suggests they are used as a pair for
        /// paging.
        /// </summary>
        string GetLastMessageIdBefore(string accountAddress, DateTime date);
        /// <summary>
        /// Returns one page of continuity tokens that follow lastMessageId.
        /// </summary>
        ContinuityTokenPage GetContinuityTokens(string accountAddress, string lastMessageId);



        /// <summary>
        /// Token-based send: the bodies and attachments are referenced by tokens from earlier
        /// uploads rather than sent inline.
        /// </summary>
        string SendMessage(MailAddress from, MailAddress sender, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, string plainTextToken, string htmlTextToken, IEnumerable<MailAttachment> attachmentTokens);

        /// <summary>
        /// Change Password
        /// </summary>
        /// <param name="currentPassword">the current password</param>
        /// <param name="newPassword">the new password to set</param>
        void ChangePassword(string currentPassword, string newPassword);

        /// <summary>
        /// The query is passed as an XML string. nextPageMetadata selects which page of results
        /// comes back.
        /// </summary>
        QueryResult Search(string xmlQuery, NextPageMetadata nextPageMetadata);
        /// <summary>
        /// Same query shape as Search, but applied to secure messages.
        /// </summary>
        QueryResult SearchSecureMessages(string xmlQuery, NextPageMetadata nextPageMetadata);

        /// <summary>
        /// Gets the saved searches.
        /// </summary>
        /// <returns></returns>
        IEnumerable<RetainedQuery> GetSavedSearches();

        /// <summary>
        /// Saves the query under the given name and returns the stored RetainedQuery.
        /// </summary>
        RetainedQuery AddSavedSearch(string name, string query);

        /// <summary>
        /// Deletes the saved search with this id.
        /// </summary>
        void DeleteSavedSearch(string id);

        /// <summary>
        /// Recent contacts, as opposed to GetContacts, which filters by a ContactQuery.
        /// </summary>
        IEnumerable<MailAddress> GetRecentContacts();
        /// <summary>
        /// Returns contacts matching the ContactQuery.
        /// </summary>
        IEnumerable<MailAddress> GetContacts(ContactQuery contactQuery);

        /// <summary>
        /// Reports messages identified by smash as spam. ReportAsSpamWithTokens does the same for
        /// message tokens.
        /// </summary>
        void ReportAsSpam(IEnumerable<MailXSmash> spams, ReportSpamType reportSpamType, string recipientAddress);

        /// <summary>
        /// Token-based variant of ReportAsSpam.
        /// </summary>
        void ReportAsSpamWithTokens(IEnumerable<string> messageTokens, ReportSpamType reportSpamType, string recipientAddress);

        /// <summary>
        /// Resolves the email addresses specified by the list of ledn's.
        /// </summary>
        /// <param name="ledns"></param>
        /// <returns></returns>
        NameValueCollection ResolveLedns(IEnumerable<string> ledns);

        /// <summary>
        /// Gets Smart Folders that are supported by the server
        /// </summary>
        /// <returns>An enumerable list of SmartFolder instances</returns>
        IEnumerable<SmartFolder> GetSmartFolders(string emailAddress);


        /// <summary>
        /// Checks if the Service is online. If not the IsOnline property will be set to false.
        /// </summary>
        /// <param name="checkAuthentication">if set to <c>true</c> [check authentication].</param>
        void CheckServiceOnline(bool checkAuthentication);

        /// <summary>
        /// Gets the complete folder tree. (Used to sync/check the structure of the local folder tree with what is present on the server)
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="archive">if set to <c>true</c> [archive]. If <c>false</c> simply return all the folders without the message batches</param>
        /// <returns></returns>
        ArchiveFoldersFolderResult GetCompleteFolderTree(string user, bool archive);
        /// <summary>
        /// Gets the archive folders folders within a parent.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="archive">if set to <c>true</c> [archive].</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="depth">The depth.</param>
        /// <returns></returns>
        ArchiveFoldersFolderResult GetArchiveFolders_Folders(string emailAddress, bool archive, string parentId, long depth);
        /// <summary>
        /// Gets the archive folders messages within a folder.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="archive">if set to <c>true</c> [archive].</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <param name="sortField">The sort field.</param>
        /// <returns></returns>
        ArchiveFoldersMessageResult GetArchiveFoldersMessages(string emailAddress, bool archive, string parentId, long offset, long count, ArchiveFoldersMessageSortField sortField);

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="repositoryId">The repository id.</param>
        /// <param name="from">The address that this message is from.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="to">Addresses that this message is to be sent to.</param>
        /// <param name="cc">Addresses that this message is to be copied to.</param>
        /// <param name="bcc">Copies should be made to these addresses, however no indication of this will appear on the headers of the email.</param>
        /// <param name="extraHeaders">The additional header values to apply.</param>
        /// <param name="plainText">The plain text body of the email.</param>
        /// <param name="htmlText">The HTML body of the email.</param>
        /// <param name="attachments">Collection containing the attachments to be included in the message.</param>
        /// <param name="largeFiles">Collection containing the large files to be included in the message.</param>
        /// <param name="largeFileExpiryDate">Date and time represeting when the large file link to download the large fil will expire.</param>
        /// <param name="lfsPackage">Name of the large file package.</param>
        /// <param name="dateSent">OUT parameter to return the date the message was sent.</param>
        /// <returns>Unique compact token representing this outgoing message.</returns>

        string SendLargeFileMessage(long repositoryId, MailAddress from, MailAddress sender, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, string plainText, string htmlText, IEnumerable<ILargeFileAttachment> attachments, IEnumerable<ILargeFileAttachment> largeFiles,
                                        LfsMetaData metaData, DateTime largeFileExpiryDate, string lfsPackage, out string dateSent, out bool operationCompleted);

        /// <summary>
        /// Gets the large file sends that the user has initiated.
        /// </summary>
        /// <param name="mySends">The large file sends.</param>
        void GetMyLFS(out LfsSentItem[] mySends);

        /// <summary>
        /// Expires the large file that the user has initiated.
        /// </summary>
        /// <param name="id">The message token.</param>
        void ExpireLFS(string id);

        /// <summary>
        /// Extends the large file that the user has initiated.
        /// </summary>
        /// <param name="id">The message token.</param>
        /// <param name="expiryDate">The new expiry date.</param>
        void ExtendLFS(string id, DateTime expiryDate);


        /// <summary>
        /// Uploads the chunk.
        /// </summary>
        /// <param name="fileSha256">The file SHA256.</param>
        /// <param name="chunkSha256">The chunk SHA256.</param>
        /// <param name="chunkSize">Size of the chunk.</param>
        /// <param name="chunkContent">Content of the chunk.</param>
        void UploadChunk(string fileSha256, string chunkSha256, long chunkSize, Stream chunkContent);

        /// <summary>
        /// Commits the chunks.
        /// </summary>
        /// <param name="fileSha256">The file sha256.</param>
        /// <param name="fileSize">Size of the file.</param>
        /// <param name="chunks">The chunks.</param>
        /// <returns>System.String.</returns>
        string CommitChunks(string fileSha256, long fileSize, string[] chunks, out bool operationCompleted);

        /// <summary>
        /// Determines whether [is chunks complete] [the specified file sha256].
        /// </summary>
        /// <param name="mToken">The message token.</param>
        /// <param name="fileSha256">The file sha256.</param>
        /// <param name="fileSize">Size of the file.</param>
        /// <param name="chunks">The chunks.</param>
        /// <returns><c>true</c> if [is chunks complete] [the specified file sha256]; otherwise, <c>false</c>.</returns>
        bool ConfirmChunks(string mToken, string fileSha256, long fileSize, string[] chunks);


        /// <summary>
        /// Determines whether the send process has completed.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <returns><c>true</c> if complete; otherwise, <c>false</c>.</returns>
        bool SendHasCompleted(string messageId, out bool failed);

        /// <summary>
        /// Gets the user profile.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns></returns>
        UserProfile[] GetBasicUserProfile(string[] emailAddress);

        /// <summary>
        /// Lists the branding items in the named branding set.
        /// </summary>
        IEnumerable<BrandingItem> GetBrandingItems(string brandingSetName);

        /// <summary>
        /// Returns the image for one branding item as raw bytes.
        /// </summary>
        byte[] GetBrandingImage(string brandingSetName, BrandingItem brandingItem);

        /// <summary>
        /// Rejected and bounced lists page with pageSize and a next-page token, like the hold-queue
        /// calls. For those calls, a pageSize of 0 means unpaged and an empty token means the first
        /// page.
        /// </summary>
        RejectionItemsResult GetRejectedMessages(string emailAddress, int pageSize, string nextPageToken);
        BouncedItemsResult GetBouncedMessages(string emailAddress, int pageSize, string nextPageToken);
        /// <summary>
        /// Returns the password rules.
        /// </summary>
        PasswordRules GetPasswordRules();
        /// <summary>
        /// Pages by a start row and a limit, not by a token.
        /// </summary>
        IEnumerable<ManagedSource> GetTrustedSenders(string accountAddress, int startrow, int limit);
        /// <summary>
        /// Add and remove both return a TrustedSenderResult, so the caller checks the outcome
        /// itself.
        /// </summary>
        TrustedSenderResult AddTrustedSender(string emailAddress, string trustedEmail);
        TrustedSenderResult RemoveTrustedSender(string emailAddress, string trustedEmail);

        /// <summary>
        /// Sends the feedback.
        /// </summary>
        /// <param name="feedback">The feedback.</param>
        bool SendFeedback(UserFeedback feedback);

        /// <summary>
        /// Requests the cloud password reset.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns></returns>
        RequestResetCloudPasswordResultData RequestCloudPasswordReset(string emailAddress);

        /// <summary>
        /// Validates the captcha cloud password reset.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="prevToken">The previous token to use in the request.</param>
        /// <param name="captcha">The captcha text.</param>
        /// <returns></returns>
        ValidateCaptchaResetCloudPasswordResultData ValidateCaptchaCloudPasswordReset(string emailAddress, string prevToken, string captcha);

        /// <summary>
        /// Sends the notification reset cloud password.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="prevToken">The previous token to use in the request.</param>
        /// <param name="passwordResetOption">The password reset option to use to send the reset code.</param>
        /// <returns></returns>
        SendNotificationResetPasswordResultData SendNotificationResetCloudPassword(string emailAddress, string prevToken, string passwordResetOption);

        /// <summary>
        /// Sends the confirmation reset cloud password.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="prevToken">The previous token to use in the request.</param>
        /// <param name="resetCode">The reset code that was entered by the user.</param>
        /// <returns></returns>
        SendConfirmationResetCloudPasswordResultData SendConfirmationResetCloudPassword(string emailAddress, string prevToken, string resetCode);

        /// <summary>
        /// Resets the cloud password.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="prevToken">The previous token to use in the request.</param>
        /// <param name="resetCode">The reset code entered by the user. If left null then the user has used Okta and did not send a reset code.</param>
        /// <param name="newPassword">The new password.</param>
        /// <returns></returns>
        ResetPasswordResultData ResetCloudPassword(string emailAddress, string prevToken, string resetCode, string newPassword);
    }

    /// <summary>
    /// Renews a session token from cached auth methods. Per its doc it returns an empty string on
    /// failure, with the reason in state. seenInIaDomain is nullable, allowing a tri-state value.
    /// </summary>
    public interface IMsoServiceAuthenticator
    {
        /// <summary>
        /// Renews the token.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="serviceEndpoint">The service endpoint.</param>
        /// <param name="methods">The methods.</param>
        /// <param name="state">Auth State result.</param>
        /// <returns>a token if successful, an empty string otherwise</returns>
        string RenewToken(ClientSessionId sessionId, Uri serviceEndpoint,
            IEnumerable<CachedAuthMethod> methods, bool? seenInIaDomain, out AuthState state);
    }
}
