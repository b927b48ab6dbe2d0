using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Storage-facing contract for archived mail. Most lookups take a ClientSessionId and an
    /// account address, and per the existing docs a null or empty address falls back to the
    /// caller's primary account. Implementations should keep that fallback so callers can pass null
    /// safely.
    /// </summary>
    public interface IMailRepository
    {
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
        /// <param name="sessionId">The user's session ID that the request is targetted towards.</param>
        /// <param name="accountAddress">The address of the users account, if null or empty the calling user's primary account address will be used.</param>
        /// <param name="mtoken">mToken that identifies the message. This should have been obtained from a previous call to QueryArchive.</param>
        /// <returns>Returns the items requested</returns>
        /// 
        MailMessage GetMessageDetailByMToken(ClientSessionId sessionId, string accountAddress, string mtoken);

        /// <summary>
        /// Gets the specified MailMessage detail.      
        /// </summary>
        /// <param name="sessionId">The user's session ID that the request is targetted towards.</param>
        /// <param name="accountAddress">The address of the users account, if null or empty the calling user's primary account address will be used.</param>
        /// <param name="messageSmashOrXToken">smash token that identifies the message.</param>
        /// <param name="messageDate">Message date to allow the correct partition to be selected.</param>
        /// <returns>Returns the items requested</returns>
        /// 
        MailMessage GetMessageDetailByStubToken(ClientSessionId sessionId, string accountAddress, string messageSmashOrXToken, DateTime messageDate);

        /// <summary>
        /// Gets the specified MailMessage detail.      
        /// </summary>
        /// <param name="mailXSmash"></param>
        /// <param name="culture"></param>
        /// <returns>Returns the items requested</returns>
        /// 
        MailMessage GetMailMessageBySmash(MailXSmash mailXSmash, string culture);

        /// <summary>
        /// Gets the Metadata for a batch of MailMessages.
        /// </summary>
        /// <param name="sessionId">The user's session ID that the request is targetted towards. This is required in setting up the viewing session.</param>
        /// <param name="messageIdList">List of message IDs that point to the messages in the archive.</param>
        /// <param name="previewSize">Size of the preview.</param>
        /// <returns>Returns the items requested</returns>
        /// 
        IEnumerable<MailMessage> GetBatchMessageDetail(ClientSessionId sessionId, IEnumerable<string> messageIdList, int previewSize);
        /// <summary>
        /// Gets the body of an email in the archive.
        /// </summary>
        /// <param name="sessionId">The user's session ID that the request is targetted towards. This is required in setting up the viewing session.</param>
        /// <param name="accountAddress">The account address to lookup the message in.</param>
        /// <param name="mtoken">Unique identifier for the message.</param>
        /// <param name="bodyType"><see cref="BodyType"/> Click to see definition</param>
        /// <returns>String representing the body</returns>
        /// 
        string GetMessageBody(ClientSessionId sessionId, string accountAddress, string mtoken, BodyType bodyType);
        /// <summary>
        /// Downloads the physical MIME message body.
        /// </summary>
        /// <param name="accountAddress">The account address.</param>
        /// <param name="attachmentId">The attachment id.</param>
        /// <param name="isEncrypted">if set to <c>true</c> we are dealing with an encrypted item (other Scheme) which requires different handling</param>
        /// <returns>Returns a System.IO.Stream containing the data requested.</returns>
        Stream DownloadMessageAttachment(string accountAddress, string attachmentId, bool isEncrypted = false);

        /// <summary>
        /// Download data into a MailMessage object (includes encoding the binary content of the attachment as Base64). 
        /// </summary>
        /// <param name="accountAddress">The users account address in Evrania</param>
        /// <param name="attachmentId">The message attachment id.</param>
        /// <returns></returns>
        MailMessage DownloadRfcAttachment(string accountAddress, string attachmentId);

        /// <summary>
        /// Reads the attachment chunk.
        /// </summary>
        /// <param name="accountAddress">The account address.</param>
        /// <param name="attachmentId">The attachment id.</param>
        /// <param name="buffer">The buffer.</param>
        /// <param name="start">The start.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        int ReadAttachmentChunk(string accountAddress, string attachmentId, byte[] buffer, int start, int offset, int count);

        /// <summary>
        /// Upload Message body to the repository using chunked upload.
        /// </summary>
        /// <param name="sha256">SHA256 of data to upload (for verification).</param>
        /// <param name="size">Size of data to upload.</param>
        /// <param name="bodyStream">Stream containing the body data to upload.</param>
        /// <returns>mToken identifying the message body.</returns>
        string UploadMessageBody(string sha256, long size, Stream bodyStream);


        /// <summary>
        /// Upload Message attachment to the respozitory using chunked upload.
        /// </summary>
        /// <param name="sha256">SHA256 of data to upload (for verification).</param>
        /// <param name="size">Size of data to upload.</param>
        /// <param name="attachmentStream">Stream containing the attachment data to upload.</param>
        /// <returns>mToken identifying the attachment.</returns>
        string UploadMessageAttachment(string sha256, long size, Stream attachmentStream);
        
        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="from">The from.</param>
        /// <param name="sender"></param>
        /// <param name="subject">The subject.</param>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The BCC.</param>
        /// <param name="extraHeaders">The headers.</param>
        /// <param name="plainTextToken">The plain text token.</param>
        /// <param name="htmlTextToken">The HTML text token.</param>
        /// <param name="attachmentTokens">The attachments.</param>
        /// <param name="importance">The importance.</param>
        /// <param name="conversationThreadId">The conversation thread id.</param>
        /// <param name="requestDeliveryReportTo">Email to notify of delivery or failure (MTFA).</param>
        /// <param name="requestReadReceiptTo">Email to to request a return receipt from (MTFA).</param>
        /// <returns>Return code from the send service.</returns>
        string SendMessage(MailAddress from, MailAddress sender, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, string plainTextToken, string htmlTextToken, IEnumerable<MailAttachment> attachmentTokens,
          MessageImportance importance = default(MessageImportance), string conversationThreadId = null, string requestDeliveryReportTo = null, string requestReadReceiptTo = null);

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="from">The address that the message is from.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="to">To.</param>
        /// <param name="cc">The cc.</param>
        /// <param name="bcc">The bcc.</param>
        /// <param name="extraHeaders">The headers.</param>
        /// <param name="body">The body.</param>
        /// <param name="bodyType">Type of the body.</param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="importance">The importance.</param>
        /// <param name="conversationThreadId">The conversation thread id.</param>
        /// <param name="requestDeliveryReportTo">Email to notify of delivery or failure (MTFA).</param>
        /// <param name="requestReadReceiptTo">Email to to request a return receipt from (MTFA).</param>
        /// <returns>Return code from the send service.</returns>
        string SendMessage(MailAddress from, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, string body, BodyType bodyType, IEnumerable<MailAttachment> attachments,
          MessageImportance importance = default(MessageImportance), string conversationThreadId = null, string requestDeliveryReportTo = null, string requestReadReceiptTo = null);
        
        
        /// <summary>
        /// Tries the resolve ledn.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="ledn">The ledn.</param>
        /// <returns></returns>
        string TryResolveLedn(ClientSessionId sessionId, string ledn);
    }
}
