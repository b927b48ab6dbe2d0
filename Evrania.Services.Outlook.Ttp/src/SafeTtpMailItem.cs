/*
 * Wraps one Outlook mail item and gathers the message-protection data for it: the transport
 * headers, the recall flag, the recipients and the lazily read bodies and attachments. The
 * constructor calls Initialize, which first looks for a cached TtpMessageData under the item's
 * entry ID. If none is cached, it reads MAPI properties, parses the headers and fills in the
 * sender, recipients and times. HtmlBody, PlainTextBody, MailXSmash and GetTtpAttachments each
 * fetch their value on first use and keep it in a field. MarkAsRecalled stores the recall flag on
 * the item and in the cache, which Initialize and GetRecallMessageStatus later read back. Dispose
 * releases the COM mail item unless release was suppressed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.Ttp.Cache;
using Evrania.Services.Outlook.Ttp.Extensions;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Windows.Interfaces.Data;
using OfficeInterop = Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Ttp
{
    public partial class SafeTtpMailItem : IDisposable
    {
        /// <summary>
        /// IsReply and IsForward compare PR_LAST_VERB_EXECUTED with these values: 261 makes IsReply
        /// true and 262 makes IsForward true.
        /// </summary>
        private const int LastVerbReply = 261;
        private const int LastVerbForward = 262;

        private readonly ILog _log;
        private readonly OfficeInterop.MailItem _mailItem;
        private readonly bool _suppressRelease;
        /// <summary>
        /// The fields from here to the attachment list are lazy caches that fill in on first access
        /// through the matching property or method.
        /// </summary>
        private string _htmlBody;
        private string _plainTextBody;
        private MailXSmash _mailXSmash;
        private IEnumerable<TtpMailAttachment> _ttpMailAttachmentList;

        public TtpMessageData TtpMessageData { get; private set; }

        /// <summary>
        /// This is false when TtpMessageData is null or its content type is blank. The prefix test
        /// ignores case, so a value such as "Multipart/Multilingual; boundary=x" also counts.
        /// </summary>
        public bool IsMultilingual => !string.IsNullOrWhiteSpace(TtpMessageData?.ContentType) && TtpMessageData.ContentType.StartsWith("multipart/multilingual", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// IsReply and IsForward are not cached. Each read opens a new property accessor and may
        /// throw, because GetLastVerbExecuted has no try/catch.
        /// </summary>
        public bool IsReply => GetLastVerbExecuted() == LastVerbReply;

        public bool IsForward => GetLastVerbExecuted() == LastVerbForward;

        public string HtmlBody
        {
            get
            {
                // The blank test also covers a null from a failed read and a body that really is
                // empty, so such a body is fetched again on every access.
                if (string.IsNullOrWhiteSpace(_htmlBody))
                {
                    _htmlBody = GetHtmlBody();
                }

                return _htmlBody;
            }
        }

        public string PlainTextBody
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_plainTextBody))
                {
                    _plainTextBody = GetPlainTextBody();
                }

                return _plainTextBody;
            }
        }

        public MailXSmash MailXSmash
        {
            get
            {
                // Only a non-null result is cached, so a null XSmash is requested again on the
                // next access.
                if (_mailXSmash == null)
                {
                    _mailXSmash = GetMailXSmash();
                }

                return _mailXSmash;
            }
        }
        
        /// <summary>
        /// Public constructor for safestack access to mail items only.
        /// Do not release the underlying object and simply pass a copy.
        /// </summary>
        /// <param name="mailItem">
        /// mail item object containing Outlook COM object.
        /// </param>
        public SafeTtpMailItem(OfficeInterop.MailItem mailItem)
            : this(null, mailItem, false)
        {
            // Left empty.
            // Constructor calls delegate to another constructor.
        }

        /// <summary>
        /// Public constructor for safestack access to mail items only.
        /// Do not release the underlying object and simply pass a copy.
        /// </summary>
        /// <param name="mailItem">
        /// mail item object containing Outlook COM object.
        /// </param>
        /// <param name="suppressRelease">
        /// Defines whether to suppress the release of underlying mail item object.
        /// </param>
        public SafeTtpMailItem(OfficeInterop.MailItem mailItem, bool suppressRelease)
            : this(null, mailItem, suppressRelease)
        {
            // Left empty.
            // Constructor calls delegate to another constructor.
        }

        /// <summary>
        /// The profile may be null when one of the shorter constructors is used. The null check on
        /// mailItem is the only failure that escapes. Any error inside Initialize is logged and
        /// swallowed, which can leave TtpMessageData null or only partly filled.
        /// </summary>
        public SafeTtpMailItem(OutlookProfile outlookProfile, OfficeInterop.MailItem mailItem, bool suppressRelease)
        {
            // The logger is created first so the catch below can use it.
            _log = Log.Default.GetLogger<SafeTtpMailItem>();

            if (mailItem == null)
            {
                throw new ArgumentNullException(nameof(mailItem));
            }

            _outlookProfile = outlookProfile;
            _mailItem = mailItem;
            _suppressRelease = suppressRelease;

            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("SafeTtpMailItem: Failed to initialize safe ttp mail item. ", ex);
                }
            }
        }

        /// <summary>
        /// Populates the fields from the Outlook mail item object passed to the constructor.
        /// </summary>
        private void Initialize()
        {
            // A cache hit skips every property read. Sender, subject and recipients then come from
            // the cached entry, not from the item's current state. Initialize reads this cache but
            // never adds to it; MarkAsRecalled is what stores entries.
            var entryId = _mailItem.EntryID;
            if (entryId != null)
            {
                TtpMessageData = CacheManager.Instance.TtpMessageCache.GetEntry(entryId);
                if (TtpMessageData != null)
                {
                    return; // Return cached message details
                }
            }

            string rawHeaders;
            var userRecalled = false;
            byte[] searchKey;

            // The accessor is disposed before parsing, so only plain strings and arrays leave this
            // block.
            using (var propertyAccessor = new SafePropertyAccessor(_mailItem, _outlookProfile))
            {
                rawHeaders = propertyAccessor.GetProperty<string>(MapiTags.PR_TRANSPORT_MESSAGE_HEADERS_A);
                searchKey = propertyAccessor.GetProperty<byte[]>(MapiTags.PR_SEARCH_KEY);

                // MarkAsRecalled stores this property as the string "True". If the value cannot be
                // parsed, userRecalled stays false.
                var value = propertyAccessor.GetUserProperty("mcTtpRecalledMessage");
                if (value != null)
                {
                    bool.TryParse(value.ToString(), out userRecalled);
                }
            }

            // When the item has no transport headers, an empty data object comes back, so the
            // fields below are still filled in for such messages.
            TtpMessageData = GetMessageDetails(rawHeaders);
            if (TtpMessageData == null)
            {
                return;
            }

            TtpMessageData.SearchKey = searchKey;
            TtpMessageData.IsUserRecalled = userRecalled;
            // Each getter catches its own COM errors and returns null or DateTime.MinValue, so one
            // unreadable property does not stop the rest.
            TtpMessageData.ConversationIndex = GetConversationIndex();
            TtpMessageData.IsSent = _mailItem.Sent;
            TtpMessageData.Subject = _mailItem.Subject;

            // A failure in GetRecipients leaves all five outputs null, and they are assigned that
            // way.
            GetRecipients(out var sender, out var recipients, out var to, out var cc, out var bcc);

            TtpMessageData.Sender = sender;
            TtpMessageData.Recipients = recipients;
            TtpMessageData.To = to;
            TtpMessageData.Cc = cc;
            TtpMessageData.Bcc = bcc;
            TtpMessageData.ReceivedDateTime = GetReceivedTime();
        }

        /// <summary>
        /// Get mail item property <see cref="OutlookMapiTags.PR_BODY_HTML_vL_W">PR_BODY_HTML_vL_W</see>
        /// containing the HTML body of the mail message.
        /// </summary>
        /// <returns>
        /// The HTML body of the mail message.
        /// Can be a <see cref="string.Empty">string.Empty</see> value if the message contains no HTML body.
        /// </returns>
        private string GetHtmlBody()
        {
            if (_mailItem == null)
            {
                return null;
            }

            try
            {
                // Reading HTMLBody can throw through COM. The error is logged and null is
                // returned, which the caching property treats as "not loaded yet".
                return _mailItem.HTMLBody;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetHtmlBody: Failed to get HTML mail message body.", ex);
                }
            }

            return null;
        }

         /// <summary>
        /// Gets mail item property <see cref="OutlookMapiTags.PR_BODY_W">PR_BODY</see>
        /// containing the content of the mail message.
        /// </summary>
        /// <returns>
        /// The body of the mail message.
        /// Can be a <see cref="string.Empty">string.Empty</see> value if the message contains no body.
        /// </returns>
        private string GetPlainTextBody()
        {
            if (_mailItem == null)
            {
                return null;
            }

            try
            {
                return _mailItem.Body;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetPlainTextBody: Failed to get plain text mail message body.", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets mail item property <see cref="OutlookMapiTags.PR_CONVERSATION_INDEX_X">PR_CONVERSATION_INDEX</see> containing
        /// the conversation index. Routinely we categorize the message based on the conversation index,
        /// this conversation index need to be tie in with the message food tag for the decision and
        /// action to be executed.
        /// </summary>
        /// <returns>
        /// The conversation index of the mail message.
        /// </returns>
        private string GetConversationIndex()
        {
            if (_mailItem == null)
            {
                return null;
            }

            try
            {
                // A failure here is only logged at debug level, and
                // TtpMessageData.ConversationIndex becomes null.
                return _mailItem.ConversationIndex;
            }
            catch (Exception ex)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("GetConversationIndex: Unable to get mail item conversation index. " + ex.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the time at which the mail item was received.
        /// </summary>
        /// <returns>
        /// The received time of the mail message, or <see cref="DateTime.MinValue"/> if it cannot be retrieved.
        /// </returns>
        public DateTime GetReceivedTime()
        {
            // The bare catch covers any error from the COM call. DateTime.MinValue is the sentinel
            // for "unknown".
            try
            {
                return _mailItem.ReceivedTime;
            }
            catch
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("GetReceivedTime: Unable to retrieve the ReceivedTime for the mailitem.");
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Gets mail item's last execute verb <see cref="MapiTags.PR_LAST_VERB_EXECUTED">PR_LAST_VERB_EXECUTED</see>.
        /// </summary>
        /// <returns>
        /// An integer representing the mail message last execute verb.
        /// </returns>
        private int GetLastVerbExecuted()
        {
            // Unlike Initialize, this accessor is built without the Outlook profile, and any
            // exception it raises goes to the caller.
            using (var propertyAccessor = new SafePropertyAccessor(_mailItem))
            {
                return propertyAccessor.GetProperty<int>(MapiTags.PR_LAST_VERB_EXECUTED);
            }
        }

        /// <summary>
        /// Gets relevant TTP message details from the outlook message raw headers string[]
        /// </summary>
        /// <param name="rawHeaders">
        /// Array of message RFC 5322 transport headers of the message.
        /// </param>
        /// <returns>
        /// Returns an instance a <see cref="TtpMessageData"/> representing a TTP message.
        /// </returns>
        private TtpMessageData GetMessageDetails(string rawHeaders)
        {
            // If no Content-Type header is present, the data object gets an empty string rather
            // than null.
            var contentType = string.Empty;
            if (rawHeaders == null)
            {
                // Null headers give an object with no policies, matches or URL pairs, rather than
                // null.
                return new TtpMessageData();
            }

            var impersonationProtectPolicyList = new List<ImpersonationProtectPolicy>();
            var impersonationProtectMatchList = new List<ImpersonationProtectMatch>();
            IEnumerable<TtpUrlProtectPair> ttpUrlProtectPairs = null;
            // Policies and matches build up one entry per header occurrence. For the URL-protect
            // header and Content-Type, the last occurrence wins because each one overwrites the
            // earlier value.
            var headerList = MimeHeaderParser.ExtractHeaders(rawHeaders);
            foreach (var kvp in headerList)
            {
                var key = kvp.Key;
                // The impersonation-protect header is checked before the match-key list, so it
                // always goes into the policy list.
                if (key.Equals("X-Evrania-Impersonation-Protect", StringComparison.OrdinalIgnoreCase))
                {
                    impersonationProtectPolicyList.Add(TtpHeaders.CreatePolicy(kvp.Value));
                }
                else if (TtpHeaders.TtpKeyHeaderMatchList.Contains(key))
                {
                    impersonationProtectMatchList.Add(TtpHeaders.CreateMatch(key, kvp.Value));
                }
                else if (key.Equals("X-Evrania-Url-Protect-Urls", StringComparison.OrdinalIgnoreCase))
                {
                    ttpUrlProtectPairs = TtpHeaders.CreateUrlProtectPairs(kvp.Value);
                }
                else if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = kvp.Value;
                }
            }

            return new TtpMessageData(impersonationProtectPolicyList, impersonationProtectMatchList, ttpUrlProtectPairs, contentType);
        }

        /// <summary>
        /// Every output starts as null. With zero recipients the method returns early, so even the
        /// sender stays null. With one or more recipients, the parser supplies the lists and the
        /// sender.
        /// </summary>
        private void GetRecipients(
            out MailAddress sender,
            out IEnumerable<MailAddress> allRecipients,
            out IEnumerable<MailAddress> to,
            out IEnumerable<MailAddress> cc,
            out IEnumerable<MailAddress> bcc)
        {
            IEnumerable<MailAddress> recipients = null;
            OfficeInterop.Recipients outlookRecipients = null;

            allRecipients = null;
            sender = null;
            to = null;
            cc = null;
            bcc = null;

            // SenderName and SenderEmailAddress are read outside the try. An error here goes to
            // Initialize's catch.
            var mailItemSender = new MailAddress(_mailItem.SenderName, _mailItem.SenderEmailAddress);

            try
            {
                outlookRecipients = _mailItem.Recipients;
                var recipientCount = outlookRecipients.Count;
                if (recipientCount == 0)
                {
                    return;
                }

                using (var recipientHelper = new SafeRecipientsParser(_outlookProfile, outlookRecipients, mailItemSender, true))
                {
                    if (recipientCount > 0)
                    {
                        recipients = recipientHelper.Recipients;
                        to = recipientHelper.To;
                        cc = recipientHelper.Cc;
                        bcc = recipientHelper.Bcc;
                    }

                    // If the parser cannot resolve a sender, the item's own sender name and
                    // address are used.
                    sender = recipientHelper.ResolveMailAddress() ?? mailItemSender;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetRecipients: Failed to get recipient list.", ex);
                }
            }
            finally
            {
                // This runs on every path, including the early return for zero recipients, so the
                // Recipients collection is always released.
                ComObj<OfficeInterop.Recipients>.SafeRelease(outlookRecipients, false);
            }

            // Only reached when the method did not return early. On an exception, recipients is
            // still null here.
            allRecipients = recipients;
        }

        /// <summary>
        /// Gets the attachment details for this email associated with this mail item.
        /// </summary>
        /// <returns>
        /// The attachment details for this email item.
        /// </returns>
        public IEnumerable<TtpMailAttachment> GetTtpAttachments(bool excludeEmbedded = false, string htmlBody  = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a fully built list is cached. excludeEmbedded and htmlBody affect only the call
            // that builds it; later calls get the same list whatever arguments they pass.
            if (_ttpMailAttachmentList == null)
            {
                OfficeInterop.Attachments outlookAttachments = null;

                try
                {
                    outlookAttachments = _mailItem.Attachments;
                    if (outlookAttachments != null)
                    {
                        var nAtt = outlookAttachments.Count;

                        var ttpMailList = nAtt > 0
                            ? new List<TtpMailAttachment>(nAtt)
                            : new List<TtpMailAttachment>();

                        
                        // Outlook's Attachments collection is indexed from 1, so the loop runs
                        // from 1 to Count inclusive.
                        for (var i = 1; i <= nAtt; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                // Cancelling returns null and leaves the cache unset, so the next
                                // call starts over. The finally block still releases the
                                // collection.
                                return null;
                            }

                            var attachment = outlookAttachments[i];
                            var fileName = attachment.FileName;
                            var extension = Path.GetExtension(fileName);
                            // A new GUID prefix keeps two attachments with the same file name from
                            // overwriting each other. The saved copy stays in the temp folder, and
                            // its path goes to the caller as the source file.
                            var sourceFileName = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}_{Path.GetFileName(fileName)}");
                            attachment.SaveAsFile(sourceFileName);
                            // The size is the length of the saved file on disk, not a value
                            // reported by Outlook.
                            var size = new FileInfo(sourceFileName).Length;

                            string contentId = null;
                            string contentType = null;

                            using (var attachmentProperties = new SafeAttachmentProperties(attachment))
                            {
                                contentId = attachmentProperties.ContentId;
                                contentType = attachmentProperties.ContentType;
                            }

                            bool isEmbedded = false;
                            // The attachment is only flagged, never removed. For example, content
                            // ID "img1" found in the HTML and extension ".png" give true only if
                            // ".png" is in EmbeddedImageExtensions.
                            if (excludeEmbedded && !string.IsNullOrWhiteSpace(htmlBody))
                            {
                                isEmbedded = contentId != null && htmlBody.Contains(contentId) && TtpHtmlParser.EmbeddedImageExtensions.Contains(extension);
                            }

                            MailAttachment mailAttachment = new MailAttachment(
                                string.Empty,
                                fileName,
                                contentType,
                                contentId,
                                string.Empty,
                                size);

                            ttpMailList.Add(new TtpMailAttachment(
                                mailAttachment,
                                size,
                                isEmbedded,
                                sourceFileName));
                            // Each attachment COM object is released as soon as its data has been
                            // copied into the list.
                            Marshal.ReleaseComObject(attachment);
                        }
                        
                        // If Attachments returns null, this line is skipped, the cache stays null
                        // and the method returns null.
                        _ttpMailAttachmentList = ttpMailList;
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("GetTtpAttachments: Failed to get TTP attachments. ", ex);
                    }
                }
                finally
                {
                    ComObj<OfficeInterop.Attachments>.SafeRelease(outlookAttachments, false);
                }
            }

            return _ttpMailAttachmentList;
        }

        /// <summary>
        /// Only sent items are evaluated; for an unsent item every flag is false and xSmash is
        /// null. A recall is allowed only when the sender matches the profile's Padea address, the
        /// recall property does not exist on the item (whatever its value) and the message is not
        /// secure.
        /// </summary>
        public TtpRecallMessageStatus GetRecallMessageStatus()
        {
            var status = false;
            var messageAlreadyRecalled = false;
            var allRecipientsValid = false;
            var anyRecipientInvalid = false;
            var isSecureMessage = false;
            var isMessageStubbed = false;
            var fromPadeaUser = false;
            MailXSmash xSmash = null;

            try
            {
                if (_mailItem.Sent)
                {
                    using (var outlookSafeMailItem = new SafeMailItem(_outlookProfile, _mailItem, true))
                    {
                        isSecureMessage = outlookSafeMailItem.IsSecureMessage;

                        messageAlreadyRecalled = outlookSafeMailItem.UserProperties.Exists("mcTtpRecalledMessage");

                        var padeaUser = _outlookProfile.Padea;
                        var senderEmail = TtpMessageData?.Sender?.Address;
                        if (!string.IsNullOrWhiteSpace(senderEmail))
                        {
                            fromPadeaUser = string.Compare(senderEmail, _outlookProfile.Padea.Address, StringComparison.OrdinalIgnoreCase) == 0;
                        }

                        status = fromPadeaUser && !messageAlreadyRecalled && !isSecureMessage;

                        if (status)
                        {
                            if (TtpMessageData?.Recipients != null)
                            {
                                var recipients = TtpMessageData.Recipients.ToList();
                                anyRecipientInvalid = recipients.Any(mailAddress => mailAddress.Address != null && mailAddress.Address.IndexOf(padeaUser?.Address.EmailDomain(), StringComparison.OrdinalIgnoreCase) > 0);
                                allRecipientsValid = recipients.All(mailAddress => mailAddress.Address != null && mailAddress.Address.IndexOf(padeaUser?.Address.EmailDomain(), StringComparison.OrdinalIgnoreCase) > 0);
                            }

                            // XSmash is only read for messages that are not stubbed; for stubbed
                            // ones it stays null.
                            isMessageStubbed = outlookSafeMailItem.IsStubbed();
                            if (!isMessageStubbed)
                            {
                                xSmash = outlookSafeMailItem.XSmash;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception forces status to false, but flags set before the failure keep their
                // values in the result.
                status = false;

                if (_log.IsErrorEnabled)
                {
                    _log.Error($@"GetRecallMessageStatus: Failed to get recall message as status. {ex.Message}");
                }
            }

            return new TtpRecallMessageStatus(status, 
                messageAlreadyRecalled, 
                anyRecipientInvalid, 
                allRecipientsValid,
                isSecureMessage, 
                isMessageStubbed, 
                fromPadeaUser, 
                xSmash);
        }

        /// <summary>
        /// The flag is written as true.ToString(), which is "True", the form Initialize's
        /// bool.TryParse reads back. The cache entry is updated so that new wrappers for the same
        /// entry ID get IsUserRecalled from the cache. This only happens when TtpMessageData exists
        /// and the entry ID is not null.
        /// </summary>
        public void MarkAsRecalled()
        {
            try
            {
                string entryId;
                using (var safeMailItem = new SafeMailItem(_outlookProfile, _mailItem, true))
                {
                    safeMailItem.UserProperties["mcTtpRecalledMessage"] = true.ToString();
                    entryId = safeMailItem.EntryId;
                }

                if (TtpMessageData != null && entryId != null)
                {
                    TtpMessageData.IsUserRecalled = true;
                    CacheManager.Instance.TtpMessageCache.AddEntry(entryId, TtpMessageData);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($@"MarkAsRecalled: Failed to mark message as recalled. {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Gets mail item property <see cref="XSmash.MapiTags.PR_XSMASH">PR_XSMASH</see> with <see cref="MailXSmash"/>.
        /// </summary>
        /// <returns>
        /// The <see cref="MailXSmash"/> of the mail message.
        /// </returns>
        private MailXSmash GetMailXSmash()
        {
            // A new SafeMailItem is created for each call. The caching is done by the MailXSmash
            // property, not here.
            using (var outlookSafeMailItem = new SafeMailItem(_outlookProfile, _mailItem, true))
            {
                return outlookSafeMailItem.XSmash;
            }
        }

        /// <summary>
        /// With suppressRelease set, the caller keeps ownership of the COM mail item and must
        /// release it.
        /// </summary>
        public void Dispose()
        {
            if (_suppressRelease)
            {
                return;
            }

            ComObj<OfficeInterop.MailItem>.SafeRelease(_mailItem, false);
        }
    }
}
