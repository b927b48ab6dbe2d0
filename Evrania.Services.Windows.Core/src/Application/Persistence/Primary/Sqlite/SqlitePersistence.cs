/*
 * Stores and retrieves one client service's local data in SQLite: cached authentication methods,
 * cached mail messages with their bodies, attachments, recipients and headers, per-user and global
 * options, legacy DN to SMTP mappings, mailbox smashes, retained archive searches, queued
 * large-file-send messages with their attachment upload state and chunks, and archive folder
 * favourites. Most methods get a per-session helper from GetSql(sessionId) and do their work
 * inside an ImpersonationManager scope built from the session's ClientProcessId. Values are bound
 * positionally through AddParameters. Writes that touch several tables (CacheMailMessage,
 * SaveLargeFileMessage, SaveSmashes) run in one transaction. Read paths rebuild objects from a
 * main row and then issue follow-up queries for child rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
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

namespace Evrania.Services.Windows.Core.Application.Persistence.Primary.Sqlite
{
    /// <summary>
    /// Adds no instance fields to its versioned SQLite base; all state lives in the database
    /// reached through GetSql(sessionId), so each call is independent apart from the rows earlier
    /// calls left behind.
    /// </summary>
    internal class SqlitePersistence : SqliteVersionedPersistence, IPersistence
    {
        #region Constants

        /// <summary>
        /// Shared by every instance; it logs a warning when a message is cached without an MToken
        /// and errors swallowed while reading large-file-send messages.
        /// </summary>
        private static readonly ILog Log = LogFactory.GetLogger(typeof(SqlitePersistence));

        /// <summary>
        /// Table names carry SQLite's bracket quoting because DeleteRecord, DeleteAllRecords and
        /// the helper's Insert/Update/ExecuteReader splice them straight into SQL text. They must
        /// stay literal identifiers, never caller input.
        /// </summary>
        private const string CachedMailRecipientTableName = "[CachedMailRecipient]";
        private const string CachedMailMessageTableName = "[CachedMailMessage]";
        private const string CachedMailAttachmentTableName = "[CachedMailAttachment]";
        private const string CachedMailMessageMailRecipientsTableName = "[CachedMailMessageMailRecipients]";
        private const string CachedMailMessageSmtpHeaderTableName = "[CachedMailMessageSmtpHeader]";
        private const string ArchiveSearchTableName = "[ArchiveSearch]";
        private const string CachedAuthMethodTableName = "[CachedAuthMethod]";
        private const string GlobalOptionTableName = "[GlobalOption]";
        private const string MailAddressTableName = "[MailAddress]";
        private const string MailboxSmashTableName = "[MailboxSmash]";
        private const string LfsMailMessageTableName = "[LfsMailMessage]";
        private const string LfsMailRecipientTableName = "[LfsMailRecipient]";
        private const string LfsMailMessageMailRecipientsTableName = "[LfsMailMessageMailRecipients]";
        private const string LfsMailAttachmentTableName = "[LfsMailAttachment]";
        private const string LfsMailFileChunksTableName = "[LfsMailFileChunk]";
        private const string ArchiveFoldersFavouriteTableName = "[ArchiveFoldersFavourite]";

        /// <summary>
        /// Handed to the base constructor together with resetUpgrades; this class never reads it
        /// again.
        /// </summary>
        public const int MinVersion = 44;

        #endregion

        /// <summary>
        /// Uses the folder from UserDataLocations.GetDatabaseFolder() as the data root, then defers
        /// to the path-taking constructor.
        /// </summary>
        public SqlitePersistence(bool resetUpgrades = false)
            : this(UserDataLocations.GetDatabaseFolder(), resetUpgrades)
        {
        }

        /// <summary>
        /// Everything except dataroot and resetUpgrades is fixed here, so every instance shares the
        /// same base naming arguments and version number.
        /// </summary>
        public SqlitePersistence(string dataroot, bool resetUpgrades = false)
            : base(dataroot, @"msw", @"msw", @"MSW", MinVersion, resetUpgrades, null)
        {

        }

        #region message cache spike

        /// <summary>
        /// Rows are scoped by both the session's OsUser and WorkspaceId, so two workspaces of one
        /// OS user keep separate auth caches. ToArray runs before the impersonation scope closes,
        /// so no database read is deferred past it.
        /// </summary>
        public IEnumerable<CachedAuthMethod> GetCachedAuth(ClientSessionId sessionId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                IDbCommand cmd = GetSql(sessionId).CreateCommand();
                cmd.CommandText = @"select * from [CachedAuthMethod] where OsUserName=(?) and WorkspaceId=(?)";
                AddParameters(cmd, sessionId.OsUser, sessionId.WorkspaceId);
                return ReadCachedUserData(cmd.ExecuteReader()).ToArray();
            }
        }

        /// <summary>
        /// Same filter as the list overload plus AuthType. FirstOrDefault yields null when no row
        /// exists, and picks the first row if duplicates slipped in.
        /// </summary>
        public CachedAuthMethod GetCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                IDbCommand cmd = GetSql(sessionId).CreateCommand();
                cmd.CommandText = @"select * from [CachedAuthMethod] where OsUserName=(?) and WorkspaceId=(?) and AuthType=(?)";
                AddParameters(cmd, sessionId.OsUser, sessionId.WorkspaceId, (long)authMethod);
                return ReadCachedUserData(cmd.ExecuteReader()).FirstOrDefault();
            }
        }

        /// <summary>
        /// Upsert keyed on (OsUser, WorkspaceId, AuthType): a select finds the existing row id,
        /// then either an update by id or a full insert follows. The select and the write are
        /// separate statements with no transaction around them.
        /// </summary>
        public void SetCachedAuth(ClientSessionId sessionId, CachedAuthMethod data)
        {
            long existingId;
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                IDbCommand identify = GetSql(sessionId).CreateCommand();
                identify.CommandText = @"select CachedAuthMethodId from [CachedAuthMethod] where OsUserName=(?) and WorkspaceId=(?) and AuthType=(?)";
                AddParameters(identify, sessionId.OsUser, sessionId.WorkspaceId, (long)data.AuthType);
                object existingIdResult = identify.ExecuteScalar();
                // ExecuteScalar returns null when no row matches, which maps to the -1 sentinel
                // that selects the insert branch. For example, a first save for AuthType 2 finds
                // nothing, gets -1, and inserts.
                existingId = null == existingIdResult ? -1 : (long)existingIdResult;

                if (-1 != existingId)
                {
                    // The update leaves OsUserName and WorkspaceId alone, since the row was found
                    // by them. AuthType is rewritten with the value it already has. Enum values
                    // are stored as long.
                    GetSql(sessionId).Update(CachedAuthMethodTableName,
                        new[]
                        {
                            @"AuthType",
                            @"AuthTypeExtra",
                            @"IsEnabled",
                            @"Login",
                            @"Password",
                            @"LastAttemptTime",
                            @"LastAuthState",
                            @"LastAuthStateExplanation"
                        },
                        new object[]
                        {
                            (long)data.AuthType,
                            data.AuthTypeExtra,
                            data.IsEnabled,
                            data.Login,
                            data.Password,
                            data.LastAttemptTime,
                            (long)data.LastAuthMethodState,
                            data.LastAuthMethodStateExplanation
                        },
                        new[] {@"CachedAuthMethodId=(?)"},
                        new object[] {existingId});
                }
                else
                {
                    // Only the insert writes the owning OsUserName and WorkspaceId. Those columns
                    // are what every other cached-auth query filters on.
                    GetSql(sessionId).Insert(CachedAuthMethodTableName,
                        new[]
                        {
                            @"OsUserName",
                            @"WorkspaceId",
                            @"AuthType",
                            @"AuthTypeExtra",
                            @"IsEnabled",
                            @"Login",
                            @"Password",
                            @"LastAttemptTime",
                            @"LastAuthState",
                            @"LastAuthStateExplanation"
                        },
                        new object[]
                        {
                            sessionId.OsUser,
                            sessionId.WorkspaceId,
                            (long)data.AuthType,
                            data.AuthTypeExtra,
                            data.IsEnabled,
                            data.Login,
                            data.Password,
                            data.LastAttemptTime,
                            (long)data.LastAuthMethodState,
                            data.LastAuthMethodStateExplanation
                        });
                }
            }
        }

        /// <summary>
        /// The SQL spells the column Workspaceid. SQLite matches column names case-insensitively,
        /// so this hits the same WorkspaceId column the other queries use.
        /// </summary>
        public void DeleteCachedAuth(ClientSessionId sessionId, AuthMethodType authMethod)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                IDbCommand cmd = GetSql(sessionId).CreateCommand();
                cmd.CommandText = @"delete from [CachedAuthMethod] where OsUserName=(?) and Workspaceid=(?) and AuthType=(?)";
                AddParameters(cmd, sessionId.OsUser, sessionId.WorkspaceId, (long)authMethod);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Clears every auth method for this user and workspace. Other users' and workspaces' rows
        /// are untouched.
        /// </summary>
        public void DeleteAllCachedAuth(ClientSessionId sessionId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"delete from [CachedAuthMethod] where OsUserName=(?) and Workspaceid=(?)";
                    AddParameters(cmd, sessionId.OsUser, sessionId.WorkspaceId);
                    cmd.ExecuteNonQuery();
                }
            }
        }     

        /// <summary>
        /// Appends one unnamed SQLiteParameter per argument in order, so argument order must match
        /// the order of the (?) placeholders in CommandText. A null array adds nothing.
        /// </summary>
        private static void AddParameters(IDbCommand cmd, params object[] sqlParameter)
        {
            if (null != sqlParameter)
            {
                foreach (object param in sqlParameter)
                {
                    // A plain null Value on a parameter is not the same as SQL NULL in ADO.NET, so
                    // null arguments are bound as DBNull.Value instead.
                    if (null == param)
                    {
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter
                                               {
                                                   Value = DBNull.Value,
                                               });
                    }
                    else
                    {
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter
                        {
                            Value = param,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Writes one CachedMailAttachment row tied to messageId and returns the new row id.
        /// Md5Hash is always written as an empty string.
        /// </summary>
        private long InsertAttachment(ClientSessionId sessionId, MailAttachment att, long messageId)
        {
            // Assigns a fresh Guid to the caller's own attachment object when none is set, so
            // after caching the attachment carries the same id that GetCachedAttachment later
            // looks up by its string form.
            if (Guid.Empty == att.MapiId)
            {
                att.MapiId = Guid.NewGuid();
            }
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                return GetSql(sessionId).Insert(CachedMailAttachmentTableName,
                    new[]
                    {
                        @"MToken",
                        @"CachedMailMessageId",
                        @"Name",
                        @"ContentType",
                        @"Md5Hash",
                        @"Sha256Hash",
                        @"Size",
                        @"ContentId",
                        @"MapiGuid",
                    },
                    new object[]
                    {
                        att.Token,
                        messageId,
                        att.Name,
                        att.ContentType,
                        string.Empty, // md5 gone, that's ok
                        att.Sha256,
                        att.Size,
                        att.ContentId,
                        att.MapiId.ToString(),
                    });
            }
        }

        /// <summary>
        /// Inserts a new CachedMailRecipient row on every call, with no lookup for an existing
        /// identical address, and returns its row id. Repeated senders therefore get repeated rows.
        /// </summary>
        private long InsertMailAddress(ClientSessionId sessionId, MailAddress address)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                return GetSql(sessionId).Insert(CachedMailRecipientTableName,
                    new[]
                    {
                        @"SmtpAddress",
                        @"DisplayName",
                    },
                    new object[]
                    {
                        address.Address,
                        address.DisplayName,
                    });
            }
        }

        /// <summary>
        /// For each address, inserts a recipient row and then a link row carrying messageId and the
        /// AddressType value. ReadCachedMailAddresses later filters on that same Type. A null
        /// sequence is skipped.
        /// </summary>
        private void InsertRecipients(ClientSessionId sessionId, IEnumerable<MailAddress> addresses, long messageId, long recipientType)
        {
            if (null == addresses)
                return;
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                foreach (MailAddress address in addresses)
                {
                    long addressId = InsertMailAddress(sessionId, address);
                    GetSql(sessionId).Insert(CachedMailMessageMailRecipientsTableName,
                        new[]
                    {
                        @"CachedMailMessageId",
                        @"CachedMailRecipientId",
                        @"Type",
                    },
                        new object[]
                    {
                        messageId,
                        addressId,
                        recipientType,
                    });
                }
            }
        }

        /// <summary>
        /// Stores each header as one (CachedMailMessageId, Name, Value) row. The pairs come from
        /// headers.ToDictionary(true), and ReadCachedMailHeaders rebuilds a StringMap from those
        /// rows.
        /// </summary>
        private void InsertHeaders(ClientSessionId sessionId, long messageId, StringMap headers)
        {
            if (null == headers)
                return;
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                foreach (KeyValuePair<string, string> pair in headers.ToDictionary(true))
                {
                    GetSql(sessionId).Insert(CachedMailMessageSmtpHeaderTableName,
                        new[]
                    {
                        @"CachedMailMessageId",
                        @"Name",
                        @"Value",
                    },
                        new object[]
                    {
                        messageId,
                        pair.Key,
                        pair.Value,
                    });
                }
            }
        }

        /// <summary>
        /// Replaces any cached copy of the message and returns the new CachedMailMessageId. Lookup,
        /// delete and all inserts share one transaction, so a failure before Commit leaves no
        /// half-written message. The returned id is a new row id, not the old one.
        /// </summary>
        public long CacheMailMessage(ClientSessionId sessionId, MailMessage message)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbTransaction tx = GetSql(sessionId).BeginTransaction())
                {
                    // check existing versions first
                    MailMessage existing = null;
                    // Lookup falls through Id, then Token, then StubToken, stopping at the first
                    // hit. For example, a message with Id 0 and Token "t1" skips the id lookup and
                    // is matched by MToken.
                    if (message.Id != 0)
                    {
                        existing = GetCachedMailMessage(sessionId, message.Id);
                    }
                    if (null == existing && null != message.Token)
                    {
                        existing = GetCachedMailMessageByMToken(sessionId, message.Token);
                    }
                    if (null == existing && null != message.StubToken)
                    {
                        existing = GetCachedMailMessageByStubToken(sessionId, message.StubToken);
                    }

                    // The old copy is removed through DeleteCachedMailMessage, which clears
                    // attachment, recipient-link and header rows before the message row.
                    if (null != existing)
                    {
                        DeleteCachedMailMessage(sessionId, existing.Id);
                    }
                    // A missing MToken is only logged. The message is still cached, but it cannot
                    // be found by the MToken-based body methods.
                    if (null == message.Token)
                    {
                        Log.Warn(@"MToken for message is null!!!");
                    }

                    // From and OnBehalfOf are written first because their new row ids go into the
                    // message row's foreign-key columns. A null address leaves the column NULL.
                    long? fromKey = null == message.From ? (long?)null : InsertMailAddress(sessionId, message.From);
                    long? onBehalfOfKey = null == message.OnBehalfOf ? (long?)null : InsertMailAddress(sessionId, message.OnBehalfOf);
                    // Body text is not written here. Only HasTextBody and HasHtmlBody are derived
                    // from BodyTypes, and the text is filled in later through
                    // AssignCachedMailMessageBody. CachedDate uses local time.
                    long messageId = GetSql(sessionId).Insert(CachedMailMessageTableName,
                        new[]
                        {
                            @"MToken",
                            @"StubToken",
                            @"InternetMessageId",
                            @"FromCachedMailRecipientId",
                            @"OnBehalfOfCachedMailRecipientId",
                            @"IndexedToString",
                            @"Subject",
                            @"Status",
                            @"ReceivedDate",
                            @"ProcessedDate",
                            @"HeaderDateString",
                            @"Size",
                            @"HasTextBody",
                            @"HasHtmlBody",
                            @"LegacySmash",
                            @"CachedDate",
                        },
                        new object[]
                        {
                            message.Token, 
                            message.StubToken, 
                            message.InternetMessageId,
                            fromKey,
                            onBehalfOfKey,
                            message.IndexedToString,
                            message.Subject,
                            (long)message.Status,
                            message.ReceivedDate,
                            message.ProcessedDate,
                            message.HeaderDate,
                            message.Size,
                            message.BodyTypes != null && message.BodyTypes.Contains(BodyType.Text),
                            message.BodyTypes != null && message.BodyTypes.Contains(BodyType.Html),
                            message.LegacySmash,
                            DateTime.Now
                        });
                    // Each attachment is inserted against the new messageId, and InsertAttachment
                    // may assign it a MapiId as a side effect.
                    if (null != message.Attachments && message.Attachments.Length > 0)
                    {
                        foreach (MailAttachment a in message.Attachments)
                        {
                            InsertAttachment(sessionId, a, messageId);
                        }
                    }
                    // The three calls differ only in the AddressType value stored on each link
                    // row. That value is how To, Cc and Bcc are told apart on reading.
                    InsertRecipients(sessionId, message.To, messageId, (long)AddressType.To);
                    InsertRecipients(sessionId, message.Cc, messageId, (long)AddressType.Cc);
                    InsertRecipients(sessionId, message.Bcc, messageId, (long)AddressType.Bcc);
                    InsertHeaders(sessionId, messageId, message.Headers);
                    tx.Commit();
                    return messageId;
                }
            }
        }

        /// <summary>
        /// Shared single-row reader for the three public lookups. It loads the full message,
        /// including attachments, recipients and headers, and returns the first match or null.
        /// </summary>
        private MailMessage GetMailMessage<T>(ClientSessionId sessionId, string columnName, T id)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    // The column name is formatted into the SQL, while the value is bound as a
                    // parameter. Callers in this class pass only fixed column names.
                    cmd.CommandText = string.Format("select * from [CachedMailMessage] where {0}=(?)", columnName);
                    AddParameters(cmd, id);
                    IEnumerable<MailMessage> res = ReadMailMessages(sessionId, cmd.ExecuteReader());
                    return res.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Lookup by primary key, which is the id CacheMailMessage returns.
        /// </summary>
        public MailMessage GetCachedMailMessage(ClientSessionId sessionId, long messageId)
        {
            return GetMailMessage(sessionId, @"CachedMailMessageId", messageId);
        }

        /// <summary>
        /// Lookup by MToken. If several rows shared a token, the first one read would be returned.
        /// </summary>
        public MailMessage GetCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken)
        {
            return GetMailMessage(sessionId, @"MToken", mtoken);
        }

        /// <summary>
        /// Lookup by StubToken, with the same first-row rule as the MToken lookup.
        /// </summary>
        public MailMessage GetCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken)
        {
            return GetMailMessage(sessionId, @"StubToken", stubToken);
        }

        /// <summary>
        /// Children are deleted before the parent row, so the message row is removed only after the
        /// rows referring to it by CachedMailMessageId.
        /// </summary>
        public void DeleteCachedMailMessage(ClientSessionId sessionId, long messageId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                DeleteRecord(sessionId, CachedMailAttachmentTableName, @"CachedMailMessageId", messageId);
                DeleteRecord(sessionId, CachedMailMessageMailRecipientsTableName, @"CachedMailMessageId", messageId);
                DeleteRecord(sessionId, CachedMailMessageSmtpHeaderTableName, @"CachedMailMessageId", messageId);
                DeleteRecord(sessionId, CachedMailMessageTableName, @"CachedMailMessageId", messageId);
            }
        }

        /// <summary>
        /// Turns SQLite foreign-key enforcement on for a single delete of every row in the message
        /// table, across all users, so any foreign-key actions declared in the schema run. It turns
        /// enforcement off again afterwards.
        /// </summary>
        private void DeleteCachedMailMessages(ClientSessionId sessionId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Execute(@"PRAGMA foreign_keys=ON");
                DeleteAllRecords(sessionId, CachedMailMessageTableName);
                GetSql(sessionId).Execute(@"PRAGMA foreign_keys=OFF");
            }
        }

        /// <summary>
        /// One delete against the message table alone, matched on MToken. Unlike
        /// DeleteCachedMailMessage, it issues no separate deletes for child tables.
        /// </summary>
        public void DeleteCachedMailMessageByMToken(ClientSessionId sessionId, string mtoken)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                DeleteRecord(sessionId, CachedMailMessageTableName, @"MToken", mtoken);
            }
        }

        /// <summary>
        /// Same as the MToken variant, but matched on StubToken.
        /// </summary>
        public void DeleteCachedMailMessageByStubToken(ClientSessionId sessionId, string stubToken)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                DeleteRecord(sessionId, CachedMailMessageTableName, @"StubToken", stubToken);
            }
        }

        /// <summary>
        /// Both outs are set to false before the query runs, and a missing token raises
        /// DriveNotFoundException rather than returning false flags. For example, a stored row with
        /// HasHtmlBody 1 and HasTextBody 0 yields false/true.
        /// </summary>
        public void GetCachedMailMessageBodyInfo(ClientSessionId sessionId, string mtoken, out bool hasTextBody, out bool hasHtmlBody)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select CachedMailMessageId, HasTextBody, HasHtmlBody from [CachedMailMessage] where MToken=(?)";
                    AddParameters(cmd, mtoken);
                    hasTextBody = false;
                    hasHtmlBody = false;
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            hasTextBody = reader.AsBool(@"HasTextBody");
                            hasHtmlBody = reader.AsBool(@"HasHtmlBody");
                        }
                        else
                        {
                            throw new DriveNotFoundException(@"token " + mtoken + @" does not exist in the database");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads both flags and both texts in one query, then picks a body by request. A set flag
        /// with a NULL text column returns null, not an exception. Any bodyType outside the three
        /// handled cases leaves body null.
        /// </summary>
        public string GetCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, bool fallback)
        {
            string body = null;
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select CachedMailMessageId, HasTextBody, HasHtmlBody, TextBody, HtmlBody from [CachedMailMessage] where MToken=(?)";
                    AddParameters(cmd, mtoken);
                    bool hasTextBody = false;
                    bool hasHtmlBody = false;
                    string htmlBody = null;
                    string textBody = null;
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            hasTextBody = reader.AsBool(@"HasTextBody");
                            hasHtmlBody = reader.AsBool(@"HasHtmlBody");
                            htmlBody = reader.AsString(@"HtmlBody");
                            textBody = reader.AsString(@"TextBody");
                        }
                        else
                        {
                            throw new DriveNotFoundException(@"token " + mtoken + @" does not exist in the database");
                        }
                    }
                    // For example, an Html request on a message with hasHtmlBody false,
                    // hasTextBody true and fallback true returns the text body. With fallback
                    // false the same message throws FileNotFoundException.
                    switch (bodyType)
                    {
                        case BodyType.Text:
                            if (hasTextBody)
                            {
                                if (null != textBody)
                                {
                                    body = textBody;
                                }
                            }
                            else
                            {
                                throw new FileNotFoundException(@"text body not supported on this message");
                            }
                            break;
                        case BodyType.Html:
                            if (hasHtmlBody)
                            {
                                if (null != htmlBody)
                                {
                                    body = htmlBody;
                                }
                            }
                            else if (fallback && hasTextBody)
                            {
                                if (null != textBody)
                                {
                                    body = textBody;
                                }
                            }
                            else
                            {
                                throw new FileNotFoundException(@"requested body not supported on this message");
                            }
                            break;
                        // BestAvailable prefers HTML, then text, and throws only when neither flag
                        // is set. No fallback argument is needed here.
                        case BodyType.BestAvailable:
                            if (hasHtmlBody)
                            {
                                if (null != htmlBody)
                                {
                                    body = htmlBody;
                                }
                            }
                            else if (hasTextBody)
                            {
                                if (null != textBody)
                                {
                                    body = textBody;
                                }
                            }
                            else
                            {
                                throw new FileNotFoundException(@"couldn't find any body to satisfy 'best body' request");
                            }
                            break;
                    }
                }
            }
            return body;
        }

        /// <summary>
        /// Only Html or Text can be written. The existence check throws FileNotFoundException for
        /// an unknown id instead of letting the update silently touch zero rows.
        /// </summary>
        public void AssignCachedMailMessageBody(ClientSessionId sessionId, long messageId, BodyType bodyType, string bodyText)
        {
            if (BodyType.Html != bodyType && BodyType.Text != bodyType)
            {
                throw new ArgumentOutOfRangeException(@"bodyType " + bodyType + @" cannot be updated");
            }

            using (new ImpersonationManager(sessionId.ClientProcessId))
            {

                // verify existence, to aid debugging
                bool exists;
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select CachedMailMessageId from [CachedMailMessage] where CachedMailMessageId=(?)";
                    AddParameters(cmd, messageId);
                    exists = cmd.ExecuteScalar() != null;
                }
                if (!exists)
                {
                    throw new FileNotFoundException(@"message " + messageId + @"doesn't exist");
                }

                using (IDbCommand updateCmd = GetSql(sessionId).CreateCommand())
                {
                    // Produces, for Text, "update [CachedMailMessage] set TextBody=(?),
                    // HasTextBody=(?) where CachedMailMessageId=(?)". The three parameters below
                    // must stay in body, flag, id order, and the flag is always set to true.
                    updateCmd.CommandText = @"update [CachedMailMessage] set " + (bodyType == BodyType.Html ? @"HtmlBody" : @"TextBody") + @"=(?), " +
                        (bodyType == BodyType.Html ? @"HasHtmlBody=(?)" : @"HasTextBody=(?) ") +
                        @"where CachedMailMessageId=(?)";
                    AddParameters(updateCmd, bodyText, true, messageId);
                    updateCmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Resolves the MToken to a CachedMailMessageId first, then runs the same update as the id
        /// overload.
        /// </summary>
        public void AssignCachedMailMessageBody(ClientSessionId sessionId, string mtoken, BodyType bodyType, string bodyText)
        {
            if (BodyType.Html != bodyType && BodyType.Text != bodyType)
            {
                throw new ArgumentOutOfRangeException(@"bodyType " + bodyType + @" cannot be updated");
            }

            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                long messageId;
                using (IDbCommand mtokenCmd = GetSql(sessionId).CreateCommand())
                {
                    mtokenCmd.CommandText = @"select CachedMailMessageId from [CachedMailMessage] where MToken=(?)";
                    AddParameters(mtokenCmd, mtoken);
                    object res = mtokenCmd.ExecuteScalar();
                    // ExecuteScalar gives null when no row matches, so a non-long result means the
                    // token is unknown.
                    if (!(res is long))
                    {
                        throw new FileNotFoundException(@"message " + mtoken + @"doesn't exist");
                    }
                    messageId = (long)res;
                }

                using (IDbCommand insertCmd = GetSql(sessionId).CreateCommand())
                {
                    insertCmd.CommandText = @"update [CachedMailMessage] set " + (bodyType == BodyType.Html ? @"HtmlBody" : @"TextBody") + @"=(?), " +
                        (bodyType == BodyType.Html ? @"HasHtmlBody=(?)" : @"HasTextBody=(?) ") +
                        @"where CachedMailMessageId=(?)";
                    AddParameters(insertCmd, bodyText, true, messageId);
                    insertCmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Matches on the Guid's string form, the same form InsertAttachment stores. It returns the
        /// first matching attachment or null.
        /// </summary>
        public MailAttachment GetCachedAttachment(ClientSessionId sessionId, Guid mapiId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDataReader reader = GetSql(sessionId).ExecuteReader(CachedMailAttachmentTableName, null, new[] { @"MapiGuid=(?)" }, mapiId.ToString()))
                {
                    if (reader.Read())
                    {
                        return ReadAttachment(reader);
                    }
                }
            }
            return null;
        }

        #endregion

        #region persisted user environement spike

        /// <summary>
        /// User option key under which the serialized environment is kept. It shares the UserOption
        /// table with any other per-user options.
        /// </summary>
        private const string EnvironmentPersistenceKey = @"UserEnvironment";

        /// <summary>
        /// The null check guards only the timestamp, which is stored as UTC ticks. The serialized
        /// result goes to SetUserOption, where a null string deletes the option instead of storing
        /// it.
        /// </summary>
        public void SetUserEnvironemnt(ClientSessionId sessionId, UserEnvironment environment)
        {
            if (null != environment)
            {
                environment.LastUpdatedDateUtc = DateTime.UtcNow.Ticks;
            }
            SetUserOption(sessionId, EnvironmentPersistenceKey, environment.TrivialSerialize());
        }

        /// <summary>
        /// Returns whatever TrivialDeserialize yields for the stored text, or for null when the
        /// option is absent.
        /// </summary>
        public UserEnvironment GetUserEnvironment(ClientSessionId sessionId)
        {
            string xml = GetUserOption(sessionId, EnvironmentPersistenceKey);
            return xml.TrivialDeserialize<UserEnvironment>();
        }

        #endregion

        #region user chapperone stuff

        /// <summary>
        /// Always throws NotImplementedException for this store.
        /// </summary>
        public IEnumerable<ClientSessionId> GetAllClientSessionIds()
        {
            throw new NotImplementedException(@"Not impletented for sqlite");
        }

        /// <summary>
        /// Scoped by OsUser, WorkspaceId and key. The loop returns on the first row, a NULL Value
        /// comes back as null, and no row also gives null, so callers cannot tell those two cases
        /// apart.
        /// </summary>
        public string GetUserOption(ClientSessionId sessionId, string key)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select Value from UserOption where OsUserName=(?) and WorkspaceId=(?) and Key=(?)";
                    AddParameters(cmd, sessionId.OsUser, sessionId.WorkspaceId, key);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            return (reader[@"Value"] is DBNull ? null : (string)reader[@"Value"]);
                        }
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Null value deletes the option. Otherwise it tries an update and inserts only if no row
        /// changed. For example, a first SetUserOption(s, "k", "v") updates 0 rows and inserts; a
        /// second call updates 1 row and stops.
        /// </summary>
        public void SetUserOption(ClientSessionId sessionId, string key, string value)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                if (null == value)
                {
                    // looks like we are deleting
                    using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                    {
                        cmd.CommandText = @"delete from UserOption where OsUserName=(?) and WorkspaceId=(?) and Key=(?)";
                        AddParameters(cmd, sessionId.OsUser, sessionId.WorkspaceId, key);
                        cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    // see whether we need to update or insert
                    long rowsUpdated = 0;
                    using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                    {
                        cmd.CommandText = @"update UserOption set Value=(?) where OsUserName=(?) and WorkspaceId=(?) and Key=(?)";
                        AddParameters(cmd, value, sessionId.OsUser, sessionId.WorkspaceId, key);
                        rowsUpdated = cmd.ExecuteNonQuery();
                    }

                    // The affected-row count from ExecuteNonQuery is the only signal that the
                    // option did not exist yet.
                    if (rowsUpdated == 0L)
                    {
                        // wasn't updated for a reason so addd
                        using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                        {
                            cmd.CommandText = @"insert into UserOption(OsUserName, WorkspaceId, Key, Value) values((?), (?), (?), (?))";
                            AddParameters(cmd, sessionId.OsUser, sessionId.WorkspaceId, key, value);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Global options are not filtered by user. The session, needed only for GetSql and
        /// impersonation, comes from the thread-local MswContext, so a context must be set on the
        /// calling thread.
        /// </summary>
        public string GetGlobalOption(string key, string defaultValue)
        {
            ClientSessionId sessionId = TlsContext<MswContext>.Current.SessionId;
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select Value from GlobalOption where Name=(?)";
                    AddParameters(cmd, key);
                    object result = cmd.ExecuteScalar();
                    // ExecuteScalar returns null only when no row exists. A stored NULL comes back
                    // as DBNull, whose ToString is an empty string, so it yields "" rather than
                    // defaultValue.
                    if (null != result)
                    {
                        return result.ToString();
                    }
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Null key throws. Null value deletes the named option. Otherwise it looks up
        /// GlobalOptionId and either inserts or updates by id, with the session again taken from
        /// the thread-local context.
        /// </summary>
        public void SetGlobalOption(string key, string value)
        {
            if (null == key)
            {
                throw new ArgumentNullException(@"key");
            }

            ClientSessionId sessionId = TlsContext<MswContext>.Current.SessionId;
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                if (null == value)
                {
                    // delete
                    DeleteRecord(sessionId, @"GlobalOption", @"Name", key);
                }
                else
                {
                    // update or insert
                    SqliteHelper helper = GetSql(sessionId);
                    long id = -1;
                    using (IDbCommand cmd = helper.CreateCommand())
                    {
                        cmd.CommandText = @"select GlobalOptionId from GlobalOption where Name=(?)";
                        AddParameters(cmd, key);
                        object result = cmd.ExecuteScalar();
                        // Any non-long result, including null for a missing row, leaves id at -1
                        // and selects the insert statement with its (key, value) parameter order.
                        if (result is long)
                        {
                            id = (long)result;
                        }
                    }
                    using (IDbCommand cmd = helper.CreateCommand())
                    {
                        cmd.CommandText = -1 == id ? @"insert into GlobalOption (Name, Value) values ((?), (?))" : @"update GlobalOption set Value=(?) where GlobalOptionId=(?)";
                        if (-1 == id)
                        {
                            AddParameters(cmd, key, value);
                        }
                        else
                        {
                            AddParameters(cmd, value, id);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        #endregion

        #region legacy dn cache

        /// <summary>
        /// Returns the cached SMTP address for a legacy DN, or null when none is stored or the
        /// value is not a string.
        /// </summary>
        public string ResolveLegacyDn(ClientSessionId sessionId, string ldn)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select SmtpAddress from [LegacyDn] where LegacyDn=(?)";
                    AddParameters(cmd, ldn);
                    return cmd.ExecuteScalar() as string;
                }
            }
        }

        /// <summary>
        /// Generic key/value upsert on one table. It inserts when the select yields no string and
        /// returns the new row id. It updates only when the stored value differs, and returns 0
        /// whenever a row already existed.
        /// </summary>
        private long InsertOrUpdate(ClientSessionId sessionId, string tableName, string keyColumn, string valueColumn, string key, string value)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                string existingValue;
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select " + valueColumn + @" from " + tableName + @" where " + keyColumn + "=(?)";
                    AddParameters(cmd, key);
                    existingValue = cmd.ExecuteScalar() as String;
                }
                if (null == existingValue)
                {
                    // insert
                    return GetSql(sessionId).Insert(tableName, new[] { keyColumn, valueColumn }, key, value);
                }
                // For example, a key stored with "a" and called with "a" skips the write. Called
                // with "b", it runs the update. Both paths return 0.
                if (existingValue != value)
                {
                    // update
                    GetSql(sessionId).Update(tableName, new[] { valueColumn }, new object[] { value }, new[] { keyColumn + "=(?)" }, key);
                }
            }
            return 0;
        }

        /// <summary>
        /// Stores or refreshes the mapping that ResolveLegacyDn reads, using the LegacyDn column as
        /// key and SmtpAddress as value.
        /// </summary>
        public void CacheLegacyDn(ClientSessionId sessionId, string ldn, string smtpAddress)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                InsertOrUpdate(sessionId, @"LegacyDn", @"LegacyDn", @"SmtpAddress", ldn, smtpAddress);
            }
        }

        #endregion

        #region continuit smash persistence

        /// <summary>
        /// Inserts each new smash under the session's Padea as Address and returns how many were
        /// added. For example, ["a", "", "b"] where "b" is already stored adds only "a" and returns
        /// 1. All inserts commit together.
        /// </summary>
        public int SaveSmashes(ClientSessionId sessionId, bool areContinuitySmashes, IEnumerable<string> smashes)
        {
            int added = 0;
            if (null == smashes)
            {
                return added;
            }
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbTransaction tx = GetSql(sessionId).BeginTransaction())
                {
                    foreach (string smash in smashes)
                    {
                        // Null or empty strings and smashes already recorded for this Address are
                        // skipped, so repeated calls do not add duplicate rows for stored values.
                        if (!string.IsNullOrEmpty(smash) && !GetSmashInfo(sessionId, smash).Exists)
                        {
                            GetSql(sessionId).Insert(MailboxSmashTableName,
                                new[] {
                                    @"Address",
                                    @"Smash",
                                    @"IsContinuitySmash",
                                },
                                new object[] {
                                    sessionId.Padea,
                                    smash,
                                    areContinuitySmashes,
                                });
                            ++added;
                        }
                    }
                    tx.Commit();
                }
            }
            return added;
        }

        /// <summary>
        /// Looks up (Padea, smash). The first constructor argument is whether a row was found, the
        /// second is its IsContinuitySmash flag. With no helper available it reports not found
        /// instead of failing.
        /// </summary>
        public SmashInfo GetSmashInfo(ClientSessionId sessionId, string smash)
        {
            SqliteHelper helper = GetSql(sessionId);
            if (null == helper)
                return new SmashInfo(false, false);
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDataReader reader = helper.ExecuteReader(MailboxSmashTableName,
                                                                 null,
                                                                 new[] { @"Address=(?)", @"Smash=(?)" },
                                                                 sessionId.Padea, smash))
                {
                    if (reader.Read())
                    {
                        return new SmashInfo(true, reader.AsBool(@"IsContinuitySmash"));
                    }
                }
            }
            return new SmashInfo(false, false);
        }

        /// <summary>
        /// Removes one smash for this session's Padea. Smashes stored under other Address values
        /// are untouched.
        /// </summary>
        public void DeleteSmash(ClientSessionId sessionId, string smash)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"delete from MailboxSmash where Address=(?) and Smash=(?)";
                    AddParameters(cmd, sessionId.Padea, smash);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes every MailboxSmash row whose Address equals the session's Padea.
        /// </summary>
        public void DeleteAllSmashes(ClientSessionId sessionId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                DeleteRecord(sessionId, @"MailboxSmash", @"Address", sessionId.Padea);
            }
        }

        #endregion

        #region retained searches

        /// <summary>
        /// Returns all searches for a mailbox. The list is fully read inside ReadRetainedQueries,
        /// so it stays usable after the reader is disposed here.
        /// </summary>
        public IEnumerable<RetainedQuery> GetRetainedSearches(ClientSessionId sessionId, string mailbox, string idPrefix)
        {
            if (null == idPrefix)
            {
                throw new ArgumentNullException(@"idPrefix");
            }
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDataReader reader = GetSql(sessionId).ExecuteReader(ArchiveSearchTableName,
                                                                            null,
                                                                            new[] { @"Mailbox=(?)" },
                                                                            mailbox))
                {
                    // Each returned id is idPrefix followed by the row's ArchiveSearchId; for
                    // example, prefix "s:" and row 7 give "s:7".
                    return ReadRetainedQueries(idPrefix, reader);
                }
            }
        }

        /// <summary>
        /// Looks a search up by numeric ArchiveSearchId and returns it with the prefixed id, or
        /// null when the row is absent.
        /// </summary>
        public RetainedQuery GetRetainedSearch(ClientSessionId sessionId, long searchId, string idPrefix)
        {
            if (null == idPrefix)
            {
                throw new ArgumentNullException(@"idPrefix");
            }
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDataReader reader = GetSql(sessionId).ExecuteReader(ArchiveSearchTableName,
                                                                            null,
                                                                            new[] { @"ArchiveSearchId=(?)" },
                                                                            searchId))
                {
                    return ReadRetainedQueries(idPrefix, reader).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Upsert keyed on (mailbox, name). An existing search gets its QueryXml replaced and
        /// Created reset to the current local time, so Created reflects the last save. The row id
        /// is returned either way.
        /// </summary>
        public long SaveRetainedSearch(ClientSessionId sessionId, string mailbox, string name, string queryXml)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                long id;
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select ArchiveSearchId from [ArchiveSearch] where Mailbox=(?) and Name=(?)";
                    AddParameters(cmd, mailbox, name);
                    object res = cmd.ExecuteScalar();
                    id = res == null ? -1 : (long)res;
                }

                if (-1 != id)
                {
                    GetSql(sessionId).Update(ArchiveSearchTableName,
                        new[] { @"Created", @"QueryXml" },
                        new object[] { DateTime.Now, queryXml },
                        new[] { @"ArchiveSearchId=(?)" },
                        new object[] { id });
                }
                else
                {
                    id = GetSql(sessionId).Insert(ArchiveSearchTableName,
                        new[] { @"Mailbox", @"Name", @"Created", @"QueryXml" },
                        new object[] { mailbox, name, DateTime.Now, queryXml });
                }
                return id;
            }
        }

        /// <summary>
        /// Deletes by numeric id, the number that follows idPrefix in the ids returned to callers.
        /// </summary>
        public void DeleteRetainedSearch(ClientSessionId sessionId, long searchId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).DeleteRecord(ArchiveSearchTableName,
                                               new[] { @"ArchiveSearchId=(?)" },
                                               searchId);
            }
        }

        /// <summary>
        /// Clears every retained search for the given mailbox.
        /// </summary>
        public void DeleteAllRetainedSearches(ClientSessionId sessionId, string mailbox)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).DeleteRecord(ArchiveSearchTableName,
                    new[] { @"Mailbox=(?)" },
                    mailbox);
            }
        }

        #endregion

        #region LargeFileSend

        /// <summary>
        /// Unsent means SendCompleteTime is NULL, within the session's Padea mailbox.
        /// UpdateLargeFileMessageAsSending clears that column and UpdateLargeFileMessageAsSent sets
        /// it, which moves a message in and out of this result.
        /// </summary>
        public IEnumerable<ILargeFileMessage> LoadUnsentLargeFileMessages(ClientSessionId sessionId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select * from [LfsMailMessage] where SendCompleteTime is null and Mailbox=(?)";
                    AddParameters(cmd, sessionId.Padea);
                    return ReadLargeFileSendMessages(sessionId, cmd.ExecuteReader());
                }
            }
        }

        /// <summary>
        /// Every large-file message for the session's mailbox, sent or not. DeleteSensitiveData
        /// uses it to find rows to remove.
        /// </summary>
        private IEnumerable<ILargeFileMessage> LoadAllLargeFileMessages(ClientSessionId sessionId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select * from [LfsMailMessage] where Mailbox=(?)";
                    AddParameters(cmd, sessionId.Padea);
                    return ReadLargeFileSendMessages(sessionId, cmd.ExecuteReader());
                }
            }
        }

        /// <summary>
        /// Builds the message from the first matching row, or returns null when no row matches.
        /// </summary>
        public ILargeFileMessage RetrieveLargeFileMessage(ClientSessionId sessionId, long messageId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select * from [LfsMailMessage] where LfsMailMessageId=(?)";
                    AddParameters(cmd, messageId);
                    ILargeFileMessage msg;
                    if (ReadLargeFileSendMessage(sessionId, cmd.ExecuteReader(), out msg))
                    {
                        return msg;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the message, its attachments and recipients in one transaction and returns the
        /// new LfsMailMessageId. That id is the RepositoryId later update and delete calls key on.
        /// Mailbox comes from the session's Padea, not from the message.
        /// </summary>
        public long SaveLargeFileMessage(ClientSessionId sessionId, ILargeFileMessage message)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbTransaction tx = GetSql(sessionId).BeginTransaction())
                {
                    long? fromKey = null == message.From ? (long?)null : InsertLfsMailAddress(sessionId, message.From);
                    // BodyFormat is stored as 0 for Text and 1 for anything else. The metadata
                    // fields are flattened into their own columns, and the enum is stored as int.
                    long messageId = GetSql(sessionId).Insert(LfsMailMessageTableName,
                        new[]
                        {
                            @"Mailbox",
                            @"Subject",
                            @"FromLfsMailRecipientId",
                            @"Body",
                            @"BodyFormat",
                            @"QueuedTime",
                            @"AttachmentCount",
                            @"MailItemEntryId",
                            @"ExpiryDays",
                            @"SendDownloadNotification",
                            @"SendReceipt",
                            @"LargeFileType",
                        },
                        new object[]
                        {
                            sessionId.Padea, 
                            message.Subject,
                            fromKey,
                            message.Body,
                            message.BodyType == BodyType.Text ? 0 : 1,
                            message.QueuedTime,
                            message.Attachments.Count(),
                            message.MailItemEntryId,
                            message.MetaData.LargeFileExpiryDays,
                            message.MetaData.SendDownloadNotification,
                            message.MetaData.SendReceipt,
                            (int)message.MetaData.LargeFileType,
                        });
                    // InsertLfsAttachment writes each new row id back into the attachment's
                    // StoreId. The attachment update methods rely on that id.
                    if (null != message.Attachments && message.Attachments.Any())
                    {
                        foreach (LargeFileAttachment a in message.Attachments)
                        {
                            InsertLfsAttachment(sessionId, a, messageId);
                        }
                    }
                    InsertLfsRecipients(sessionId, message.To, messageId, (long)AddressType.To);
                    InsertLfsRecipients(sessionId, message.Cc, messageId, (long)AddressType.Cc);
                    InsertLfsRecipients(sessionId, message.Bcc, messageId, (long)AddressType.Bcc);
                    tx.Commit();
                    return messageId;
                }
            }
        }

        /// <summary>
        /// Deletes each message by its RepositoryId. A null sequence does nothing.
        /// </summary>
        private void DeleteLargeFileMessage(ClientSessionId sessionId, IEnumerable<ILargeFileMessage> messages)
        {
            if (null == messages)
                return;
            foreach (ILargeFileMessage msg in messages)
            {
                DeleteLargeFileMessage(sessionId, msg.RepositoryId);
            }
        }

        /// <summary>
        /// Enables SQLite foreign-key enforcement around a single delete of the message row, so
        /// schema-declared foreign-key actions apply to rows that reference it, then turns it off.
        /// </summary>
        public void DeleteLargeFileMessage(ClientSessionId sessionId, long messageId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Execute(@"PRAGMA foreign_keys=ON");
                DeleteRecord(sessionId, LfsMailMessageTableName, @"LfsMailMessageId", messageId);
                GetSql(sessionId).Execute(@"PRAGMA foreign_keys=OFF");
            }
        }

        /// <summary>
        /// Besides inserting the row, sets att.StoreId to the new LfsMailAttachmentId. Upload
        /// state, hash updates and chunk rows are all tied to that id.
        /// </summary>
        private void InsertLfsAttachment(ClientSessionId sessionId, LargeFileAttachment att, long messageId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                att.StoreId = GetSql(sessionId).Insert(LfsMailAttachmentTableName,
                    new[]
                        {
                            @"MToken",
                            @"LfsMailMessageId",
                            @"DisplayName",
                            @"LargeFileName",
                            @"Hash",
                            @"Size",
                            @"DeleteAfterSend",
                        },
                        new object[]
                        {
                            att.Token,
                            messageId,
                            att.Info.DisplayName,
                            att.Info.LargeFileName,
                            att.Info.Hash,
                            att.Info.Size,
                            att.Info.DeleteAfterSend,
                        });
            }
        }

        /// <summary>
        /// Like InsertMailAddress, but into the large-file recipient table. It inserts a fresh row
        /// on every call and returns its id.
        /// </summary>
        private long InsertLfsMailAddress(ClientSessionId sessionId, MailAddress address)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                return GetSql(sessionId).Insert(LfsMailRecipientTableName,
                    new[]
                    {
                        @"SmtpAddress",
                        @"DisplayName",
                    },
                    new object[]
                    {
                        address.Address,
                        address.DisplayName,
                    });
            }
        }

        /// <summary>
        /// Mirrors InsertRecipients for large-file messages: one recipient row plus one link row
        /// carrying the AddressType value, with a null sequence skipped.
        /// </summary>
        private void InsertLfsRecipients(ClientSessionId sessionId, IEnumerable<MailAddress> addresses, long messageId, long recipientType)
        {
            if (null == addresses)
                return;
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                foreach (MailAddress address in addresses)
                {
                    long addressId = InsertLfsMailAddress(sessionId, address);
                    GetSql(sessionId).Insert(LfsMailMessageMailRecipientsTableName,
                        new[]
                    {
                        @"LfsMailMessageId",
                        @"LfsMailRecipientId",
                        @"Type",
                    },
                        new object[]
                    {
                        messageId,
                        addressId,
                        recipientType,
                    });
                }
            }
        }

        /// <summary>
        /// First stage of the attachment upload state. It records the upload file name, hash and
        /// start time and clears both commit times, so re-entering this stage wipes any earlier
        /// commit progress.
        /// </summary>
        public void UpdateLfsAttachmentAsUploading(ClientSessionId sessionId, LargeFileAttachment att)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Update(LfsMailAttachmentTableName,
                    new[] 
                    {
                        @"UploadFileName",
                        @"Hash",
                        @"UploadStartTime",
                        @"CommitStartTime",
                        @"CommitCompleteTime",
                    },
                    new object[] 
                    {
                        att.UploadFileName,
                        att.Info.Hash,
                        att.UploadStartTime,
                        null,
                        null,
                    },
                    new[] { @"LfsMailAttachmentId=(?)" },
                    new object[] { att.StoreId });
            }
        }

        /// <summary>
        /// Second stage. It records the commit start and the token and clears CommitCompleteTime,
        /// so only UpdateLfsAttachmentAsCommitted marks the commit finished.
        /// </summary>
        public void UpdateLfsAttachmentAsCommitting(ClientSessionId sessionId, LargeFileAttachment att)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Update(LfsMailAttachmentTableName,
                    new[] 
                    {
                        @"CommitStartTime",
                        @"MToken",
                        @"CommitCompleteTime",
                    },
                    new object[] 
                    {
                        att.CommitStartTime,
                        att.Token,
                        null,
                    },
                    new[] { @"LfsMailAttachmentId=(?)" },
                    new object[] { att.StoreId });
            }
        }

        /// <summary>
        /// Final stage. It sets only CommitCompleteTime, leaving the values written by the earlier
        /// stages as they are.
        /// </summary>
        public void UpdateLfsAttachmentAsCommitted(ClientSessionId sessionId, LargeFileAttachment att)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Update(LfsMailAttachmentTableName,
                    new[] 
                    {
                        @"CommitCompleteTime",
                    },
                    new object[] 
                    {
                        att.CommitCompleteTime,
                    },
                    new[] { @"LfsMailAttachmentId=(?)" },
                    new object[] { att.StoreId });
            }
        }

        /// <summary>
        /// Rewrites just the stored hash for the attachment identified by StoreId.
        /// </summary>
        public void UpdateLfsAttachmentHash(ClientSessionId sessionId, LargeFileAttachment att)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Update(LfsMailAttachmentTableName,
                    new[] 
                    {
                        @"Hash",
                    },
                    new object[] 
                    {
                        att.Info.Hash,
                    },
                    new[] { @"LfsMailAttachmentId=(?)" },
                    new object[] { att.StoreId });
            }
        }

        /// <summary>
        /// Records send start and token and clears SendCompleteTime, so the message shows up in
        /// LoadUnsentLargeFileMessages again until UpdateLargeFileMessageAsSent runs.
        /// </summary>
        public void UpdateLargeFileMessageAsSending(ClientSessionId sessionId, ILargeFileMessage message)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Update(LfsMailMessageTableName,
                    new[] 
                    {
                        @"SendStartTime",
                        @"MToken",
                        @"SendCompleteTime",
                    },
                    new object[] 
                    {
                        message.SendStartTime,
                        message.Token,
                        null,
                    },
                    new[] { @"LfsMailMessageId=(?)" },
                    new object[] { message.RepositoryId });
            }
        }

        /// <summary>
        /// A non-null SendCompleteTime removes the message from the unsent query. A null value here
        /// would leave it listed as unsent.
        /// </summary>
        public void UpdateLargeFileMessageAsSent(ClientSessionId sessionId, ILargeFileMessage message)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Update(LfsMailMessageTableName,
                    new[] 
                    {
                        @"SendCompleteTime",
                    },
                    new object[] 
                    {
                        message.SendCompleteTime,
                    },
                    new[] { @"LfsMailMessageId=(?)" },
                    new object[] { message.RepositoryId });
            }
        }

        /// <summary>
        /// Sets or clears the Cancelled flag by message id. The flag is read back into the message
        /// when it is loaded.
        /// </summary>
        public void UpdateLargeFileMessageAsCancelled(ClientSessionId sessionId, long messageId, bool cancelled)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Update(LfsMailMessageTableName,
                    new[] 
                    {
                        @"Cancelled",
                    },
                    new object[] 
                    {
                        cancelled,
                    },
                    new[] { @"LfsMailMessageId=(?)" },
                    new object[] { messageId });
            }
        }

        /// <summary>
        /// Returns every chunk row recorded for the attachment as a list, in the order the query
        /// yields them. The list is copied before the reader closes.
        /// </summary>
        public IList<ILargeFileChunk> LoadSentChunks(ClientSessionId sessionId, long attachmentId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select * from [LfsMailFileChunk] where LfsMailAttachmentId=(?)";
                    AddParameters(cmd, attachmentId);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        return new List<ILargeFileChunk>(ReadLargeFileChunks(reader));
                    }
                }
            }
        }

        /// <summary>
        /// Stores UploadDuration as ticks, with a null duration becoming 0. ReadLargeFileChunk
        /// turns ticks back into a TimeSpan; for example, 1.5 seconds is stored as 15,000,000.
        /// </summary>
        public void SaveChunkData(ClientSessionId sessionId, ILargeFileChunk chunk, long attachmentId)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Insert(LfsMailFileChunksTableName,
                     new[] {
                                @"Sha256",
                                @"LfsMailAttachmentId",
                                @"StartPosition",
                                @"EndPosition",
                                @"UploadDuration",
                            },
                             new object[] { chunk.Sha256, attachmentId, chunk.StartPosition, chunk.EndPosition, chunk.UploadDuration.GetValueOrDefault().Ticks });
            }
        }

        /// <summary>
        /// Returns false with a null date when no message has this entry id. Otherwise it returns
        /// whether the stored MailItemEntryId is non-empty, and sentDate can still be null for a
        /// queued message that has not completed.
        /// </summary>
        public bool TryGetMessageSentDate(ClientSessionId sessionId, string mailItemEntryId, out DateTime? sentDate)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"select MailItemEntryId, SendCompleteTime from [LfsMailMessage] where MailItemEntryId=(?)";
                    AddParameters(cmd, mailItemEntryId);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            sentDate = null;
                            return false;
                        }
                        string ident = reader.AsString(@"MailItemEntryId");
                        sentDate = reader.AsNullableDateTime(@"SendCompleteTime");
                        return !string.IsNullOrEmpty(ident);
                    }
                }
            }
        }

        #endregion

        #region archiveFoldersFavourites

        /// <summary>
        /// Deleting any favourite with the same mailbox and folder path first keeps at most one
        /// favourite per path, so the call acts as an upsert. The delete and the insert are
        /// separate, untransacted statements.
        /// </summary>
        public void AddArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox, string folderPath, string favouriteName)
        {
            //Delete favourite if already exists
            DeleteArchiveFoldersFavourite(sessionId, mailbox, folderPath);

            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                GetSql(sessionId).Insert(ArchiveFoldersFavouriteTableName,
                    new[] {
                        @"Mailbox",
                        @"Name",
                        @"FolderPath",
                        @"Created",
                              },
                     new object[] { mailbox, favouriteName, folderPath, DateTime.Now });
            }
        }

        /// <summary>
        /// Returns all favourites for a mailbox, read fully into a list before the reader is
        /// disposed.
        /// </summary>
        public IEnumerable<ArchiveFoldersFavourite> GetArchiveFoldersFavourites(ClientSessionId sessionId, string mailbox)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDataReader reader = GetSql(sessionId).ExecuteReader(ArchiveFoldersFavouriteTableName,
                                                                            null,
                                                                            new[] { @"Mailbox=(?)" },
                                                                            mailbox))
                {
                    return ReadArchiveFoldersFavourites(reader);
                }
            }
        }

        /// <summary>
        /// Removes the favourite for one mailbox/path pair. AddArchiveFoldersFavourite calls it
        /// before each insert.
        /// </summary>
        public void DeleteArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox, string folderPath)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
                {
                    cmd.CommandText = @"delete from [ArchiveFoldersFavourite] where Mailbox=(?) and FolderPath=(?)";
                    AddParameters(cmd, mailbox, folderPath);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Clears every favourite row for the mailbox.
        /// </summary>
        public void DeleteAllArchiveFoldersFavourite(ClientSessionId sessionId, string mailbox)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                DeleteRecord(sessionId, ArchiveFoldersFavouriteTableName, @"Mailbox", mailbox);
            }
        }

        #endregion

        #region misc

        /// <summary>
        /// Clears the whole cached-mail table, not just this session's messages, then deletes this
        /// mailbox's large-file messages one at a time through the foreign-key-enabled delete.
        /// </summary>
        public void DeleteSensitiveData(ClientSessionId sessionId)
        {
            DeleteCachedMailMessages(sessionId);

            IEnumerable<ILargeFileMessage> lfsMessages = LoadAllLargeFileMessages(sessionId);
            DeleteLargeFileMessage(sessionId, lfsMessages);
        }

        /// <summary>
        /// Holds a transaction open for lockTime and optionally opens a second one inside it.
        /// GetGlobalOption resolves its session from the thread context, not from sessionId.
        /// </summary>
        public void RunTestTransaction(ClientSessionId sessionId, TimeSpan lockTime, bool inlineTransaction)
        {
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                using (IDbTransaction tx = GetSql(sessionId).BeginTransaction())
                {
                    GetGlobalOption(@"test", @"test");
                    if (inlineTransaction)
                    {
                        using (IDbTransaction tx2 = GetSql(sessionId).BeginTransaction())
                        {
                            GetGlobalOption(@"test", @"test");
                            tx2.Commit();
                        }
                    }
                    Thread.Sleep(lockTime);
                    tx.Commit();
                }
            }
        }

        public void TruncateAll()
        {
        }

        #endregion

        #region sql implementation

        /// <summary>
        /// Builds "delete from &lt;table&gt; where &lt;column&gt;=(?)" with the column and table
        /// spliced in and only the value bound. Callers must pass fixed identifiers. It has no
        /// impersonation of its own and relies on the caller's scope.
        /// </summary>
        private void DeleteRecord<TKey>(ClientSessionId sessionId, string tableName, string idColumnName, TKey idValue)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"delete from " + tableName + @" where " + idColumnName + @"=(?)";
                AddParameters(cmd, idValue);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes every row of the table with no filter. DeleteCachedMailMessages is its caller.
        /// </summary>
        private void DeleteAllRecords(ClientSessionId sessionId, string tableName)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"delete from " + tableName;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds a VALUES clause with n placeholders; for example, n=3 gives " values((?), (?),
        /// (?))" and n=0 gives " values()".
        /// </summary>
        private string ParamValues(int n)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" values(");
            for (int i = 0; i < n; ++i)
            {
                sb.Append(@"(?)");
                if (i < n - 1)
                {
                    sb.Append(@", ");
                }
            }
            sb.Append(@")");
            return sb.ToString();
        }

        /// <summary>
        /// Maps the current reader row to a MailAttachment without advancing the reader. MapiGuid
        /// is parsed back into MapiId.
        /// </summary>
        private MailAttachment ReadAttachment(IDataReader reader)
        {
            return new MailAttachment(
                reader.AsString(@"MToken"),
                reader.AsString(@"Name"),
                reader.AsString(@"ContentType"),
                reader.AsString(@"ContentId"),
                reader.AsString(@"Sha256Hash"),
                reader.AsLong(@"Size"))
                {
                    MapiId = reader.AsGuid(@"MapiGuid"),
                };
        }

        /// <summary>
        /// Advances the reader to the end and collects every row. The caller disposes the reader.
        /// </summary>
        private IEnumerable<MailAttachment> ReadAttachments(IDataReader reader)
        {
            List<MailAttachment> attachments = new List<MailAttachment>();
            while (reader.Read())
            {
                attachments.Add(ReadAttachment(reader));
            }
            return attachments;
        }

        /// <summary>
        /// Loads all attachments for one cached message. The list is copied before the reader is
        /// disposed.
        /// </summary>
        private IEnumerable<MailAttachment> ReadCachedMailAttachments(ClientSessionId sessionId, long messageId)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"select * from [CachedMailAttachment] where CachedMailMessageId=(?)";
                AddParameters(cmd, messageId);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return new List<MailAttachment>(ReadAttachments(reader));
                }
            }
        }

        /// <summary>
        /// Reads every row as a MailAddress, passing DisplayName first and SmtpAddress second to
        /// the constructor.
        /// </summary>
        private IEnumerable<MailAddress> ReadCachedMailAddresses(IDataReader reader)
        {
            List<MailAddress> addresses = new List<MailAddress>();
            while (reader.Read())
            {
                addresses.Add(new MailAddress(
                    reader.AsString(@"DisplayName"),
                    reader.AsString(@"SmtpAddress")));
            }
            return addresses;
        }

        /// <summary>
        /// Joins recipient rows to their link rows and keeps those for one message and one
        /// AddressType value, the same value InsertRecipients stored.
        /// </summary>
        private IEnumerable<MailAddress> ReadCachedMailAddresses(ClientSessionId sessionId, long messageId, long type)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"select * from [CachedMailRecipient] join [CachedMailMessageMailRecipients] on [CachedMailRecipient].CachedMailRecipientId=[CachedMailMessageMailRecipients].CachedMailRecipientId where CachedMailMessageId=(?) and Type=(?)";
                AddParameters(cmd, messageId, type);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return ReadCachedMailAddresses(reader);
                }
            }
        }

        /// <summary>
        /// Resolves a single recipient id, such as the From or OnBehalfOf id, to an address or
        /// null.
        /// </summary>
        private MailAddress ReadCachedMailAddress(ClientSessionId sessionId, long addressId)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"select * from [CachedMailRecipient] where CachedMailRecipientId=(?)";
                AddParameters(cmd, addressId);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return ReadCachedMailAddresses(reader).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Rebuilds the header map from the rows InsertHeaders wrote, assigning each Name to its
        /// Value in the order the rows are read.
        /// </summary>
        private StringMap ReadCachedMailHeaders(ClientSessionId sessionId, long messageId)
        {
            StringMap headers = new StringMap();
            using (IDataReader reader = GetSql(sessionId).ExecuteReader(CachedMailMessageSmtpHeaderTableName,
                new[] { @"Name", @"Value" },
                new[] { @"CachedMailMessageId=(?)" },
                messageId))
            {
                while (reader.Read())
                {
                    headers[reader.AsString(@"Name")] = reader.AsString(@"Value");
                }
            }
            return headers;
        }

        /// <summary>
        /// Builds one MailMessage per row. Each message then triggers separate queries for sender
        /// addresses, attachments, three recipient types and headers while the outer reader is
        /// still open.
        /// </summary>
        private IEnumerable<MailMessage> ReadMailMessages(ClientSessionId sessionId, IDataReader reader)
        {
            List<MailMessage> messages = new List<MailMessage>();
            while (reader.Read())
            {
                // The BodyTypes array is rebuilt from the two flags: for example, text true and
                // html false gives [Text], and both true gives [Text, Html].
                bool hasTextBody = reader.AsBool(@"HasTextBody");
                bool hasHtmlBody = reader.AsBool(@"HasHtmlBody");
                List<BodyType> bodies = new List<BodyType>();
                if (hasTextBody)
                {
                    bodies.Add(BodyType.Text);
                }
                if (hasHtmlBody)
                {
                    bodies.Add(BodyType.Html);
                }
                // An id of 0 is treated as "no address", so From or OnBehalfOf stays null instead
                // of triggering a lookup.
                long fromId = reader.AsLong(@"FromCachedMailRecipientId");
                long onBehalfOfId = reader.AsLong(@"OnBehalfOfCachedMailRecipientId");
                MailMessage message = new MailMessage
                                          {
                                              Id = (long)reader[@"CachedMailMessageId"],
                                              Token = reader.AsString(@"MToken"),
                                              StubToken = reader.AsString(@"StubToken"),
                                              InternetMessageId = reader.AsString(@"InternetMessageId"),
                                              From = 0 == fromId ? null : ReadCachedMailAddress(sessionId, fromId),
                                              OnBehalfOf = 0 == onBehalfOfId ? null : ReadCachedMailAddress(sessionId, onBehalfOfId),
                                              IndexedToString = reader.AsString(@"IndexedToString"),
                                              Subject = reader.AsString(@"Subject"),
                                              Status = (MailMessageStatus)(long)reader[@"Status"],
                                              ReceivedDate = reader.AsDateTime(@"ReceivedDate"),
                                              ProcessedDate = reader.AsDateTime(@"ProcessedDate"),
                                              HeaderDate = reader.AsString(@"HeaderDateString"),
                                              Size = reader.AsLong(@"Size"),
                                              BodyTypes = bodies.ToArray(),
                                              LegacySmash = reader.AsString(@"LegacySmash"),
                                              CachedDate = reader.AsDateTime(@"CachedDate"),
                                          };
                // Children are loaded after the object is built because they need message.Id from
                // the current row.
                message.Attachments = ReadCachedMailAttachments(sessionId, message.Id).ToArray();
                message.To = ReadCachedMailAddresses(sessionId, message.Id, (long)AddressType.To).ToArray();
                message.Cc = ReadCachedMailAddresses(sessionId, message.Id, (long)AddressType.Cc).ToArray();
                message.Bcc = ReadCachedMailAddresses(sessionId, message.Id, (long)AddressType.Bcc).ToArray();
                message.Headers = ReadCachedMailHeaders(sessionId, message.Id);
                messages.Add(message);
            }
            return messages;
        }

        #endregion

        /// <summary>
        /// Reads every row into a CachedAuthMethod, casting the stored longs back to AuthMethodType
        /// and AuthMethodStatus. The list is fully built before returning.
        /// </summary>
        private static IEnumerable<CachedAuthMethod> ReadCachedUserData(IDataReader reader)
        {
            List<CachedAuthMethod> data = new List<CachedAuthMethod>();
            while (reader.Read())
            {
                CachedAuthMethod item = new CachedAuthMethod((AuthMethodType)reader.AsLong(@"AuthType"),
                                                             reader.AsString(@"AuthTypeExtra"),
                                                             reader.AsBool(@"IsEnabled"),
                                                             reader.AsString(@"Login"),
                                                             reader.AsString(@"Password"),
                                                             reader.AsDateTime(@"LastAttemptTime"),
                                                             (AuthMethodStatus)reader.AsLong(@"LastAuthState"),
                                                             reader.AsString(@"LastAuthStateExplanation"));
                data.Add(item);
            }
            return data;
        }

        /// <summary>
        /// Advances one row per call and returns null, with addressId set to -1, once the reader is
        /// exhausted. ReadMailAddresses uses that null as its loop end.
        /// </summary>
        private static MailAddress ReadMailAddress(IDataReader reader, out long addressId)
        {
            if (reader.Read())
            {
                MailAddress entity = new MailAddress();
                addressId = (long)reader[@"MailAddressId"];
                entity.Address = reader.AsString(@"SmtpAddress");
                entity.DisplayName = reader.AsString(@"DisplayName");
                entity.ExchangeAddress = reader.AsString(@"ExchangeAddress");
                entity.IsDistributionList = reader.AsBool(@"IsDistributionList");
                return entity;
            }
            addressId = -1;
            return null;
        }

        /// <summary>
        /// Collects addresses until ReadMailAddress signals the end with null. The per-row ids are
        /// discarded.
        /// </summary>
        private static IEnumerable<MailAddress> ReadMailAddresses(IDataReader reader)
        {
            List<MailAddress> entities = new List<MailAddress>();
            MailAddress entity;
            long addrId;
            while (null != (entity = ReadMailAddress(reader, out addrId)))
            {
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Maps each row to a capability that is enabled only when State equals 1. Any other
        /// number, for example 2, reads as disabled.
        /// </summary>
        private static IEnumerable<ClientCapability> ReadClientCapabilities(IDataReader reader)
        {
            List<ClientCapability> entities = new List<ClientCapability>();
            while (reader.Read())
            {
                ClientCapability capability = new ClientCapability
                                                  {
                                                      Name = reader.AsString(@"Name"),
                                                      Enabled = reader.AsLong(@"State") == 1,
                                                  };
                entities.Add(capability);
            }
            return entities;
        }

        /// <summary>
        /// Repeats the idPrefix null check because it concatenates the prefix into every id. It
        /// reads the whole reader into a list.
        /// </summary>
        private static IEnumerable<RetainedQuery> ReadRetainedQueries(string idPrefix, IDataReader reader)
        {
            if (null == idPrefix)
            {
                throw new ArgumentNullException(@"idPrefix");
            }
            List<RetainedQuery> queries = new List<RetainedQuery>();
            while (reader.Read())
            {
                RetainedQuery query = new RetainedQuery(
                    idPrefix + reader.AsLong(@"ArchiveSearchId"),
                    reader.AsString(@"Name"),
                    reader.AsString(@"QueryXml"),
                    reader.AsDateTime(@"Created"));
                queries.Add(query);
            }
            return queries;
        }

        #region LargeFileSend

        /// <summary>
        /// Reads one row and returns false at end of data, which drives the loop in
        /// ReadLargeFileSendMessages. Attachments, sender and recipients come from follow-up
        /// queries keyed on the row id.
        /// </summary>
        private bool ReadLargeFileSendMessage(ClientSessionId sessionId, IDataReader reader, out ILargeFileMessage lfsMessage)
        {
            if (!reader.Read())
            {
                lfsMessage = null;
                return false;
            }

            long id = (long)reader[@"LfsMailMessageId"];
            string subject = reader.AsString(@"Subject");
            long fromId = reader.AsLong(@"FromLfsMailRecipientId");
            string body = reader.AsString(@"Body");
            // The stored 0/1 becomes the raw enum value 0 or 1, so any stored number other than 0
            // reads back as 1.
            BodyType bodyFormat = (BodyType)(reader.AsLong(@"BodyFormat") == 0 ? 0 : 1);
            DateTime queuedTime = reader.AsDateTime(@"QueuedTime");
            DateTime? sendStartTime = reader.AsNullableDateTime(@"SendStartTime");
            string token = reader.AsString(@"MToken");
            string mailItemEntryId = reader.AsString(@"MailItemEntryId");
            DateTime? sendCompleteTime = reader.AsNullableDateTime(@"SendCompleteTime");
            long attachmentCount = reader.AsLong(@"AttachmentCount");
            // Convert.ToInt32 throws OverflowException if the stored value lies outside the int
            // range.
            int expiry = Convert.ToInt32(reader.AsLong(@"ExpiryDays"));
            bool sendDownloadNotification = reader.AsBool(@"SendDownloadNotification");
            bool sendReceipt = reader.AsBool(@"SendReceipt");
            bool cancelled = reader.AsBool(@"Cancelled");
            LfsMetaData.FileShareMode largeFileType = (LfsMetaData.FileShareMode)reader.AsLong(@"LargeFileType");

            // Headers are not stored for large-file messages, so every loaded message gets an
            // empty collection.
            NameValueCollection headers = new NameValueCollection();

            IEnumerable<LargeFileAttachment> attachments = ReadLfsMailAttachments(sessionId, id);
            MailAddress from = ReadLfsdMailAddress(sessionId, fromId);
            IEnumerable<MailAddress> to = ReadLfsMailAddresses(sessionId, id, (long)AddressType.To);
            IEnumerable<MailAddress> cc = ReadLfsMailAddresses(sessionId, id, (long)AddressType.Cc);
            IEnumerable<MailAddress> bcc = ReadLfsMailAddresses(sessionId, id, (long)AddressType.Bcc);

            // Only the four metadata columns are stored. The remaining LfsMetaData arguments are
            // fixed constants, so every loaded message gets the same values for them.
            lfsMessage = LargeFileMessage.Load(
                                from,
                                subject,
                                to,
                                cc,
                                bcc,
                                headers,
                                body,
                                bodyFormat,
                                attachments,
                                mailItemEntryId,
                                new LfsMetaData(largeFileType, expiry, sendDownloadNotification, sendReceipt, 1, @"", @"SYSTEM", true),
                                id,
                                queuedTime,
                                sendStartTime,
                                token,
                                sendCompleteTime,
                                cancelled);

            return true;
        }

        /// <summary>
        /// Any exception while reading is logged and swallowed, so callers get the messages read
        /// before the failure, possibly an empty list, and never an error.
        /// </summary>
        private IEnumerable<ILargeFileMessage> ReadLargeFileSendMessages(ClientSessionId sessionId, IDataReader reader)
        {
            IList<ILargeFileMessage> entities = new List<ILargeFileMessage>();
            try
            {
                ILargeFileMessage entity;
                while (ReadLargeFileSendMessage(sessionId, reader, out entity))
                {
                    entities.Add(entity);
                }
            }
            catch (Exception e)
            {
                Log.Error(@"ReadLargeFileSendMessages", e);
            }
            return entities;
        }

        /// <summary>
        /// Builds the attachment from the current row, then loads its uploaded chunks with a
        /// separate query keyed on StoreId.
        /// </summary>
        private LargeFileAttachment ReadLfsAttachment(ClientSessionId sessionId, IDataReader reader)
        {
            LargeFileAttachment att = new LargeFileAttachment(
                reader.AsString(@"LargeFileName"),
                reader.AsString(@"DisplayName"),
                reader.AsString(@"UploadFileName"),
                reader.AsBool(@"DeleteAfterSend"),
                reader.AsString(@"Hash"),
                reader.AsLong(@"Size"),
                reader.AsLong(@"LfsMailAttachmentId"),
                reader.AsNullableDateTime(@"UploadStartTime"),
                reader.AsString(@"MToken"),
                reader.AsNullableDateTime(@"CommitStartTime"),
                reader.AsNullableDateTime(@"CommitCompleteTime"));
            att.UploadedChunks = LoadSentChunks(sessionId, att.StoreId);
            return att;
        }

        /// <summary>
        /// Reads every attachment row, and each row triggers its own chunk query.
        /// </summary>
        private IEnumerable<LargeFileAttachment> ReadLfsAttachments(ClientSessionId sessionId, IDataReader reader)
        {
            List<LargeFileAttachment> attachments = new List<LargeFileAttachment>();
            while (reader.Read())
            {
                attachments.Add(ReadLfsAttachment(sessionId, reader));
            }
            return attachments;
        }

        /// <summary>
        /// Loads all attachments of one large-file message, copied to a list before the reader is
        /// disposed.
        /// </summary>
        private IEnumerable<LargeFileAttachment> ReadLfsMailAttachments(ClientSessionId sessionId, long messageId)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"select * from [LfsMailAttachment] where LfsMailMessageId=(?)";
                AddParameters(cmd, messageId);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return new List<LargeFileAttachment>(ReadLfsAttachments(sessionId, reader));
                }
            }
        }

        /// <summary>
        /// Converts the stored tick count back into the TimeSpan that SaveChunkData wrote.
        /// </summary>
        private ILargeFileChunk ReadLargeFileChunk(IDataReader reader)
        {
            return new LargeFileChunk(reader.AsString(@"Sha256"),
                reader.AsLong(@"StartPosition"),
                reader.AsLong(@"EndPosition"),
                new TimeSpan(reader.AsLong(@"UploadDuration")));
        }

        /// <summary>
        /// Collects every chunk row from the reader into a list.
        /// </summary>
        private IEnumerable<ILargeFileChunk> ReadLargeFileChunks(IDataReader reader)
        {
            List<ILargeFileChunk> chunks = new List<ILargeFileChunk>();
            while (reader.Read())
            {
                chunks.Add(ReadLargeFileChunk(reader));
            }
            return chunks;
        }

        /// <summary>
        /// Large-file counterpart of ReadCachedMailAddresses(IDataReader), with the same
        /// constructor argument order.
        /// </summary>
        private IEnumerable<MailAddress> ReadLfsMailAddresses(IDataReader reader)
        {
            List<MailAddress> addresses = new List<MailAddress>();
            while (reader.Read())
            {
                addresses.Add(new MailAddress(
                    reader.AsString(@"DisplayName"),
                    reader.AsString(@"SmtpAddress")));
            }
            return addresses;
        }

        /// <summary>
        /// Joins large-file recipients to their link rows, filtered by message id and AddressType
        /// value.
        /// </summary>
        private IEnumerable<MailAddress> ReadLfsMailAddresses(ClientSessionId sessionId, long messageId, long type)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"select * from [LfsMailRecipient] join [LfsMailMessageMailRecipients] on [LfsMailRecipient].LfsMailRecipientId=[LfsMailMessageMailRecipients].LfsMailRecipientId where LfsMailMessageId=(?) and Type=(?)";
                AddParameters(cmd, messageId, type);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return ReadLfsMailAddresses(reader);
                }
            }
        }

        /// <summary>
        /// Returns the sender address or null. With no matching row, which includes a message saved
        /// without From, FirstOrDefault gives null.
        /// </summary>
        private MailAddress ReadLfsdMailAddress(ClientSessionId sessionId, long addressId)
        {
            using (IDbCommand cmd = GetSql(sessionId).CreateCommand())
            {
                cmd.CommandText = @"select * from [LfsMailRecipient] where LfsMailRecipientId=(?)";
                AddParameters(cmd, addressId);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    return ReadLfsMailAddresses(reader).FirstOrDefault();
                }
            }
        }

        #endregion

        #region ArchiveFoldersFavourites

        /// <summary>
        /// Maps each favourite row to an object, reading the whole reader into a list.
        /// </summary>
        private static IEnumerable<ArchiveFoldersFavourite> ReadArchiveFoldersFavourites(IDataReader reader)
        {
            List<ArchiveFoldersFavourite> favourites = new List<ArchiveFoldersFavourite>();
            while (reader.Read())
            {
                ArchiveFoldersFavourite favourite = new ArchiveFoldersFavourite
                                                        {
                                                            Mailbox = reader.AsString(@"Mailbox"),
                                                            Name = reader.AsString(@"Name"),
                                                            Created = reader.AsDateTime(@"Created"),
                                                            FolderPath = reader.AsString(@"FolderPath"),
                                                        };
                favourites.Add(favourite);
            }
            return favourites;
        }

        #endregion
    }
}
