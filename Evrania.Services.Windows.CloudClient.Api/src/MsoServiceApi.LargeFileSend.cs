/*
 * Calls the cloud service through proxy objects for contacts, sending large files as messages,
 * managing sent large-file items, branding resources and rejected-message lists. Most public
 * methods first call CheckState, then make one proxy call inside an OperationContextScope over
 * _context, or over _streamsContext when a stream is sent or received. Results come back as raw
 * arrays and are converted into model types. Where success matters, the HTTP status is read from
 * WebOperationContext.Current inside the same scope, and only 200 counts as success. Sends are
 * tracked by fetching the whole sent-item list and matching the message token against item ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.CloudClient.Api.Xdk;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Logging;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.LargeFileSend;
using System.ServiceModel;
using System.ServiceModel.Web;


namespace Evrania.Services.Windows.CloudClient.Api
{
    internal partial class MsoServiceApi : XdkClientBase, IMsoService, IDisposable
    {
        public virtual IEnumerable<MailAddress> GetRecentContacts()
        {
            CheckState();

            RcptWithImageRaw[] items;
            // The proxy call runs with _context as the current operation context, and only while
            // this scope is open.
            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetMostUsedContacts(Uri.EscapeDataString(_userName), out items);
            }

            if (items != null)
            {
                return RcptWithImageRaw.ToAddress(items);
            }

            return new List<MailAddress>();
        }

        /// <summary>
        /// A null query returns an empty list straight away, without calling CheckState or the
        /// service. Otherwise the search results come first, and the most-used contacts are
        /// appended after them. Nothing is de-duplicated, so an address returned by both calls
        /// appears twice.
        /// </summary>
        public virtual IEnumerable<MailAddress> GetContacts(ContactQuery contactQuery)
        {
            if (contactQuery == null)
            {
                return new List<MailAddress>();
            }

            CheckState();

            RcptWithImageRaw[] items;
            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetContacts(Uri.EscapeDataString(_userName), contactQuery.AddressList, contactQuery.SearchText, contactQuery.SortBy, contactQuery.SortOn, out items);
            }

            List<MailAddress> contacts = new List<MailAddress>();

            if (items != null)
            {
                MailAddress[] pullContacts = RcptWithImageRaw.ToAddress(items);
                contacts.AddRange(pullContacts);
            }

            // Makes a second round trip to the service, inside its own scope.
            var topContacts = GetRecentContacts();
            contacts.AddRange(topContacts);

            return contacts;
        }

        /// <summary>
        /// Drops raw messages whose RcptTo is null and maps the rest. A null sequence throws from
        /// LINQ.
        /// </summary>
        private ResultMessage[] Convert(IEnumerable<ResultMessageRaw> messages)
        {
            return
            (from im in messages where null != im.RcptTo select MapResultMessage(im)).ToArray();
        }


        /// <summary>
        /// A null, empty or whitespace-only string gives DateTime.MinValue as a "no date" value
        /// instead of being parsed.
        /// </summary>
        private DateTime GetTimeFromApiDateTime(string dateTime)
        {
            if (!string.IsNullOrWhiteSpace(dateTime))
            {
                return dateTime.FromApiDateTime();
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Maps the share mode to the string the service expects. Any enum value not listed falls
        /// back to "LFS".
        /// </summary>
        private string GetLfsType(LfsMetaData.FileShareMode sendMode)
        {
            switch (sendMode)
            {
                // Normal send
                case LfsMetaData.FileShareMode.Send:
                    return "LFS";

                // Share request
                case LfsMetaData.FileShareMode.Request:
                    return "LFR";

                // Send and Request
                case LfsMetaData.FileShareMode.SendAndRequest:
                    return "LFS_AND_LFR";
            }

            // Default if any mismatch occurs
            return "LFS";
        }

        /// <summary>
        /// The reverse of the mapping above. Unknown strings, including null (which reaches
        /// default), become Send. For example, "LFR" gives Request and "XYZ" gives Send.
        /// </summary>
        private LfsMetaData.FileShareMode GetLfsType(string sendMode)
        {
            switch (sendMode)
            {
                case "LFS":
                    return LfsMetaData.FileShareMode.Send;
                case "LFR":
                    return LfsMetaData.FileShareMode.Request;
                case "LFS_AND_LFR":
                    return LfsMetaData.FileShareMode.SendAndRequest;
                default:
                    return LfsMetaData.FileShareMode.Send;
            }
        }

        /// <summary>
        /// Sends a message that carries large-file and ordinary attachment tokens, and returns the
        /// message token reported by the service. It checks that from is set, that at least one of
        /// to, cc or bcc has an entry, and that subject is not null (an empty subject is allowed).
        /// sendDate comes from the service. operationCompleted is true only when the response
        /// status is 200.
        /// </summary>
        public string SendLargeFileMessage(long repositoryId, MailAddress from, MailAddress sender, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, string plainText, string htmlText, 
            IEnumerable<ILargeFileAttachment> attachments, IEnumerable<ILargeFileAttachment> largeFiles, LfsMetaData metaData,  DateTime largeFileExpiryDate, string lfsPackage, out string sendDate, out bool operationCompleted)
        {
            CheckState();

            if (from == null)
            {
                throw new ArgumentNullException("SendLargeFileMessage: from");
            }

            // A null list and an empty list count the same. For example, to null, cc empty and bcc
            // with one address passes the check.
            if ((to == null || to.Count() == 0) && (cc == null || cc.Count() == 0) && (bcc == null || bcc.Count() == 0))
            {
                throw new ArgumentNullException("SendLargeFileMessage: to", "TO, CC or BCC required");
            }

            if (subject == null)
            {
                throw new ArgumentNullException("SendLargeFileMessage: subject");
            }

            // Add specific extra headers...
            KeyValuePairRaw[] xHeaders = null;
            if (extraHeaders != null && extraHeaders.Count > 0)
            {
                // One header per key. For a key with several values, the NameValueCollection
                // indexer returns them joined by commas.
                xHeaders = (from string hn in extraHeaders.Keys select new KeyValuePairRaw(hn, extraHeaders[hn])).ToArray();
            }

            LargeFileItemRaw[] largeFilesRaw = null;
            if (largeFiles != null)
            {
                // Every large file gets the fixed content type application/octet-stream, together
                // with its size, token, hash and display name.
                largeFilesRaw =
                    largeFiles.Select(
                        a =>
                            new LargeFileItemRaw("application/octet-stream", a.Info.Size, a.Token, a.Info.Hash,
                                a.Info.DisplayName)).ToArray();
            }

            AttachmentTokenRaw[] attachmentTokensRaw = null;
            if (attachments != null)
            {
                // Ordinary attachments carry a ContentId instead of a hash, so they can be
                // referenced from the HTML body.
                attachmentTokensRaw =
                    attachments.Select(
                        a =>
                            new AttachmentTokenRaw(a.Info.DisplayName, a.Info.Size, a.Token, a.Info.ContentId)).ToArray();
            }

            // The expiry is converted to the API string format for the call, but the log shows the
            // original DateTime.
            var expiryDate = largeFileExpiryDate.ToApiDateTime();
            if (_log.IsInfoEnabled)
            {
                LogLFSInfo(repositoryId, to, cc, bcc, largeFileExpiryDate, largeFilesRaw, attachmentTokensRaw);
            }
            string messageToken = null;
            using (new OperationContextScope(_context))
            {
                string uid;
                // Absent recipient lists and a missing sender are passed as null, not as empty
                // arrays. The password and notification options come from metaData, and the share
                // mode goes through GetLfsType. uid is used only in the log below.
                _cloudProxy.LargeFileSend(subject, new RcptRaw(from), sender != null ? new RcptRaw(sender) : null, (to != null) ? to.Select(a => new RcptRaw(a)).ToArray() : null, (cc != null) ? cc.Select(a => new RcptRaw(a)).ToArray() : null, (bcc != null) ? bcc.Select(a => new RcptRaw(a)).ToArray() : null, xHeaders, new MessageBodyRaw(plainText), new MessageBodyRaw(htmlText), expiryDate, attachmentTokensRaw, largeFilesRaw, metaData.Password, metaData.AccessCount, metaData.PasswordType, metaData.ShouldSendPassword, metaData.SendDownloadNotification, metaData.SendReceipt, lfsPackage, this.GetLfsType(metaData.LargeFileType), out uid, out sendDate, out messageToken);

                // Must stay inside the scope: WebOperationContext.Current gives the response to
                // the call just made. Any status other than 200, such as 202, sets
                // operationCompleted to false.
                HttpStatusCode vStatusCode = WebOperationContext.Current.IncomingResponse.StatusCode;
                operationCompleted = (vStatusCode == HttpStatusCode.OK);

                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: END SendLargeFileMessage, RepositoryId: {0}, Status: {1}, Token: {2}, Send Date: {3}, SmashId: {4}",
                        repositoryId.ToString(), vStatusCode.ToString(), messageToken, sendDate, uid);
                }
            }

            return messageToken;
        }

        /// <summary>
        /// Writes two info lines: one for the recipients and expiry, and one listing file names. A
        /// ", " is left after each name, so files a.bin and b.bin with no ordinary attachments log
        /// "a.bin, b.bin,  : Normal files = &lt;empty&gt;". A null or empty array logs
        /// "&lt;empty&gt;".
        /// </summary>
        private void LogLFSInfo(long repositoryId, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, DateTime expiryDate, LargeFileItemRaw[] largeFileAttachments, AttachmentTokenRaw[] normalAttachments)
        {
            _log.Info("LFS: START SendLargeFileMessage, RepositoryId: {0}, {1}, {2}, {3}, ExpiryDate: {4}", repositoryId, GetRecipientsLog("To", to), GetRecipientsLog("Cc", cc), GetRecipientsLog("Bcc", bcc), expiryDate);

            StringBuilder builder = new StringBuilder("LFS: Large files = ");
            if (largeFileAttachments != null && largeFileAttachments.Any())
            {
                foreach (var largeFile in largeFileAttachments)
                {
                    builder.Append(largeFile.FileName);
                    builder.Append(", ");
                }
            }
            else
            {
                builder.Append("<empty>");
            }

            builder.Append(" : Normal files = ");
            if (normalAttachments != null && normalAttachments.Any())
            {
                foreach (var attachment in normalAttachments)
                {
                    builder.Append(attachment.Name);
                    builder.Append(", ");
                }
            }
            else
            {
                builder.Append("<empty>");
            }

            _log.Info(builder.ToString());
        }

        /// <summary>
        /// Fetches all of the user's sent large-file items and maps each one into an LfsSentItem.
        /// Blank date strings become DateTime.MinValue, and the Type string goes through
        /// GetLfsType, so unknown types read as Send.
        /// </summary>
        public virtual void GetMyLFS(out LfsSentItem[] mySends)
        {
            CheckState();

            using (new OperationContextScope(_context))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("LFS: requesting sent items, username = {0}", _userName);
                }

                LargeFileSentItemRaw[] lfsItems;
                _cloudProxy.GetMyLFS(out lfsItems);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("LFS: received sent items, count = {0}", lfsItems.Length);
                }

                mySends = lfsItems.Select(
                    r =>
                        new LfsSentItem
                        {
                            ShouldSendPassword = r.ShouldSendPassword,
                            PasswordType = r.PasswordType,
                            DownloadNotification = r.DownloadNotification,
                            SendReceipt = r.SendReceipt,
                            Subject = r.Subject,
                            ExpiryDate = GetTimeFromApiDateTime(r.ExpiryDate),
                            RecipientCount = r.RecipientCount,
                            Id = r.Id,
                            AccessCount = r.AccessCount,
                            TotalFileSize = r.TotalFileSize,
                            CreatedDate = GetTimeFromApiDateTime(r.CreatedDate),
                            ToRecipients = r.ToRecipients,
                            Status = r.StatusTag,
                            Sender = r.Sender,
                            LargeFileType = GetLfsType(r.Type)
                        }).ToArray();
            }
        }

        /// <summary>
        /// Expires an item by setting its expiry to five minutes before the current UTC time. For
        /// example, at 12:00 UTC the service is sent 11:55, so the item is already past its expiry.
        /// </summary>
        public virtual void ExpireLFS(string id)
        {
            CheckState();

            using (new OperationContextScope(_context))
            {
                String expiryTime = DateTime.UtcNow.AddMinutes(-5).ToApiDateTime();

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("LFS: expiring item, ID = {0}, expiry time = {1}", id, expiryTime);
                }

                _cloudProxy.ExpireLFS(id, expiryTime);
            }
        }

        /// <summary>
        /// Passes the caller's date to the service after converting it to the API format; the date
        /// is not checked here.
        /// </summary>
        public virtual void ExtendLFS(string id, DateTime expiryDate)
        {
            CheckState();

            using (new OperationContextScope(_context))
            {
                String expiryTime = expiryDate.ToApiDateTime();

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("LFS: extending item expiry, ID = {0}, date = {1}, rawdate = {2}", id, expiryDate, expiryTime);
                }

                _cloudProxy.ExtendLFS(id, expiryTime);
            }
        }

        /// <summary>
        /// Uploads one chunk over the streaming context and proxy, with the size sent as a decimal
        /// string. The method does not dispose chunkContent, so the caller still owns the stream.
        /// The "status: OK" line is written only if the proxy call returns without throwing.
        /// </summary>
        public virtual void UploadChunk(string fileSha256, string chunkSha256, long chunkSize, Stream chunkContent)
        {
            CheckState();

            using (new OperationContextScope(_streamsContext))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: start UploadChunk,  chunk hash: [{0}], chunk size: {1} bytes", chunkSha256, chunkSize.ToString());
                }

                _cloudProxyStreams.UploadChunk(fileSha256, chunkSha256, chunkSize.ToString(), chunkContent);

                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: end UploadChunk, status: OK");
                }
            }
        }

        /// <summary>
        /// Sends the file hash, its size as a string and the chunk list, and returns the token the
        /// service gives back. operationCompleted is true only for a 200 response. The chunk count
        /// is used only for logging.
        /// </summary>
        public virtual string CommitChunks(string fileSha256, long fileSize, string[] chunks, out bool operationCompleted)
        {
            CheckState();

            string mToken = null;

            using (new OperationContextScope(_context))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: start CommitChunks, file hash: [{0}], size: {1}, chunks: {2}", fileSha256, fileSize.ToString(), chunks.Count().ToString());
                }

                _cloudProxy.CommitChunks(fileSha256, fileSize.ToString(), chunks, out mToken);

                HttpStatusCode vStatusCode = WebOperationContext.Current.IncomingResponse.StatusCode;
                operationCompleted = (vStatusCode == HttpStatusCode.OK);

                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: end CommitChunks, status: {0}, token: {1}", vStatusCode.ToString(), mToken);
                }
            }

            return mToken;
        }

        /// <summary>
        /// Returns true only for a 200 response. mToken appears only in the log; the service call
        /// receives just the hash, the size and the chunk list.
        /// </summary>
        public virtual bool ConfirmChunks(string mToken, string fileSha256, long fileSize, string[] chunks)
        {
            CheckState();

            bool statusOk;

            using (new OperationContextScope(_context))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: start ConfirmChunks, token: {0}, file hash: [{1}], size {2}, chunks: {3}", mToken, fileSha256, fileSize.ToString(), chunks.Count().ToString());
                }

                _cloudProxy.ConfirmChunks(fileSha256, fileSize.ToString(), chunks);

                HttpStatusCode vStatusCode = WebOperationContext.Current.IncomingResponse.StatusCode;
                statusOk = (vStatusCode == HttpStatusCode.OK);

                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: end ConfirmChunks status: {0}", vStatusCode.ToString());
                }
            }
            return statusOk;
        }

        /// <summary>
        /// Turns the item's status tag into two results. CREATED, SUBMITTED and PROCESSED return
        /// true with failed false. ERROR, any other tag, or no matching item (null or empty) return
        /// false with failed true. The switch is case-sensitive, so "submitted" falls to default
        /// and counts as failed.
        /// </summary>
        public virtual bool SendHasCompleted(string messageToken, out bool failed)
        {
            var state = GetLfsMessageStatusTag(messageToken);
            if (string.IsNullOrEmpty(state))
            {
                failed = true;
                return false;
            }

            var completed = false;
            switch (state)
            {
                case "CREATED":
                    failed = false;
                    completed = true;
                    break;
                case "SUBMITTED":
                    failed = false;
                    completed = true;
                    break;
                case "PROCESSED":
                    failed = false;
                    completed = true;
                    break;
                case "ERROR":
                    failed = true;
                    break;
                default:
                    failed = true;
                    break;
            }
            return completed;
        }

        /// <summary>
        /// Fetches the whole sent list and scans it for an item whose Id matches the token,
        /// ignoring case. It returns the first match's StatusTag, or null if there is none. Each
        /// call costs one round trip plus a scan of every sent item.
        /// </summary>
        private string GetLfsMessageStatusTag(string token)
        {
            CheckState();

            using (new OperationContextScope(_context))
            {
                LargeFileSentItemRaw[] lfsItems;
                _cloudProxy.GetMyLFS(out lfsItems);

                if (_log.IsInfoEnabled)
                {
                    _log.Info("LFS: GetLfsMessageStatusTag, found {0} sent items", lfsItems.Count().ToString());
                }

                foreach (LargeFileSentItemRaw item in lfsItems)
                {
                    if (string.Compare(item.Id, token, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("LFS: GetLfsMessageStatusTag, token: {0}, statustag: {1}", token, item.StatusTag);
                        }
                        return item.StatusTag;
                    }
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("LFS: GetLfsMessageStatusTag, unable to find tag for message, token: {0}", token);
                }
            }

            return null; //not found.
        }

        /// <summary>
        /// Deserializes type T from a UTF-8 JSON file with DataContractJsonSerializer. A blank
        /// path, a missing file or a failed deserialization gives default(T). Errors while reading
        /// the file are outside the try and propagate.
        /// </summary>
        private T GetFakeResponse<T>(string responseJsonFile)
        {
            if (String.IsNullOrWhiteSpace(responseJsonFile))
            {
                return default(T);
            }

            if (!File.Exists(responseJsonFile))
            {
                return default(T);
            }

            using (MemoryStream vMemStream = new MemoryStream(Encoding.UTF8.GetBytes(System.IO.File.ReadAllText(responseJsonFile))))
            {
                var vJsonSerialized = new DataContractJsonSerializer(typeof(T));
                try
                {
                    return (T)vJsonSerialized.ReadObject(vMemStream);
                }
                catch
                {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Returns the branding items for the named set. Any exception, from the call or from
        /// mapping, is logged at debug level and results in null. So null means failure, while an
        /// empty list means no items, including when the mapper yields null Instances.
        /// serverFilters is received but not used.
        /// </summary>
        public virtual IEnumerable<BrandingItem> GetBrandingItems(string brandingSetName)
        {
            CheckState();

            try
            {
                BrandingItemRaw[] r;
                using (new OperationContextScope(_context))
                {
                    string serverFilters;
                    _cloudProxy.GetBrandingItems(brandingSetName, out serverFilters, out r);
                }

                var items = new List<BrandingItem>();
                RawClassMapper<BrandingItemRaw, BrandingItem> classMapper = new RawClassMapper<BrandingItemRaw, BrandingItem>(r);
                if (classMapper.Instances != null)
                {
                    items.AddRange(classMapper.Instances);
                }

                return items;
            }
            catch (Exception e)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Branding resources not available: " + e.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Downloads a branding image into a buffer sized from brandingItem.Size, and returns null
        /// on any exception. The loop stops when the buffer is full or the stream ends. If Size is
        /// 1000 and the stream gives only 600 bytes, the last 400 bytes stay zero and all 1000 are
        /// returned. A Size of 0 returns an empty array without reading. Bytes beyond Size are
        /// never read.
        /// </summary>
        public virtual byte[] GetBrandingImage(string brandingSetName, BrandingItem brandingItem)
        {
            CheckState();

            try
            {
                using (new OperationContextScope(_streamsContext))
                {
                    using (var stream = _cloudProxyStreams.GetBrandingItem(brandingSetName, brandingItem.Key))
                    {
                        byte[] buffer = new byte[brandingItem.Size];
                        int offset = 0;
                        int read;
                        while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                        {
                            offset += read;
                        }

                        return buffer;
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Branding image not available: " + e.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns one page of rejected messages. A blank address falls back to the signed-in user
        /// name, and it is escaped before sending. nextPageToken is passed through unchanged.
        /// </summary>
        public virtual RejectionItemsResult GetRejectedMessages(string emailAddress, int pageSize, string nextPageToken)
        {
            CheckState();

            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                emailAddress = this._userName;
            }

            RejectionListItemRaw[] rawItems;
            NextPageMetadataRaw[] rawMetaData;

            using (new OperationContextScope(_context))
            {
                _cloudProxy.GetRejectedMessages(Uri.EscapeDataString(emailAddress), pageSize, nextPageToken, out rawItems, out rawMetaData);
            }

            NextPageMetadata metaData = null;
            // Only the first metadata entry is used. If none is returned, the result carries null
            // metadata.
            if (rawMetaData != null && rawMetaData.Any())
            {
                RawClassMapper<NextPageMetadataRaw, NextPageMetadata> nextPageMetadataRawClassMapper = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(rawMetaData.First());
                metaData = nextPageMetadataRawClassMapper.Instance;
            }

            var items = new List<RejectionListItem>();
            // The page still gets an empty item array when the mapper yields null Instances.
            RawClassMapper<RejectionListItemRaw, RejectionListItem> rawClassMapper = new RawClassMapper<RejectionListItemRaw, RejectionListItem>(rawItems);
            if (rawClassMapper.Instances != null)
            {
                items.AddRange(rawClassMapper.Instances);
            }

            return new RejectionItemsResult(items.ToArray(), metaData);
        }
    }
}
