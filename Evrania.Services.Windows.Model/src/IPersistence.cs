using System;
using System.Collections.Generic;
using System.Linq;

using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Model.LargeFileSend;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Local store for the client's data, keyed by ClientSessionId. It carries a schema version
    /// through IVersionedPersistence and is IDisposable.
    /// </summary>
    public interface IPersistence : IVersionedPersistence, IDisposable
    {
        #region Authentication Caching

        /// <summary>
        /// gets the cached authentication.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="authMethod">The auth method.</param>
        /// <returns>CachedAuthMethod</returns>
        CachedAuthMethod GetCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod);

        /// <summary>
        /// gets the cached authentication.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <returns>List of CachedAuthMethod</returns>
        IEnumerable<CachedAuthMethod> GetCachedAuth(ClientSessionId sessionId);

        /// <summary>
        /// Sets the cached authentication.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="data">The data.</param>
        void SetCachedAuth(ClientSessionId sessionId, CachedAuthMethod data);

        /// <summary>
        /// Deletes the cached authentication.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="authMethod">The auth method.</param>
        void DeleteCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod);

        /// <summary>
        /// Deletes the cached authentication.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        void DeleteAllCachedAuth(ClientSessionId sessionId);
        #endregion

        #region MailMessages

        /// <summary>
        /// Caches the mail message.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        long CacheMailMessage(ClientSessionId sessionId, MailMessage message);

        /// <summary>
        /// Gets the cached mail message.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mesageId">The message id.</param>
        /// <returns></returns>
        MailMessage GetCachedMailMessage(ClientSessionId sessionId, long mesageId);

        /// <summary>
        /// Gets the cached mail message - by mToken
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mtoken">The mtoken.</param>
        /// <returns></returns>
        MailMessage GetCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken);

        /// <summary>
        /// Gets the cached mail message - by smashToken
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="stubToken">The stub token.</param>
        /// <returns></returns>
        MailMessage GetCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken);

        /// <summary>
        /// Deletes the cached mail message.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="messageId">The message id.</param>
        void DeleteCachedMailMessage(ClientSessionId sessionId, long messageId);

        /// <summary>
        /// Deletes the cached mail message.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mtoken">The mtoken.</param>
        void DeleteCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken);

        /// <summary>
        /// Deletes the cached mail message.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="stubToken">The stub token.</param>
        void DeleteCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken);

        /// <summary>
        /// Gets the cached mail message body.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mtoken">The mtoken.</param>
        /// <param name="bodyType">Type of the body.</param>
        /// <param name="fallback">if set to <c>true</c> [fallback].</param>
        /// <returns></returns>
        string GetCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, bool fallback = true);

        /// <summary>
        /// Assigns the cached mail message body.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="messageId">The message id.</param>
        /// <param name="bodyType">Type of the body.</param>
        /// <param name="bodyText">The body text.</param>
        void AssignCachedMailMessageBody(ClientSessionId sessionId, long messageId, BodyType bodyType, string bodyText);

        /// <summary>
        /// Assigns the cached mail message body.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mtoken">The mtoken.</param>
        /// <param name="bodyType">Type of the body.</param>
        /// <param name="bodyText">The body text.</param>
        void AssignCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, string bodyText);

        /// <summary>
        /// Gets the cached mail message attachment.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mapiId">The MAPI id.</param>
        /// <returns></returns>
        MailAttachment GetCachedAttachment(ClientSessionId sessionId, Guid mapiId);

        /// <summary>
        /// Gets the cached mail message body info.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mtoken">The mtoken.</param>
        /// <param name="hasTextBody">if set to <c>true</c> [has text body].</param>
        /// <param name="hasHtmlBody">if set to <c>true</c> [has HTML body].</param>
        void GetCachedMailMessageBodyInfo(ClientSessionId sessionId, string mtoken, out bool hasTextBody, out bool hasHtmlBody);
        #endregion

        #region Options

        #region User Environment
        /// <summary>
        /// Sets the user environemnt.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="environment">The environment.</param>
        void SetUserEnvironemnt(ClientSessionId sessionId, UserEnvironment environment);

        /// <summary>
        /// Gets the user environment.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <returns></returns>
        UserEnvironment GetUserEnvironment(ClientSessionId sessionId);

        /// <summary>
        /// Gets all client session ids.
        /// </summary>
        /// <returns>List of client session ids.</returns>
        IEnumerable<ClientSessionId> GetAllClientSessionIds();
        #endregion

        #region User Environment Option

        /// <summary>
        /// Gets the user option.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        string GetUserOption(ClientSessionId sessionId, string key);

        /// <summary>
        /// Sets the user option.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        void SetUserOption(ClientSessionId sessionId, string key, string value);
        #endregion


        #region Misc Options

        /// <summary>
        /// Gets the option.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        string GetGlobalOption(string key, string defaultValue);


        /// <summary>
        /// Sets the global option.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        void SetGlobalOption(string key, string value);
        #endregion
        #endregion

        #region Smash Support stuff
        /// <summary>
        /// Resolves the legacy DN.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="ldn">The ldn.</param>
        /// <returns></returns>
        string ResolveLegacyDn(ClientSessionId sessionId, string ldn);

        /// <summary>
        /// Caches the legacy DN.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="ldn">The ldn.</param>
        /// <param name="smtpAddress">The SMTP address.</param>
        void CacheLegacyDn(ClientSessionId sessionId, string ldn, string smtpAddress);

        /// <summary>
        /// Saves the smashes.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="areContinuitySmashes">if set to <c>true</c> [are continuity smashes].</param>
        /// <param name="smashes">The smashes.</param>
        /// <returns></returns>
        int SaveSmashes(ClientSessionId sessionId, bool areContinuitySmashes, IEnumerable<string> smashes);

        /// <summary>
        /// Gets the smash info.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="smash">The smash.</param>
        /// <returns></returns>
        SmashInfo GetSmashInfo(ClientSessionId sessionId, string smash);

        /// <summary>
        /// Deletes the smash.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="smash">The smash.</param>
        void DeleteSmash(ClientSessionId sessionId, string smash);

        /// <summary>
        /// Deletes all smashes.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        void DeleteAllSmashes(ClientSessionId sessionId);
        #endregion

        #region RetainedSearches
        /// <summary>
        /// Gets the retained searches.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailbox">The mailbox.</param>
        /// <param name="idPrefix">The id prefix.</param>
        /// <returns></returns>
        IEnumerable<RetainedQuery> GetRetainedSearches(ClientSessionId sessionId, string mailbox, string idPrefix);

        /// <summary>
        /// Gets the retained search.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="searchId">The search id.</param>
        /// <param name="idPrefix">The id prefix.</param>
        /// <returns></returns>
        RetainedQuery GetRetainedSearch(ClientSessionId sessionId, long searchId, string idPrefix);

        /// <summary>
        /// Saves the retained search.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailbox">The mailbox.</param>
        /// <param name="name">The name.</param>
        /// <param name="queryXml">The query XML.</param>
        /// <returns></returns>
        long SaveRetainedSearch(ClientSessionId sessionId, string mailbox, string name, string queryXml);

        /// <summary>
        /// Deletes the retained search.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="searchId">The search id.</param>
        void DeleteRetainedSearch(ClientSessionId sessionId, long searchId);

        /// <summary>
        /// Deletes all retained searches.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailbox">The mailbox.</param>
        void DeleteAllRetainedSearches(ClientSessionId sessionId, string mailbox);
        #endregion

        #region Large File Sends
        /// <summary>
        /// Returns the large file messages for the session that have not yet been sent.
        /// </summary>
        IEnumerable<ILargeFileMessage> LoadUnsentLargeFileMessages(ClientSessionId sessionId);


        /// <summary>
        /// Saves the large file message.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="message">The message.</param>
        /// <returns>The data store ID for the large file message.</returns>
        long SaveLargeFileMessage(ClientSessionId sessionId, ILargeFileMessage message);


        /// <summary>
        /// Deletes the large file message.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="messageId">The message id.</param>
        void DeleteLargeFileMessage(ClientSessionId sessionId, long messageId);

        /// <summary>
        /// Updates the large file message, it has started sending.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="message">The message to update in the data store.</param>
        void UpdateLargeFileMessageAsSending(ClientSessionId sessionId, ILargeFileMessage message);

        /// <summary>
        /// Updates the large file message, it has successfully sent.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="message">The message to update in the data store.</param>
        void UpdateLargeFileMessageAsSent(ClientSessionId sessionId, ILargeFileMessage message);

        /// <summary>
        /// Updates the large file message, marking the outbox item as cancelled.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="messageId">The message id.</param>
        /// <param name="cancelled">if set to true cancelled.</param>
        void UpdateLargeFileMessageAsCancelled(ClientSessionId sessionId, long messageId, bool cancelled);

        /// <summary>
        /// Stores the recalculated hash for an attachment; see
        /// ILargeFileAttachment.RecalculateHash.
        /// </summary>
        void UpdateLfsAttachmentHash(ClientSessionId sessionId, LargeFileAttachment att);

        /// <summary>
        /// Updates the large file attachment, it has started being uploaded.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="att">The attachment to update in the data store.</param>
        void UpdateLfsAttachmentAsUploading(ClientSessionId sessionId, LargeFileAttachment att);

        /// <summary>
        /// Updates the large file attachment, the attachment has started to be committed.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="att">The attachment to update in the data store.</param>
        void UpdateLfsAttachmentAsCommitting(ClientSessionId sessionId, LargeFileAttachment att);
        /// <summary>
        /// Updates the large file attachment, the attachment has been committed.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="att">The attachment to update in the data store.</param>
        void UpdateLfsAttachmentAsCommitted(ClientSessionId sessionId, LargeFileAttachment att);

        /// <summary>
        /// Loads the chunks already sent for an attachment.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="attachmentId">The attachment id.</param>
        /// <returns>The sent chunks.</returns>
        IList<ILargeFileChunk> LoadSentChunks(ClientSessionId sessionId, long attachmentId);

        /// <summary>
        /// Saves the chunk data.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="chunk">The chunk.</param>
        /// <param name="attachmentId">The attachment id.</param>
        void SaveChunkData(ClientSessionId sessionId, ILargeFileChunk chunk, long attachmentId);

        /// <summary>
        /// Tries the get message sent date.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailItemEntryId">The mail item entry id.</param>
        /// <param name="sentDate">The sent date.</param>
        /// <returns><c>true</c> if [found the sent date], <c>false</c> otherwise.</returns>
        bool TryGetMessageSentDate(ClientSessionId sessionId, string mailItemEntryId, out DateTime? sentDate);

        /// <summary>
        /// Loads one stored large file message by its data store id.
        /// </summary>
        ILargeFileMessage RetrieveLargeFileMessage(ClientSessionId sessionId, long messageId);
        #endregion

        #region Archive Folder Favourites

        /// <summary>
        /// Adds the archive folders favourite.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailbox">The mailbox.</param>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="favouriteName">Name of the favourite.</param>
        void AddArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox, string folderPath, string favouriteName);
        /// <summary>
        /// Gets the archive folders favourites.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailbox">The mailbox.</param>
        /// <returns></returns>
        IEnumerable<ArchiveFoldersFavourite> GetArchiveFoldersFavourites(ClientSessionId sessionId, string mailbox);
        /// <summary>
        /// Deletes the archive folders favourite.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailbox">The mailbox.</param>
        /// <param name="folderPath">The folder path.</param>
        void DeleteArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox, string folderPath);
        /// <summary>
        /// Deletes all archive folders favourite.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="mailbox">The mailbox.</param>
        void DeleteAllArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox);
        #endregion


        #region Session Management

        /// <summary>
        /// Removes all sensitve data from the store.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        void DeleteSensitiveData(ClientSessionId sessionId);

        /// <summary>
        /// Runs the test transaction.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="lockTime">The lock time.</param>
        /// <param name="inlineTransactions">if set to <c>true</c> [inline transactions].</param>
        void RunTestTransaction(ClientSessionId sessionId, TimeSpan lockTime, bool inlineTransactions);

        #endregion

        #region Debugging

        /// <summary>
        /// If possible truncates and drops everything in the store (e.g. if it's just a memory store)
        /// </summary>
        void TruncateAll();

        #endregion

    }

}
