/*
 * Stores and reads per-user client data in relational tables through the inherited Helper. The
 * data covers cached authentication methods, cached mail messages with their recipients,
 * attachments and SMTP headers, user and global options, LegacyDn-to-SMTP mappings, smashes,
 * retained archive searches, archive folder favourites, and queued large file messages with their
 * attachments and uploaded chunks. Most writes either look up a row id and then insert or update,
 * or delete matching rows and then insert, keyed on the session's OsUser and WorkspaceId, its
 * Padea, or a mailbox string. Multi-table records are saved parent first, with the new parent id
 * written into child rows; they are read back by collecting parent rows, closing the reader, then
 * querying each child collection. Token lookups match a stored SHA-256 of the token, and only
 * SaveLargeFileMessage groups its writes in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading;
using Evrania.Services.Windows.Core.Application.Persistence.ORM.SQLite;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.LargeFileSend;
using Evrania.Services.Windows.Model.Utils;
using Ninject;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Core.Application.Persistence.Primary.MySQL
{
    /// <summary>
    /// Implements IPersistence on MysqlVersionedPersistence, which both constructors hand the
    /// connection string and RequiredMinVersionValue. Queries go through Helper's table, column and
    /// where-clause helpers, except for joins and id-only lookups, which set CommandText on a
    /// Helper command directly. The read helpers at the end of the class build each result into a
    /// List before returning, so callers can return their result from inside a using block and the
    /// reader is disposed only after every row has been consumed.
    /// </summary>
    internal class MysqlPersistence : MysqlVersionedPersistence, IPersistence
    {
        /// <summary>
        /// Passed unchanged to the base constructor by both constructors below.
        /// </summary>
        private const int RequiredMinVersionValue = 3;
        /// <summary>
        /// Table names are concatenated into SQL text and Helper calls; the column names in the
        /// where-clause strings throughout the class must match the columns of these tables.
        /// </summary>
        private const string UserOptionTableName = "UserOption";
        private const string GlobalOptionTable = "GlobalOption";
        private const string ArchiveSearchTableName = "ArchiveSearch";
        private const string MailboxSmashTableName = "MailboxSmash";
        private const string LegacyDnTableName = "LegacyDn";

        /// <summary>
        /// OptionKey in the UserOption table under which the serialized UserEnvironment is kept, so
        /// the environment goes through the same delete-then-insert and scalar read paths as any
        /// other user option.
        /// </summary>
        private const string EnvironmentPersistenceKey = "UserEnvironment";

        private const string CachedAuthMethodTableName = "CachedAuthMethod";
        private const string CachedMailRecipientTableName = "CachedMailRecipient";
        private const string CachedMailMessageTableName = "CachedMailMessage";
        private const string CachedMailAttachmentTableName = "CachedMailAttachment";
        private const string CachedMailMessageMailRecipientsTableName = "CachedMailMessageMailRecipients";
        private const string CachedMailMessageSmtpHeaderTableName = "CachedMailMessageSmtpHeader";

        /// <summary>
        /// The large file tables mirror the cached-mail layout: a message row, recipient rows, a
        /// link table carrying the recipient type, attachment rows, plus chunk rows that reference
        /// an attachment by LfsMailAttachmentId.
        /// </summary>
        private const string LfsMailMessageTableName = "LfsMailMessage";
        private const string LfsMailRecipientTableName = "LfsMailRecipient";
        private const string LfsMailMessageMailRecipientsTableName = "LfsMailMessageMailRecipients";
        private const string LfsMailAttachmentTableName = "LfsMailAttachment";
        private const string LfsMailFileChunksTableName = "LfsMailFileChunk";

        private const string ArchiveFoldersFavouriteTableName = "ArchiveFoldersFavourite";

        /// <summary>
        /// Used only by ReadClientSessionIds. UserOption rows carry no process id, so each rebuilt
        /// ClientSessionId is given this constant instead.
        /// </summary>
        private const int FakeProcessId = 1234;

        /// <summary>
        /// Passes the injection kernel through to the base class together with the connection
        /// string.
        /// </summary>
        public MysqlPersistence(IKernel injectionKernel, string connectionString) : base(injectionKernel, connectionString, RequiredMinVersionValue)
        {
        }

        /// <summary>
        /// Same as the kernel overload but hands the base class a null kernel.
        /// </summary>
        public MysqlPersistence(string connectionString) : base(null, connectionString, RequiredMinVersionValue)
        {
        }

        /// <summary>
        /// Matches on OsUser, WorkspaceId and the numeric AuthType, so at most one method per type
        /// is expected for a user and workspace; returns null when no row matches.
        /// </summary>
        public CachedAuthMethod GetCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod)
        {
            using (IDataReader reader = Helper.ExecuteReader(CachedAuthMethodTableName, null, new[] { "OsUserName=@P0", "WorkspaceId=@P1", "AuthType=@P2" },
                new object[] { sessionId.OsUser, sessionId.WorkspaceId, (long)authMethod }))
            {
                // ReadCachedUserData reads every matching row into a list and decrypts each
                // password, and FirstOrDefault then picks the first entry or null.
                return ReadCachedUserData(reader).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns every cached auth method for the user and workspace, in whatever order the query
        /// yields them. The list is complete before the using block disposes the reader.
        /// </summary>
        public IEnumerable<CachedAuthMethod> GetCachedAuth(ClientSessionId sessionId)
        {
            using (IDataReader reader = Helper.ExecuteReader(CachedAuthMethodTableName, null, new[] { "OsUserName=@P0", "WorkspaceId=@P1" },
                new object[] { sessionId.OsUser, sessionId.WorkspaceId }))
            {
                return ReadCachedUserData(reader);
            }
        }

        /// <summary>
        /// The scalar read of CachedAuthMethodId is what SetCachedAuth uses to choose between
        /// insert and update; a result of 0 is taken to mean no row exists for this user, workspace
        /// and AuthType.
        /// </summary>
        private long GetCachedAuthRowId(ClientSessionId sessionId, CachedAuthMethod data)
        {
            return Helper.ExecuteScalar<int>(CachedAuthMethodTableName, "CachedAuthMethodId", new[] { "OsUserName=@P0", "WorkspaceId=@P1", "AuthType=@P2" },
                new object[] { sessionId.OsUser, sessionId.WorkspaceId, (long)data.AuthType });
        }

        /// <summary>
        /// Upserts a cached auth method keyed on OsUser, WorkspaceId and AuthType, so storing the
        /// same AuthType twice replaces the earlier values rather than adding a row.
        /// </summary>
        public void SetCachedAuth(ClientSessionId sessionId, CachedAuthMethod data)
        {
            long rowId = GetCachedAuthRowId(sessionId, data);
            if (rowId == 0)
            {
                // The password goes through DataProtection.Protect before it is stored;
                // ReadCachedUserData applies DataProtection.Unprotect when reading it back. Enum
                // values are stored as long.
                Helper.Insert(CachedAuthMethodTableName,
                    new[] { "OsUserName", "WorkspaceId", "AuthType", "AuthTypeExtra", "IsEnabled", "Login", "Password", "LastAttemptTime", "LastAuthState", "LastAuthStateExplanation" },
                    new object[] {
                        sessionId.OsUser, sessionId.WorkspaceId, (long)data.AuthType, data.AuthTypeExtra, data.IsEnabled, data.Login, DataProtection.Protect(data.Password),
                        data.LastAttemptTime, (long)data.LastAuthMethodState, data.LastAuthMethodStateExplanation
                    });
                // Returns here so the update below runs only when an existing row id was found.
                return;
            }

            // The eight set values take parameters @P0 to @P7, so the where value is numbered next
            // and the filter reads @P8. The other Update calls in this class follow the same rule:
            // with one set column the key is @P1, with three it is @P3.
            Helper.Update(CachedAuthMethodTableName,
                new[] { "AuthType", "AuthTypeExtra", "IsEnabled", "Login", "Password", "LastAttemptTime", "LastAuthState", "LastAuthStateExplanation" },
                new object[] {
                    (long)data.AuthType, data.AuthTypeExtra, data.IsEnabled, data.Login, DataProtection.Protect(data.Password),
                    data.LastAttemptTime, (long)data.LastAuthMethodState, data.LastAuthMethodStateExplanation
                },
                new[] { "CachedAuthMethodId=@P8" }, new object[] { rowId });
        }

        /// <summary>
        /// Removes the single cached auth row for this AuthType; DeleteAllCachedAuth below drops
        /// every type for the user and workspace.
        /// </summary>
        public void DeleteCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod)
        {
            Helper.DeleteRecord(CachedAuthMethodTableName, new[] { "OsUserName=@P0", "WorkspaceId=@P1", "AuthType=@P2" },
                new object[] { sessionId.OsUser, sessionId.WorkspaceId, (long)authMethod });
        }

        public void DeleteAllCachedAuth(ClientSessionId sessionId)
        {
            Helper.DeleteRecord(CachedAuthMethodTableName, new[] { "OsUserName=@P0", "WorkspaceId=@P1" }, new object[] { sessionId.OsUser, sessionId.WorkspaceId });
        }

        /// <summary>
        /// The column name is concatenated into the where clause while the value stays a parameter,
        /// so callers pass only the fixed column names used in this class. Returns the first
        /// matching message fully loaded with its children, or null.
        /// </summary>
        private MailMessage GetMailMessage<T>(string columnName, T id)
        {
            using (IDataReader reader = Helper.ExecuteReader(CachedMailMessageTableName, null, new[] { columnName + "=@P0" }, new object[] { id }))
            {
                return ReadMailMessages(reader).FirstOrDefault();
            }
        }

        /// <summary>
        /// Inserts one attachment row tied to messageId and returns the new row id. The Md5Hash
        /// column receives an empty string, and the Sha256 value goes into Sha256Hash.
        /// </summary>
        private long InsertAttachment(MailAttachment att, long messageId)
        {
            // An empty MapiId is replaced by a new Guid on the caller's own attachment object, so
            // after caching the caller holds the id under which GetCachedAttachment can find the
            // row.
            if (att.MapiId == Guid.Empty)
            {
                att.MapiId = Guid.NewGuid();
            }
            // MapiGuid is stored as the Guid's string form, and GetCachedAttachment searches with
            // mapiId.ToString() to match it.
            return Helper.Insert<int>(CachedMailAttachmentTableName,
                new[] { "MToken", "CachedMailMessageId", "Name", "ContentType", "Md5Hash", "Sha256Hash", "Size", "ContentId", "MapiGuid" },
                new object[] { att.Token, messageId, att.Name, att.ContentType, string.Empty, att.Sha256, att.Size, att.ContentId, att.MapiId.ToString() });
        }

        /// <summary>
        /// Each call inserts a new recipient row and returns its id; identical addresses are not
        /// merged, so two messages sent to the same address get separate recipient rows.
        /// </summary>
        private long InsertMailAddress(MailAddress address)
        {
            return (long)Helper.Insert<decimal>(CachedMailRecipientTableName, new[] { "SmtpAddress", "DisplayName" }, new object[] { address.Address, address.DisplayName });
        }

        /// <summary>
        /// For each address, adds a recipient row and a link row joining it to the message with the
        /// given type. A null list inserts nothing.
        /// </summary>
        private void InsertRecipients(IEnumerable<MailAddress> addresses, long messageId, long recipientType)
        {
            if (addresses == null)
            {
                return;
            }
            foreach (MailAddress addr in addresses)
            {
                long addressId = InsertMailAddress(addr);
                // The Type column holds the AddressType value, which is how
                // ReadCachedMailAddresses later separates To, Cc and Bcc for the same message.
                Helper.Insert(CachedMailMessageMailRecipientsTableName, new[] { "CachedMailMessageId", "CachedMailRecipientId", "Type" }, new object[] { messageId, addressId, recipientType });
            }
        }

        /// <summary>
        /// Writes one header row per entry produced by headers.ToDictionary(true); a null map
        /// writes nothing.
        /// </summary>
        private void InsertHeaders(long messageId, StringMap headers)
        {
            if (headers == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> header in headers.ToDictionary(true))
            {
                Helper.Insert(CachedMailMessageSmtpHeaderTableName, new[] { "CachedMailMessageId", "Name", "Value" }, new object[] { messageId, header.Key, header.Value });
            }
        }

        /// <summary>
        /// Caches a message by replacing any earlier copy. The old row is searched first by Id,
        /// then by Token, then by StubToken, stopping at the first hit. For example, a message with
        /// Id 0 and a Token already cached under row 17 deletes row 17 and inserts a new row, whose
        /// id is returned. Child rows are written after the message row so they can carry its new
        /// id.
        /// </summary>
        public long CacheMailMessage(ClientSessionId sessionId, MailMessage message)
        {
            MailMessage existing = null;
            // Id 0 means the message has no cached row yet, so the lookup by id is skipped and the
            // token lookups are tried.
            if (message.Id != 0)
            {
                existing = GetCachedMailMessage(sessionId, message.Id);
            }
            if (existing == null && message.Token != null)
            {
                existing = GetCachedMailMessageByMToken(sessionId, message.Token);
            }
            if (existing == null && message.StubToken != null)
            {
                existing = GetCachedMailMessageByStubToken(sessionId, message.StubToken);
            }
            if (existing != null)
            {
                // Only the message row is deleted here by key; the replacement that follows
                // inserts fresh recipient, attachment and header rows.
                DeleteCachedMailMessage(sessionId, existing.Id);
            }

            // From and OnBehalfOf are inserted before the message because the message row stores
            // their recipient ids; a null address leaves the column value null.
            long? fromId = message.From != null ? InsertMailAddress(message.From) : (long?) null;
            long? onBehalfOfId = message.OnBehalfOf != null ? InsertMailAddress(message.OnBehalfOf) : (long?) null;
            // Besides the raw Token and StubToken, the row stores their SHA-256 values, which
            // every lookup and delete by token matches against. HasTextBody and HasHtmlBody come
            // from BodyTypes (false when BodyTypes is null), and CachedDate is the local time of
            // this call. The body text itself is not written here; AssignCachedMailMessageBody
            // adds it later.
            long msgId = (long)Helper.Insert<decimal>(CachedMailMessageTableName,
                new[] {
                    "MTokenRaw", "StubTokenRaw", "MTokenMd5", "StubTokenMd5", "InternetMessageId", "FromCachedMailRecipientId", "OnBehalfOfCachedMailRecipientId",
                    "IndexedToString", "Subject", "Status", "ReceivedDate", "ProcessedDate", "HeaderDateString", "Size", "HasTextBody", "HasHtmlBody", "LegacySmash",
                    "CachedDate", "MTokenSha256", "StubTokenSha256"
                },
                new object[] {
                    message.Token, message.StubToken, string.Empty, string.Empty, message.InternetMessageId, fromId, onBehalfOfId,
                    message.IndexedToString, message.Subject, (long)message.Status, message.ReceivedDate, message.ProcessedDate, message.HeaderDate, message.Size,
                    message.BodyTypes != null && message.BodyTypes.Contains(BodyType.PlainText),
                    message.BodyTypes != null && message.BodyTypes.Contains(BodyType.HTML),
                    message.LegacySmash, DateTime.Now, HashUtils.CalculateStringSha256(message.Token), HashUtils.CalculateStringSha256(message.StubToken)
                });

            // A null or empty attachment array skips attachment inserts; each attachment may get a
            // new MapiId as a side effect of InsertAttachment.
            if (message.Attachments != null && message.Attachments.Length != 0)
            {
                foreach (MailAttachment attachment in message.Attachments)
                {
                    InsertAttachment(attachment, msgId);
                }
            }

            // The three recipient lists share one link table and are kept apart only by the Type
            // value passed here.
            InsertRecipients(message.To, msgId, (long) AddressType.To);
            InsertRecipients(message.Cc, msgId, (long) AddressType.Cc);
            InsertRecipients(message.Bcc, msgId, (long) AddressType.Bcc);
            InsertHeaders(msgId, message.Headers);
            // The returned id is the newly inserted row, so after a replacement it differs from
            // the id of the copy that was deleted.
            return msgId;
        }

        /// <summary>
        /// Looks the message up by its row id; the sessionId argument takes no part in the query.
        /// </summary>
        public MailMessage GetCachedMailMessage(ClientSessionId sessionId, long mesageId)
        {
            return GetMailMessage("CachedMailmessageId", mesageId);
        }

        /// <summary>
        /// Hashes the supplied token and matches MTokenSha256, the same hash written by
        /// CacheMailMessage, so the raw token column is never searched.
        /// </summary>
        public MailMessage GetCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken)
        {
            return GetMailMessage("MTokenSha256", HashUtils.CalculateStringSha256(mtoken));
        }

        /// <summary>
        /// Same hashed lookup as above, against StubTokenSha256.
        /// </summary>
        public MailMessage GetCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken)
        {
            return GetMailMessage("StubTokenSha256", HashUtils.CalculateStringSha256(stubToken));
        }

        public void DeleteCachedMailMessage(ClientSessionId sessionId, long messageId)
        {
            Helper.DeleteRecord(CachedMailMessageTableName, new[] { "CachedMailMessageId=@P0" }, new object[] { messageId });
        }

        /// <summary>
        /// Clears the whole cached message table with no user or session filter; it is called only
        /// from DeleteSensitiveData.
        /// </summary>
        private void DeleteCachedMailMessages()
        {
            Helper.DeleteAllRecords(CachedMailMessageTableName);
        }

        /// <summary>
        /// Deletes by the SHA-256 of the token, mirroring the lookup in
        /// GetCachedMailMessageByMToken.
        /// </summary>
        public void DeleteCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken)
        {
            Helper.DeleteRecord(CachedMailMessageTableName, new[] { "MTokenSha256=@P0" }, new object[] { HashUtils.CalculateStringSha256(mtoken) });
        }

        public void DeleteCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken)
        {
            Helper.DeleteRecord(CachedMailMessageTableName, new[] { "StubTokenSha256=@P0" }, new object[] { HashUtils.CalculateStringSha256(stubToken) });
        }

        /// <summary>
        /// Reports which body kinds the cached row says it has, without reading the body text. Both
        /// outputs start false, and a token with no row throws DriveNotFoundException.
        /// </summary>
        public void GetCachedMailMessageBodyInfo(ClientSessionId sessionId, string mtoken, out bool hasTextBody, out bool hasHtmlBody)
        {
            hasTextBody = false;
            hasHtmlBody = false;
            using (IDataReader reader = Helper.ExecuteReader(CachedMailMessageTableName, new[] { "CachedMailMessageId", "HasTextBody", "HasHtmlBody" },
                new[] { "MTokenSha256=@P0" }, new object[] { HashUtils.CalculateStringSha256(mtoken) }))
            {
                // Only the first matching row is read; the body flags come from that row.
                if (!reader.Read())
                {
                    throw new DriveNotFoundException("token " + mtoken + " does not exist in the database");
                }
                hasTextBody = reader.AsBool("HasTextBody");
                hasHtmlBody = reader.AsBool("HasHtmlBody");
            }
        }

        /// <summary>
        /// Reads the flags and both body columns in one query and chooses which text to return from
        /// bodyType, the flags and fallback. A token with no row throws DriveNotFoundException, and
        /// a requested body the row cannot supply throws FileNotFoundException.
        /// </summary>
        public string GetCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, bool fallback = true)
        {
            string result = null;
            using (IDataReader reader = Helper.ExecuteReader(CachedMailMessageTableName, new[] { "CachedMailMessageId", "HasTextBody", "HasHtmlBody", "TextBody", "HtmlBody" },
                new[] { "MTokenSha256=@P0" }, new object[] { HashUtils.CalculateStringSha256(mtoken) }))
            {
                if (!reader.Read())
                {
                    throw new DriveNotFoundException("token " + mtoken + " does not exist in the database");
                }
                bool hasTextBody = reader.AsBool("HasTextBody");
                bool hasHtmlBody = reader.AsBool("HasHtmlBody");
                string htmlBody = reader.AsString("HtmlBody");
                string textBody = reader.AsString("TextBody");

                // Worked case: HTML requested, HasHtmlBody false, HasTextBody true. With fallback
                // true the text body is returned; with fallback false the HTML branch throws.
                switch (bodyType)
                {
                    case BodyType.HTML:
                        // The HTML case falls back to the text body only when fallback is set and
                        // the text flag is true.
                        if (hasHtmlBody)
                        {
                            result = htmlBody;
                        }
                        else if (fallback & hasTextBody)
                        {
                            result = textBody;
                        }
                        else
                        {
                            throw new FileNotFoundException("requested body not supported on this message");
                        }
                        break;
                    // PlainText never falls back to HTML; a row without a text body throws.
                    case BodyType.PlainText:
                        if (!hasTextBody)
                        {
                            throw new FileNotFoundException("text body not supported on this message");
                        }
                        result = textBody;
                        break;
                    // Best prefers HTML, uses text only when no HTML body is flagged, and throws
                    // when neither flag is set, whatever the fallback argument says.
                    case BodyType.Best:
                        if (hasHtmlBody)
                        {
                            result = htmlBody;
                        }
                        else if (hasTextBody)
                        {
                            result = textBody;
                        }
                        else
                        {
                            throw new FileNotFoundException("couldn't find any body to satisfy 'best body' request");
                        }
                        break;
                }
            }
            // A bodyType that matches none of the three cases leaves result null.
            return result;
        }

        /// <summary>
        /// Shared by both public overloads. It resolves the row id from the given column and value,
        /// then writes the body text into the matching column and sets its Has flag.
        /// </summary>
        private void AssignCachedMailMessageBody<T>(string idColumn, T value, BodyType bodyType, string bodyText)
        {
            // Best is rejected because it does not say which of the two columns to write.
            if (bodyType != BodyType.HTML && bodyType != BodyType.PlainText)
            {
                throw new ArgumentOutOfRangeException("bodyType " + bodyType + " cannot be updated");
            }
            // A result of 0 is treated as no matching message and raises FileNotFoundException
            // before any update runs.
            long messageId = Helper.ExecuteScalar<int>(CachedMailMessageTableName, "CachedMailMessageId", new[] { idColumn + "=@P0" }, new object[] { value });
            if (messageId == 0)
            {
                throw new FileNotFoundException($"message {idColumn}:{value} doesn't exist");
            }
            // The two set values use @P0 and @P1, so the key is @P2. Setting the Has flag to true
            // is what lets GetCachedMailMessageBody return this text afterwards.
            Helper.Update(CachedMailMessageTableName,
                new[] { bodyType == BodyType.HTML ? "HtmlBody" : "TextBody", bodyType == BodyType.HTML ? "HasHtmlBody" : "HasTextBody" },
                new object[] { bodyText, true },
                new[] { "CachedMailMessageId=@P2" }, new object[] { messageId });
        }

        public void AssignCachedMailMessageBody(ClientSessionId sessionId, long messageId, BodyType bodyType, string bodyText)
        {
            AssignCachedMailMessageBody("CachedMailMessageId", messageId, bodyType, bodyText);
        }

        /// <summary>
        /// Matches by the SHA-256 of the token, the same form CacheMailMessage stored in
        /// MTokenSha256.
        /// </summary>
        public void AssignCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, string bodyText)
        {
            AssignCachedMailMessageBody("MTokenSha256", HashUtils.CalculateStringSha256(mtoken), bodyType, bodyText);
        }

        /// <summary>
        /// Searches on the Guid's string form, matching how InsertAttachment stored it, and returns
        /// the first row found or null.
        /// </summary>
        public MailAttachment GetCachedAttachment(ClientSessionId sessionId, Guid mapiId)
        {
            using (IDataReader reader = Helper.ExecuteReader(CachedMailAttachmentTableName, null, new[] { "MapiGuid=@P0" }, new object[] { mapiId.ToString() }))
            {
                if (reader.Read())
                {
                    return ReadAttachment(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// Serializes the environment with TrivialSerialize and stores it as a user option under
        /// EnvironmentPersistenceKey, replacing any earlier value for this user and workspace.
        /// </summary>
        public void SetUserEnvironemnt(ClientSessionId sessionId, UserEnvironment environment)
        {
            SetUserOption(sessionId, EnvironmentPersistenceKey, TrivialUnreliablePersistenceExtensions.TrivialSerialize(environment));
        }

        /// <summary>
        /// Reads the option stored by SetUserEnvironemnt and deserializes it into a
        /// UserEnvironment.
        /// </summary>
        public UserEnvironment GetUserEnvironment(ClientSessionId sessionId)
        {
            string serialized = GetUserOption(sessionId, EnvironmentPersistenceKey);
            return TrivialUnreliablePersistenceExtensions.TrivialDeserialize<UserEnvironment>(serialized);
        }

        /// <summary>
        /// In SQL, DISTINCT applies to the whole selected row, so this returns one entry per
        /// distinct combination of OsUserName, WorkspaceId and Padea found in UserOption.
        /// </summary>
        public IEnumerable<ClientSessionId> GetAllClientSessionIds()
        {
            using (IDataReader reader = Helper.ExecuteReader(UserOptionTableName, new[] { "DISTINCT OsUserName", "WorkspaceId", "Padea" }, null, null))
            {
                // Each ClientSessionId built here carries FakeProcessId in place of a stored
                // process id.
                return ReadClientSessionIds(reader);
            }
        }

        /// <summary>
        /// A null sessionId is rejected explicitly, before its properties are read for the query.
        /// </summary>
        public string GetUserOption(ClientSessionId sessionId, string key)
        {
            if (sessionId == null)
            {
                throw new ArgumentNullException(nameof(sessionId));
            }
            return Helper.ExecuteScalar<string>(UserOptionTableName, "OptionValue", new[] { "OsUserName=@P0", "WorkspaceId=@P1", "OptionKey=@P2" },
                new object[] { sessionId.OsUser, sessionId.WorkspaceId, key });
        }

        /// <summary>
        /// Replaces the value by deleting any row for this user, workspace and key, then inserting
        /// a new one that also records the session's Padea. Through this method each key therefore
        /// keeps a single row.
        /// </summary>
        public void SetUserOption(ClientSessionId sessionId, string key, string value)
        {
            Helper.DeleteRecord(UserOptionTableName, new[] { "OsUserName=@P0", "WorkspaceId=@P1", "OptionKey=@P2" }, new object[] { sessionId.OsUser, sessionId.WorkspaceId, key });
            Helper.Insert<decimal>(UserOptionTableName, new[] { "OsUserName", "WorkspaceId", "Padea", "OptionKey", "OptionValue" },
                new object[] { sessionId.OsUser, sessionId.WorkspaceId, sessionId.Padea, key, value });
        }

        /// <summary>
        /// Reads outside any explicit transaction and returns defaultValue when the stored value
        /// comes back null.
        /// </summary>
        public string GetGlobalOption(string key, string defaultValue)
        {
            return GetGlobalOptionInternal(null, key, defaultValue);
        }

        /// <summary>
        /// The transaction parameter lets RunTestTransaction read inside a transaction it opened;
        /// the ?? substitutes defaultValue for a null result.
        /// </summary>
        private string GetGlobalOptionInternal(IDbTransaction transaction, string key, string defaultValue)
        {
            return Helper.ExecuteScalar<string>(transaction, GlobalOptionTable, "OptionValue", new[] { "OptionName=@P0" }, new object[] { key }) ?? defaultValue;
        }

        /// <summary>
        /// Delete-then-insert keyed on OptionName, the same replace pattern SetUserOption uses.
        /// </summary>
        public void SetGlobalOption(string key, string value)
        {
            Helper.DeleteRecord(GlobalOptionTable, new[] { "OptionName=@P0" }, new object[] { key });
            Helper.Insert(GlobalOptionTable, new[] { "OptionName", "OptionValue" }, new object[] { key, value });
        }

        /// <summary>
        /// Looks the LegacyDn up across all sessions; CacheLegacyDn treats a null result as no
        /// mapping.
        /// </summary>
        public string ResolveLegacyDn(ClientSessionId sessionId, string ldn)
        {
            return Helper.ExecuteScalar<string>(LegacyDnTableName, "SmtpAddress", new[] { "LegacyDn=@P0" }, new object[] { ldn });
        }

        public void CacheLegacyDn(ClientSessionId sessionId, string ldn, string smtpAddress)
        {
            string existing = ResolveLegacyDn(sessionId, ldn);
            if (existing == null)
            {
                Helper.Insert(LegacyDnTableName, new[] { "LegacyDn", "SmtpAddress", "DisplayName" }, new object[] { ldn, smtpAddress, null });
                return;
            }
            Helper.Update(LegacyDnTableName, new[] { "SmtpAddress" }, new object[] { smtpAddress }, new[] { "LegacyDn=@P1" }, new object[] { ldn });
        }

        /// <summary>
        /// Inserts each non-empty smash not already stored for the session's Padea and returns how
        /// many rows were added. Example: for ["a", "", "a"] with nothing stored, the first "a" is
        /// inserted, "" is skipped, and the second "a" is found by GetSmashInfo, so the result is
        /// 1.
        /// </summary>
        public int SaveSmashes(ClientSessionId sessionId, bool areContinuitySmashes, IEnumerable<string> smashes)
        {
            int saved = 0;
            if (smashes != null)
            {
                foreach (string smash in smashes)
                {
                    // An existing smash is left untouched, so its stored IsContinuitySmash flag is
                    // not changed to areContinuitySmashes.
                    if (!string.IsNullOrEmpty(smash) && !GetSmashInfo(sessionId, smash).Exists)
                    {
                        // The Address column is filled from sessionId.Padea, the same value the
                        // smash reads and deletes filter on.
                        Helper.Insert(MailboxSmashTableName, new[] { "Address", "Smash", "IsContinuitySmash" }, new object[] { sessionId.Padea, smash, areContinuitySmashes });
                        saved++;
                    }
                }
            }
            return saved;
        }

        /// <summary>
        /// Returns a SmashInfo whose first argument says whether a row exists for this Padea and
        /// smash, and whose second holds that row's IsContinuitySmash flag. A missing row gives
        /// SmashInfo(false, false).
        /// </summary>
        public SmashInfo GetSmashInfo(ClientSessionId sessionId, string smash)
        {
            using (IDataReader reader = Helper.ExecuteReader(MailboxSmashTableName, null, new[] { "Address=@P0", "Smash=@P1" }, new object[] { sessionId.Padea, smash }))
            {
                if (reader.Read())
                {
                    return new SmashInfo(true, reader.AsBool("IsContinuitySmash"));
                }
            }
            return new SmashInfo(false, false);
        }

        public void DeleteSmash(ClientSessionId sessionId, string smash)
        {
            Helper.DeleteRecord(MailboxSmashTableName, new[] { "Address=@P0", "Smash=@P1" }, new object[] { sessionId.Padea, smash });
        }

        /// <summary>
        /// Drops every smash stored under this session's Padea, whatever their continuity flag.
        /// </summary>
        public void DeleteAllSmashes(ClientSessionId sessionId)
        {
            Helper.DeleteRecord(MailboxSmashTableName, new[] { "Address=@P0" }, new object[] { sessionId.Padea });
        }

        /// <summary>
        /// Returns every retained search saved for the mailbox. Each id is idPrefix followed by the
        /// numeric ArchiveSearchId, so the prefix is required.
        /// </summary>
        public IEnumerable<RetainedQuery> GetRetainedSearches(ClientSessionId sessionId, string mailbox, string idPrefix)
        {
            if (idPrefix == null)
            {
                throw new ArgumentNullException(nameof(idPrefix));
            }
            using (IDataReader reader = Helper.ExecuteReader(ArchiveSearchTableName, null, new[] { "Mailbox=@P0" }, new object[] { mailbox }))
            {
                return ReadRetainedQueries(idPrefix, reader);
            }
        }

        /// <summary>
        /// Finds one retained search by its numeric id and returns it with the prefixed string id,
        /// or null when the id is unknown.
        /// </summary>
        public RetainedQuery GetRetainedSearch(ClientSessionId sessionId, long searchId, string idPrefix)
        {
            if (idPrefix == null)
            {
                throw new ArgumentNullException(nameof(idPrefix));
            }
            using (IDataReader reader = Helper.ExecuteReader(ArchiveSearchTableName, null, new[] { "ArchiveSearchId=@P0" }, new object[] { searchId }))
            {
                return ReadRetainedQueries(idPrefix, reader).FirstOrDefault();
            }
        }

        /// <summary>
        /// Upserts a search keyed on mailbox and name and returns its numeric id. Saving again
        /// under an existing name keeps the id but replaces QueryXml and resets Created to now.
        /// </summary>
        public long SaveRetainedSearch(ClientSessionId sessionId, string mailbox, string name, string queryXml)
        {
            long savedSearchId = Helper.ExecuteScalar<int>(ArchiveSearchTableName, "ArchiveSearchId", new[] { "Mailbox=@P0", "Name=@P1" }, new object[] { mailbox, name });
            if (savedSearchId == 0)
            {
                // A scalar result of 0 is treated as no saved search with this name yet.
                savedSearchId = (long)Helper.Insert<decimal>(ArchiveSearchTableName, new[] { "Mailbox", "Name", "Created", "QueryXml" }, new object[] { mailbox, name, DateTime.Now, queryXml });
            }
            else
            {
                // The two set values use @P0 and @P1, so the key parameter is @P2.
                Helper.Update(ArchiveSearchTableName, new[] { "Created", "QueryXml" }, new object[] { DateTime.Now, queryXml }, new[] { "ArchiveSearchId=@P2" }, new object[] { savedSearchId });
            }
            return savedSearchId;
        }

        public void DeleteRetainedSearch(ClientSessionId sessionId, long searchId)
        {
            Helper.DeleteRecord(ArchiveSearchTableName, new[] { "ArchiveSearchId=@P0" }, new object[] { searchId });
        }
        
        public void DeleteAllRetainedSearches(ClientSessionId sessionId, string mailbox)
        {
            Helper.DeleteRecord(ArchiveSearchTableName, new[] { "Mailbox=@P0" }, new object[] { mailbox });
        }

        /// <summary>
        /// Loads this Padea's large file messages whose SendCompleteTime is still null, which is
        /// the column UpdateLargeFileMessageAsSent fills.
        /// </summary>
        public IEnumerable<ILargeFileMessage> LoadUnsentLargeFileMessages(ClientSessionId sessionId)
        {
            using (IDataReader reader = Helper.ExecuteReader(LfsMailMessageTableName, null, new[] { "Mailbox=@P0", "SendCompleteTime is null" }, new object[] { sessionId.Padea }))
            {
                return ReadLargeFileSendMessages(sessionId, reader);
            }
        }

        /// <summary>
        /// Loads every large file message for the session's Padea, sent or not; DeleteSensitiveData
        /// uses this list to find what to delete.
        /// </summary>
        public IEnumerable<ILargeFileMessage> LoadAllLargeFileMessages(ClientSessionId sessionId)
        {
            using (IDataReader reader = Helper.ExecuteReader(LfsMailMessageTableName, null, new[] { "Mailbox=@P0" }, new object[] { sessionId.Padea }))
            {
                return ReadLargeFileSendMessages(sessionId, reader);
            }
        }

        /// <summary>
        /// Builds the query with the numeric id written into the text. ReadLargeFileSendMessage
        /// reads only the first row and returns false when none exists, which turns into null here.
        /// </summary>
        public ILargeFileMessage RetrieveLargeFileMessage(ClientSessionId sessionId, long messageId)
        {
            using (var cmd = Helper.CreateCommand())
            {
                cmd.CommandText = "select * from " + LfsMailMessageTableName + " where LfsMailMessageId=" + messageId;
                using (var reader = cmd.ExecuteReader())
                {
                    ILargeFileMessage message;
                    return ReadLargeFileSendMessage(sessionId, reader, out message) ? message : null;
                }
            }
        }

        /// <summary>
        /// Copies into a new List so the result does not depend on the reader after the using block
        /// disposes it.
        /// </summary>
        private IEnumerable<LargeFileAttachment> ReadLfsMailAttachments(ClientSessionId sessionId, long messageId)
        {
            using (IDataReader reader = Helper.ExecuteReader(LfsMailAttachmentTableName, null, new[] { "LfsMailMessageId=@P0" }, new object[] { messageId }))
            {
                return new List<LargeFileAttachment>(ReadLfsAttachments(sessionId, reader));
            }
        }

        /// <summary>
        /// Joins recipient rows to the link table and keeps the rows for this message and
        /// AddressType value, giving that one recipient list. The numeric ids are written into the
        /// SQL text.
        /// </summary>
        private IEnumerable<MailAddress> ReadLfsMailAddresses(long messageId, long type)
        {
            using (var cmd = Helper.CreateCommand())
            {
                cmd.CommandText =
                    "select * from " + LfsMailRecipientTableName + " join " + LfsMailMessageMailRecipientsTableName + " on " + 
                    LfsMailRecipientTableName + ".LfsMailRecipientId=" + LfsMailMessageMailRecipientsTableName + ".LfsMailRecipientId where LfsMailMessageId=" + messageId +
                    " and Type=" + type;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return ReadLfsMailAddresses(reader);
                }
            }
        }

        /// <summary>
        /// Loads one LFS recipient by id, or null when no row has that id.
        /// </summary>
        private MailAddress ReadLfsdMailAddress(long addressId)
        {
            using (IDataReader reader = Helper.ExecuteReader(LfsMailRecipientTableName, null, new[] { "LfsMailRecipientId=@P0" }, new object[] { addressId }))
            {
                return ReadLfsMailAddresses(reader).FirstOrDefault();
            }
        }

        /// <summary>
        /// Inserts the message row, its attachments and its To, Cc and Bcc recipients in one
        /// transaction and returns the new message id. Any exception rolls back every insert and is
        /// rethrown to the caller.
        /// </summary>
        public long SaveLargeFileMessage(ClientSessionId sessionId, ILargeFileMessage message)
        {
            using (IDbTransaction trans = Helper.BeginTransaction())
            {
                try
                {
                    // The sender is inserted first because the message row stores its recipient
                    // id; a null From leaves that column null.
                    long? fromId = message.From != null ? InsertLfsMailAddress(trans, message.From) : (long?) null;
                    // BodyFormat is stored as 0 when BodyType's value is 0 and as 1 otherwise; the
                    // read helpers map 0 back to PlainText and any other value to HTML. Cancelled
                    // always starts false, and AttachmentCount records how many attachments the
                    // message had when it was saved.
                    long msgId = (long)Helper.Insert<decimal>(trans, LfsMailMessageTableName,
                            new[] {
                                "Mailbox", "Subject", "FromLfsMailRecipientId", "Body", "BodyFormat", "QueuedTime", "AttachmentCount", "MailItemEntryId",
                                "ExpiryDays", "SendDownloadNotification", "SendReceipt", "Cancelled", "LargeFileType"
                        },
                            new object[] {
                                sessionId.Padea, message.Subject, fromId, message.Body, (message.BodyType == 0 ? 0 : 1), 
                                message.QueuedTime, message.Attachments.Count(), message.MailItemEntryId,
                message.MetaData.LargeFileExpiryDays,  message.MetaData.SendDownloadNotification, message.MetaData.SendReceipt, false, (int)message.MetaData.LargeFileType, 
            });

                    if (message.Attachments != null && message.Attachments.Any())
                    {
                        foreach (ILargeFileAttachment x in message.Attachments)
                        {
                            // The cast requires each attachment to be a LargeFileAttachment; any
                            // other implementation throws InvalidCastException, which the catch
                            // below turns into a rollback.
                            LargeFileAttachment attachment = (LargeFileAttachment) x;
                            InsertLfsAttachment(trans, attachment, msgId);
                        }
                    }

                    InsertLfsRecipients(trans, message.To, msgId, (long) AddressType.To);
                    InsertLfsRecipients(trans, message.Cc, msgId, (long) AddressType.Cc);
                    InsertLfsRecipients(trans, message.Bcc, msgId, (long) AddressType.Bcc);

                    // Commit happens only after every child insert has succeeded.
                    trans.Commit();
                    return msgId;
                }
                catch (Exception)
                {
                    trans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes each message by its RepositoryId; a null sequence does nothing.
        /// </summary>
        private void DeleteLargeFileMessage(ClientSessionId sessionId, IEnumerable<ILargeFileMessage> messages)
        {
            if (messages == null)
            {
                return;
            }

            foreach (ILargeFileMessage message in messages)
            {
                DeleteLargeFileMessage(sessionId, message.RepositoryId);
            }
        }

        /// <summary>
        /// Deletes only the message row by id; the sessionId argument is not used in the filter.
        /// </summary>
        public void DeleteLargeFileMessage(ClientSessionId sessionId, long messageId)
        {
            Helper.DeleteRecord(LfsMailMessageTableName, new[] { "LfsMailMessageId=@P0" }, new object[] { messageId });
        }

        /// <summary>
        /// Writes the new row id back into att.StoreId. The Update methods and LoadSentChunks below
        /// address the attachment by that id.
        /// </summary>
        private void InsertLfsAttachment(IDbTransaction trans, LargeFileAttachment att, long messageId)
        {
            att.StoreId = (long)Helper.Insert<decimal>(trans, LfsMailAttachmentTableName,
                new[] { "MToken", "LfsMailMessageId", "DisplayName", "LargeFileName", "Hash", "Size", "DeleteAfterSend" },
                new object[] { att.Token, messageId, att.Info.DisplayName, att.Info.LargeFileName, att.Info.Hash, att.Info.Size, att.Info.DeleteAfterSend });
        }

        private long InsertLfsMailAddress(IDbTransaction trans, MailAddress address)
        {
            return (long)Helper.Insert<decimal>(trans, LfsMailRecipientTableName, new[] { "SmtpAddress", "DisplayName" }, new object[] { address.Address, address.DisplayName });
        }

        /// <summary>
        /// Same pattern as InsertRecipients, but every insert runs on the caller's transaction so
        /// it is rolled back with the message.
        /// </summary>
        private void InsertLfsRecipients(IDbTransaction trans, IEnumerable<MailAddress> addresses, long messageId, long recipientType)
        {
            if (addresses == null)
            {
                return;
            }
            foreach (MailAddress addr in addresses)
            {
                long addressId = InsertLfsMailAddress(trans, addr);
                Helper.Insert(trans, LfsMailMessageMailRecipientsTableName, new[] { "LfsMailMessageId", "LfsMailRecipientId", "Type" }, new object[] { messageId, addressId, recipientType });
            }
        }

        public void UpdateLfsAttachmentAsUploading(ClientSessionId sessionId, LargeFileAttachment att)
        {
            Helper.Update(LfsMailAttachmentTableName, new[] { "UploadFileName", "Hash", "UploadStartTime", "CommitStartTime", "CommitCompleteTime" },
                new object[] { att.UploadFileName, att.Info.Hash, att.UploadStartTime, null, null },
                new[] { "LfsMailAttachmentId=@P5" }, new object[] { att.StoreId });
        }

        public void UpdateLfsAttachmentAsCommitting(ClientSessionId sessionId, LargeFileAttachment att)
        {
            Helper.Update(LfsMailAttachmentTableName, new[] { "CommitStartTime", "MToken", "CommitCompleteTime" },
                new object[] { att.CommitStartTime, att.Token, null },
                new[] { "LfsMailAttachmentId=@P3" }, new object[] { att.StoreId });
        }

        public void UpdateLfsAttachmentAsCommitted(ClientSessionId sessionId, LargeFileAttachment att)
        {
            Helper.Update(LfsMailAttachmentTableName, new[] { "CommitCompleteTime" }, new object[] { att.CommitCompleteTime }, new[] { "LfsMailAttachmentId=@P1" }, new object[] { att.StoreId });
        }

        public void UpdateLfsAttachmentHash(ClientSessionId sessionId, LargeFileAttachment att)
        {
            Helper.Update(LfsMailAttachmentTableName, new[] { "Hash" }, new object[] { att.Info.Hash }, new[] { "LfsMailAttachmentId=@P1" }, new object[] { att.StoreId });
        }

        /// <summary>
        /// Setting SendCompleteTime is what drops the message from LoadUnsentLargeFileMessages,
        /// assuming the value passed is not null.
        /// </summary>
        public void UpdateLargeFileMessageAsSent(ClientSessionId sessionId, ILargeFileMessage message)
        {
            Helper.Update(LfsMailMessageTableName, new[] { "SendCompleteTime" }, new object[] { message.SendCompleteTime }, new[] { "LfsMailMessageId=@P1" }, new object[] { message.RepositoryId });
        }

        /// <summary>
        /// Records the send start time and token and clears SendCompleteTime, so the message counts
        /// as unsent until UpdateLargeFileMessageAsSent runs.
        /// </summary>
        public void UpdateLargeFileMessageAsSending(ClientSessionId sessionId, ILargeFileMessage message)
        {
            Helper.Update(LfsMailMessageTableName, new[] { "SendStartTime", "MToken", "SendCompleteTime" },
                new object[] { message.SendStartTime, message.Token, null },
                new[] { "LfsMailMessageId=@P3" }, new object[] { message.RepositoryId });
        }

        /// <summary>
        /// Sets or clears the Cancelled flag that SaveLargeFileMessage initialised to false.
        /// </summary>
        public void UpdateLargeFileMessageAsCancelled(ClientSessionId sessionId, long messageId, bool cancelled)
        {
            Helper.Update(LfsMailMessageTableName, new[] { "Cancelled" }, new object[] { cancelled }, new[] { "LfsMailMessageId=@P1" }, new object[] { messageId });
        }

        /// <summary>
        /// Loads every chunk row recorded for the attachment, with the id written into the SQL
        /// text, and copies the result into a new list.
        /// </summary>
        public IList<ILargeFileChunk> LoadSentChunks(ClientSessionId sessionId, long attachmentId)
        {
            using (var cmd = Helper.CreateCommand())
            {
                cmd.CommandText = "select * from " + LfsMailFileChunksTableName + " where LfsMailAttachmentId=" + attachmentId;
                using (var reader = cmd.ExecuteReader())
                {
                    return new List<ILargeFileChunk>(ReadLargeFileChunks(reader));
                }
            }
        }

        /// <summary>
        /// The upload duration is stored as TimeSpan ticks, with a null duration stored as 0. For
        /// example, 1.5 seconds is stored as 15,000,000 and read back by ReadLargeFileChunk as the
        /// same TimeSpan.
        /// </summary>
        public void SaveChunkData(ClientSessionId sessionId, ILargeFileChunk chunk, long attachmentId)
        {
            Helper.Insert<decimal>(LfsMailFileChunksTableName, new[] { "Sha256", "LfsMailAttachmentId", "StartPosition", "EndPosition", "UploadDuration" },
                new object[] { chunk.Sha256, attachmentId, chunk.StartPosition, chunk.EndPosition, chunk.UploadDuration.GetValueOrDefault().Ticks });
        }

        /// <summary>
        /// Returns true whenever a large file message exists for mailItemEntryId, even one not yet
        /// sent. In that case sentDate is null, so callers tell unsent from unknown by the return
        /// value. Only the first matching row is read.
        /// </summary>
        public bool TryGetMessageSentDate(ClientSessionId sessionId, string mailItemEntryId, out DateTime? sentDate)
        {
            using (IDataReader reader = Helper.ExecuteReader(LfsMailMessageTableName, new[] { "SendCompleteTime" }, new[] { "MailItemEntryId=@P0" }, new object[] { mailItemEntryId }))
            {
                if (reader.Read())
                {
                    sentDate = reader.AsNullableDateTime("SendCompleteTime");
                    return true;
                }
                sentDate = null;
                return false;
            }
        }

        /// <summary>
        /// Deleting any favourite with the same mailbox and folder path first means adding again
        /// replaces the name and Created time instead of adding a second row.
        /// </summary>
        public void AddArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox, string folderPath, string favouriteName)
        {
            DeleteArchiveFoldersFavourite(sessionId, mailbox, folderPath);
            Helper.Insert(ArchiveFoldersFavouriteTableName, new[] { "Mailbox", "Name", "FolderPath", "Created" }, new object[] { mailbox, favouriteName, folderPath, DateTime.Now });
        }

        /// <summary>
        /// Returns all favourites stored for the mailbox, built into a list before the reader is
        /// disposed.
        /// </summary>
        public IEnumerable<ArchiveFoldersFavourite> GetArchiveFoldersFavourites(ClientSessionId sessionId, string mailbox)
        {
            using (IDataReader reader = Helper.ExecuteReader(ArchiveFoldersFavouriteTableName, null, new[] { "Mailbox=@P0" }, new object[] { mailbox }))
            {
                return ReadArchiveFoldersFavourites(reader);
            }
        }

        public void DeleteArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox, string folderPath)
        {
            Helper.DeleteRecord(ArchiveFoldersFavouriteTableName, new[] { "Mailbox=@P0", "FolderPath=@P1" }, new object[] { mailbox, folderPath });
        }

        public void DeleteAllArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox)
        {
            Helper.DeleteRecord(ArchiveFoldersFavouriteTableName, new[] { "Mailbox=@P0" }, new object[] { mailbox });
        }

        /// <summary>
        /// Clears cached mail messages through DeleteCachedMailMessages, which takes no session
        /// filter, then deletes each large file message stored under this session's Padea.
        /// </summary>
        public void DeleteSensitiveData(ClientSessionId sessionId)
        {
            DeleteCachedMailMessages();
            IEnumerable<ILargeFileMessage> loadAllLargeFileMessages = LoadAllLargeFileMessages(sessionId);
            DeleteLargeFileMessage(sessionId, loadAllLargeFileMessages);
        }

        /// <summary>
        /// Opens a transaction and reads a global option through it, as the existing note says, so
        /// the transaction is actually started. If inlineTransactions is set, it opens, reads in
        /// and commits a second transaction. It then holds the outer transaction open for lockTime
        /// before committing.
        /// </summary>
        public void RunTestTransaction(ClientSessionId sessionId, TimeSpan lockTime, bool inlineTransactions)
        {
            using (var transaction = Helper.BeginTransaction())
            {
                GetGlobalOptionInternal(transaction, "test", "test"); // cause it to start the transaction
                if (inlineTransactions)
                {
                    using (var inlineTransaction = Helper.BeginTransaction())
                    {
                        GetGlobalOptionInternal(inlineTransaction, "test", "test");
                        inlineTransaction.Commit();
                    }
                }
                // The sleep keeps the outer transaction open for the whole lockTime before the
                // commit.
                Thread.Sleep(lockTime);
                transaction.Commit();
            }
        }

        // makes sure that the truncate doesn't have foreign key constraint failures
        public void TruncateAll()
        {
            // Clears every table named by the constants above, except for the cached mail
            // attachment, link and header tables. Where a table's columns reference another
            // table's rows, the referencing table is cleared first.
            Helper.DeleteRecord(UserOptionTableName);

            Helper.DeleteRecord(ArchiveSearchTableName);

            Helper.DeleteRecord(UserOptionTableName);
            Helper.DeleteRecord(MailboxSmashTableName);
            Helper.DeleteRecord(LegacyDnTableName);

            Helper.DeleteRecord(CachedAuthMethodTableName);
            // Messages are cleared before recipients because message rows hold From and OnBehalfOf
            // recipient ids.
            Helper.DeleteRecord(CachedMailMessageTableName);
            Helper.DeleteRecord(CachedMailRecipientTableName);

            Helper.DeleteRecord(ArchiveFoldersFavouriteTableName);

            // Chunks reference attachments, attachments and link rows reference messages, and
            // messages reference recipients, so this order clears referencing rows before the rows
            // they point at.
            Helper.DeleteRecord(LfsMailFileChunksTableName);
            Helper.DeleteRecord(LfsMailAttachmentTableName);
            Helper.DeleteRecord(LfsMailMessageMailRecipientsTableName);
            Helper.DeleteRecord(LfsMailMessageTableName);
            Helper.DeleteRecord(LfsMailRecipientTableName);
        }

        protected override void LoadTruncateSchema()
        {
            // nothing to do here
        }

        #region Shared(ish) read utilitiy methods

        /// <summary>
        /// Turns each row into a RetainedQuery whose id is idPrefix plus ArchiveSearchId. For
        /// example, prefix "R" and id 42 give "R42".
        /// </summary>
        private static IEnumerable<RetainedQuery> ReadRetainedQueries(string idPrefix, IDataReader reader)
        {
            if (idPrefix == null)
            {
                throw new ArgumentNullException(nameof(idPrefix));
            }

            var retval = new List<RetainedQuery>();
            while (reader.Read())
            {
                var query = new RetainedQuery(idPrefix + reader.AsInt("ArchiveSearchId"), reader.AsString("Name"), reader.AsString("QueryXml"), reader.AsMssqlDateTime("Created"));
                retval.Add(query);
            }
            return retval;
        }

        /// <summary>
        /// Builds one ClientSessionId per row from the three selected columns, with FakeProcessId
        /// as the process id.
        /// </summary>
        private static IEnumerable<ClientSessionId> ReadClientSessionIds(IDataReader reader)
        {
            var retval = new List<ClientSessionId>();
            while (reader.Read())
            {
                var clientSessionId = ClientSessionId.Create(reader.AsString("OsUserName"), reader.AsString("WorkspaceId"), reader.AsString("Padea"), FakeProcessId);
                retval.Add(clientSessionId);
            }
            return retval;
        }

        /// <summary>
        /// Casts the stored integers back to AuthMethodType and AuthMethodStatus, and passes the
        /// stored password through DataProtection.Unprotect, reversing what SetCachedAuth stored.
        /// </summary>
        private static IEnumerable<CachedAuthMethod> ReadCachedUserData(IDataReader reader)
        {
            var retval = new List<CachedAuthMethod>();
            while (reader.Read())
            {
                var data = new CachedAuthMethod((AuthMethodType)reader.AsInt("AuthType"), reader.AsString("AuthTypeExtra"), reader.AsBool("IsEnabled"), reader.AsString("Login"),
                    DataProtection.Unprotect(reader.AsString("Password")), reader.AsMssqlDateTime("LastAttemptTime"), (AuthMethodStatus)reader.AsInt("LastAuthState"), reader.AsString("LastAuthStateExplanation"));
                retval.Add(data);
            }
            return retval;
        }

        /// <summary>
        /// Reads every remaining row of the reader as a MailAddress from DisplayName and
        /// SmtpAddress.
        /// </summary>
        private IEnumerable<MailAddress> ReadCachedMailAddresses(IDataReader reader)
        {
            var retval = new List<MailAddress>();
            while (reader.Read())
            {
                retval.Add(new MailAddress(reader.AsString("DisplayName"), reader.AsString("SmtpAddress")));
            }
            return retval;
        }

        /// <summary>
        /// Returns the recipient with this id, or null when no row has it, which is what a null
        /// From or OnBehalfOf reads back as.
        /// </summary>
        private MailAddress ReadCachedMailAddress(long addressId)
        {
            using (IDataReader reader = Helper.ExecuteReader(CachedMailRecipientTableName, null, new[] { "CachedMailRecipientId=@P0" }, new object[] { addressId }))
            {
                return ReadCachedMailAddresses(reader).FirstOrDefault();
            }
        }

        /// <summary>
        /// Joins recipients to the link table for one message and one AddressType value, with both
        /// ids written into the SQL text, and returns that list fully read.
        /// </summary>
        private IEnumerable<MailAddress> ReadCachedMailAddresses(long messageId, long type)
        {
            using (var cmd = Helper.CreateCommand())
            {
                cmd.CommandText =
                    "select * from " + CachedMailRecipientTableName + " join " + CachedMailMessageMailRecipientsTableName + " on " +
                    CachedMailRecipientTableName + ".CachedMailRecipientId=" + CachedMailMessageMailRecipientsTableName +
                    ".CachedMailRecipientId where CachedMailMessageId=" + messageId +
                    " and Type=" + type;
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return ReadCachedMailAddresses(reader);
                }
            }
        }

        /// <summary>
        /// Builds an attachment from the current row and sets MapiId from the MapiGuid column after
        /// construction.
        /// </summary>
        private MailAttachment ReadAttachment(IDataReader reader)
        {
            var mapiId = reader.AsGuid("MapiGuid");
            return new MailAttachment(reader.AsString("MToken"), reader.AsString("Name"), reader.AsString("ContentType"), reader.AsString("ContentId"), reader.AsString("Sha256Hash"),
                reader.AsInt("Size")) { MapiId = mapiId };
        }

        private IEnumerable<MailAttachment> ReadAttachments(IDataReader reader)
        {
            var retval = new List<MailAttachment>();
            while (reader.Read())
            {
                retval.Add(ReadAttachment(reader));
            }
            return retval;
        }

        /// <summary>
        /// Copies into a new list so the caller gets data that does not depend on the disposed
        /// reader.
        /// </summary>
        private IEnumerable<MailAttachment> ReadCachedMailAttachments(long messageId)
        {
            using (IDataReader reader = Helper.ExecuteReader(CachedMailAttachmentTableName, null, new[] { "CachedMailmessageId=@P0" }, new object[] { messageId }))
            {
                return new List<MailAttachment>(ReadAttachments(reader));
            }
        }

        /// <summary>
        /// Rebuilds the header map from this message's header rows by assigning each Name to its
        /// Value.
        /// </summary>
        private StringMap ReadCachedMailHeaders(long messageId)
        {
            StringMap retval = new StringMap();
            using (IDataReader reader = Helper.ExecuteReader(CachedMailMessageSmtpHeaderTableName, new[] { "Name", "Value" }, new[] { "CachedMailMessageId=@P0" }, new object[] { messageId }))
            {
                while (reader.Read())
                {
                    retval[reader.AsString("Name")] = reader.AsString("Value");
                }
            }
            return retval;
        }

        /// <summary>
        /// Reads messages in two passes. The first pass maps every row's own columns and remembers
        /// the From and OnBehalfOf ids in a parallel list. The reader is then disposed, and the
        /// second pass runs separate queries for each message's addresses, attachments, recipients
        /// and headers. This way none of the follow-up queries runs while this reader is still
        /// open.
        /// </summary>
        private IEnumerable<MailMessage> ReadMailMessages(IDataReader reader)
        {
            List<MailMessage> retval = new List<MailMessage>();
            List<Tuple<long, long>> addressIds = new List<Tuple<long, long>>();
            while (reader.Read())
            {
                var hasTextBody = reader.AsBool("HasTextBody");
                var hasHtmlBody = reader.AsBool("HasHtmlBody");
                // The body flags become BodyTypes again, PlainText before HTML; a row with neither
                // flag gets an empty array.
                var types = new List<BodyType>();
                if (hasTextBody)
                {
                    types.Add(BodyType.PlainText);
                }
                if (hasHtmlBody)
                {
                    types.Add(BodyType.HTML);
                }
                var fromId = reader.AsInt("FromCachedMailRecipientId");
                var onBehalfOfId = reader.AsInt("OnBehalfOfCachedMailRecipientId");
                // addressIds is filled in the same order as retval, so index i in the second pass
                // refers to the same message's ids.
                addressIds.Add(new Tuple<long, long>(fromId, onBehalfOfId));
                var message = new MailMessage
                {
                    Id = reader.AsInt("CachedMailMessageId"),
                    Token = reader.AsString("MTokenRaw"),
                    StubToken = reader.AsString("StubTokenRaw"),
                    InternetMessageId = reader.AsString("InternetMessageId"),
                    IndexedToString = reader.AsString("IndexedToString"),
                    Subject = reader.AsString("Subject"),
                    Status = (MailMessageStatus)reader.AsInt("Status"),
                    ReceivedDate = reader.AsMssqlDateTime("ReceivedDate"),
                    ProcessedDate = reader.AsMssqlDateTime("ProcessedDate"),
                    HeaderDate = reader.AsString("HeaderDateString"),
                    Size = reader.AsInt("Size"),
                    BodyTypes = types.ToArray(),
                    LegacySmash = reader.AsString("LegacySmash"),
                    CachedDate = reader.AsMssqlDateTime("CachedDate")
                };
                retval.Add(message);
            }

            // Disposing here closes the reader before the per-message queries below start.
            reader.Dispose();

            for (int i = 0; i < retval.Count; i++)
            {
                var value = retval[i];
                var tuple = addressIds[i];
                // A recipient id with no matching row reads back as null through
                // ReadCachedMailAddress.
                value.From = ReadCachedMailAddress(tuple.Item1);
                value.OnBehalfOf = ReadCachedMailAddress(tuple.Item2);
                value.Attachments = ReadCachedMailAttachments(value.Id).ToArray();
                value.To = ReadCachedMailAddresses(value.Id, (int)AddressType.To).ToArray();
                value.Cc = ReadCachedMailAddresses(value.Id, (int)AddressType.Cc).ToArray();
                value.Bcc = ReadCachedMailAddresses(value.Id, (int)AddressType.Bcc).ToArray();
                value.Headers = ReadCachedMailHeaders(value.Id);
            }

            return retval;
        }

        /// <summary>
        /// Reads only the current first row. It maps the columns into LargeFileMessageSqlData and
        /// disposes the reader, then loads attachments, the sender and the To, Cc and Bcc lists,
        /// and hands them to LargeFileMessage.Load. The column mapping is the same as in
        /// ReadLargeFileSendMessages, so a column change needs to be made in both.
        /// </summary>
        private bool ReadLargeFileSendMessage(ClientSessionId sessionId, IDataReader reader, out ILargeFileMessage lfsMessage)
        {
            if (!reader.Read())
            {
                lfsMessage = null;
                return false;
            }

            var sqlData = new LargeFileMessageSqlData()
            {
                RepositoryId = reader.AsInt("LfsMailMessageId"),
                Subject = reader.AsString("Subject"),
                FromId = reader.AsInt("FromLfsMailRecipientId"),
                Body = reader.AsString("Body"),
                BodyType = reader.AsInt("BodyFormat") == 0 ? BodyType.PlainText : BodyType.HTML,
                QueuedTime = reader.AsDateTime("QueuedTime"),
                SendStartTime = reader.AsNullableDateTime("SendStartTime"),
                Token = reader.AsString("MToken"),
                MailItemEntryId = reader.AsString("MailItemEntryId"),
                SendCompleteTime = reader.AsNullableDateTime("SendCompleteTime"),
                AttachmentCount = reader.AsInt("AttachmentCount"),
                LargeFileExpiryDays = reader.AsInt("ExpiryDays"),
                SendDownloadNotification = reader.AsBool("SendDownloadNotification"),
                SendReceipt = reader.AsBool("SendReceipt"),
                Cancelled = reader.AsBool("Cancelled"),
                LargeFileType = (LfsMetaData.FileShareMode)reader.AsInt("LargeFileType")
            };
            // The reader is closed before the attachment and recipient queries below are issued.
            reader.Dispose();

            // No headers are stored for large file messages, so Load always receives an empty
            // collection.
            var headers = new NameValueCollection();
            var attachments = ReadLfsMailAttachments(sessionId, sqlData.RepositoryId);
            var fromMailAddress = ReadLfsdMailAddress(sqlData.FromId);
            var to = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.To);
            var cc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Cc);
            var bcc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Bcc);
            lfsMessage = LargeFileMessage.Load(sqlData, fromMailAddress, to, cc, bcc, headers, attachments);
            return true;
        }

        /// <summary>
        /// Collects the row data for every message first and disposes the reader. Only then does it
        /// run the attachment, sender and recipient queries for each message, so none of them
        /// overlaps the open reader.
        /// </summary>
        private IEnumerable<ILargeFileMessage> ReadLargeFileSendMessages(ClientSessionId sessionId, IDataReader reader)
        {
            IList<LargeFileMessageSqlData> sqlDatas = new List<LargeFileMessageSqlData>();

            while (reader.Read())
            {
                var sqlData = new LargeFileMessageSqlData()
                {
                    RepositoryId = reader.AsInt("LfsMailMessageId"),
                    Subject = reader.AsString("Subject"),
                    FromId = reader.AsInt("FromLfsMailRecipientId"),
                    Body = reader.AsString("Body"),
                    BodyType = reader.AsInt("BodyFormat") == 0 ? BodyType.PlainText : BodyType.HTML,
                    QueuedTime = reader.AsDateTime("QueuedTime"),
                    SendStartTime = reader.AsNullableDateTime("SendStartTime"),
                    Token = reader.AsString("MToken"),
                    MailItemEntryId = reader.AsString("MailItemEntryId"),
                    SendCompleteTime = reader.AsNullableDateTime("SendCompleteTime"),
                    AttachmentCount = reader.AsInt("AttachmentCount"),
                    LargeFileExpiryDays = reader.AsInt("ExpiryDays"),
                    SendDownloadNotification = reader.AsBool("SendDownloadNotification"),
                    SendReceipt = reader.AsBool("SendReceipt"),
                    Cancelled = reader.AsBool("Cancelled"),
                    LargeFileType = (LfsMetaData.FileShareMode)reader.AsInt("LargeFileType")
                };

                sqlDatas.Add(sqlData);
            }
            reader.Dispose();

            IList<ILargeFileMessage> retval = new List<ILargeFileMessage>();

            foreach (LargeFileMessageSqlData sqlData in sqlDatas)
            {
                var headers = new NameValueCollection();
                var attachments = ReadLfsMailAttachments(sessionId, sqlData.RepositoryId);
                var fromMailAddress = ReadLfsdMailAddress(sqlData.FromId);
                var to = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.To);
                var cc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Cc);
                var bcc = ReadLfsMailAddresses(sqlData.RepositoryId, (long)AddressType.Bcc);
                ILargeFileMessage loaded = LargeFileMessage.Load(sqlData, fromMailAddress, to, cc, bcc, headers, attachments);
                retval.Add(loaded);
            }

            return retval;
        }

        /// <summary>
        /// Maps one attachment row into a LargeFileAttachment; LfsMailAttachmentId becomes the id
        /// that ReadLfsAttachments uses to load its chunks.
        /// </summary>
        private LargeFileAttachment ReadLfsAttachment(IDataReader reader)
        {
            var retval = new LargeFileAttachment(reader.AsString("LargeFileName"), reader.AsString("DisplayName"),
                reader.AsString("UploadFileName"), reader.AsBool("DeleteAfterSend"),
                reader.AsString("Hash"), reader.AsLong("Size"), reader.AsInt("LfsMailAttachmentId"),
                reader.AsNullableDateTime("UploadStartTime"), reader.AsString("MToken"), reader.AsNullableDateTime("CommitStartTime"),
                reader.AsNullableDateTime("CommitCompleteTime"));
            return retval;
        }

        /// <summary>
        /// Reads all attachment rows and disposes the reader, then loads each attachment's uploaded
        /// chunks by its stored id with one query per attachment.
        /// </summary>
        private IEnumerable<LargeFileAttachment> ReadLfsAttachments(ClientSessionId sessionId, IDataReader reader)
        {
            var retval = new List<LargeFileAttachment>();
            while (reader.Read())
            {
                retval.Add(ReadLfsAttachment(reader));
            }
            reader.Dispose();

            foreach (LargeFileAttachment att in retval)
            {
                att.UploadedChunks = LoadSentChunks(sessionId, att.StoreId);
            }

            return retval;
        }

        private IEnumerable<ILargeFileChunk> ReadLargeFileChunks(IDataReader reader)
        {
            var retval = new List<ILargeFileChunk>();
            while (reader.Read())
            {
                retval.Add(ReadLargeFileChunk(reader));
            }
            return retval;
        }

        /// <summary>
        /// UploadDuration comes back from its stored ticks, the reverse of SaveChunkData.
        /// </summary>
        private ILargeFileChunk ReadLargeFileChunk(IDataReader reader)
        {
            return new LargeFileChunk(reader.AsString("Sha256"), reader.AsLong("StartPosition"),
                reader.AsLong("EndPosition"), new TimeSpan(reader.AsLong("UploadDuration")));
        }

        /// <summary>
        /// Same mapping as ReadCachedMailAddresses, applied to rows from the LFS recipient tables.
        /// </summary>
        private IEnumerable<MailAddress> ReadLfsMailAddresses(IDataReader reader)
        {
            var retval = new List<MailAddress>();
            while (reader.Read())
            {
                retval.Add(new MailAddress(reader.AsString("DisplayName"), reader.AsString("SmtpAddress")));
            }
            return retval;
        }

        /// <summary>
        /// Maps every favourite row's mailbox, name, creation time and folder path into a list.
        /// </summary>
        private IEnumerable<ArchiveFoldersFavourite> ReadArchiveFoldersFavourites(IDataReader reader)
        {
            var retval = new List<ArchiveFoldersFavourite>();
            while (reader.Read())
            {
                var query = new ArchiveFoldersFavourite
                {
                    Mailbox = reader.AsString("Mailbox"),
                    Name = reader.AsString("Name"),
                    Created = reader.AsDateTime("Created"),
                    FolderPath = reader.AsString("FolderPath")
                };
                retval.Add(query);
            }
            return retval;
        }

        #endregion
    }
}
