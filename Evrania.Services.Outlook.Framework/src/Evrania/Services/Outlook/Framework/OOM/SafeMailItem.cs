/*
 * Wraps an Outlook MailItem COM object so callers can read and change a message without handling
 * COM failures themselves. Most members first check IsValid, catch COM or general exceptions, log
 * them and fall back to null, false, DateTime.MinValue or a default enum value. Reads go either
 * straight to the Outlook object model or through a SafeMailItemProperties helper for MAPI-level
 * properties, and many results (entry id, headers, message id, recipients, folders, attachments)
 * are cached in fields on first access. Assign binds the COM object and its helpers, and Move
 * rebinds to the moved item and clears the folder caches. Spooler headers and several marker flags
 * are kept in user properties on the item, and disposal releases the helper, the attachment
 * wrappers and the parent folder before the base class runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Serialization;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Legacy;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.Framework.OOM
{
    /// <summary>
    /// Members used here but not declared in this class (IsValid, _outlookProfile, _entryId,
    /// SuppressRelease, Reassign, NoteClassName, PostClassName, FromString and ToString of a header
    /// list) are inherited from SafeItemBase or further up.
    /// </summary>
    public class SafeMailItem : SafeItemBase
    {
        #region Members

        /// <summary>
        /// ReadOnlyHeaders is built with a case-insensitive comparer, so this lower-case key also
        /// matches a header written as Message-ID or MESSAGE-ID.
        /// </summary>
        private const string Rfc2822MessageIdHeaderKey = "message-id";
        /// <summary>
        /// Spooler header key under which SecureMessagePolicy stores its hex-serialized policy;
        /// IsSecureMessage and the policy accessors compare it to stored keys without regard to
        /// case.
        /// </summary>
        public const string SecureMessageKey = "X-MC-SM";
        /// <summary>
        /// Names of user properties on the item. SendCalledFromOutboxMonitor and SavedSmash treat
        /// the mere presence of their property as true and store an empty string, while
        /// SpoolerHeadersTag holds the serialized spooler header list read and written by
        /// AllSpoolerHeaders.
        /// </summary>
        private const string SendCalledFromOutboxMonitorTag = "mcSendCalledFromOutboxMonitor";
        private const string SavedSmashTag = "mcSavedSmash";
        private const string SpoolerHeadersTag = "tmpSpoolerHeaders";
        public const string TtpRecalledMessageTag = "mcTtpRecalledMessage";
        public const string TtpUserFeedbackReceived = "mcTtpUserFeedbackReceived";
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SafeMailItem));
        /// <summary>
        /// Cached parsed transport headers; once ReadOnlyHeaders has run this field is never null
        /// again, so the headers are read from the item at most once per wrapper.
        /// </summary>
        private Dictionary<string, string> _headers;
        /// <summary>
        /// Cached message id and the id generated from the entry id; both getters retry when the
        /// cached value is null or blank, so a failed lookup is repeated on the next access.
        /// </summary>
        private string _internetMessageId;
        private string _legacySmash;
        private string _internetMessageIdFromEntryId;
        /// <summary>
        /// Folder caches for ParentFolder, RootFolder and their entry ids; Move resets all four
        /// because the item lives in a different folder afterwards.
        /// </summary>
        private string _parentFolderEntryId;
        private string _rootFolderEntryId;
        private SafeFolder _parentFolder;
        private SafeFolder _rootFolder;
        /// <summary>
        /// The wrapped Outlook item. Assign replaces it, together with the two helpers below,
        /// whenever Move returns a new item.
        /// </summary>
        private _MailItem _unsafeItem;
        /// <summary>
        /// Both helpers are built by Assign for the current _unsafeItem; the user properties
        /// container is null when the wrapper was constructed with a null item, while the
        /// properties helper is always created.
        /// </summary>
        private SafeUserPropertiesContainer _userProperties;
        private SafeMailItemProperties _safeMailItemProperties;

        /// <summary>
        /// Set only after a full recipient enumeration finished without an outer exception; they
        /// stop ParseRecipients and ParseReplyToRecipients from reading the Outlook recipient
        /// tables again.
        /// </summary>
        private bool _recipientsParsed;
        private bool _replyRecipientsParsed;
        /// <summary>
        /// Each list stays null until a recipient of that kind is found, so To, Cc, Bcc and ReplyTo
        /// return null rather than an empty collection for an item without such recipients.
        /// </summary>
        private List<MailAddress> _to, _cc, _bcc;
        private List<MailAddress> _replyTo;
        /// <summary>
        /// Filled once by MapiClass and never refreshed, unlike MessageClass, which reads the live
        /// value on every call.
        /// </summary>
        private string _mapiClass;

        /// <summary>
        /// Message classes that mark a stubbed item; the comparer ignores case, so
        /// IsStubbedCheckUsingMessageClass also matches lower-case or mixed-case class names.
        /// </summary>
        private readonly HashSet<string> _stubbedMessageClass = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "IPM.Note.EvraniaStub",
            "IPM.EvraniaStub.Note"
        };

        /// <summary>
        /// Bit flags that can be combined; for example Read | HasAttach is 0x11, and testing a
        /// single bit works with HasFlag or a bitwise and.
        /// </summary>
        [Flags]
        public enum MessageFlags : long
        {
            Read = 0x00000001,
            Unmodified = 0x00000002,
            Submit = 0x00000004,
            Unsent = 0x00000008,
            HasAttach = 0x00000010,
            FromMe = 0x00000020,
            Associated = 0x00000040,
            Resend = 0x00000080,
            RnPending = 0x00000100,
            RrnPending = 0x00000200
        }

        /// <summary>
        /// The values are used as 1-based indexes into the item's Actions collection by Reply and
        /// ReplyAll.
        /// </summary>
        private enum OlActionType
        {
            OlActionReply = 1,
            OlActionReplyAll = 2,
            OlActionForward = 3,
            OlActionReplyFolder = 4
        }

        #endregion

        #region Construction destruction
        /// <summary>
        /// The base constructor runs first with the same object, then Assign sets up this class's
        /// own wrappers around it.
        /// </summary>
        public SafeMailItem(OutlookProfile outlookProfile, MailItem obj, bool suppressRelease = false) : base(outlookProfile, obj, suppressRelease)
        {
            Assign(obj);
        }

        /// <summary>
        /// Resets _entryId so EntryId rereads the id from the newly assigned item; other caches are
        /// left as they are, which is why Move clears the folder caches itself after calling this.
        /// </summary>
        private void Assign(MailItem obj)
        {
            _unsafeItem = obj;
            _userProperties = obj == null ? null : new SafeUserPropertiesContainer(obj);
            _entryId = null;
            _safeMailItemProperties = new SafeMailItemProperties(obj, _outlookProfile);
        }

        #endregion

        #region Item operations

        /// <summary>
        /// Deletes the item, then opens it again by its entry id and deletes it from Deleted Items
        /// too. Failures in the second step are logged, not thrown.
        /// </summary>
        public void HardDelete(OutlookProfile profile)
        {
            // The null check comes before any change, so a missing profile throws without deleting
            // anything.
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            // The subject and entry id are read before Delete, because afterwards the item may no
            // longer be readable.
            string subject = Subject ?? string.Empty;
            // The null-conditional read gives a null entry id when no item is wrapped;
            // GetItemFromID is then called with null inside the try block and any failure is
            // logged.
            string entryId = _unsafeItem?.EntryID;
            // Delete catches COM errors itself, so the second step below still runs even when this
            // first delete failed.
            Delete();

            try
            {
                // Returns quietly when the wrapper is no longer valid after the first delete or
                // when the profile has no known Deleted Items folder; GetKnownFolder is asked
                // twice, once here and once for the cast below.
                if (!IsValid || profile.GetKnownFolder(OlDefaultFolders.olFolderDeletedItems) == null)
                {
                    return;
                }

                var deletedItemsFolder = (MAPIFolder)profile.GetKnownFolder(OlDefaultFolders.olFolderDeletedItems).UnsafeItem;
                // The items collection is opened only to confirm the folder can be enumerated; the
                // item itself is found through Session.GetItemFromID using the entry id captured
                // before the first delete.
                using (var items = new ComObj<Microsoft.Office.Interop.Outlook.Items>(deletedItemsFolder.Items, true))
                {
                    if (items.IsValid)
                    {
                        using (ComObj<MailItem> deletedItem = new ComObj<MailItem>(profile.Session.GetItemFromID(entryId)))
                        {
                            if (deletedItem.IsValid)
                            {
                                deletedItem.Value.Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception from the second step ends here, so callers cannot tell whether
                // the item was removed from Deleted Items; the log names the item by the subject
                // captured earlier.
                _log.Warn(string.Format("Unable to hard-delete the item {0}", !string.IsNullOrEmpty(subject) ? subject : string.Empty), e);
            }
        }

        /// <summary>
        /// Returns false only for COM exceptions from Save; any other exception type reaches the
        /// caller.
        /// </summary>
        public bool Save()
        {
            try
            {
                _unsafeItem.Save();
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("Unable to save the mail item: {0}", e));
                }
                return false;
            }
            return true;
        }

        public void Close()
        {
            // Closes any open window on the item, saving pending changes because of olSave; there
            // is no IsValid check here.
            _unsafeItem.Close(OlInspectorClose.olSave);
        }

        /// <summary>
        /// Does nothing on an invalid wrapper, and a COM failure is logged rather than thrown, so
        /// callers such as HardDelete continue as if the delete had run.
        /// </summary>
        public void Delete()
        {
            try
            {
                if (IsValid)
                {
                    _unsafeItem.Delete();
                }
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("Unable to delete the mail item: {0}", e));
                }
            }
        }

        /// <summary>
        /// Copy creates a duplicate of the item in its current folder; when the copy is a MailItem
        /// it is wrapped with release enabled, otherwise the COM object is released at once and
        /// null is returned.
        /// </summary>
        public SafeMailItem CloneInFolder()
        {
            object copy = _unsafeItem.Copy();
            if (copy is MailItem)
            {
                return new SafeMailItem(_outlookProfile, (MailItem)copy, false);
            }

            ComObj<object>.SafeRelease(copy, true);
            return null;
        }

        public override void OpenItemWindow()
        {
            if (!IsValid)
            {
                return;
            }

            try
            {
                // Passing false opens the window non-modally, so the call returns without waiting
                // for the user to close it.
                _unsafeItem.Display(false);
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("Unable display the mail item window: {0}", e));
                }
            }
        }

        /// <summary>
        /// Reads the entry id directly with no IsValid check and no caching, and unlike EntryId it
        /// also returns the id of a stubbed item.
        /// </summary>
        public string UnsafeEntryId
        {
            get { return _unsafeItem.EntryID; }
        }

        public Inspector Inspector
        {
            get { return _unsafeItem.GetInspector; }
        }

        public void SaveAs(string targetPath, OlSaveAsType saveType)
        {
            // The save type is boxed into an object because the interop SaveAs method takes its
            // Type argument as a variant.
            object type = saveType;
            _unsafeItem.SaveAs(targetPath, type);
        }

        /// <summary>
        /// Returns null for an invalid wrapper; otherwise builds a reply whose only recipients are
        /// the ones chosen below, added unresolved.
        /// </summary>
        public SafeMailItem Reply()
        {
            if (!IsValid)
            {
                return null;
            }

            using (var actions = new ComObj<Actions>(_unsafeItem.Actions, true))
            {
                // Executes the first entry of the item's Actions collection; if Execute returns
                // anything other than a MailItem the as-cast yields null and the returned wrapper
                // holds no item.
                using (var action = new ComObj<Microsoft.Office.Interop.Outlook.Action>(actions.Value[(int)OlActionType.OlActionReply], true))
                {
                    var reply = new SafeMailItem(_outlookProfile, action.Value.Execute() as MailItem, false);
                    // Outlook fills in recipients when the reply is created; clearing them makes
                    // the list added below the only one.
                    reply.RemoveAllRecipients();

                    // Replies go to the Reply-To recipients when the item has any and to the
                    // resolved Sender otherwise; with no reply-to, a null Sender is skipped by
                    // AddRecipients.
                    if (!IsReplyToSet())
                    {
                        reply.AddRecipients(new[] { Sender }, OlMailRecipientType.olTo, false);
                    }
                    else
                    {
                        reply.AddRecipients(ReplyTo, OlMailRecipientType.olTo, false);
                    }

                    return reply;
                }
            }
        }

        /// <summary>
        /// Builds the reply-all recipient set by hand. Example: Sender s, me m, To {m, a, a}, Cc
        /// {s, b}, no Reply-To: the reply gets To = s, then a (m removed, duplicate a collapsed),
        /// and Cc = b. All of these are added with resolve set to true.
        /// </summary>
        public SafeMailItem ReplyAll(MailAddress me)
        {
            if (!IsValid)
            {
                return null;
            }

            using (var actions = new ComObj<Actions>(_unsafeItem.Actions, true))
            {
                using (var action = new ComObj<Microsoft.Office.Interop.Outlook.Action>(actions.Value[(int)OlActionType.OlActionReply], true))
                {
                    var replyAll = new SafeMailItem(_outlookProfile, action.Value.Execute() as MailItem, false);
                    replyAll.RemoveAllRecipients();

                    ICollection<MailAddress> replyRecipients = IsReplyToSet() ? ReplyTo : new[] { Sender };
                    replyAll.AddRecipients(replyRecipients, OlMailRecipientType.olTo, true);

                    // To and Cc return null when the original has no such recipients, so an empty
                    // array is substituted before copying.
                    var to = new List<MailAddress>(To ?? new MailAddress[0]);
                    var cc = new List<MailAddress>(Cc ?? new MailAddress[0]);

                    // Removal relies on MailAddress.Equals; the sender and the caller's own
                    // address are dropped from both lists so they are not copied into the reply.
                    to.RemoveAll(m => m.Equals(Sender) || m.Equals(me));
                    cc.RemoveAll(m => m.Equals(Sender) || m.Equals(me));

                    // Distinct also relies on MailAddress equality; the Any checks skip
                    // AddRecipients when nothing is left after filtering.
                    var distinctTo = to.Distinct().ToList();
                    if (distinctTo.Any())
                    {
                        replyAll.AddRecipients(distinctTo, OlMailRecipientType.olTo, true);
                    }

                    var distinctCc = cc.Distinct().ToList();
                    if (distinctCc.Any())
                    {
                        replyAll.AddRecipients(distinctCc, OlMailRecipientType.olCC, true);
                    }

                    return replyAll;
                }
            }
        }

        /// <summary>
        /// Forward creates a new item from the original, and the recipients Outlook may pre-fill
        /// are removed so the caller decides who receives it.
        /// </summary>
        public SafeMailItem Forward()
        {
            if (!IsValid)
            {
                return null;
            }

            var forward = new SafeMailItem(_outlookProfile, _unsafeItem.Forward(), false);
            forward.RemoveAllRecipients();
            return forward;
        }

        /// <summary>
        /// Unlike Forward, recipients are left in place; both bodies are emptied and the subject is
        /// cleared through SetSubjectWithoutMapiTags, which writes only the Outlook Subject and not
        /// the extended property that the Subject setter also writes.
        /// </summary>
        public SafeMailItem ForwardMutliple()
        {
            if (!IsValid)
            {
                return null;
            }

            var forward = new SafeMailItem(_outlookProfile, _unsafeItem.Forward(), false);
            forward.HtmlBody = string.Empty;
            forward.PlainTextBody = string.Empty;
            forward.SetSubjectWithoutMapiTags(string.Empty);
            return forward;
        }

        /// <summary>
        /// Maps a reply mode to the matching builder; the me address is used only by ReplyAll, and
        /// any unlisted mode returns null.
        /// </summary>
        public SafeMailItem DoVerb(MailReplyMode mode, MailAddress me)
        {
            switch (mode)
            {
                case MailReplyMode.Reply:
                    return Reply();
                case MailReplyMode.ReplyAll:
                    return ReplyAll(me);
                case MailReplyMode.Forward:
                    return Forward();
                case MailReplyMode.ForwardMultiple:
                    return ForwardMutliple();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Does nothing on an invalid wrapper; the marker user property is written before Send so
        /// it is part of the item being sent.
        /// </summary>
        public void Send(bool fromOutboxMonitor)
        {
            if (IsValid)
            {
                SendCalledFromOutboxMonitor = fromOutboxMonitor;
                _unsafeItem.Send();
            }
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Returns null for an invalid or stubbed item and when reading the id throws; EntryId and
        /// the stubbing log messages depend on this never throwing.
        /// </summary>
        private string SafeGetEntryId()
        {
            try
            {
                if (IsValid && !IsStubbed())
                {
                    return _unsafeItem.EntryID;
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to retrieve the EntryId for the mailitem", e);
                }
            }
            return null;
        }


        /// <summary>
        /// If the mail is stubbed out we do not return the entry id.
        /// </summary>
        public override string EntryId
        {
            // A null result is not cached, so for a stubbed or invalid item SafeGetEntryId and its
            // stub checks run again on every access.
            get
            {
                if (_entryId == null)
                {
                    _entryId = SafeGetEntryId();
                }

                return _entryId;
            }
        }

        /// <summary>
        /// Returns headers as a read-only dictionary.
        /// </summary>
        public Dictionary<string, string> ReadOnlyHeaders
        {
            get
            {
                // The field is set to an empty dictionary before the read, so an invalid item
                // yields an empty result that is cached and reused even if the item later becomes
                // valid; that empty dictionary compares keys with case.
                if (_headers == null)
                {
                    _headers = new Dictionary<string, string>();

                    if (IsValid)
                    {
                        string rawHeaders = _safeMailItemProperties.TransportMessageHeaders;
                        // ParseSmtpHeaders returns a case-insensitive dictionary, so lookups such
                        // as "date" or "x-mc-mso-continuity" match whatever case the sender used.
                        _headers = ParseSmtpHeaders(rawHeaders, CancellationToken.None);
                    }
                }

                return _headers;
            }
        }

        /// <summary>
        /// Returns the raw transport message headers.
        /// </summary>
        public string RawHeader
        {
            get
            {
                // Not cached: every call reads the transport headers from the item again, and an
                // invalid item gives an empty string.
                string rawHeaders = "";

                if (IsValid)
                {
                    rawHeaders = _safeMailItemProperties.TransportMessageHeaders;
                }

                return rawHeaders;
            }
        }

        /// <summary>
        /// Keys compare case-insensitively and the first value of a repeated header wins, so with
        /// two Received headers only the earlier one is kept. Null input or a null parser result
        /// gives an empty dictionary, and cancellation returns whatever was added before it was
        /// seen.
        /// </summary>
        public static Dictionary<string, string> ParseSmtpHeaders(string headers, CancellationToken cancellationToken)
        {
            var result = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            if (headers == null)
                return result;

            MailHeaderList mailHeaderList = MimeHeaderParser.ExtractHeaders(headers, cancellationToken);
            if (mailHeaderList == null)
            {
                return result;
            }

            foreach (var item in mailHeaderList)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("ParseSmtpHeaders: Cancellation Requested. Exiting parsing procedure.");
                    }

                    break;
                }

                // Checking ContainsKey instead of using the indexer keeps the first occurrence and
                // avoids the ArgumentException that Add would throw on a duplicate key.
                if (!result.ContainsKey(item.Key))
                {
                    result.Add(item.Key, item.Value);
                }
            }

            return result;
        }

        public void OverrideReadonlyHeaders(string rawString)
        {
        }

        public string InternetMessageId
        {
            get
            {
                // Sources are tried in order: the message-id transport header, then the MAPI
                // Internet message id, then an id generated from the entry id. An invalid item
                // returns null without trying any of them.
                if ((_internetMessageId == null) && IsValid)
                {
                    if (ReadOnlyHeaders.ContainsKey(Rfc2822MessageIdHeaderKey))
                    {
                        _internetMessageId = ReadOnlyHeaders[Rfc2822MessageIdHeaderKey];
                    }
                    else
                    {
                        _internetMessageId = _safeMailItemProperties.InternetMessageId;
                    }
                    // A blank id from both real sources is replaced by the generated one, which
                    // can itself be null when the profile has no Exchange mailbox server name; the
                    // null is then retried on the next call.
                    if (string.IsNullOrWhiteSpace(_internetMessageId))
                    {
                        _internetMessageId = InternetMessageIdFromEntryId;

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug(string.Format("Generated Internet Message Id from Entry Id: {0}", _internetMessageId));
                        }
                    }

                }

                return _internetMessageId;
            }
            // Writes only the MAPI property through the properties helper; the getter's cached
            // value is left as it is.
            set
            {
                if (IsValid)
                {
                    _safeMailItemProperties.InternetMessageId = value;
                }
            }
        }

        public string InternetMessageIdFromEntryId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_internetMessageIdFromEntryId))
                {
                    //generate internetMEssageId, based on exchange server name + entry id
                    string exchangeMailboxServerName = _outlookProfile.ExchangeMailboxServerName;

                    if (string.IsNullOrWhiteSpace(exchangeMailboxServerName))
                    {
                        return _internetMessageIdFromEntryId;
                    }

                    var builder = new StringBuilder();
                    builder.Append("<");
                    // EntryId is null for stubbed or invalid items. The hash of null is null,
                    // which appends nothing.
                    builder.Append(HashUtils.CalculateStringSha256(EntryId));
                    builder.Append("@");
                    builder.Append(exchangeMailboxServerName);
                    builder.Append(">");

                    _internetMessageIdFromEntryId = builder.ToString();
                }

                return _internetMessageIdFromEntryId;
            }
        }

        /// <summary>
        /// Null when the wrapper was constructed without an item; members that use it, such as
        /// AllSpoolerHeaders and SavedSmash, assume it is set.
        /// </summary>
        public SafeUserPropertiesContainer UserProperties
        {
            get { return _userProperties; }
        }

        /// <summary>
        /// Computed once by LegacySmash.Calculate, which receives this wrapper, and reused for the
        /// life of the object.
        /// </summary>
        public string LegacySmash
        {
            get
            {
                if (_legacySmash == null)
                {
                    _legacySmash = Evrania.Services.Outlook.Framework.LegacySmash.Calculate(this);
                }
                return _legacySmash;
            }
        }

        /// <summary>
        /// A COM failure reading Parent is logged and leaves the cache null, so the next access
        /// tries again. The cached wrapper belongs to this object and is disposed by Move and
        /// DisposeMailItem.
        /// </summary>
        public SafeFolder ParentFolder
        {
            get
            {
                if ((_parentFolder == null) && IsValid)
                {
                    MAPIFolder folder = null;

                    try
                    {
                        folder = _unsafeItem.Parent;
                    }
                    catch (COMException ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("Unable to get mail item parent folder.", ex);
                        }
                    }
                    
                    if (folder != null)
                    {
                        _parentFolder = new SafeFolder(folder);
                    }
                }
                return _parentFolder;
            }
        }

        /// <summary>
        /// Cached only once a valid parent folder yields its entry id; until then each access goes
        /// back through ParentFolder.
        /// </summary>
        public string ParentFolderEntryId
        {
            get
            {
                if (_parentFolderEntryId == null)
                {
                    var folder = ParentFolder;
                    if ((folder != null) && folder.IsValid)
                    {
                        _parentFolderEntryId = folder.EntryId;
                    }
                }
                return _parentFolderEntryId;
            }
        }

        /// <summary>
        /// Resolves the folder just below the top of the item's folder tree through
        /// GetRootMapiFolder; a COM failure leaves the cache null and is retried on the next
        /// access.
        /// </summary>
        public SafeFolder RootFolder
        {
            get
            {
                if ((_rootFolder == null) && IsValid)
                {
                    MAPIFolder folder = null;

                    try
                    {
                        folder = GetRootMapiFolder(_unsafeItem.Parent);
                    }
                    catch (COMException ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("Unable to get mail item's root folder.", ex);
                        }
                    }

                    if (folder != null)
                    {
                        _rootFolder = new SafeFolder(folder);
                    }
                }
                return _rootFolder;
            }
        }

        /// <summary>
        /// Starts the recursive walk with a depth counter of zero; stripLevel 1 selects the folder
        /// one level below the topmost folder.
        /// </summary>
        private MAPIFolder GetRootMapiFolder(MAPIFolder folder, int stripLevel = 1)
        {
            int level = 0;

            return GetRootMapiFolder(folder, ref level, stripLevel);
        }

        /// <summary>
        /// Recurses to the topmost folder first and counts levels on the way back down. For Top
        /// &gt; A &gt; B &gt; C called on C with stripLevel 1: Top gets level 1 and returns Top, A
        /// gets level 2 and returns A, B and C get levels 3 and 4 and pass A on, so A is returned.
        /// </summary>
        private MAPIFolder GetRootMapiFolder(MAPIFolder folder, ref int level, int stripLevel = 1)
        {
            var parent = default(MAPIFolder);
            var result = false;

            try
            {

                if (folder?.Parent is MAPIFolder)
                {
                    parent = GetRootMapiFolder((MAPIFolder)folder.Parent, ref level, stripLevel);
                }
                // The level is counted after the recursion returns, so the topmost folder gets 1
                // and each folder below it one more.
                level += 1;
                result = stripLevel >= level - 1;
            }
            catch(Exception exception)
            {
                if(_log.IsErrorEnabled)
                {
                    _log.Error("Unable to get mail item parent folder.", exception);
                }
            }

            // A folder whose depth is within stripLevel returns itself; deeper folders return what
            // their parent returned. When an exception is caught, result stays false and the
            // parent's answer is returned if there is one, otherwise the folder passed in.
            return ((result == false) && (parent != null)) ? parent : folder;
        }

        /// <summary>
        /// Cached the same way as ParentFolderEntryId, using the folder chosen by RootFolder.
        /// </summary>
        public string RootFolderEntryId
        {
            get
            {
                if (_rootFolderEntryId == null)
                {
                    var folder = RootFolder;
                    if ((folder != null) && folder.IsValid)
                    {
                        _rootFolderEntryId = folder.EntryId;
                    }
                }
                return _rootFolderEntryId;
            }
        }


        /// <summary>
        /// Get Microsoft message class.
        /// </summary>
        public string MessageClass
        {
            // Reads the live class on every call; the setter ignores null or empty values so an
            // item never gets a blank class.
            get
            {
                return IsValid ? _unsafeItem.MessageClass : null;
            }
            set
            {
                if (IsValid && !string.IsNullOrEmpty(value))
                {
                    _unsafeItem.MessageClass = value;
                }
            }
        }

        public string ConversationIndex
        {
            get
            {
                return IsValid ? _unsafeItem.ConversationIndex : null;
            }
            // Invalid items and empty values are ignored; the hex string is converted by
            // HexToByteArray and written to the MAPI property, and a null conversion result leaves
            // the index unchanged.
            set
            {
                if (!IsValid || string.IsNullOrEmpty(value))
                {
                    return;
                }
                var index = value.HexToByteArray();
                if(index != null)
                { 
                    _safeMailItemProperties.ConversationIndex = index;
                }
            }
        }

        /// <summary>
        /// Null for an invalid wrapper; otherwise the value comes from the properties helper.
        /// </summary>
        public byte[] SearchKey
        {
            get
            {
                return IsValid ? _safeMailItemProperties.SearchKey : null;
            }
        }

        /// <summary>
        /// False for an invalid wrapper as well as for an item with unsaved changes.
        /// </summary>
        public bool Saved
        {
            get { return IsValid && _unsafeItem.Saved; }
        }

        /// <summary>
        ///  Outlook intercepts an attempt to set the same values so we need to set a dummy one and then set the correct value
        ///  http://stackoverflow.com/questions/10858777/how-to-force-itempropertychange-in-outlook
        /// </summary>
        public void MarkAsUnsaved()
        {
            if (!IsValid)
            {
                return;
            }
            // Does nothing on an invalid wrapper; the assignment writes back the current subject,
            // so the content does not change.
            _unsafeItem.Subject = _unsafeItem.Subject;
        }

        /// <summary>
        /// Any exception while reading returns null after a debug log. The setter writes both the
        /// Outlook Subject and the MAPI subject through the helper, which is what separates it from
        /// SetSubjectWithoutMapiTags.
        /// </summary>
        public string Subject
        {
            get
            {
                try
                {
                    return IsValid ? _unsafeItem.Subject : null;
                }

                catch
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to retrieve the Subject for the mailitem.");
                    }

                    return null;
                }
                
            }
            set
            {
                if (IsValid)
                {
                    _unsafeItem.Subject = value;
                    _safeMailItemProperties.Subject = value;
                }
            }
        }

        /// <summary>
        /// The raw sender from the properties helper is passed through Resolve, so a legacy DN
        /// address is replaced by an SMTP address when one can be found.
        /// </summary>
        public MailAddress Sender
        {
            get
            {
                if (IsValid)
                {
                    return Resolve(_safeMailItemProperties.Sender);
                }

                return null;
            }
            set
            {
                if (IsValid)
                {
                    _safeMailItemProperties.Sender = value;
                }
            }
        }

        /// <summary>
        /// Used by Resolve as the first way to turn a legacy DN sender into an SMTP address.
        /// </summary>
        private string SmtpSender
        {
            get
            {
                return IsValid ? _safeMailItemProperties.SmtpSender : null;
            }
        }

        /// <summary>
        /// Returned as the helper gives it, without the legacy DN resolution that Sender applies.
        /// </summary>
        public MailAddress RepresentingSender
        {
            get
            {
                return IsValid ? _safeMailItemProperties.RepresentingSender : null;
            }
            set
            {
                if (IsValid)
                {
                    _safeMailItemProperties.RepresentingSender = value;
                }
            }
        }

        /// <summary>
        /// Mark as read / unread
        /// </summary>
        public MessageFlags Flags
        {
            // Unlike most accessors there is no IsValid check; both directions go straight to the
            // properties helper.
            get { return _safeMailItemProperties.Flags; }
            set { _safeMailItemProperties.Flags = value; }
        }


        /// <summary>
        /// Sources in order: the date transport header if it parses, then DeliveryTime,
        /// ReceivedTime and DeferredDeliveryTime, skipping any equal to MinValue or MaxValue, and
        /// finally SentOn. For example, with no date header and a MinValue delivery time, a real
        /// ReceivedTime is returned.
        /// </summary>
        public DateTime HeaderTime
        {
            get
            {
                DateTime? result = null;
                if (ReadOnlyHeaders.ContainsKey("date"))
                {
                    var dateStr = ReadOnlyHeaders["date"];
                    DateTime time;
                    if (Rfc2822Utils.TryParseDate(dateStr, out time))
                    {
                        result = time;
                    }
                }

                if (!result.HasValue)
                {
                    // MinValue and MaxValue are treated as unset because the time getters return
                    // MinValue on invalid items or read failures.
                    var time = DeliveryTime;
                    //assume that actual time is NOT null time
                    if ((time != DateTime.MinValue) && (time != DateTime.MaxValue))
                    {
                        result = time;
                    }
                    else if ((ReceivedTime != DateTime.MinValue) && (ReceivedTime != DateTime.MaxValue))
                    {
                        result = ReceivedTime;
                    }
                    else if ((DateTime.MinValue != DeferredDeliveryTime) && (DateTime.MaxValue != DeferredDeliveryTime))
                    {
                        result = DeferredDeliveryTime;
                    }
                }

                // SentOn is read from the item directly with no IsValid check, so an invalid
                // wrapper that reaches this point can throw.
                return result ?? _unsafeItem.SentOn;
            }
        }

        /// <summary>
        /// Both directions go straight to the properties helper, without an IsValid check;
        /// CreateSentMailItem and CreateMailItem use the helper's SubmitTime to apply a sentOn
        /// value.
        /// </summary>
        public DateTime SubmitTime
        {
            get
            {
                return _safeMailItemProperties.SubmitTime;
            }
            set
            {
                _safeMailItemProperties.SubmitTime = value;
            }
        }

        public DateTime DeliveryTime
        {
            get { return _safeMailItemProperties.DeliveryTime; }
            set { _safeMailItemProperties.DeliveryTime = value; }
        }

        /// <summary>
        /// MinValue on an invalid wrapper or any read failure, which HeaderTime then treats as
        /// unset.
        /// </summary>
        public DateTime ReceivedTime
        {
            get
            {
                try
                {
                    return IsValid ? _unsafeItem.ReceivedTime : DateTime.MinValue;
                }
                catch
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to retrieve the ReceivedTime for the mailitem.");
                    }
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Any read failure returns olNormal, which also makes AddSensitivityHeader add no header
        /// for that item.
        /// </summary>
        public OlSensitivity Sensitivity
        {
            get
            {
                try
                {
                    return IsValid ? _unsafeItem.Sensitivity : OlSensitivity.olNormal;
                }
                catch(Exception exception)
                {
                    if(_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to retrieve the Sensitivity for the mailitem, exception: ", exception);
                    }
                }
                return OlSensitivity.olNormal;
            }
            set
            {
                if(IsValid)
                {
                    _unsafeItem.Sensitivity = value;
                }
            }
        }

        public DateTime CreatedTime
        {
            get
            {
                return IsValid ? _unsafeItem.CreationTime : DateTime.MinValue;
            }
        }

        /// <summary>
        /// MinValue on an invalid wrapper or any exception; the setter writes without catching.
        /// </summary>
        public DateTime DeferredDeliveryTime
        {
            get
            {
                try
                {
                    return IsValid ? _unsafeItem.DeferredDeliveryTime : DateTime.MinValue;
                }
                catch (Exception)
                {
                    return DateTime.MinValue;
                }
            }
            set
            {
                if (IsValid)
                {
                    _unsafeItem.DeferredDeliveryTime = value;
                }
            }
        }

        /// <summary>
        /// Determines whether the mail item has been scheduled for deferred delivery and has not yet been sent
        /// </summary>
        public bool HasDeferredDeliveryTime
        {
            // Treats a deferred time whose time of day is exactly 00:00:00 as unset: a value at
            // 14:30:00 returns true, while any value at midnight, including a real midnight
            // deferral, returns false. Exceptions from the read are not caught here.
            get
            {
                if (!IsValid)
                {
                    return false;
                }

                var deferredDeliveryTime = _unsafeItem.DeferredDeliveryTime;
                if ((deferredDeliveryTime.Hour == 0) && (deferredDeliveryTime.Minute == 0) && (deferredDeliveryTime.Second == 0))
                {
                    return false;
                }

                return true;
            }
        }

        public DateTime LastModificationTime
        {
            get
            {
                return IsValid ? _unsafeItem.LastModificationTime : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Body as displayed.
        /// </summary>
        public string Body
        {
            // Returns the HTML source when the body format is HTML and the plain text body for
            // every other format.
            get
            {
                if (!IsValid)
                {
                    return null;
                }

                if (BodyFormat != OlBodyFormat.olFormatHTML)
                {
                    return _unsafeItem.Body;
                }

                return _unsafeItem.HTMLBody;
            }
        }

        /// <summary>
        /// Setting the HTML body may fail on the item; the failure is logged and the old body
        /// stays.
        /// </summary>
        public string HtmlBody
        {
            get
            {
                if (!IsValid)
                    return null;

                return _unsafeItem.HTMLBody;
            }
            set
            {
                if (!IsValid)
                    return;

                try
                {
                    _unsafeItem.HTMLBody = value;
                }
                catch(Exception e)
                {
                    if(_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to set mail html body.",e);
                    }
                }
            }
        }

        public string PlainTextBody
        {
            get
            {
                if (!IsValid)
                    return null;

                return _unsafeItem.Body;
            }
            set
            {
                if (!IsValid)
                    return;

                try
                {
                    _unsafeItem.Body = value;
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to set mail plain body.", e);

                    }
                }
            }
        }

        /// <summary>
        /// Plain is reported for an invalid wrapper; a failed format change is logged rather than
        /// thrown.
        /// </summary>
        public OlBodyFormat BodyFormat
        {
            get
            {
                return IsValid ? _unsafeItem.BodyFormat : OlBodyFormat.olFormatPlain;
            }
            set
            {
                if (!IsValid)
                {
                    return;
                }

                try
                {
                    _unsafeItem.BodyFormat = value;
                }
                catch(Exception e)
                {
                    if(_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to set mail body format to {0}.", value, e);
                    }
                }
            }
        }

        /// <summary>
        /// Only legacy DN addresses are changed. The SMTP sender is tried first, then MAPI and the
        /// nk2 cache, then the display name, then the original address, so the result always keeps
        /// the original display name. For example, a legacy DN with no SMTP sender and no match
        /// falls back to its own display name.
        /// </summary>
        public MailAddress Resolve(MailAddress origAddress)
        {
            if(origAddress != null)
            {
                if(MailAddress.IsLedn(origAddress.Address))
                {
                    string smtpSender = SmtpSender;
                    if(_log.IsDebugEnabled)
                    {
                        _log.Debug("Smtp sender from mapi: {0}", smtpSender);
                    }

                    if(string.IsNullOrEmpty(smtpSender))
                    {
                        //last chance to resolve legacyDn with MAPI
                        smtpSender = ResolveToSmtpMapi(origAddress.Address);
                        if (string.IsNullOrEmpty(smtpSender))
                        {
                            smtpSender = origAddress.DisplayName;
                            if (string.IsNullOrEmpty(smtpSender))
                            {
                                smtpSender = origAddress.Address;
                            }
                        }
                    }

                    return new MailAddress(origAddress.DisplayName, smtpSender);
                }
            }

            return origAddress;
        }

        /// <summary>
        /// Address sources in order: a plain recipient address as is, a legacy DN resolved through
        /// the property accessor and then MAPI, then the address entry, then AddressResolver, and
        /// finally the recipient's name, which is also used as the address when nothing else is
        /// found.
        /// </summary>
        private MailAddress Resolve(Recipient olrec)
        {
            var name = olrec.Name;
           
            string address = null;

            if (!string.IsNullOrEmpty(olrec.Address))
            {
                // IsLedn is called with false here, unlike the single-argument call in
                // Resolve(MailAddress).
                var doYouWant = MailAddress.IsLedn(olrec.Address, false);

                if (doYouWant)
                {
                    address = ResolveToSmtp(olrec);
                    if (string.IsNullOrWhiteSpace(address))
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug($"Unable to resolve mail address {olrec.Address} using property accessor. Trying to resolve with MAPI.");
                        }

                        address = ResolveToSmtpMapi(olrec.Address);
                    }
                }
                else
                {
                    address = olrec.Address;
                }
            }
            if(string.IsNullOrEmpty(address))
            {
                // Reached when the recipient address was empty or could not be resolved; the
                // address entry is released when the using block ends.
                using (var ste = new ComObj<AddressEntry>(olrec.AddressEntry, true))
                {
                    try
                    {

                        // A failure reading the entry's address is logged and the code falls
                        // through to AddressResolver below.
                        if (!string.IsNullOrEmpty(ste.Value.Address))
                        {
                            address = MailAddress.IsLedn(ste.Value.Address, false)
                                ? ResolveToSmtpMapi(ste.Value.Address)
                                : ste.Value.Address;
                        }

                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("Failed to determine Address for AddressEntry, ", ex);
                        }
                    }
                    if (string.IsNullOrEmpty(address))
                    {
                        // A distribution list keeps its name as both display name and address, and
                        // its members are copied into a new array so the returned object does not
                        // share the resolver's array.
                        var mailAddress = AddressResolver.Resolve(ste.Value);
                        if(mailAddress.IsDistributionList)
                        {
                            //distribution group not resolvable in LDAP
                            var result = new MailAddress(name, name);
                            result.IsDistributionList = true;
                            result.DistributionListMembers = new MailAddress[mailAddress.DistributionListMembers.Length];
                            mailAddress.DistributionListMembers.CopyTo(result.DistributionListMembers, 0);
                            return result;
                        }

                        // A blank resolver address falls back to the recipient name for both
                        // parts.
                        return string.IsNullOrWhiteSpace(mailAddress.Address) ? new MailAddress(name, name) : mailAddress;
                    }
                }
            }

            // Last fallback: the recipient's name doubles as the address, so callers never get a
            // MailAddress with a blank address from this path.
            if (string.IsNullOrWhiteSpace(address))
            {
                address = name;
            }

            return new MailAddress(name, address);
        }

        /// <summary>
        /// Parses the Reply-To recipients once. A failure on one recipient is logged and that
        /// recipient skipped; a failure around the whole table leaves the flag unset, so the next
        /// ReplyTo access parses again.
        /// </summary>
        private void ParseReplyToRecipients()
        {
            if (_replyRecipientsParsed)
            {
                return;
            }

            if (IsValid)
            {
                try
                {
                    using (var recips = new ComObj<Recipients>(_unsafeItem.ReplyRecipients, true))
                    {
                        if (recips.IsValid)
                        {
                            int count = recips.Value.Count;

                            // Outlook collections are 1-based, so the loop runs from 1 to Count
                            // inclusive.
                            for (int i = 1; i <= count; i++)
                            {
                                Recipient rec = null;

                                try
                                {
                                    rec = recips.Value[i];

                                    MailAddress resolvedRecip = Resolve(rec);

                                    if (_replyTo == null)
                                    {
                                        _replyTo = new List<MailAddress>();
                                    }
                                    _replyTo.Add(resolvedRecip);
                                }
                                catch (Exception ex)
                                {
                                    if (_log.IsErrorEnabled)
                                    {
                                        _log.Error("ParseReplyToRecipients: unable to resolve recipient ", ex);
                                    }
                                }
                                finally
                                {
                                    // Each recipient COM object is released in finally, so a
                                    // failed resolve does not leave it alive.
                                    ComObj<Recipient>.SafeRelease(rec, true);
                                }
                            }
                        }
                    }
                    _replyRecipientsParsed = true;
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("ParseReplyToRecipients: Unable to parse recipients ", e);
                    }
                }
            }
        }

        /// <summary>
        /// Parses Recipients once into the To, Cc and Bcc lists, creating each list on the first
        /// recipient of its type. Per-recipient failures are logged and skipped; an outer failure
        /// leaves the flag unset so the next access tries again.
        /// </summary>
        private void ParseRecipients()
        {
            if (_recipientsParsed)
            {
                return;
            }

            if (IsValid)
            {
                try
                {
                    using (var recips = new ComObj<Recipients>(_unsafeItem.Recipients, true))
                    {
                        if (recips.IsValid)
                        {
                            int count = recips.Value.Count;

                            for (int i = 1; i <= count; i++)
                            {
                                Recipient rec = null;

                                try
                                {
                                    rec = recips.Value[i];

                                    MailAddress resolvedRecip = Resolve(rec);

                                    OlMailRecipientType type = (OlMailRecipientType)rec.Type;

                                    if (_log.IsDebugEnabled)
                                    {
                                        _log.Debug("ParseRecipients: resolved, t: {0}, {1}", type, resolvedRecip.ToString("f", null));
                                    }

                                    List<MailAddress> target = null;

                                    switch (type)
                                    {
                                        case OlMailRecipientType.olTo:
                                            if (_to == null)
                                            {
                                                _to = new List<MailAddress>();
                                            }
                                            target = _to;
                                            break;
                                        case OlMailRecipientType.olCC:
                                            if (_cc == null)
                                            {
                                                _cc = new List<MailAddress>();
                                            }
                                            target = _cc;
                                            break;
                                        case OlMailRecipientType.olBCC:
                                            if (_bcc == null)
                                            {
                                                _bcc = new List<MailAddress>();
                                            }
                                            target = _bcc;
                                            break;
                                    }

                                    // A resolved distribution list contributes its members, not
                                    // itself, so a list with three members adds three addresses to
                                    // the target list.
                                    if (resolvedRecip.IsDistributionList)
                                    {
                                        target.AddRange(resolvedRecip.DistributionListMembers);
                                    }
                                    else
                                    {
                                        target.Add(resolvedRecip);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (_log.IsErrorEnabled)
                                    {
                                        _log.Error("ParseRecipients: unable to resolve recipient ", ex);
                                    }
                                }
                                finally
                                {
                                    ComObj<Recipient>.SafeRelease(rec, true);
                                }
                            }
                        }
                    }
                    _recipientsParsed = true;
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to parse recipients", e);
                    }
                }
            }
        }
      
        /// <summary>
        /// Returns an empty string for a null recipient and a non-legacy-DN address unchanged; for
        /// a legacy DN the SMTP address comes from SafeRecipientItem, which is disposed right
        /// after.
        /// </summary>
        private string ResolveToSmtp(Recipient recipient)
        {
            if(recipient == null)
            {
                return string.Empty;
            }
            string address = recipient.Address;

            if (MailAddress.IsLedn(address))
            {
                using (var recipitem = new SafeRecipientItem(recipient))
                {
                    address = recipitem.SmtpAddress;
                }
            }

            return address;
        }

        /// <summary>
        /// Tries MapiUtils.ResolveExAddress first and uses the nk2 cache when it gives no address
        /// or throws, so the result is null only when both fail.
        /// </summary>
        private string ResolveToSmtpMapi(string ledn)
        {
            string result = null;

            try
            {
                var mapiUtils = new MapiUtils();
                var resolvedExAddress = mapiUtils.ResolveExAddress(ledn);
                if (resolvedExAddress != null && !string.IsNullOrEmpty(resolvedExAddress.Address))
                {
                    result = resolvedExAddress.Address;
                }
                else
                {
                    result = ResolveAddressFromNk2(ledn);
                }
            }
            catch (Exception e)
            {
                if(_log.IsWarnEnabled)
                {
                    _log.Warn($"Unable to resolve legacyDn to {ledn} smpt", e);
                }

                result = ResolveAddressFromNk2(ledn);
            }

            return result;
        }

        /// <summary>
        /// Returns the first address the profile finds for the legacy DN in its nk2 cache, or null
        /// when there is no profile or no match.
        /// </summary>
        private string ResolveAddressFromNk2(string legacyDn)
        {
            string resolvedAddress = null;

            if (_outlookProfile != null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Resolving address using the local nk2 outlook cache.");
                }

                List<string> resolvedAddresses =  _outlookProfile.ResolveAddressFromNk2LegacyDn(legacyDn).ToList();

                if (resolvedAddresses.Any())
                {
                    resolvedAddress = resolvedAddresses.First();

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"Resolved to SMTP: {resolvedAddress}");
                    }
                }
                else if (_log.IsDebugEnabled)
                {
                    _log.Debug("Cannot find the SMTP address in nk2 cache file.");
                }
            }

            return resolvedAddress;
        }

        /// <summary>
        /// Removing index 1 until the count reaches zero works because the 1-based collection
        /// renumbers after each removal.
        /// </summary>
        public void RemoveAllRecipients()
        {
            if (!IsValid)
            {
                return;
            }
            using (var recips = new ComObj<Recipients>(_unsafeItem.Recipients, true))
            {
                if (recips.IsValid)
                {
                    while (recips.Value.Count > 0)
                    {
                        recips.Value.Remove(1);
                    }
                }
            }
        }

        public ICollection<MailAddress> To
        {
            get
            {
                ParseRecipients();
                return _to;
            }
        }

        /// <summary>
        /// Counts To, Cc and Bcc recipients and applies the rule below; recipients that fail to
        /// read are skipped and a failure on the whole table leaves the counts gathered so far.
        /// </summary>
        public bool HasMultipleRecipients()
        {
            if (!IsValid)
            {
                return false;
            }

            int to = 0, cc = 0, bcc = 0;
            bool result = false;

            try
            {
                using (var recips = new ComObj<Recipients>(_unsafeItem.Recipients, true))
                {
                    if (recips.IsValid)
                    {
                        int count = recips.Value.Count;

                        // result is only assigned after the loop, so the loop always visits every
                        // recipient.
                        for (int i = 1; i <= count && result == false; i++)
                        {
                            Recipient rec = null;

                            try
                            {
                                rec = recips.Value[i];

                                OlMailRecipientType type = (OlMailRecipientType)rec.Type;

                                switch (type)
                                {
                                    case OlMailRecipientType.olTo:
                                        to++;
                                        break;
                                    case OlMailRecipientType.olCC:
                                        cc++;
                                        break;
                                    case OlMailRecipientType.olBCC:
                                        bcc++;
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error("HasMultipleRecipients: unable to resolve recipient ", ex);
                                }
                            }
                            finally
                            {
                                ComObj<Recipient>.SafeRelease(rec, true);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("HasMultipleRecipients: Failed to count recipients", e);
                }
            }

            // Multiple means more than one To, or with no To more than one Cc or more than one
            // Bcc. Examples: to 2 gives true; to 1 with cc 3 gives false; to 0 with cc 2 gives
            // true; to 0 with cc 1 and bcc 1 gives false.
            result = (to > 1) || (to == 0 && (cc > 1 || bcc > 1)) || (to == 0 && cc == 0 && bcc > 1);

            return result;
        }

        /// <summary>
        /// Parsed lazily and may return null when the item has no Reply-To recipients.
        /// </summary>
        public ICollection<MailAddress> ReplyTo
        {
            get
            {
                ParseReplyToRecipients();
                return _replyTo;
            }
        }

        /// <summary>
        /// Cc and Bcc share the single parse done by ParseRecipients with To.
        /// </summary>
        public ICollection<MailAddress> Cc
        {
            get
            {
                ParseRecipients();
                return _cc;
            }
        }

        public ICollection<MailAddress> Bcc
        {
            get
            {
                ParseRecipients();
                return _bcc;
            }
        }

        public OlImportance OlImportance
        {
            // Normal importance is reported for an invalid wrapper, and writes to an invalid one
            // are ignored.
            get { return IsValid ? _unsafeItem.Importance : OlImportance.olImportanceNormal; }
            set
            {
                if (IsValid)
                {
                    _unsafeItem.Importance = value;
                }
            }
        }

        /// <summary>
        /// Return the MessageImportance type
        /// </summary>
        public MessageImportance Importance
        {
            // Low and High map directly, and Normal or any other Outlook value becomes Medium.
            get
            {
                switch (OlImportance)
                {
                    case OlImportance.olImportanceLow:
                        return MessageImportance.Low;
                    case OlImportance.olImportanceHigh:
                        return MessageImportance.High;
                    default:
                        return MessageImportance.Medium;
                }
            }
            set
            {
                // Any value other than Low or High is stored as normal importance.
                if (value == MessageImportance.Low)
                {
                    OlImportance = OlImportance.olImportanceLow;
                }
                else if (value == MessageImportance.High)
                {
                    OlImportance = OlImportance.olImportanceHigh;
                }
                else
                {
                    OlImportance = OlImportance.olImportanceNormal;
                }
            }
        }

        public bool RequestDeliveryReport
        {
            // Both flags read false on an invalid wrapper, and writes to an invalid one are
            // ignored.
            get { return IsValid && _unsafeItem.OriginatorDeliveryReportRequested; }
            set
            {
                if (IsValid)
                {
                    _unsafeItem.OriginatorDeliveryReportRequested = value;
                }
            }
        }

        public bool RequestReadReceipt
        {
            get { return IsValid && _unsafeItem.ReadReceiptRequested; }
            set
            {
                if (IsValid)
                {

                    _unsafeItem.ReadReceiptRequested = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Throws ArgumentException as soon as one header cannot be set; headers added before the
        /// failure stay on the item.
        /// </summary>
        public void SetGatewayPolicyDirectives(GatewayPolicies policies)
        {
            if (!AddGatewayPolicyDirectivesInternal(policies))
            {
                throw new ArgumentException("Failed to set MAPI properties for gateway policy directives", GatewayPolicies.GatewayPolicyParamName);
            }
        }

        /// <summary>
        /// Adds the prolog, header and key id entries first and then each directive pair, stopping
        /// at the first header the MAPI layer rejects.
        /// </summary>
        private bool AddGatewayPolicyDirectivesInternal(GatewayPolicies policies)
        {
            var headers = policies.GetHeaders();

            if (!AddSmtpSpoolerHeader(headers.XProlog))
            {
                return false;
            }

            if (!AddSmtpSpoolerHeader(headers.XHeader))
            {
                return false;
            }

            if (!AddSmtpSpoolerHeader(headers.KeyId))
            {
                return false;
            }

            foreach (var nameValuePair in headers.XDirectiveNameValues)
            {
                if (!AddSmtpSpoolerHeader(nameValuePair))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes each header listed in AllSpoolerHeaders, including the computed Sensitivity
        /// pair. Iterating the collection read before the loop is possible because each removal
        /// writes a new list to the user property instead of changing this one. Returns true even
        /// if individual removals fail.
        /// </summary>
        public bool ResetSmtpSpoolerHeaders()
        {
            if (!IsValid)
            {
                return false;
            }

            var existingKeyValuePairs = AllSpoolerHeaders;

            if (existingKeyValuePairs != null)
            {
                foreach (var keyValuePair in existingKeyValuePairs)
                {
                    RemoveSmtpSpoolerHeader(keyValuePair.Key);
                }
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("ResetSmtpSpoolerHeaders: removed all existing spooler headers.");
            }
            return true;
        }

        /// <summary>
        /// The MAPI property is set first; only when that succeeds is the stored list read, the
        /// pair appended and the list written back, so the list tracks the headers that were
        /// actually set.
        /// </summary>
        public bool AddSmtpSpoolerHeader(KeyValuePair<string, string> headerPair)
        {
            if (IsValid && _safeMailItemProperties.SetSmtpSpoolerHeader(headerPair.Key, headerPair.Value))
            {
                var existingKeyValuePairs = AllSpoolerHeaders;

                if (existingKeyValuePairs == null)
                {
                    existingKeyValuePairs = new List<KeyValuePair<string, string>>();
                }

                existingKeyValuePairs.Add(headerPair);

                AllSpoolerHeaders = existingKeyValuePairs;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Every stored pair whose key matches without regard to case is dropped from a copy, which
        /// is then written back; the list is left as it is when the MAPI removal fails.
        /// </summary>
        public bool RemoveSmtpSpoolerHeader(string key)
        {
            if (IsValid && _safeMailItemProperties.RemoveSmtpSpoolerHeader(key))
            {
                var existingKeyValuePairs = AllSpoolerHeaders;

                if (existingKeyValuePairs != null)
                {
                    var listCopy = existingKeyValuePairs.ToList();
                    listCopy.RemoveAll(kvp => string.Compare(kvp.Key, key, true, CultureInfo.InvariantCulture) == 0);

                    AllSpoolerHeaders = listCopy;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Add the X-MS-Sensitivity header. Appended after other spooler headers.
        /// </summary>
        /// <param name="headers"></param>
        private void AddSensitivityHeader(ref ICollection<KeyValuePair<string,string>> headers)
        {
            // Timeshift adds this header in the following format:
            // X-MS-Sensitivity: company-confidential
            string value;
            // Only confidential, personal and private produce a value; olNormal and anything else
            // return without touching the list.
            switch(Sensitivity)
            {
                case OlSensitivity.olConfidential:
                    value = "company-confidential";
                    break;
                case OlSensitivity.olPersonal:
                    value = "personal";
                    break;
                case OlSensitivity.olPrivate:
                    value = "private";
                    break;
                // Timeshift doesn't add a Sensitivity header if it's normal.
                case OlSensitivity.olNormal:
                default:
                    return;
            }

            // Taking the list by ref lets the method create one when the stored headers were
            // empty, so the caller still receives the added pair.
            if(headers == null)
            {
                headers = new List<KeyValuePair<string, string>>(1);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("AddSensitivityHeader: Key = Sensitivity, Value = {0}.", value);
            }

            // Don't set before checking the sensitivity.
            headers.Add(new KeyValuePair<string, string>("Sensitivity", value));
        }

        /// <summary>
        /// The getter parses the stored list and appends a Sensitivity pair computed from the
        /// current item, so that pair is not read from storage; the setter serializes whatever list
        /// it is given into the user property.
        /// </summary>
        public ICollection<KeyValuePair<string, string>> AllSpoolerHeaders
        {
            get
            {
                ICollection<KeyValuePair<string, string>> headers = FromString(UserProperties[SpoolerHeadersTag]);
                AddSensitivityHeader(ref headers);
                return headers;
            }
            set
            {
                UserProperties[SpoolerHeadersTag] = ToString(value);
            }
        }

        /// <summary>
        /// The flag is the presence of the user property; a COM error while checking reads as
        /// false. Setting true stores an empty string and setting false deletes the property.
        /// </summary>
        public bool SavedSmash
        {
            get
            {
                try
                {
                    return UserProperties.Exists(SavedSmashTag);
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: Failed to read saved smash tag user property. {1}", "CONT", e.Message);
                    }
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    UserProperties[SavedSmashTag] = "";
                }
                else
                {
                    UserProperties.Delete(SavedSmashTag);
                }
            }
        }

        /// <summary>
        /// No IsValid check: reads and writes go straight to the Outlook item.
        /// </summary>
        public bool UnRead
        {
            get { return _unsafeItem.UnRead; }
            set { _unsafeItem.UnRead = value; }
        }

        /// <summary>
        /// Presence-based flag like SavedSmash; the setter is private, so only Send writes it.
        /// </summary>
        public bool SendCalledFromOutboxMonitor
        {
            get 
            { 
                return UserProperties.Exists(SendCalledFromOutboxMonitorTag);
            }
            private set
            {
                if (value)
                {
                    UserProperties[SendCalledFromOutboxMonitorTag] = "";
                }
                else
                {
                    UserProperties.Delete(SendCalledFromOutboxMonitorTag);
                }
            }
        }
        /// <summary>
        /// Writes only the Outlook Subject, without the MAPI subject property that the Subject
        /// setter also updates.
        /// </summary>
        public void SetSubjectWithoutMapiTags(string subject)
        {
            _unsafeItem.Subject = subject;
        }

        #region Wrappings for Extended MAPI Properties

        /// <summary>
        /// Passed straight to the properties helper; CreateSentMailItem and CreateMailItem set it
        /// to -1.
        /// </summary>
        public int IconIndex
        {
            get { return _safeMailItemProperties.IconIndex; }
            set { _safeMailItemProperties.IconIndex = value; }
        }

        public bool HideAttachmentClipIcon
        {
            get { return _safeMailItemProperties.HideAttachmentClipIcon; }
            set { _safeMailItemProperties.HideAttachmentClipIcon = value; }
        }

        #endregion

        public string Move(SafeFolder destinationFolder)
        {
            return Move(destinationFolder, null);
        }

        /// <summary>
        /// Moves the item and rebinds this wrapper to the moved copy, returning the new entry id,
        /// or null when the move does not produce a MailItem.
        /// </summary>
        public string Move(SafeFolder destinationFolder, ICollection<string> handleAsNormalMail)
        {
            string originalMessageClass = null;
            // When the current class is listed in handleAsNormalMail it is switched to the note
            // class for the move; for example an item of a listed custom class is moved as a note
            // and gets its class back afterwards.
            if (handleAsNormalMail != null && handleAsNormalMail.Contains(MessageClass))
            {
                originalMessageClass = MessageClass;
                MessageClass = NoteClassName;
            }

            object targetItem = _unsafeItem.Move(destinationFolder.UnsafeItem as Microsoft.Office.Interop.Outlook.MAPIFolder);

            if (targetItem is MailItem)
            {
                var targetMailItem = (MailItem) targetItem;

                // The base wrapper is rebound first, then Assign rebuilds this class's helpers and
                // resets the cached entry id for the moved item.
                Reassign(targetItem);
 
                Assign((MailItem)targetItem);

                // The cached folders describe the old location, so the parent wrapper is disposed
                // and all folder caches cleared for the next access to reload.
                if (_parentFolder != null)
                {
                    _parentFolder.Dispose();
                    _parentFolder = null;
                }
                _rootFolder = null;
                _parentFolderEntryId = null;
                _rootFolderEntryId = null;

                // The original class is restored on the moved item and saved so the temporary note
                // class does not persist.
                if (originalMessageClass != null)
                {
                    MessageClass = originalMessageClass;
                    Save();
                }

                return targetMailItem.EntryID;
            }

            // A moved object that is not a MailItem is released immediately since this wrapper
            // does not keep it.
            if (targetItem != null)
            {
                ComObj<object>.SafeRelease(targetItem,true);
            }

            return null;
        }

        /// <summary>
        /// Creates an item in the target folder as a posted note, applies an optional sent time and
        /// removes the search key, then opens it again by entry id. The returned wrapper records
        /// the sensitivity the new item had before posting.
        /// </summary>
        public static SafeMailItem CreateSentMailItem(OutlookProfile opf, SafeFolder targetFolder,
            DateTime? sentOn = default)
        {
            string targetId = null;
            OlSensitivity originalSensitivity = OlSensitivity.olNormal;
            using (var items = new ComObj<Microsoft.Office.Interop.Outlook.Items>(
                ((Microsoft.Office.Interop.Outlook.MAPIFolder) targetFolder.UnsafeItem).Items, true))
            {
                if (items.IsValid)
                {
                    using (ComObj<PostItem> targetItem = new ComObj<PostItem>(items.Value.Add(PostClassName)))
                    {
                        if (targetItem.IsValid)
                        {
                            try
                            {
                                // A private item is posted with normal sensitivity and the
                                // original value is kept for OriginalSensitivity on the returned
                                // wrapper.
                                originalSensitivity = targetItem.Value.Sensitivity;
                                if (originalSensitivity == OlSensitivity.olPrivate)
                                {
                                    targetItem.Value.Sensitivity = OlSensitivity.olNormal;
                                }

                                // The post item is posted first and only then given the note
                                // message class and saved.
                                targetItem.Value.Post();
                                targetItem.Value.MessageClass = NoteClassName;
                                targetItem.Value.Save();

                            }
                            catch (COMException e)
                            {
                                // If working with an Exchange account in Online Mode and Outlook is not Online/Connected when this call is made a COM Exception is thrown.
                                // That case is only logged here.
                                if (e.ErrorCode == unchecked((int)0x80040115))
                                {
                                    if (_log.IsDebugEnabled)
                                    {
                                        _log.Debug(
                                            "The connection to Microsoft Exchange is unavailable. Outlook must be online or connected to complete this action.");
                                    }
                                }
                                else
                                {
                                    // Any other COM error is rethrown, which skips the property
                                    // changes below and leaves the using blocks to release the
                                    // item.
                                    throw;
                                }
                            }

                            // The helper is built around the new item with the profile and
                            // disposed straight after the sent time and search key changes.
                            using (SafeMailItemProperties properties = new SafeMailItemProperties(targetItem.Value, opf))
                            {
                                if (sentOn.HasValue)
                                {
                                    properties.SubmitTime = sentOn.Value;
                                }
                                properties.RemoveSearchKey();
                            }
                        }

                        targetId = targetItem.Value.EntryID;
                    }
                }
            }

            // The item is opened once just to set IconIndex and disposed, and opened a second time
            // to produce the wrapper returned to the caller.
            using (var mailitem = opf.OpenMailItem(targetId))
            {
                if (mailitem != null)
                    mailitem.IconIndex = -1;
            }
            
            SafeMailItem result = opf.OpenMailItem(targetId);
            if (result != null)
            {
                result.OriginalSensitivity = originalSensitivity;
            }

            return result;
        }

        /// <summary>
        /// Returns null when the folder's items or the new item are invalid; otherwise the item is
        /// saved, adjusted through the properties helper and reopened by entry id.
        /// </summary>
        public static SafeMailItem CreateMailItem(OutlookProfile outlookProfile, SafeFolder targetFolder,
            DateTime? sentOn = default)
        {
            string targetId;
            using (var items = new ComObj<Microsoft.Office.Interop.Outlook.Items>(
                ((Microsoft.Office.Interop.Outlook.MAPIFolder) targetFolder.UnsafeItem).Items, true))
            {
                if (!items.IsValid)
                {
                    return null;
                }

                using (ComObj<MailItem> targetItem = new ComObj<MailItem>(items.Value.Add(NoteClassName)))
                {
                    if (!targetItem.IsValid)
                    {
                        return null;
                    }

                    // Saved before the property changes so the item exists in the store and has an
                    // entry id to reopen.
                    targetItem.Value.Save();
                    using (SafeMailItemProperties properties = new SafeMailItemProperties(targetItem.Value, outlookProfile))
                    {
                        properties.IconIndex = -1;
                        if (sentOn.HasValue)
                        {
                            properties.SubmitTime = sentOn.Value;
                        }

                        properties.RemoveSearchKey();
                    }
                    targetId = targetItem.Value.EntryID;
                }
            }

            return outlookProfile.OpenMailItem(targetId);
        }

        /// <summary>
        /// Returns false for null and for any exception, with COM errors logged by message only.
        /// </summary>
        public static bool IsMailItemSent(MailItem mailItem)
        {
            if (mailItem == null)
            {
                return false;
            }
            try
            {

                return mailItem.Sent;
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to check the sent status of mail item. {0}", e.Message);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to check the sent status of mail item. ", e);

                }
            }
            return false;
        }

        #region Attachments

        /// <summary>
        /// Cached attachment wrappers; _refreshAttachments marks the list as stale after
        /// attachments are added or removed.
        /// </summary>
        private List<SafeAttachment> _attachments;
        private bool _refreshAttachments = false;

        /// <summary>
        /// Builds the list on first enumeration and rebuilds it after RefreshAttachments;
        /// attachments that fail to wrap are logged and skipped, so the list can be shorter than
        /// the item's attachment count.
        /// </summary>
        public IEnumerable<SafeAttachment> Attachments
        {
            get
            {
                // When a refresh is pending the old list is cleared and dropped before rebuilding,
                // and the flag is reset.
                if (_refreshAttachments && _attachments != null)
                {
                    _attachments.Clear();
                    _attachments = null;
                    _refreshAttachments = false;
                }

                if (_attachments == null)
                {
                    _attachments = new List<SafeAttachment>();

                    using (var attachments = new ComObj<Microsoft.Office.Interop.Outlook.Attachments>(_unsafeItem.Attachments, true))
                    {
                        if (attachments.IsValid)
                        {
                            int count = attachments.Value.Count;

                            for (int i = 1; i <= count; ++i)
                            {
                                try
                                {
                                    var sattach = new SafeAttachment(attachments.Value[i]);

                                    _attachments.Add(sattach);
                                }
                                catch (Exception e)
                                {
                                    if (_log.IsErrorEnabled)
                                    {
                                        _log.Error("Attachments: Unable to add attachment to safe mail item's collection ", e);
                                    }
                                }
                            }

                        }

                    }
                }
                return _attachments;
            }
        }

        /// <summary>
        /// Adds an attachment at the given position and returns the raw COM attachment, or null
        /// when the attachments collection is invalid; the caller owns the returned object.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Attachment AddAttachment(object source,
            Microsoft.Office.Interop.Outlook.OlAttachmentType type = OlAttachmentType.olByValue, long position = 1,
            string displayName = "")
        {

            using (var attachments = new ComObj<Microsoft.Office.Interop.Outlook.Attachments>(_unsafeItem.Attachments, true))
            {
                if (attachments.IsValid)
                {
                    // Missing.Value is passed when no display name is given so the interop call
                    // treats the name argument as omitted.
                    object nameArg = Missing.Value;

                    if (!string.IsNullOrWhiteSpace(displayName))
                    {
                        nameArg = displayName;
                    }

                    var att = attachments.Value.Add(
                        source,
                        type,
                        position,
                        nameArg); // name

                    // The cached attachment list no longer matches the item, so it is marked for
                    // rebuild.
                    RefreshAttachments();

                    return att;
                }
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Returning null from AddAttachment function.");
            }

            return null;
        }

        /// <summary>
        /// Same as the other overload, with the position passed as omitted and the display name
        /// passed even when blank.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Attachment AddAttachment(string filename, string displayName)
        {

            using (var attachments = new ComObj<Microsoft.Office.Interop.Outlook.Attachments>(_unsafeItem.Attachments, true))
            {
                if (attachments.IsValid)
                {
                    var att = attachments.Value.Add(
                                filename, // source
                                OlAttachmentType.olByValue, Type.Missing, displayName); // name

                    RefreshAttachments();

                    return att;
                }
            }

            return null;
        }

        /// <summary>
        /// Create attachment from MAPI source
        /// </summary>
        /// <param name="ma"></param>
        /// <param name="contentFileLocation"></param>
        /// <returns></returns>
        public SafeAttachment CreateAttachment(MailAttachment ma, string contentFileLocation)
        {
            // Only contentFileLocation is checked for null; a null attachment gives a null
            // expected file name from GetFileName.
            if (contentFileLocation == null) throw new ArgumentNullException("contentFileLocation");
            
            var expectedFileName = GetFileName(ma, '_');

            // Extensions are compared exactly, case included: a sanitized name report.pdf with
            // content x.pdf passes, while x.txt or x.PDF throws.
            if(Path.GetExtension(contentFileLocation) != Path.GetExtension(expectedFileName))
                throw new ArgumentException($"Attachment name's extension part [{Path.GetExtension(expectedFileName)}] must match content location's extension part [{Path.GetExtension(contentFileLocation)}]");

            using (var attachments = new ComObj<Microsoft.Office.Interop.Outlook.Attachments>(_unsafeItem.Attachments, true))
            {
                if (attachments.IsValid)
                {
                    // An attachment with a non-blank content id is treated as embedded and gets
                    // that id set below.
                    bool isEmbedded = !string.IsNullOrWhiteSpace(ma.ContentId);

                    if(_log.IsDebugEnabled)
                    {
                        _log.Debug("Attaching [{0}] (embedded: {1}) from [{2}]", expectedFileName, isEmbedded, contentFileLocation);
                    }

                    // The file is attached by value with the sanitized name as its display name,
                    // through the overload taking an object source.
                    var attComObj = AddAttachment(contentFileLocation, OlAttachmentType.olByValue, 1, expectedFileName);
                    using (var attProps = new SafeAttachmentProperties(attComObj))
                    {
                        attProps.VerifyAttachmentFilename();
                    }

                    // SuppressRelease is called on the wrapper before it is returned; if setting
                    // the content id fails, the wrapper is disposed and the exception rethrown.
                    var safeAttachment = new SafeAttachment(attComObj);
                    safeAttachment.SuppressRelease();
                    try
                    {
                        if (isEmbedded)
                        {
                            safeAttachment.ContentId = ma.ContentId;
                        }
                    }
                    catch
                    {
                        safeAttachment.Dispose();
                        throw;
                    }

                    // The item is saved so the new attachment and its content id are stored.
                    Save();

                    return safeAttachment;
                }
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Returning null from CreateAttachment");
            }

            return null;
        }

        /// <summary>
        /// Attaches another mail item by value with no display name; throws ArgumentException when
        /// that item is null or invalid.
        /// </summary>
        public SafeAttachment CreateAttachment(SafeMailItem mi)
        {
            if (mi == null || !mi.IsValid)
            {
                throw new ArgumentException("mi == null || !mi.IsValid");
            }

            using (var attachments = new ComObj<Microsoft.Office.Interop.Outlook.Attachments>(_unsafeItem.Attachments, true))
            {
                if (attachments.IsValid)
                {
                    var attachment = AddAttachment(mi._unsafeItem, OlAttachmentType.olByValue, 1, "");
                    var safeAttachment = new SafeAttachment(attachment);

                    safeAttachment.SuppressRelease();
                    Save();

                    return safeAttachment;
                }
            }

            return null;
        }

        /// <summary>
        /// Attaches a file with the given display name and sets the content id only when one is
        /// given, then saves the item.
        /// </summary>
        public SafeAttachment CreateAttachment(string fileName, string displayName, string contentId = null)
        {
            using (var attachments = new ComObj<Microsoft.Office.Interop.Outlook.Attachments>(_unsafeItem.Attachments, true))
            {
                if (attachments.IsValid)
                {
                    var attachment = AddAttachment(fileName, displayName);
                    var safeAttachment = new SafeAttachment(attachment);

                    safeAttachment.SuppressRelease();
                    if (!string.IsNullOrWhiteSpace(contentId))
                    {
                        safeAttachment.ContentId = contentId;
                    }

                    Save();

                    return safeAttachment;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces every character invalid in a file name with invalidChar, for example a:b?.txt
        /// becomes a_b_.txt; an empty or null name becomes noname and a null attachment gives null.
        /// </summary>
        internal string GetFileName(MailAttachment ma, char invalidChar = '_')
        {
            if(ma == null)
                return null;

            string fileName = ma.Name;
            if (!string.IsNullOrEmpty(fileName))
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    fileName = fileName.Replace(c, invalidChar);
                }
            }
            else
            {
                fileName = "noname";
            }
            return fileName;
        }

        /// <summary>
        /// Removes from index 1 until empty for the same renumbering reason as RemoveAllRecipients,
        /// then marks the cached list stale.
        /// </summary>
        public void RemoveAllAttachments()
        {
            using (var attachments = new ComObj<Microsoft.Office.Interop.Outlook.Attachments>(_unsafeItem.Attachments, true))
            {
                if (attachments.IsValid)
                {
                    while (attachments.Value.Count > 0)
                    {
                        attachments.Value.Remove(1);
                    }
                }
            }

            RefreshAttachments();
        }

        #endregion Attachments

        /// <summary>
        /// Returns a new folder wrapper on every call when the parent is a folder; unlike
        /// ParentFolder it is not cached, so the caller owns it.
        /// </summary>
        public override SafeFolder GetContainerFolder()
        {
            if (_unsafeItem.Parent is MAPIFolder)
            {
                return new SafeFolder(_unsafeItem.Parent);
            }

            return null;
        }

        /// <summary>
        /// Add unresolved recipients
        /// </summary>
        /// <param name="recipients"></param>
        /// <param name="type"></param>
        /// <param name="resolve">attempt to resolve. For OCF this should be kept FALSE since we already did our best to resolve</param>
        public void AddRecipients(IEnumerable<MailAddress> recipients, OlMailRecipientType type = OlMailRecipientType.olTo, bool resolve = false)
        {
            // Entries that are null or have a null address are logged and skipped; the rest are
            // added by address only, with the given recipient type.
            if(recipients == null || !IsValid)
                return;

            using (var recips = new ComObj<Microsoft.Office.Interop.Outlook.Recipients>(_unsafeItem.Recipients, true))
            {
                //recipients might have requalified by exchange in some (not obvious) cases. Show the actual in SMTP MIME headers!
                foreach (MailAddress address in recipients)
                {
                    if (address == null || address.Address == null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Empty recipient address, cannot be added to recipient table.");
                        }

                        continue;
                    }

                    // Each added recipient COM object is released at the end of its iteration;
                    // Resolve is called only when resolving was asked for and Outlook has not
                    // resolved it yet.
                    using (var recipient = new ComObj<Microsoft.Office.Interop.Outlook.Recipient>(recips.Value.Add(address.Address), true))
                    {
                        recipient.Value.Type = (int)type;
                        if (resolve && !recipient.Value.Resolved)
                        {
                            recipient.Value.Resolve();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if Reply to field is set.
        /// </summary>
        /// <returns>true, if set.</returns>
        public bool IsReplyToSet()
        {
            // False for an invalid wrapper; otherwise true when the Reply-To table has at least
            // one entry.
            if(!IsValid)
                return false;

            using (var recipList = new ComObj<Recipients>(_unsafeItem.ReplyRecipients, true))
            {
                return recipList.Value.Count > 0;
            }
        }

        /// <summary>
        /// Adds each address to the Reply-To table by address only, resolving it on request like
        /// AddRecipients.
        /// </summary>
        public void AddReplyToRecipients(IEnumerable<MailAddress> recipients, bool resolve = false)
        {
            if(recipients == null || !IsValid)
                return;

            using (var recips = new ComObj<Recipients>(_unsafeItem.ReplyRecipients, true))
            {
                foreach (MailAddress address in recipients)
                {
                    using (var recipient = new ComObj<Recipient>(recips.Value.Add(address.Address), true))
                    {
                        if (resolve && !recipient.Value.Resolved)
                        {
                            recipient.Value.Resolve();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// False for an invalid wrapper or an unsent item.
        /// </summary>
        public bool IsSent
        {
            get { return IsValid && _unsafeItem.Sent; }
        }
        
        /// <summary>
        /// True when the transport headers contain x-mc-mso-continuity in any case, since
        /// ReadOnlyHeaders is case-insensitive.
        /// </summary>
        public bool IsContinuityMessage
        {
            get { return ReadOnlyHeaders.ContainsKey("x-mc-mso-continuity"); }
        }

        /// <summary>
        /// The first read is cached; a null result from an invalid wrapper is read again on later
        /// calls.
        /// </summary>
        public string MapiClass
        {
            get
            {
                return _mapiClass ?? (_mapiClass = IsValid ? _unsafeItem.MessageClass : null);
            }
        }

        /// <summary>
        /// Only sets a flag; the rebuild happens on the next enumeration of Attachments.
        /// </summary>
        public void RefreshAttachments()
        {
            _refreshAttachments = true;
        }

        /// <summary>
        /// Compare EntryId or check if array contains EntryID of the default sent items folder.
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsInSentItems(bool checkFolderTree = false)
        {
            // With checkFolderTree the top-level folder found by RootFolder is compared instead of
            // the direct parent; entry ids compare case-insensitively and a blank id on either
            // side gives false.
            var sentFolderEntryId = _outlookProfile.SentItemsFolderEntryId;
            var itemFolderEntryId = checkFolderTree ? RootFolderEntryId : ParentFolderEntryId;

            return !string.IsNullOrWhiteSpace(sentFolderEntryId)
                   && !string.IsNullOrWhiteSpace(itemFolderEntryId)
                   && string.Compare(itemFolderEntryId, sentFolderEntryId, true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// True only when the sender's address type is ex in any case; any exception, such as a
        /// null type, reads as false.
        /// </summary>
        public bool IsExchange
        {
            get
            {
                try
                {
                    if (_unsafeItem.SenderEmailType.Equals("ex", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Schema name passed to PropertyAccessor.GetProperty by ResolvedExchangeUser for senders
        /// that are not Exchange users.
        /// </summary>
        private const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        /// <summary>
        /// No IsValid check and no exception handling. Exchange and remote Exchange users give
        /// their primary SMTP address; other senders give the property value if it is a string, and
        /// null otherwise.
        /// </summary>
        public string ResolvedExchangeUser
        {
            get
            {
                var sender = _unsafeItem.Sender;

                if(sender == null)
                {
                    return null;
                }

                // If Exchange computes it to neXchange User or the user
                // if user is local ex user, legacyDn is there for objects in the same organization
                if (sender.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry || sender.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
                {
                    var exchangeUser = sender.GetExchangeUser();

                    return exchangeUser?.PrimarySmtpAddress;
                }

                return sender.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS) as string;
            }
        }

        /// <summary>
        /// The spooler header list is built twice here, once for the null check and once for the
        /// search.
        /// </summary>
        public bool IsSecureMessage
        {
            get
            {
                if (AllSpoolerHeaders == null)
                    return false;

                return (AllSpoolerHeaders.Any(kvp => string.Compare(kvp.Key, SecureMessageKey, true, CultureInfo.InvariantCulture) == 0));
            }
        }

        /// <summary>
        /// Finds the secure message header and decodes its hex value, first as the current policy
        /// type and, if that gives no Id, as the legacy type converted by FromLegacy. A missing or
        /// blank header gives null.
        /// </summary>
        public SecureMessagePolicy SecureMessagePolicy
        {
            get
            {
                var allHeaders = AllSpoolerHeaders;
                if (allHeaders == null)
                    return null;

                var smHeader = allHeaders.FirstOrDefault(kvp => string.Compare(kvp.Key, SecureMessageKey, true, CultureInfo.InvariantCulture) == 0);
                // FirstOrDefault on a list of key-value pairs returns a default pair with a null
                // value when no key matches, which the blank check below turns into null.
                string smEncodedString = smHeader.Value;

                if (string.IsNullOrWhiteSpace(smEncodedString))
                    return null;

                var serializer = new HexDataContractSerializer<SecureMessagePolicy>();

                var result = serializer.Deserialize(smEncodedString);

                // A decoded policy without an Id is treated as not being the current format, and
                // the legacy decoding is tried instead.
                if (result != null && !string.IsNullOrWhiteSpace(result.Id))
                {
                    /* Now a SecureMessagePolicy */
                    return result;
                }

                //Test legacy
                var legacySerializer = new HexDataContractSerializer<SecureMessagePolicyLegacy>();

                var legacyResult = legacySerializer.Deserialize(smEncodedString);

                result = SecureMessagePolicy.FromLegacy(legacyResult);

                return result;
            }
            set
            {
                // A null policy removes the header when a stored header list exists; a non-null
                // policy is serialized to hex and added as a spooler header.
                if (value == null)
                {
                    if (AllSpoolerHeaders != null)
                    {
                        if (_log.IsDebugEnabled)
                            _log.Debug("SecureMessagePolicy: Null policy specified. Removing the secure message header.");
                        RemoveSmtpSpoolerHeader(SecureMessageKey);
                    }
                }
                else
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("SecureMessagePolicy: Adding secure message header for {0}", value);
                    var serializer = new HexDataContractSerializer<SecureMessagePolicy>();
                    string serialized = serializer.Serialize(value);

                    AddSmtpSpoolerHeader(new KeyValuePair<string, string>(SecureMessageKey, serialized));
                }
            }
        }

        /// <summary>
        /// Builds the message fingerprint from sender, header date, message id, conversation index,
        /// legacy smash and subject; when Resolve returns null the sender is taken from the item's
        /// sender name and address.
        /// </summary>
        public MailXSmash XSmash
        {
            get
            {
                if (!IsValid)
                    return null;

                MailAddress resolvedSender = Resolve(Sender) ?? new MailAddress(_unsafeItem.SenderName, _unsafeItem.SenderEmailAddress);
                var threadIdForSmash = ConversationIndex;
                return new MailXSmash()
                {
                    From = resolvedSender,
                    HeaderDate = HeaderTime,
                    InternetMessageId = InternetMessageId,
                    ExchangeThreadId = threadIdForSmash,
                    LegacySmash = LegacySmash,
                    EvraniaId = string.Empty,
                    Subject = Subject
                };
            }
        }

        /// <summary>
        /// Like XSmash, plus a recipient address: the sender's own address when it appears among
        /// the lower-cased To and Cc addresses or when there are none, and otherwise the first To
        /// or Cc address. Example: sender s, To {a, b} gives a; To {s, a} gives s.
        /// </summary>
        public MailXSmash XSmashWithRecipients
        {
            get
            {
                if (!IsValid)
                    return null;

                MailAddress resolvedSender = Resolve(Sender) ?? new MailAddress(_unsafeItem.SenderName, _unsafeItem.SenderEmailAddress);

                var recipientsList = new List<string>();
                if (To != null) recipientsList.AddRange(To.Select(m => m.Address.ToLowerInvariant()));
                if (Cc != null) recipientsList.AddRange(Cc.Select(m => m.Address.ToLowerInvariant()));

                string recipForSmash = resolvedSender?.Address;
                if (recipientsList.Any() && !recipientsList.Contains(recipForSmash.ToLowerInvariant()))
                {
                    recipForSmash = recipientsList.First();
                }

                var threadIdForSmash = ConversationIndex;
                return new MailXSmash()
                {
                    From = resolvedSender,
                    RecipientAddress = recipForSmash,
                    HeaderDate = HeaderTime,
                    InternetMessageId = InternetMessageId,
                    ExchangeThreadId = threadIdForSmash,
                    LegacySmash = LegacySmash,
                    EvraniaId = string.Empty,
                    Subject = Subject
                };
            }
        }

        /// <summary>
        /// An SMTP sender address is returned as stored; an Exchange sender is resolved only when
        /// resolve is true. Any other type, a failed resolve or an exception gives null.
        /// </summary>
        public string GetSenderSmtpAddress(bool resolve)
        {
            try
            {
                if (_unsafeItem.SenderEmailType.Equals("smtp", StringComparison.InvariantCultureIgnoreCase))
                {
                    return _unsafeItem.SenderEmailAddress;
                }
                else if (resolve && _unsafeItem.SenderEmailType.Equals("ex", StringComparison.InvariantCultureIgnoreCase))
                {
                    MailAddress resolved = Resolve(Sender);

                    if(resolved != null)
                    {
                        return resolved.Address;
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to get Get Mail Item Sender SmtpAddress", e);
                }
            }
            return null;
        }

        #region IDisposable 

        /// <summary>
        /// Goes straight to the properties helper held for the item, with no IsValid check.
        /// </summary>
        public bool Encrypt
        {
            get { return _safeMailItemProperties.Encrypt; }
            set { _safeMailItemProperties.Encrypt = value; }
        }

        /// <summary>
        /// Each read or write builds its own properties helper with the one-argument constructor
        /// and disposes it right after.
        /// </summary>
        public bool Sign
        {
            get
            {
                using ( SafeMailItemProperties properties = new SafeMailItemProperties(_unsafeItem) )
                    return properties.Sign;
            }
            set
            {
                using ( SafeMailItemProperties properties = new SafeMailItemProperties(_unsafeItem) )
                    properties.Sign = value;
            }
        }

        /// <summary>
        /// Set only by CreateSentMailItem to the sensitivity the new item had before posting;
        /// otherwise it keeps the default value.
        /// </summary>
        public OlSensitivity OriginalSensitivity { get; set; }

        /// <summary>
        /// Marks the item through the properties helper; any exception is logged, not thrown, so
        /// callers cannot tell whether the mark was written.
        /// </summary>
        public void MarkForStubbing()
        {
            try
            {
                if(IsValid)
                {
                    _safeMailItemProperties.MarkForStubbing();
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("MarkForStubbing, message ID = " + (SafeGetEntryId() ?? "Unknown"));
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("User stubbing error", e);
                }
            }            
        }

        /// <summary>
        /// Returns false on any failure; one specific COM error code is logged at warning level
        /// with its message, and every other exception at error level.
        /// </summary>
        private bool IsMarkedForStubbing()
        {
            try
            {
                if (IsValid)
                {
                    return _safeMailItemProperties.IsMarkedForStubbing();
                }
            }
            catch(COMException comEx)
            {
                if(comEx.ErrorCode == unchecked((int)0x8002802B))
                {
                    if(_log.IsWarnEnabled)
                    {
                        _log.Warn($"{comEx.Message}");
                    }
                }
                else if (_log.IsErrorEnabled)
                {
                    _log.Error("IsMarkedForStubbing: COM Exception ", comEx);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("IsMarkedForStubbing: unexpected exception ", e);
                }
            }
            return false;
        }

        /// <summary>
        /// An item is stubbed when its message class is in the stub set or the MAPI stub property
        /// says so; the property check runs only when the class check fails.
        /// </summary>
        public bool IsStubbed()
        {
            return IsValid && (IsStubbedCheckUsingMessageClass() || IsStubbedCheckUsingMapiProp());
        }

        private bool IsStubbedCheckUsingMessageClass()
        {
            try
            {
                // A null message class is not in the set, so an invalid item gives false.
                return _stubbedMessageClass.Contains(MessageClass);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("IsStubbedCheckUsingMessageClass failed ", e);

                }
            }
            return false;
        }

        /// <summary>
        /// Builds a separate properties helper with the one-argument constructor and disposes it
        /// after the check.
        /// </summary>
        private bool IsStubbedCheckUsingMapiProp()
        {
            using (SafeMailItemProperties properties = new SafeMailItemProperties(_unsafeItem))
            {
                return properties.IsStubbed();
            }
        }

        /// <summary>
        /// When the item is already stubbed, markedForStubbing is reported as false without
        /// checking the mark.
        /// </summary>
        public bool IsStubbed(out bool markedForStubbing)
        {
            if (IsStubbed())
            {
                markedForStubbing = false;
                return true;
            }

            markedForStubbing = IsMarkedForStubbing();

            return false;
        }

        /// <summary>
        /// Removes the stubbing mark through the properties helper; failures are logged only.
        /// </summary>
        public void UnmarkForStubbing()
        {
            try
            {
                if (IsValid)
                {
                    _safeMailItemProperties.UnmarkForStubbing();
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("UnmarkForStubbing, message ID = " + (SafeGetEntryId() ?? "Unknown"));
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("User stubbing error", e);
                }
            }
        }

        /// <summary>
        /// Returns true only when the helper reports success; every other path, including an
        /// invalid wrapper, logs an error and returns false.
        /// </summary>
        public bool SetFbrGracePeriodExportDate()
        {
            try
            {
                if (IsValid)
                {
                    bool success = _safeMailItemProperties.SetFbrGracePeriodExportDate();
                    if (success)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug($"SetFbrGracePeriodExportDate, message ID = {SafeGetEntryId() ?? "Unknown"}");
                        }

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("SetFbrGracePeriodExportDate exception ", e);
                }
            }
            if (_log.IsErrorEnabled)
            {
                _log.Error($"SetFbrGracePeriodExportDate FAILED, message ID = {SafeGetEntryId() ?? "Unknown"}");
            }

            return false;
        }

        /// <summary>
        /// Returns the stored date, or null on an invalid wrapper or any failure; one COM error
        /// code is logged as a warning and other failures as errors.
        /// </summary>
        public DateTime? GetFbrGracePeriodExportDate()
        {
            try
            {
                if (IsValid)
                {
                    return _safeMailItemProperties.GetFbrGracePeriodExportDate();
                }
            }
            catch (COMException comEx)
            {
                if (comEx.ErrorCode == unchecked((int)0x8002802B))
                {
                    _log.Warn($"{comEx.Message}");
                }
                else if (_log.IsErrorEnabled)
                {
                    _log.Error("GetFbrGracePeriodExportDate exception ", comEx);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetFbrGracePeriodExportDate exception ", e);
                }
            }

            if (_log.IsErrorEnabled)
            {
                _log.Error($"GetFbrGracePeriodExportDate FAILED, message ID = {SafeGetEntryId() ?? "Unknown"}");
            }

            return null;

        }

        /// <summary>
        /// Exposes the helper's record of properties that failed, keyed by a long property
        /// identifier.
        /// </summary>
        public Dictionary<long, object> FailedProperties
        {
            get { return _safeMailItemProperties.FailedProperties; }
        }

        /// <summary>
        /// Both Dispose overloads go through DisposeMailItem; the parameterless one passes true.
        /// </summary>
        public override void Dispose(bool garbageCollect)
        {
            DisposeMailItem(garbageCollect);
        }

        public override void Dispose()
        {
            DisposeMailItem(true);
        }

        /// <summary>
        /// The properties helper is disposed only when release is not suppressed. Attachment
        /// wrappers are disposed one by one with failures logged so one bad attachment does not
        /// stop the rest, then the parent folder, and finally the base class releases the item
        /// itself.
        /// </summary>
        private void DisposeMailItem(bool garbageCollect)
        {
            if (_safeMailItemProperties != null)
            {
                if (!_safeMailItemProperties.IsDisposed && !SuppressRelease)
                {
                    _safeMailItemProperties.Dispose();
                    _safeMailItemProperties = null;
                }
            }

            if (_attachments != null)
            {
                foreach (var attachment in _attachments)
                {
                    try
                    {
                        attachment.Dispose();
                    }
                    catch (Exception e)
                    {
                        if (_log.IsWarnEnabled)
                        {
                            _log.Warn("could not dispose safe attachment", e);
                        }
                    }
                }

                _attachments = null;
            }

            if (_parentFolder != null)
            {
                _parentFolder.Dispose();
                _parentFolder = null;
            }

            base.Dispose(garbageCollect);
        }

        #endregion
    }
}
