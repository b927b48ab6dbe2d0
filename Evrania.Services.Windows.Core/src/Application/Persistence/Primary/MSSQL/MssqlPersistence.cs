/*
 * Stores and reads a client's persisted data in SQL Server tables through the inherited Helper:
 * cached authentication methods, cached mail messages with their recipients, headers, attachments
 * and bodies, per-user and global options, legacy DN mappings, mailbox smashes, retained archive
 * searches, archive folder favourites, and queued large-file-send messages with their attachments
 * and uploaded chunks. Writes are built from column-name arrays and values bound as @P0, @P1 and
 * so on. Replacements are done either by looking up a row id first and choosing insert or update,
 * or by deleting and then reinserting. Multi-row reads collect rows into lists first; where
 * related rows are needed, the reader is closed before follow-up queries run for each row. Among
 * the writes, only SaveLargeFileMessage groups its inserts in one transaction.
 */
#nullable disable
namespace Evrania.Services.Windows.Core.Application.Persistence.Primary.MSSQL
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using Evrania.Logging;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Core.Application.Persistence.ORM.SQLite;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
    using Evrania.Services.Windows.Interfaces.Data.Authentication;
    using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Model.LargeFileSend;
    using Evrania.Services.Windows.Model.Utils;

    /// <summary>
    /// Implementation of IPersistence for MSSql, inherits from MssqlVersionedPersistence which takes care of schema upgrade/init
    /// </summary>
    internal class MssqlPersistence : MssqlVersionedPersistence, IPersistence
    {
        /// <summary>
        /// Minimum schema version passed to the versioned base class by both constructors.
        /// </summary>
        private const int RequiredMinVersionValue        = 12;
        private const string UserOptionTableName         = "UserOption";
        private const string GlobalOptionTable           = "GlobalOption";
        private const string ArchiveSearchTableName      = "ArchiveSearch";
        private const string MailboxSmashTableName       = "MailboxSmash";
        private const string LegacyDnTableName           = "LegacyDn";
        /// <summary>
        /// Key under which the serialized UserEnvironment is kept as an ordinary row of the
        /// UserOption table. Setting it therefore follows the same delete-and-insert path as any
        /// other user option.
        /// </summary>
        private const string EnvironmentPersistenceKey   = "UserEnvironment";
        private const string CachedAuthMethodTableName    = "CachedAuthMethod";
        private const string CachedMailRecipientTableName = "CachedMailRecipient";
        private const string CachedMailMessageTableName   = "CachedMailMessage";
        private const string CachedMailAttachmentTableName      = "CachedMailAttachment";
        private const string CachedMailMessageMailRecipientsTableName = "CachedMailMessageMailRecipients";
        private const string CachedMailMessageSmtpHeaderTableName     = "CachedMailMessageSmtpHeader";
        private const string LfsMailMessageTableName                  = "LfsMailMessage";
        private const string LfsMailRecipientTableName                = "LfsMailRecipient";
        private const string LfsMailMessageMailRecipientsTableName    = "LfsMailMessageMailRecipients";
        private const string LfsMailAttachmentTableName               = "LfsMailAttachment";
        private const string LfsMailFileChunksTableName               = "LfsMailFileChunk";
        private const string ArchiveFoldersFavouriteTableName         = "ArchiveFoldersFavourite";
        /// <summary>
        /// Process id given to every ClientSessionId rebuilt by ReadClientSessionIds. UserOption
        /// rows hold the user, workspace and Padea but no process id.
        /// </summary>
        private const int FakeProcessId                 = 1234;

        public MssqlPersistence(Ninject.IKernel injectionKernel, string connectionString) : base(injectionKernel, connectionString, RequiredMinVersionValue)
        {
        }

        /// <summary>
        /// Passes a null kernel to the base; the other constructor supplies a Ninject kernel.
        /// </summary>
        public MssqlPersistence(string connectionString) : base(null, connectionString, RequiredMinVersionValue)
        {
        }

        #region auth data

        // cached auth data
        public CachedAuthMethod GetCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod)
        {
            // Runs the same user and workspace filter as the list overload, plus the auth type. It
            // returns the first match, or null when nothing matches. ReadCachedUserData unprotects
            // the stored password while reading.
            using (var reader = Helper.ExecuteReader(CachedAuthMethodTableName, null, new[] { "OsUserName=@P0", "WorkspaceId=@P1", "AuthType=@P2" }, sessionId.OsUser, sessionId.WorkspaceId, (long)authMethod))
                return ReadCachedUserData(reader).FirstOrDefault();
        }
        public IEnumerable<CachedAuthMethod> GetCachedAuth(ClientSessionId sessionId)
        {
            // ReadCachedUserData reads every row into a list before the using block disposes the
            // reader, so the returned sequence can still be enumerated afterwards.
            using (var reader = Helper.ExecuteReader(CachedAuthMethodTableName, null, new[] { "OsUserName=@P0", "WorkspaceId=@P1" }, sessionId.OsUser, sessionId.WorkspaceId))
                return ReadCachedUserData(reader);
        }

        /// <summary>
        /// Returns the key of the row for this user, workspace and auth type. SetCachedAuth treats
        /// a result of 0 as meaning that no row exists yet.
        /// </summary>
        private long GetCachedAuthRowId(ClientSessionId sessionId,
                                        CachedAuthMethod data)
        {
            return Helper.ExecuteScalar<int>(CachedAuthMethodTableName,
                           "CachedAuthMethodId",
                           new[] { "OsUserName=@P0", "WorkspaceId=@P1", "AuthType=@P2" },
                           sessionId.OsUser,
                           sessionId.WorkspaceId,
                           (long)data.AuthType);
        }
        public void SetCachedAuth(ClientSessionId sessionId, CachedAuthMethod data)
        {
            // Replaces or creates the entry keyed on user, workspace and auth type. A row id of 0
            // leads to an insert of all columns; any other id updates that row in place. The
            // password goes through DataProtection.Protect on both paths, and ReadCachedUserData
            // reverses it with Unprotect.
            long rowId = GetCachedAuthRowId(sessionId, data);

            // In the update branch the eight set values take @P0 to @P7, so the row id in the
            // where clause is @P8. Every Update call in this class numbers its where parameter
            // after its set values.
            if (rowId == 0)
            {
                // Insert new record
                Helper.Insert(CachedAuthMethodTableName,
                               new[] { "OsUserName", "WorkspaceId", "AuthType", "AuthTypeExtra", "IsEnabled", "Login", "Password", "LastAttemptTime", "LastAuthState", "LastAuthStateExplanation" },
                               sessionId.OsUser,
                               sessionId.WorkspaceId,
                               (long)data.AuthType,
                               data.AuthTypeExtra,
                               data.IsEnabled,
                               data.Login,
                               DataProtection.Protect(data.Password),
                               data.LastAttemptTime,
                               (long)data.LastAuthMethodState,
                               data.LastAuthMethodStateExplanation);
            }
            else
            {
                // Update existing record
                Helper.Update(CachedAuthMethodTableName,
                               new[] { "AuthType", "AuthTypeExtra", "IsEnabled", "Login", "Password", "LastAttemptTime", "LastAuthState", "LastAuthStateExplanation" },
                               new object[] { (long)data.AuthType, data.AuthTypeExtra, data.IsEnabled, data.Login, DataProtection.Protect(data.Password), data.LastAttemptTime, (long)data.LastAuthMethodState, data.LastAuthMethodStateExplanation },
                               new[] { "CachedAuthMethodId=@P8" }, rowId);
            }
        }

        /// <summary>
        /// Removes only the entry for one auth type. Other auth types cached for the same user and
        /// workspace stay.
        /// </summary>
        public void DeleteCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod)
        {
            Helper.DeleteRecord(CachedAuthMethodTableName, new[] { "OsUserName=@P0", "WorkspaceId=@P1", "AuthType=@P2" },
                                 sessionId.OsUser,
                                 sessionId.WorkspaceId,
                                 (long)authMethod);
        }

        /// <summary>
        /// Removes every cached auth type for this user and workspace in a single delete.
        /// </summary>
        public void DeleteAllCachedAuth(ClientSessionId sessionId)
        {
            Helper.DeleteRecord(CachedAuthMethodTableName, new[] { "OsUserName=@P0", "WorkspaceId=@P1" },
                                 sessionId.OsUser,
                                 sessionId.WorkspaceId);
        }
        #endregion

        #region mail data

        /// <summary>
        /// Shared lookup behind the getters by id, MToken hash and stub-token hash. Only the first
        /// message is returned. ReadMailMessages also loads that message's sender, recipients,
        /// attachments and headers with further queries.
        /// </summary>
        private MailMessage GetMailMessage<T>(string columnName, T id)
        {
            using (var reader = Helper.ExecuteReader(CachedMailMessageTableName, null, new[] { columnName + "=@P0" }, id))
                return ReadMailMessages(reader).FirstOrDefault();
        }

        private long InsertAttachment(MailAttachment att, long messageId)
        {
            // An attachment without a MAPI id gets a new Guid, written back onto the caller's
            // object. GetCachedAttachment can then find the row by the string form stored in
            // MapiGuid.
            if (att.MapiId == Guid.Empty)
                att.MapiId = Guid.NewGuid();
            // Md5Hash is written as an empty string; only the SHA-256 value is stored.
            return Helper.Insert<int>(CachedMailAttachmentTableName,
                          new[] { "MToken", "CachedMailMessageId", "Name", "ContentType", "Md5Hash", "Sha256Hash", "Size", "ContentId", "MapiGuid" },
                          att.Token, messageId, att.Name, att.ContentType, string.Empty, att.Sha256, att.Size, att.ContentId, att.MapiId.ToString());
        }

        private long InsertMailAddress(MailAddress address)
        {
            // Each call inserts a new recipient row, even for an address that is already stored.
            // The decimal identity returned by the insert is cast to long.
            return (long)Helper.Insert<decimal>(CachedMailRecipientTableName,
                          new[] { "SmtpAddress", "DisplayName" },
                          address.Address, address.DisplayName);
        }

        /// <summary>
        /// A null list is skipped. For each address, one recipient row and one link row carrying
        /// the given type are inserted. To, Cc and Bcc of one message therefore share the link
        /// table and differ only in Type.
        /// </summary>
        private void InsertRecipients(IEnumerable<MailAddress> addresses, long messageId, long recipientType)
        {
            if (addresses == null)
                return;
            foreach (var address in addresses)
            {
                long addressId = InsertMailAddress(address);
                Helper.Insert(CachedMailMessageMailRecipientsTableName,
                              new[] { "CachedMailMessageId", "CachedMailRecipientId", "Type" },
                              messageId, addressId, recipientType);
            }
        }

        private void InsertHeaders(long messageId, StringMap headers)
        {
            // A null header map inserts nothing. Otherwise each name and value pair becomes one
            // row tied to the message id.
            if (headers == null) return;
            foreach (var header in headers.ToDictionary(true))
            {
                Helper.Insert(CachedMailMessageSmtpHeaderTableName,
                              new[] { "CachedMailMessageId", "Name", "Value" },
                              messageId, header.Key, header.Value);
            }
        }

        /// <summary>
        /// Caches a message by replacing any earlier copy and inserting new rows. The returned id
        /// is the one from the new insert, so it can differ from message.Id.
        /// </summary>
        public long CacheMailMessage(ClientSessionId sessionId, MailMessage message)
        {
            // find an existing entry in the cache, if any
            MailMessage existingMessage = null;
            // Earlier copies are searched by numeric id, then MToken, then stub token, stopping at
            // the first hit. An Id of 0 or a null token skips that step. For example, a message
            // with Id 0 whose token is already cached is found through the MToken hash and deleted
            // before the new row is written.
            if (message.Id != 0)
                existingMessage = GetCachedMailMessage(sessionId, message.Id);
            if (existingMessage == null && message.Token != null)
                existingMessage = GetCachedMailMessageByMToken(sessionId, message.Token);
            if (existingMessage == null && message.StubToken != null)
                existingMessage = GetCachedMailMessageByStubToken(sessionId, message.StubToken);

            // if found, delete it
            if (existingMessage != null)
                DeleteCachedMailMessage(sessionId, existingMessage.Id);

            // Insert the new entry
            var fromId     = message.From == null ? (long?)null: InsertMailAddress(message.From);
            // From and OnBehalfOf are inserted as recipient rows first, because the message row
            // stores their ids. A null address leaves that column null.
            var onBehalfId = message.OnBehalfOf == null ? (long?)null : InsertMailAddress(message.OnBehalfOf);

            // Tokens are stored raw and also as SHA-256 hashes, and every token lookup or delete
            // in this class matches the hash columns. HasTextBody and HasHtmlBody only record
            // which body types the message advertises; the body text itself is written by
            // AssignCachedMailMessageBody. CachedDate takes the local time of the insert.
            var messageId = (long)Helper.Insert<decimal>(CachedMailMessageTableName,
                                          new[] {
                                          "MTokenRaw", "StubTokenRaw", "MTokenMd5", "StubTokenMd5",
                                          "InternetMessageId", "FromCachedMailRecipientId", "OnBehalfOfCachedMailRecipientId", "IndexedToString",
                                          "Subject", "Status", "ReceivedDate", "ProcessedDate", "HeaderDateString", "Size",
                                          "HasTextBody", "HasHtmlBody", "LegacySmash", "CachedDate", "MTokenSha256", "StubTokenSha256" },
                                          message.Token, message.StubToken, string.Empty, string.Empty,
                                          message.InternetMessageId, fromId, onBehalfId, message.IndexedToString, 
                                          message.Subject, (long)message.Status, message.ReceivedDate, message.ProcessedDate, message.HeaderDate,
                                          message.Size, message.BodyTypes != null && message.BodyTypes.Contains(BodyType.Plain),
                                          message.BodyTypes != null && message.BodyTypes.Contains(BodyType.Html), message.LegacySmash, DateTime.Now,
                                          HashUtils.CalculateStringSha256(message.Token), HashUtils.CalculateStringSha256(message.StubToken));

            // insert attachments
            if (message.Attachments != null && message.Attachments.Length > 0)
                foreach (var attachment in message.Attachments)
                    InsertAttachment(attachment, messageId);

            // insert recipients and headers
            InsertRecipients(message.To, messageId, (long)AddressType.To);
            // Cc and Bcc go through the same insert as To and differ only in the stored Type
            // value.
            InsertRecipients(message.Cc, messageId, (long)AddressType.Cc);
            InsertRecipients(message.Bcc, messageId, (long)AddressType.Bcc);

            // Headers are inserted last and, like attachments and recipients, refer to the new
            // messageId rather than to any deleted earlier copy.
            InsertHeaders(messageId, message.Headers);

            return messageId;
        }

        public MailMessage GetCachedMailMessage(ClientSessionId sessionId, long mesageId)
        {
            return GetMailMessage("CachedMailmessageId", mesageId);
        }

        public MailMessage GetCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken)
        {
            // The token is hashed with the same HashUtils function used at insert time, so a
            // lookup succeeds only when the raw token matches exactly.
            return GetMailMessage("MTokenSha256", HashUtils.CalculateStringSha256(mtoken));
        }

        public MailMessage GetCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken)
        {
            return GetMailMessage("StubTokenSha256", HashUtils.CalculateStringSha256(stubToken));
        }

        public void DeleteCachedMailMessage(ClientSessionId sessionId, long messageId)
        {
            // Removes the message row by its key. CacheMailMessage calls this before inserting a
            // replacement.
            Helper.DeleteRecord(CachedMailMessageTableName, new[] { "CachedMailMessageId=@P0" }, messageId);
        }

        private void DeleteCachedMailMessages()
        {
            // Clears the whole cached message table without any session filter. Its only caller in
            // this class is DeleteSensitiveData.
            Helper.DeleteAllRecords(CachedMailMessageTableName);
        }

        public void DeleteCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken)
        {
            Helper.DeleteRecord(CachedMailMessageTableName, new[] { "MTokenSha256=@P0" }, HashUtils.CalculateStringSha256(mtoken));
        }

        public void DeleteCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken)
        {
            Helper.DeleteRecord(CachedMailMessageTableName, new[] { "StubTokenSha256=@P0" }, HashUtils.CalculateStringSha256(stubToken));
        }


        /// <summary>
        /// Reports the advertised body flags without loading any body text. An unknown token raises
        /// DriveNotFoundException rather than leaving both flags false.
        /// </summary>
        public void GetCachedMailMessageBodyInfo(ClientSessionId sessionId, string mtoken, out bool hasTextBody, out bool hasHtmlBody)
        {
            hasTextBody = hasHtmlBody = false;
            // The filter uses the hash of the token, matching the MTokenSha256 column written by
            // CacheMailMessage.
            using (var reader  = Helper.ExecuteReader(CachedMailMessageTableName, new[] { "CachedMailMessageId", "HasTextBody", "HasHtmlBody" }, new[] { "MTokenSha256=@P0" }, HashUtils.CalculateStringSha256(mtoken)))
            {
                if (!reader.Read())
                    throw new DriveNotFoundException("token " + mtoken + " does not exist in the database");

                hasTextBody = reader.AsBool("HasTextBody");
                hasHtmlBody = reader.AsBool("HasHtmlBody");
            }
        }

        /// <summary>
        /// The Has flags decide whether a body type is available; the stored text only decides what
        /// is returned. So a flagged type whose text column is still null yields null instead of an
        /// exception.
        /// </summary>
        public string GetCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, bool fallback = true)
        {
            string body = null;
            using (var reader = Helper.ExecuteReader(CachedMailMessageTableName, new[] { "CachedMailMessageId", "HasTextBody", "HasHtmlBody", "TextBody", "HtmlBody" }, new[] { "MTokenSha256=@P0" }, HashUtils.CalculateStringSha256(mtoken)))
            {
                if (!reader.Read())
                    throw new DriveNotFoundException("token " + mtoken + " does not exist in the database");

                bool   hasTextBody = reader.AsBool("HasTextBody");
                bool   hasHtmlBody = reader.AsBool("HasHtmlBody");
                string htmlBody    = reader.AsString("HtmlBody");
                string textBody    = reader.AsString("TextBody");

                // Worked cases. With Html requested, no HTML flag, the fallback argument true and
                // the text flag set, the text body is returned. With the fallback argument false
                // in the same state, FileNotFoundException is raised. With BestBody and both flags
                // set, HTML always wins. Any other BodyType value falls to default and returns
                // null.
                switch (bodyType)
                {
                    case BodyType.Html:
                        if (hasHtmlBody)
                        {
                            if (htmlBody != null)
                                body = htmlBody;
                            break;
                        }
                        if (fallback && hasTextBody)
                        {
                            if (textBody != null)
                                body = textBody;
                            break;
                        }
                        // Reached only when HTML is not flagged and either the fallback argument
                        // is false or no text body is flagged.
                        throw new FileNotFoundException("requested body not supported on this message");
                    case BodyType.Plain:
                        if (hasTextBody)
                        {
                            if (textBody != null)
                                body = textBody;
                            break;
                        }
                        // Plain has no fallback to HTML, unlike the Html case.
                        throw new FileNotFoundException("text body not supported on this message");
                    case BodyType.BestBody:
                        if (hasHtmlBody)
                        {
                            if (htmlBody != null)
                                body = htmlBody;
                            break;
                        }
                        if (hasTextBody)
                        {
                            if (textBody != null)
                                body = textBody;
                            break;
                        }
                        // Reached only when neither body type is flagged for the message.
                        throw new FileNotFoundException("couldn't find any body to satisfy 'best body' request");
                    default:
                        break;
                }
            }
            return body;
        }

        private void AssignCachedMailMessageBody<T>(string idColumn, T value, BodyType bodyType, string bodyText)
        {
            if (bodyType != BodyType.Html && bodyType != BodyType.Plain)
                throw new ArgumentOutOfRangeException("bodyType " + bodyType.ToString() + " cannot be updated");
            long id = Helper.ExecuteScalar<int>(CachedMailMessageTableName, "CachedMailMessageId", new[] { idColumn + "=@P0" }, value);
            if (id == 0)
                throw new FileNotFoundException(string.Format("message {0}:{1} doesn't exist", idColumn, value));
            Helper.Update(CachedMailMessageTableName,
                          new[] { bodyType == BodyType.Html ? "HtmlBody" : "TextBody", bodyType == BodyType.Html ? "HasHtmlBody" : "HasTextBody" },
                          new object[] { bodyText, true },
                          new[] { "CachedMailMessageId=@P2" }, id);
        }

        public void AssignCachedMailMessageBody(ClientSessionId sessionId, long messageId, BodyType bodyType, string bodyText)
        {
            // Looks the message up by its numeric key.
            AssignCachedMailMessageBody("CachedMailMessageId", messageId, bodyType, bodyText);
        }

        public void AssignCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, string bodyText)
        {
            // Looks the message up by the token hash, the same way the body readers do.
            AssignCachedMailMessageBody("MTokenSha256", HashUtils.CalculateStringSha256(mtoken), bodyType, bodyText);
        }

        /// <summary>
        /// Looks up by the Guid's string form, matching how InsertAttachment fills MapiGuid. It
        /// returns null when no row matches.
        /// </summary>
        public MailAttachment GetCachedAttachment(ClientSessionId sessionId, Guid mapiId)
        {
            using (var reader = Helper.ExecuteReader(CachedMailAttachmentTableName, null, new[] { "MapiGuid=@P0" }, mapiId.ToString()))
                if (reader.Read())
                    return ReadAttachment(reader);
            return null;
        }

        #endregion

        public void SetUserEnvironemnt(ClientSessionId sessionId, UserEnvironment environment)
        {
            // The environment is stored as a user option under EnvironmentPersistenceKey in its
            // TrivialSerialize form.
            SetUserOption(sessionId, EnvironmentPersistenceKey, environment.TrivialSerialize());
        }

        public UserEnvironment GetUserEnvironment(ClientSessionId sessionId)
        {
            string env = GetUserOption(sessionId, EnvironmentPersistenceKey);
            // Reverses SetUserEnvironemnt by deserializing whatever GetUserOption returns for the
            // environment key.
            return env.TrivialDeserialize<UserEnvironment>();
        }

        public IEnumerable<ClientSessionId> GetAllClientSessionIds()
        {
            // DISTINCT is prefixed to the first column so that each OsUserName, WorkspaceId and
            // Padea combination comes back once, even though a user can have one option row per
            // key. The no-filter argument is null, so the whole table is scanned.
            using (var reader = Helper.ExecuteReader(UserOptionTableName, new[] { "DISTINCT OsUserName", "WorkspaceId", "Padea" }, null))
            {
                return ReadClientSessionIds(reader);
            }
        }

        public string GetUserOption(ClientSessionId sessionId, string key)
        {
            // A null session id is rejected before any query. Key is bracketed because it is a
            // reserved word in T-SQL.
            if (sessionId == null)
                throw new ArgumentNullException("sessionId");

            return Helper.ExecuteScalar<string>(UserOptionTableName,
                              "Value",
                              new[] { "OsUserName=@P0", "WorkspaceId=@P1", "[Key]=@P2" },
                              sessionId.OsUser,
                              sessionId.WorkspaceId,
                              key);
        }

        public void SetUserOption(ClientSessionId sessionId, string key, string value)
        {
            // The delete followed by an insert replaces any earlier row for the same user,
            // workspace and key. Padea is written here, and GetAllClientSessionIds reads it back.
            Helper.DeleteRecord(UserOptionTableName, new[] { "OsUserName=@P0", "WorkspaceId=@P1", "[Key]=@P2" },
                                sessionId.OsUser,
                                sessionId.WorkspaceId,
                                key);
            Helper.Insert<decimal>(UserOptionTableName,
                          new[] { "OsUserName", "WorkspaceId", "Padea", "[Key]", "Value" },
                          sessionId.OsUser, sessionId.WorkspaceId, sessionId.Padea, key, value);
        }

        public string GetGlobalOption(string key, string defaultValue)
        {
            // The public getter passes no transaction; RunTestTransaction calls the internal
            // version with its own.
            return GetGlobalOptionInternal(null, key, defaultValue);
        }

        private string GetGlobalOptionInternal(IDbTransaction transaction, string key, string defaultValue)
        {
            string value = Helper.ExecuteScalar<string>(transaction, GlobalOptionTable,
                                                 "[Value]", 
                                                 new[] { "Name=@P0" },
                                                 key);
            // A null scalar is replaced by defaultValue. A stored empty string is returned
            // unchanged.
            return value ?? defaultValue;
        }

        public void SetGlobalOption(string key, string value)
        {
            // Same delete-then-insert replacement as SetUserOption, keyed on Name only. Value is
            // bracketed like Key.
            Helper.DeleteRecord(GlobalOptionTable, new[] { "Name=@P0" },
                                key);
            Helper.Insert(GlobalOptionTable,
                          new[] { "Name", "[Value]" },
                          key, value);
        }

        public string ResolveLegacyDn(ClientSessionId sessionId, string ldn)
        {
            // Returns the SMTP address cached for a legacy DN. CacheLegacyDn treats a null result
            // as meaning the DN is not cached yet.
            return Helper.ExecuteScalar<string>(LegacyDnTableName,
                              "SmtpAddress",
                              new[] { "LegacyDn=@P0" },
                              ldn);
        }

        public void CacheLegacyDn(ClientSessionId sessionId, string ldn, string smtpAddress)
        {
            // A null result chooses the insert path. Otherwise only SmtpAddress is updated, so any
            // stored DisplayName is kept.
            string existingRecord = ResolveLegacyDn(sessionId, ldn);
            if (existingRecord == null)
            {
                Helper.Insert(LegacyDnTableName,
                              new[] { LegacyDnTableName, "SmtpAddress", "DisplayName" },
                              ldn, smtpAddress, null);
            }
            else
            {
                // One set value takes @P0, so the DN in the where clause is @P1.
                Helper.Update(LegacyDnTableName, new[] { "SmtpAddress" }, new object[] { smtpAddress }, new[] { "LegacyDn=@P1" }, ldn);
            }
        }

        public int SaveSmashes(ClientSessionId sessionId, bool areContinuitySmashes, IEnumerable<string> smashes)
        {
            // Returns how many new smashes were stored. For example, ["a", "", "a", "b"] with
            // nothing stored returns 2. The empty entry is skipped, and the second "a" is found by
            // GetSmashInfo because the first one was already inserted. A null sequence returns 0.
            int count = 0;
            if (smashes != null)
                foreach (string smash in smashes)
                {
                    if (string.IsNullOrEmpty(smash))
                        continue;
                    if (GetSmashInfo(sessionId, smash).Exists)
                        continue;
                    // The session's Padea is stored as Address, which scopes smashes per mailbox.
                    // The continuity flag applies to the whole batch.
                    Helper.Insert(MailboxSmashTableName,
                                  new[] { "Address", "Smash", "IsContinuitySmash" },
                                  sessionId.Padea, smash, areContinuitySmashes);
                    ++count;
                }
            return count;
        }
        public SmashInfo GetSmashInfo(ClientSessionId sessionId, string smash)
        {
            // A matching row gives Exists true plus its stored continuity flag. No row gives
            // SmashInfo(false, false).
            using (var reader = Helper.ExecuteReader(MailboxSmashTableName, null, new[] { "Address=@P0", "Smash=@P1" }, sessionId.Padea, smash))
                if (reader.Read())
                    return new SmashInfo(true, reader.AsBool("IsContinuitySmash"));
            return new SmashInfo(false, false);
        }

        public void DeleteSmash(ClientSessionId sessionId, string smash)
        {
            Helper.DeleteRecord(MailboxSmashTableName, new[] { "Address=@P0", "Smash=@P1" }, sessionId.Padea, smash);
        }

        public void DeleteAllSmashes(ClientSessionId sessionId)
        {
            // Removes every smash stored for this session's Padea, whether or not it is a
            // continuity smash.
            Helper.DeleteRecord(MailboxSmashTableName, new[] { "Address=@P0" }, sessionId.Padea);
        }

        public IEnumerable<RetainedQuery> GetRetainedSearches(ClientSessionId sessionId, string mailbox, string idPrefix)
        {
            // idPrefix is checked here as well as in ReadRetainedQueries, so the exception comes
            // before the query runs.
            if (idPrefix == null)
                throw new ArgumentNullException("idPrefix");
            using (var reader = Helper.ExecuteReader(ArchiveSearchTableName, null, new[] { "Mailbox=@P0" }, mailbox))
                return ReadRetainedQueries(idPrefix, reader);
        }

        public RetainedQuery GetRetainedSearch(ClientSessionId sessionId, long searchId, string idPrefix)
        {
            if (idPrefix == null)
                throw new ArgumentNullException("idPrefix");
            // Filters on the numeric key only. It returns the first match with the prefixed id, or
            // null.
            using (var reader = Helper.ExecuteReader(ArchiveSearchTableName, null, new[] { "ArchiveSearchId=@P0" }, searchId))
                return ReadRetainedQueries(idPrefix, reader).FirstOrDefault();
        }

        public long SaveRetainedSearch(ClientSessionId sessionId, string mailbox, string name, string queryXml)
        {
            // Searches are unique by mailbox and name in this code. For example, saving "Q1" twice
            // for the same mailbox first inserts a row. The second save finds that id, updates
            // QueryXml, and resets Created to the time of the latest save. The same id is returned
            // both times.
            long savedSearchId = Helper.ExecuteScalar<int>(ArchiveSearchTableName, "ArchiveSearchId", new[] { "Mailbox=@P0", "Name=@P1" }, mailbox, name);
            if (savedSearchId == 0)
            {
                savedSearchId = (long)Helper.Insert<decimal>(ArchiveSearchTableName, new[] { "Mailbox", "Name", "Created", "QueryXml" }, mailbox, name, DateTime.Now, queryXml);
            }
            else
            {
                // Two set values take @P0 and @P1, so the search id is @P2.
                Helper.Update(ArchiveSearchTableName, new[] { "Created", "QueryXml" }, new object[] { DateTime.Now, queryXml }, new[] { "ArchiveSearchId=@P2" }, savedSearchId);
            }
            return savedSearchId;
        }

        public void DeleteRetainedSearch(ClientSessionId sessionId, long searchId)
        {
            Helper.DeleteRecord(ArchiveSearchTableName, new[] { "ArchiveSearchId=@P0" }, searchId);
        }

        public void DeleteAllRetainedSearches(ClientSessionId sessionId, string mailbox)
        {
            Helper.DeleteRecord(ArchiveSearchTableName, new[] { "Mailbox=@P0" }, mailbox);
        }

        public IEnumerable<ILargeFileMessage> LoadUnsentLargeFileMessages(ClientSessionId sessionId)
        {
            // A message counts as unsent while SendCompleteTime is null. That includes messages
            // already marked as sending but not yet as sent. Messages are scoped by the session's
            // Padea, stored in Mailbox.
            using (var reader = Helper.ExecuteReader(LfsMailMessageTableName, null, new[] { "Mailbox=@P0", "SendCompleteTime is null" }, sessionId.Padea))
                return ReadLargeFileSendMessages(sessionId, reader);
        }

        private IEnumerable<ILargeFileMessage> LoadAllLargeFileMessages(ClientSessionId sessionId)
        {
            // Same read as LoadUnsentLargeFileMessages without the completion filter. It is used
            // by DeleteSensitiveData to collect every message id of the mailbox.
            using (var reader = Helper.ExecuteReader(LfsMailMessageTableName, null, new[] { "Mailbox=@P0" }, sessionId.Padea))
                return ReadLargeFileSendMessages(sessionId, reader);
        }

        public ILargeFileMessage RetrieveLargeFileMessage(ClientSessionId sessionId, long messageId)
        {
            using (IDbCommand cmd = Helper.CreateCommand())
            {
                // The long id is formatted directly into the SQL text. Only the first row is used;
                // ReadLargeFileSendMessage disposes the reader before it loads the related rows.
                cmd.CommandText = "select * from LfsMailMessage where LfsMailMessageId=" + messageId;

                using (var reader = cmd.ExecuteReader())
                {
                    ILargeFileMessage attachment;
                    if (ReadLargeFileSendMessage(sessionId, reader, out attachment))
                    {
                        return attachment;
                    }
                }
            }
            return null;
        }

        private IEnumerable<LargeFileAttachment> ReadLfsMailAttachments(ClientSessionId sessionId, long messageId)
        {
            // Copies the result into a new List, so the attachments, and the chunks
            // ReadLfsAttachments loads for them, are fully read before the using block ends.
            using (var reader = Helper.ExecuteReader(LfsMailAttachmentTableName, null, new[] { "LfsMailMessageId=@P0" }, messageId))
                return new List<LargeFileAttachment>(ReadLfsAttachments(sessionId, reader));
        }

        private IEnumerable<MailAddress> ReadLfsMailAddresses(long messageId, long type)
        {
            using (IDbCommand cmd = Helper.CreateCommand())
            {
                // Joins recipients with the link table to get the addresses of one type for one
                // message. Both numbers are longs formatted into the SQL text.
                cmd.CommandText = "select * from LfsMailRecipient join LfsMailMessageMailRecipients on LfsMailRecipient.LfsMailRecipientId=LfsMailMessageMailRecipients.LfsMailRecipientId " +
                                  "where LfsMailMessageId=" + messageId + " and Type=" + type;
                using (var reader = cmd.ExecuteReader())
                {
                    return ReadLfsMailAddresses(reader);
                }
            }
        }

        private MailAddress ReadLfsdMailAddress(long addressId)
        {
            // Returns the first recipient with that key, or null when none matches.
            using (var reader = Helper.ExecuteReader(LfsMailRecipientTableName, null, new[] { "LfsMailRecipientId=@P0" }, addressId))
                return ReadLfsMailAddresses(reader).FirstOrDefault();
        }

        public long SaveLargeFileMessage(ClientSessionId sessionId, ILargeFileMessage message)
        {
            // Every insert below passes this transaction. If anything throws, the catch rolls back
            // the message, sender, attachments and recipients together and rethrows.
            using (var transaction = Helper.BeginTransaction())
            {
                try
                {
                    // The sender is inserted first because the message row stores its id.
                    var fromId = message.From == null ? (long?)null : InsertLfsMailAddress(transaction, message.From);

                    // BodyFormat is 0 for Plain and 1 for any other body type, and the readers map
                    // it back the same way. Cancelled always starts false. AttachmentCount is
                    // stored from the attachment list at queue time.
                    var messageId = (long)Helper.Insert<decimal>(transaction, LfsMailMessageTableName,
                                                  new[] { "Mailbox", "Subject", "FromLfsMailRecipientId", "Body", "BodyFormat", "QueuedTime", "AttachmentCount", "MailItemEntryId", "ExpiryDays", "SendDownloadNotification", "SendReceipt", "Cancelled", "LargeFileType" },
                                                  sessionId.Padea, message.Subject, fromId, message.Body, message.BodyType == BodyType.Plain ? 0 : 1, message.QueuedTime,
                                                  message.Attachments.Count(), message.MailItemEntryId, message.MetaData.LargeFileExpiryDays, message.MetaData.SendDownloadNotification,
                                                  message.MetaData.SendReceipt, false, (int)message.MetaData.LargeFileType);

                    if (message.Attachments != null && message.Attachments.Any())
                    {
                        foreach (var attachment in message.Attachments)
                        {
                            // InsertLfsAttachment needs the concrete LargeFileAttachment to read
                            // Info and write StoreId. Any other attachment type makes this cast
                            // throw, and the catch rolls back every insert made so far.
                            var att = (LargeFileAttachment)attachment;
                            InsertLfsAttachment(transaction, att, messageId);
                        }
                    }

                    // insert recipients
                    InsertLfsRecipients(transaction, message.To, messageId, (long)AddressType.To);
                    InsertLfsRecipients(transaction, message.Cc, messageId, (long)AddressType.Cc);
                    InsertLfsRecipients(transaction, message.Bcc, messageId, (long)AddressType.Bcc);

                    // Commit happens only after all recipient types are inserted, so readers never
                    // see a partly saved message.
                    transaction.Commit();

                    return messageId;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    // The original exception is rethrown after the rollback, so callers see the
                    // failure cause.
                    throw;
                }
            }
        }

        private void DeleteLargeFileMessage(ClientSessionId sessionId, IEnumerable<ILargeFileMessage> messages)
        {
            // A null list deletes nothing. Otherwise each message is removed by its RepositoryId.
            if (messages == null)
                return;

            foreach (var message in messages)
                DeleteLargeFileMessage(sessionId, message.RepositoryId);
        }

        public void DeleteLargeFileMessage(ClientSessionId sessionId, long messageId)
        {
            // Only the message row is deleted here by key.
            Helper.DeleteRecord(LfsMailMessageTableName, new[] { "LfsMailMessageId=@P0" }, messageId);
        }

        private void InsertLfsAttachment(IDbTransaction trans, LargeFileAttachment att, long messageId)
        {
            // The new row key is written into att.StoreId. The UpdateLfsAttachment methods and
            // LoadSentChunks use that value to address this attachment.
            att.StoreId = (long)Helper.Insert<decimal>(trans,
                          LfsMailAttachmentTableName,
                          new[] { "MToken", "LfsMailMessageId", "DisplayName", "LargeFileName", "Hash", "Size", "DeleteAfterSend" },
                          att.Token, messageId, att.Info.DisplayName, att.Info.LargeFileName, att.Info.Hash, att.Info.Size, att.Info.DeleteAfterSend);
        }

        private long InsertLfsMailAddress(IDbTransaction trans, MailAddress address)
        {
            // Same pattern as InsertMailAddress, but on the large-file recipient table and inside
            // the caller's transaction.
            return (long)Helper.Insert<decimal>(trans, LfsMailRecipientTableName, new[] { "SmtpAddress", "DisplayName" }, address.Address, address.DisplayName);
        }

        private void InsertLfsRecipients(IDbTransaction trans, IEnumerable<MailAddress> addresses, long messageId, long recipientType)
        {
            // A null list is skipped. Each address gets its own recipient row and a link row
            // carrying the type.
            if (addresses == null)
                return;

            foreach (var address in addresses)
            {
                long addressId = InsertLfsMailAddress(trans, address);
                Helper.Insert(trans, LfsMailMessageMailRecipientsTableName, new[] { "LfsMailMessageId", "LfsMailRecipientId", "Type" }, messageId, addressId, recipientType);
            }
        }

        public void UpdateLfsAttachmentAsUploading(ClientSessionId sessionId, LargeFileAttachment att)
        {
            // Marks the start of an upload: it stores the upload file name, the current hash and
            // the start time, and sets both commit times to null. A restarted upload therefore
            // clears any earlier commit progress. Five set values put the key at @P5.
            Helper.Update(LfsMailAttachmentTableName,
                          new[] { "UploadFileName", "Hash", "UploadStartTime", "CommitStartTime", "CommitCompleteTime" },
                          new object[] { att.UploadFileName, att.Info.Hash, att.UploadStartTime, null, null }, new[] { "LfsMailAttachmentId=@P5" }, att.StoreId);
        }

        public void UpdateLfsAttachmentAsCommitting(ClientSessionId sessionId, LargeFileAttachment att)
        {
            // Commit phase: it stores the commit start time and the token returned for the file,
            // and sets the completion time to null until UpdateLfsAttachmentAsCommitted runs.
            Helper.Update(LfsMailAttachmentTableName, new[] { "CommitStartTime", "MToken", "CommitCompleteTime" },
                          new object[] { att.CommitStartTime, att.Token, null }, new[] { "LfsMailAttachmentId=@P3" }, att.StoreId);
        }

        public void UpdateLfsAttachmentAsCommitted(ClientSessionId sessionId, LargeFileAttachment att)
        {
            // Last step of the attachment lifecycle: uploading, then committing, then committed.
            Helper.Update(LfsMailAttachmentTableName, new[] { "CommitCompleteTime" }, new object[] { att.CommitCompleteTime },
                          new[] { "LfsMailAttachmentId=@P1" }, att.StoreId);
        }

        public void UpdateLfsAttachmentHash(ClientSessionId sessionId, LargeFileAttachment att)
        {
            // Updates only the hash, leaving the upload and commit timestamps as they are.
            Helper.Update(LfsMailAttachmentTableName, new[] { "Hash" }, new object[] { att.Info.Hash },
                          new[] { "LfsMailAttachmentId=@P1" }, att.StoreId);
        }

        public void UpdateLargeFileMessageAsSent(ClientSessionId sessionId, ILargeFileMessage message)
        {
            // After this write SendCompleteTime is no longer null, so LoadUnsentLargeFileMessages
            // stops returning the message.
            Helper.Update(LfsMailMessageTableName, new[] { "SendCompleteTime" }, new object[] { message.SendCompleteTime },
                          new[] { "LfsMailMessageId=@P1" }, message.RepositoryId);
        }

        public void UpdateLargeFileMessageAsSending(ClientSessionId sessionId, ILargeFileMessage message)
        {
            // Records the start of sending and the message token, and sets SendCompleteTime to
            // null, so the message still counts as unsent until UpdateLargeFileMessageAsSent runs.
            Helper.Update(LfsMailMessageTableName,
                          new[] { "SendStartTime", "MToken", "SendCompleteTime" },
                          new object[] { message.SendStartTime, message.Token, null }, new[] { "LfsMailMessageId=@P3" }, message.RepositoryId);
        }

        public void UpdateLargeFileMessageAsCancelled(ClientSessionId sessionId, long messageId, bool cancelled)
        {
            // Sets the flag to the given value, so a cancelled message can be un-cancelled with
            // false.
            Helper.Update(LfsMailMessageTableName,
                          new[] { "Cancelled" },
                          new object[] { cancelled }, new[] { "LfsMailMessageId=@P1" }, messageId);
        }

        public IList<ILargeFileChunk> LoadSentChunks(ClientSessionId sessionId, long attachmentId)
        {
            using (IDbCommand cmd = Helper.CreateCommand())
            {
                // Loads every chunk row of one attachment. ReadLfsAttachments calls this for each
                // attachment it reads, after closing its own reader.
                cmd.CommandText = "select * from LfsMailFileChunk where LfsMailAttachmentId=" + attachmentId;
                using (var reader = cmd.ExecuteReader())
                {
                    return new List<ILargeFileChunk>(ReadLargeFileChunks(reader));
                }
            }
        }

        public void SaveChunkData(ClientSessionId sessionId, ILargeFileChunk chunk, long attachmentId)
        {
            // UploadDuration is stored as ticks, and a null duration is stored as 0. For example,
            // 1.5 seconds is stored as 15,000,000 and read back by ReadLargeFileChunk as the same
            // TimeSpan.
            Helper.Insert<decimal>(LfsMailFileChunksTableName,
                          new[] { "Sha256", "LfsMailAttachmentId", "StartPosition", "EndPosition", "UploadDuration" },
                          chunk.Sha256, attachmentId, chunk.StartPosition, chunk.EndPosition, chunk.UploadDuration.GetValueOrDefault().Ticks);
        }

        public bool TryGetMessageSentDate(ClientSessionId sessionId, string mailItemEntryId, out DateTime? sentDate)
        {
            // Returns true whenever a row with that entry id exists, even if it has not been sent
            // yet; sentDate is then null. Only the first matching row is read.
            using (var reader = Helper.ExecuteReader(LfsMailMessageTableName, new[] { "SendCompleteTime" }, new[] { "MailItemEntryId=@P0" }, mailItemEntryId))
            {
                if (reader.Read())
                {
                    sentDate = reader.AsNullableDateTime("SendCompleteTime");
                    return true;
                }
            }

            sentDate = null;

            return false;
        }

        #region archive folder favourite methods

        public void AddArchiveFoldersFavourite(ClientSessionId sessionId, 
                                               string mailbox,
                                               string folderPath,
                                               string favouriteName)
        {
            // Deleting by mailbox and folder path first means one favourite per folder, and a
            // renamed favourite replaces the old one. Created is reset to the current local time.
            DeleteArchiveFoldersFavourite(sessionId, mailbox, folderPath);

            Helper.Insert(ArchiveFoldersFavouriteTableName,
                           new[] { "Mailbox", "Name", "FolderPath", "Created" },
                           mailbox,
                           favouriteName,
                           folderPath,
                           DateTime.Now);

          
        }

        public IEnumerable<Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite> GetArchiveFoldersFavourites(ClientSessionId sessionId, 
                                                                                                                string mailbox)
        {
            // Reads every favourite of the mailbox into a list before the reader is disposed.
            using (var reader = Helper.ExecuteReader(ArchiveFoldersFavouriteTableName, 
                                                     null, 
                                                     new[] { "Mailbox=@P0" }, 
                                                     mailbox))
            {
                return ReadArchiveFoldersFavourites(reader);
            }
        }

        public void DeleteArchiveFoldersFavourite(ClientSessionId sessionId,
                                                  string mailbox, 
                                                  string folderPath)
        {
            // Matches on both mailbox and folder path; the favourite's name is not part of the
            // filter.
            Helper.DeleteRecord(ArchiveFoldersFavouriteTableName, 
                                new[] { "Mailbox=@P0", "FolderPath=@P1" },
                                mailbox,
                                folderPath);
        }

        public void DeleteAllArchiveFoldersFavourite(ClientSessionId sessionId, 
                                                     string mailbox)
        {
            // Removes every favourite of the mailbox in one delete.
            Helper.DeleteRecord(ArchiveFoldersFavouriteTableName, new[] { "Mailbox=@P0" },
                                mailbox);
        }


        #endregion

        public void DeleteSensitiveData(ClientSessionId sessionId)
        {
            // Clears cached mail messages for all sessions. Large-file messages are removed only
            // for this session's mailbox.
            DeleteCachedMailMessages();
            // Full messages, including addresses, attachments and chunks, are loaded here only to
            // obtain their RepositoryId values for the deletes.
            var messages = LoadAllLargeFileMessages(sessionId);
            DeleteLargeFileMessage(sessionId, messages);
        }

        public void RunTestTransaction(ClientSessionId sessionId, TimeSpan lockTime, bool inlineTransactions)
        {
            // Reads a global option inside a transaction, optionally opens and commits a second
            // transaction while the first is still open, and then sleeps for lockTime before
            // committing. The first transaction is therefore held open for at least lockTime.
            using (var transaction = Helper.BeginTransaction())
            {
                GetGlobalOptionInternal(transaction, "test", "test");

                if (inlineTransactions)
                {
                    using (var transaction2 = Helper.BeginTransaction())
                    {
                        GetGlobalOptionInternal(transaction2, "test", "test");
                        transaction2.Commit();
                    }
                }

                System.Threading.Thread.Sleep(lockTime);

                transaction.Commit();
            }
        }

        public void TruncateAll()
        {
            // Each call clears one listed table with no filter, one table at a time and outside
            // any transaction.
            Helper.DeleteRecord(UserOptionTableName);
            Helper.DeleteRecord(ArchiveSearchTableName);
            Helper.DeleteRecord(UserOptionTableName);
            Helper.DeleteRecord(MailboxSmashTableName);
            Helper.DeleteRecord(LegacyDnTableName);
            Helper.DeleteRecord(CachedAuthMethodTableName);
            Helper.DeleteRecord(CachedMailMessageTableName);
            Helper.DeleteRecord(CachedMailRecipientTableName);
            Helper.DeleteRecord(ArchiveFoldersFavouriteTableName);
        }

        protected override void LoadTruncateSchema()
        {
        }

        #region data readers

        private static IEnumerable<RetainedQuery> ReadRetainedQueries(string idPrefix, IDataReader reader)
        {
            if (idPrefix == null)
                throw new ArgumentNullException("idPrefix");
            // Each id is the prefix followed by the numeric key; for example, the prefix "rs-" and
            // key 42 give "rs-42". Created goes through AsMssqlDateTime, like the other date
            // columns read in this class.
            var queries = new List<RetainedQuery>();
            while (reader.Read())
            {
                RetainedQuery query = new RetainedQuery(idPrefix + reader.AsInt("ArchiveSearchId"),
                                                        reader.AsString("Name"),
                                                        reader.AsString("QueryXml"),
                                                        reader.AsMssqlDateTime("Created"));
                queries.Add(query);
            }
            return queries;
        }

        private static IEnumerable<ClientSessionId> ReadClientSessionIds(IDataReader reader)
        {
            var users = new List<ClientSessionId>();
            while (reader.Read())
            {
                // Every session rebuilt here gets FakeProcessId, because no process id is stored.
                var user = ClientSessionId.Create(reader.AsString("OsUserName"), reader.AsString("WorkspaceId"), reader.AsString("Padea"), FakeProcessId);
                users.Add(user);
            }
            return users;
        }

        private static IEnumerable<CachedAuthMethod> ReadCachedUserData(IDataReader reader)
        {
            var users = new List<CachedAuthMethod>();
            while (reader.Read())
            {
                // AuthType and LastAuthState are stored as integers and cast back to their enums.
                // The password is unprotected here, reversing the Protect call in SetCachedAuth.
                CachedAuthMethod user = new CachedAuthMethod(
                                            (AuthMethodType)reader.AsInt("AuthType"),
                                            reader.AsString("AuthTypeExtra"),
                                            reader.AsBool("IsEnabled"),
                                            reader.AsString("Login"),
                                            DataProtection.Unprotect(reader.AsString("Password")),
                                            reader.AsMssqlDateTime("LastAttemptTime"),
                                            (AuthMethodStatus)reader.AsInt("LastAuthState"),
                                            reader.AsString("LastAuthStateExplanation"));
                users.Add(user);
            }
            return users;
        }

        private IEnumerable<MailAddress> ReadCachedMailAddresses(IDataReader reader)
        {
            var addresses = new List<MailAddress>();
            while (reader.Read())
            {
                // The constructor receives the display name first and the SMTP address second,
                // which is the reverse of the column order used by the inserts.
                addresses.Add(new MailAddress(reader.AsString("DisplayName"), reader.AsString("SmtpAddress")));
            }
            return addresses;
        }

        private MailAddress ReadCachedMailAddress(long addressId)
        {
            // Returns the first recipient with that key, or null when no row matches.
            using (var reader = Helper.ExecuteReader(CachedMailRecipientTableName, null, new[] { "CachedMailRecipientId=@P0" }, addressId))
                return ReadCachedMailAddresses(reader).FirstOrDefault();
        }

        private IEnumerable<MailAddress> ReadCachedMailAddresses(long messageId, long type)
        {
            using (IDbCommand cmd = Helper.CreateCommand())
            {
                // Joins recipients with the link table to get one address type of one cached
                // message. Both ids are longs formatted into the SQL text.
                cmd.CommandText = "select * from CachedMailRecipient join CachedMailMessageMailRecipients on CachedMailRecipient.CachedMailRecipientId=CachedMailMessageMailRecipients.CachedMailRecipientId " +
                                  "where CachedMailMessageId=" + messageId + " and Type=" + type;
                using (var reader = cmd.ExecuteReader())
                {
                    return ReadCachedMailAddresses(reader);
                }
            }
        }

        private MailAttachment ReadAttachment(IDataReader reader)
        {
            // Reads the row the reader is already on and does not advance it, so callers call Read
            // first. Size is read as an int, and MapiGuid is parsed back into a Guid.
            var attachment = new MailAttachment(reader.AsString("MToken"),
                         reader.AsString("Name"),
                         reader.AsString("ContentType"),
                         reader.AsString("ContentId"),
                         reader.AsString("Sha256Hash"),
                         reader.AsInt("Size"))
            {
                MapiId = reader.AsGuid("MapiGuid")
            };
            return attachment;
        }

        private IEnumerable<MailAttachment> ReadAttachments(IDataReader reader)
        {
            var attachments = new List<MailAttachment>();
            while (reader.Read())
            {
                var attachment = ReadAttachment(reader);
                attachments.Add(attachment);
            }
            return attachments;
        }

        private IEnumerable<MailAttachment> ReadCachedMailAttachments(long messageId)
        {
            // Copies the result into a new List so the attachments are fully read before the using
            // block disposes the reader.
            using (var reader = Helper.ExecuteReader(CachedMailAttachmentTableName, null, new[] { "CachedMailmessageId=@P0" }, messageId))
                return new List<MailAttachment>(ReadAttachments(reader));
        }

        private StringMap ReadCachedMailHeaders(long messageId)
        {
            var map = new StringMap();
            // Reads only the Name and Value columns and collects them into a StringMap, the same
            // type InsertHeaders takes.
            using (var reader = Helper.ExecuteReader(CachedMailMessageSmtpHeaderTableName, new[] { "Name", "Value" }, new[] { "CachedMailMessageId=@P0" }, messageId))
                while (reader.Read())
                {
                    map[reader.AsString("Name")] = reader.AsString("Value");
                }
            return map;
        }

        private IEnumerable<MailMessage> ReadMailMessages(IDataReader reader)
        {
            var messages = new List<MailMessage>();
            // Kept parallel to messages: entry i holds the From and OnBehalfOf keys of message i,
            // because MailMessage has no field for the raw ids.
            var senderIds = new List<Tuple<long, long>>();   // both from and onBehalfOf

            // load message data
            while (reader.Read())
            {
                bool hasTextBody = reader.AsBool("HasTextBody");
                bool hasHtmlBody = reader.AsBool("HasHtmlBody");

                // Rebuilds BodyTypes from the two flags, listing Plain before Html. A message with
                // neither flag gets an empty array.
                var bodyTypes = new List<BodyType>();
                if (hasTextBody)
                    bodyTypes.Add(BodyType.Plain);
                if (hasHtmlBody)
                    bodyTypes.Add(BodyType.Html);

                long fromId = reader.AsInt("FromCachedMailRecipientId");
                long onBehalfOfId = reader.AsInt("OnBehalfOfCachedMailRecipientId");
                senderIds.Add(new Tuple<long, long>(fromId, onBehalfOfId));

                var message = new MailMessage
                {
                    Id                  = reader.AsInt("CachedMailMessageId"),
                    Token               = reader.AsString("MTokenRaw"),
                    StubToken           = reader.AsString("StubTokenRaw"),
                    InternetMessageId   = reader.AsString("InternetMessageId"),
                    IndexedToString     = reader.AsString("IndexedToString"),
                    Subject             = reader.AsString("Subject"),
                    Status              = (MailMessageStatus)reader.AsInt("Status"),
                    ReceivedDate        = reader.AsMssqlDateTime("ReceivedDate"),
                    ProcessedDate       = reader.AsMssqlDateTime("ProcessedDate"),
                    HeaderDate          = reader.AsString("HeaderDateString"),
                    Size                = reader.AsInt("Size"),
                    BodyTypes           = bodyTypes.ToArray(),
                    LegacySmash         = reader.AsString("LegacySmash"),
                    CachedDate          = reader.AsMssqlDateTime("CachedDate")
                };
                messages.Add(message);
            }
            // The reader is closed before the per-message queries below, so they run after this
            // result set has finished.
            reader.Dispose();

            // for each message load addresses, headers, attachments
            for (int i = 0; i < messages.Count; ++i)
            {
                var message = messages[i];
                var sender = senderIds[i];
                // Both senders are read by key; for a key with no recipient row the lookup returns
                // null.
                message.From = ReadCachedMailAddress(sender.Item1);
                message.OnBehalfOf = ReadCachedMailAddress(sender.Item2);
                // Each message then gets its attachments, its three recipient lists and its
                // headers, each by a separate query on the message id.
                message.Attachments = ReadCachedMailAttachments(message.Id).ToArray();
                message.To = ReadCachedMailAddresses(message.Id, (long)AddressType.To).ToArray();
                message.Cc = ReadCachedMailAddresses(message.Id, (long)AddressType.Cc).ToArray();
                message.Bcc = ReadCachedMailAddresses(message.Id, (long)AddressType.Bcc).ToArray();
                message.Headers = ReadCachedMailHeaders(message.Id);
            }
            return messages;
        }

        #region large file message data

        private bool ReadLargeFileSendMessage(ClientSessionId sessionId, IDataReader reader, out ILargeFileMessage lfsMessage)
        {
            // Returns false and a null message when the reader has no row; only the first row is
            // used.
            if (!reader.Read())
            {
                lfsMessage = null;
                return false;
            }

            var sqlData = new LargeFileMessageSqlData
            {
                RepositoryId = reader.AsInt("LfsMailMessageId"),
                Subject = reader.AsString("Subject"),
                FromId = reader.AsInt("FromLfsMailRecipientId"),
                Body = reader.AsString("Body"),
                BodyType = reader.AsInt("BodyFormat") == 0 ? BodyType.Plain : BodyType.Html,
                QueuedTime = reader.AsMssqlDateTime("QueuedTime"),
                SendStartTime = reader.AsNullableDateTime("SendStartTime"),
                Token = reader.AsString("MToken"),
                MailItemEntryId = reader.AsString("MailItemEntryId"),
                SendCompleteTime = reader.AsNullableDateTime("SendCompleteTime"),
                AttachmentCount = reader.AsInt("AttachmentCount"),
                LargeFileExpiryDays = reader.AsInt("ExpiryDays"),
                SendDownloadNotification = reader.AsBool("SendDownloadNotification"),
                SendReceipt = reader.AsBool("SendReceipt"),
                Cancelled = reader.AsBool("Cancelled"),
                LargeFileType = (Interfaces.Data.LargeFileSend.LfsMetaData.FileShareMode)reader.AsInt("LargeFileType")
            };
            // The reader is disposed before the follow-up queries for attachments and addresses
            // run.
            reader.Dispose();

            // Headers are always an empty collection, because large-file messages store none.
            var headers = new NameValueCollection();
            var attachments = ReadLfsMailAttachments(sessionId, sqlData.RepositoryId);
            var from = ReadLfsdMailAddress(sqlData.FromId);
            var to = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.To);
            var cc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Cc);
            var bcc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Bcc);

            // LargeFileMessage.Load combines the row data with the related rows read above.
            lfsMessage = LargeFileMessage.Load(sqlData, from, to, cc, bcc, headers, attachments);
            return true;
        }

        private IEnumerable<ILargeFileMessage> ReadLargeFileSendMessages(ClientSessionId sessionId, IDataReader reader)
        {
            // Rows are first copied into plain data objects, so the reader can be closed before
            // any related queries run.
            IList<LargeFileMessageSqlData> data = new List<LargeFileMessageSqlData>();

            while (reader.Read())
            {
                var sqlData = new LargeFileMessageSqlData
                {
                    RepositoryId = reader.AsInt("LfsMailMessageId"),
                    Subject = reader.AsString("Subject"),
                    FromId = reader.AsInt("FromLfsMailRecipientId"),
                    Body = reader.AsString("Body"),
                    BodyType = reader.AsInt("BodyFormat") == 0 ? BodyType.Plain : BodyType.Html,
                    QueuedTime = reader.AsMssqlDateTime("QueuedTime"),
                    SendStartTime = reader.AsNullableDateTime("SendStartTime"),
                    Token = reader.AsString("MToken"),
                    MailItemEntryId = reader.AsString("MailItemEntryId"),
                    SendCompleteTime = reader.AsNullableDateTime("SendCompleteTime"),
                    AttachmentCount = reader.AsInt("AttachmentCount"),
                    LargeFileExpiryDays = reader.AsInt("ExpiryDays"),
                    SendDownloadNotification = reader.AsBool("SendDownloadNotification"),
                    SendReceipt = reader.AsBool("SendReceipt"),
                    Cancelled = reader.AsBool("Cancelled"),
                    LargeFileType = (Interfaces.Data.LargeFileSend.LfsMetaData.FileShareMode)reader.AsInt("LargeFileType")
                };

                data.Add(sqlData);
            }
            // Closed before the related-row queries in the loop below, as in
            // ReadLargeFileSendMessage.
            reader.Dispose();

            var messages = new List<ILargeFileMessage>();
            foreach (LargeFileMessageSqlData sqlData in data)
            {

                var headers = new NameValueCollection();
                // Each message costs five further queries (attachments, sender, To, Cc, Bcc), plus
                // one chunk query for each of its attachments.
                var attachments = ReadLfsMailAttachments(sessionId, sqlData.RepositoryId);
                var from = ReadLfsdMailAddress(sqlData.FromId);
                var to = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.To);
                var cc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Cc);
                var bcc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Bcc);

                ILargeFileMessage lfsMessage = LargeFileMessage.Load(sqlData, from, to, cc, bcc, headers, attachments);

                messages.Add(lfsMessage);
            }

            return messages;
        }

        private LargeFileAttachment ReadLfsAttachment(IDataReader reader)
        {
            // Reads the row the reader is already on. LfsMailAttachmentId is passed in as the
            // attachment's StoreId, which the update methods use as the where key.
            var att = new LargeFileAttachment(reader.AsString("LargeFileName"),
                                    reader.AsString("DisplayName"),
                                    reader.AsString("UploadFileName"),
                                    reader.AsBool("DeleteAfterSend"),
                                    reader.AsString("Hash"),
                                    reader.AsLong("Size"),
                                    reader.AsInt("LfsMailAttachmentId"),
                                    reader.AsNullableDateTime("UploadStartTime"),
                                    reader.AsString("MToken"),
                                    reader.AsNullableDateTime("CommitStartTime"),
                                    reader.AsNullableDateTime("CommitCompleteTime"));

            return att;
        }

        private IEnumerable<LargeFileAttachment> ReadLfsAttachments(ClientSessionId sessionId, IDataReader reader)
        {
            var attachments = new List<LargeFileAttachment>();
            while (reader.Read())
            {
                attachments.Add(ReadLfsAttachment(reader));
            }
            // Closed before the chunk queries below, so LoadSentChunks runs its own command after
            // this result set has finished.
            reader.Dispose();

            foreach (var att in attachments)
            {
                // Each attachment gets its uploaded chunks from a separate query keyed by its
                // StoreId.
                att.UploadedChunks = LoadSentChunks(sessionId, att.StoreId);
            }

            return attachments;
        }

        private IEnumerable<ILargeFileChunk> ReadLargeFileChunks(IDataReader reader)
        {
            var chunks = new List<ILargeFileChunk>();

            while (reader.Read())
            {
                // Each row becomes one chunk; the rows are read in the order the query returns
                // them.
                chunks.Add(ReadLargeFileChunk(reader));
            }

            return chunks;
        }

        private ILargeFileChunk ReadLargeFileChunk(IDataReader reader)
        {
            // UploadDuration is read as ticks, reversing the Ticks value written by SaveChunkData.
            return new LargeFileChunk(reader.AsString("Sha256"),
                                      reader.AsLong("StartPosition"),
                                      reader.AsLong("EndPosition"),
                                      new TimeSpan(reader.AsLong("UploadDuration")));
        }

        private IEnumerable<MailAddress> ReadLfsMailAddresses(IDataReader reader)
        {
            var addresses = new List<MailAddress>();
            while (reader.Read())
            {
                // Same mapping as ReadCachedMailAddresses, applied to large-file recipient rows.
                addresses.Add(new MailAddress(reader.AsString("DisplayName"), reader.AsString("SmtpAddress")));
            }
            return addresses;
        }
        #endregion

        private IEnumerable<ArchiveFoldersFavourite> ReadArchiveFoldersFavourites(IDataReader reader)
        {
            var favourites = new List<Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite>();
            while (reader.Read())
            {
                // Created is read through AsMssqlDateTime, like the other date columns read in
                // this class.
                var favourite = new Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite
                {
                    Mailbox = reader.AsString("Mailbox"),
                    Name = reader.AsString("Name"),
                    Created = reader.AsMssqlDateTime("Created"),
                    FolderPath = reader.AsString("FolderPath")
                };

                favourites.Add(favourite);
            }
            return favourites;
        }

        #endregion
    }
}
