using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Model.Configuration;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    /// <summary>
    /// Holds all data that makes up a large file email.
    /// This is mostly a container for the information seen on a standard MAPI MailItem.
    /// </summary>
    internal class LargeFileMessage : ILargeFileMessage
    {
        #region Constructor

        /// <summary>
        /// Current chunk size in bytes. Attachment uploads may change it through a ref argument,
        /// which makes TotalChunks recalculate.
        /// </summary>
        private long _chunkSize;
        /// <summary>
        /// Chunk size read from configuration at construction. It is compared with _chunkSize to
        /// detect a changed size.
        /// </summary>
        private readonly long _initialChunkSize;
        /// <summary>
        /// Set by Queue after a cancel or failure. The next Send clears it after re-hashing the
        /// uncommitted attachments.
        /// </summary>
        private bool _recalculateHashes;

        protected static readonly ILog _log = LogFactory.GetLogger<LargeFileMessage>();

        /// <summary>
        /// -1 means the total has not been calculated yet.
        /// </summary>
        private long _totalChunks = -1;
        private string _statusText = "";
        private string _lfsPackage = "";


        /// <summary>
        /// Constructor
        /// </summary>
        protected LargeFileMessage(MailAddress @from, string subject,
            IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc,
            IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders,
            string body, BodyType bodyType, IEnumerable<ILargeFileAttachment> attachments,
            string mailItemEntryId, LfsMetaData metaData, long repositoryId,
            DateTime? queuedTime, DateTime? sendStartTime, string mToken,
            DateTime? sendCompleteTime, bool cancelled)
        {
            From = @from;
            Subject = subject;

            To = to;
            Cc = cc;
            // The sender receives a receipt as a blind copy. A new list is built so the caller's
            // Bcc collection is not modified. A missing sender is added when the send begins.
            if (metaData.SendReceipt)
            {
                var bccList = bcc != null
                    ? new List<MailAddress>(bcc)
                    : new List<MailAddress>();

                if (@from != null)
                    bccList.Add(@from);
                Bcc = bccList;
            }
            else
            {
                Bcc = bcc;
            }

            ExtraHeaders = extraHeaders;
            Body = body;
            BodyType = bodyType;
            Attachments = attachments;
            MetaData = metaData;
            MailItemEntryId = mailItemEntryId;
            RepositoryId = repositoryId;
            SendAttempts = 0;
            Token = mToken;
            if(queuedTime.HasValue)
                QueuedTime = queuedTime.Value;
            SendStartTime = sendStartTime;
            SendCompleteTime = sendCompleteTime;

            // The order of these checks sets precedence. Cancelled beats Sent, Sent beats
            // Committing, and so on. Attachments must already be assigned because Uploaded
            // enumerates them.
            if (cancelled)
            {
                State = LfsMessageState.Cancelled;
            }
            else if (SendCompleteTime.HasValue)
            {
                State = LfsMessageState.Sent;
            }
            else if (SendStartTime.HasValue)
            {
                State = LfsMessageState.Committing;
            }
            else if (Uploaded)
            {
                State = LfsMessageState.Ready;
            }
            else
            {
                State = LfsMessageState.Pending;
            }

            StateTextCode = LfsStateCodeType.None;

            // The setting is in megabytes. For example, 5 gives 5 * 1024 * 1024 = 5242880 bytes.
            _chunkSize =
                _initialChunkSize = new ConfigMgr()
                                        .Read<int>(KnownSetting.LargeFileSendMbChunkSize)
                                    * 1024*1024;

            // Each attachment's chunk event is forwarded as this message's ChunkUploaded, so the
            // attachments hold a reference back to this message.
            foreach(var att in Attachments)
            {
                att.ChunkUploaded += Att_ChunkUploaded;
            }
        }

        private void Att_ChunkUploaded(object sender, EventArgs e)
        {
            // Integer percentage used only for the debug log. For example, 3 of 8 chunks gives 300
            // / 8 = 37.
            var percentComplete = TotalChunks > 0
                ? (CompletedChunks*100/TotalChunks)
                : 0;

            _log.Debug("Att_ChunkUploaded {0}", percentComplete);

            ChunkUploaded?.Invoke(this, e);
        }

        /// <summary>
        /// Construct a new instance using the information provided.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="subject"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        /// <param name="extraHeaders"></param>
        /// <param name="body"></param>
        /// <param name="bodyType"></param>
        /// <param name="attachments"></param>
        /// <param name="mailItemEntryId"></param>
        /// <param name="metaData"></param>
        public LargeFileMessage(MailAddress from, string subject,
            IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc,
            IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders,
            string body, BodyType bodyType, IEnumerable<ILargeFileAttachment> attachments,
            string mailItemEntryId, LfsMetaData metaData)
            : this(from, subject, to, cc, bcc, extraHeaders, body, bodyType,
                   attachments, mailItemEntryId, metaData, -1, null, null, "", null, false)
        {
        }

        /// <summary>
        /// Load a message that exists in the repository.
        /// Assume attachments have been calculated and SHAs are valid.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="subject"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        /// <param name="extraHeaders"></param>
        /// <param name="body"></param>
        /// <param name="bodyType"></param>
        /// <param name="attachments"></param>
        /// <param name="mailItemEntryId"></param>
        /// <param name="metaData"></param>
        /// <param name="repositoryId"></param>
        /// <param name="queuedTime"></param>
        /// <param name="sendStartTime"></param>
        /// <param name="mToken"></param>
        /// <returns></returns>
        public static ILargeFileMessage Load(MailAddress @from, string subject,
            IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc,
            IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders,
            string body, BodyType bodyType, IEnumerable<ILargeFileAttachment> attachments,
            string mailItemEntryId, LfsMetaData metaData, long repositoryId,
            DateTime? queuedTime, DateTime? sendStartTime, string mToken,
            DateTime? sendCompleteTime, bool cancelled)
        {
            // Attachments are assumed already hashed, so no hashing is done here.
            var message = new LargeFileMessage(from, subject, to, cc, bcc, extraHeaders,
                                               body, bodyType, attachments, mailItemEntryId, metaData,
                                               repositoryId, queuedTime,
                                               sendStartTime, mToken, sendCompleteTime, cancelled);

            if (_log.IsDebugEnabled)
            {
                _log.Debug("LFS: Loaded message: {0}", message);
                foreach(var att in attachments)
                    _log.Debug("LFS: Attachment: {0}", att); 
            }
            
            return message;
        }

        /// <summary>
        /// Load, used by the Repository, the message is not new and already exists
        /// in the repository whence it was loaded.
        /// Assume attachments have been calculated and SHAs are valid.
        /// </summary>
        /// <param name="messageData"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        /// <param name="extraHeaders"></param>
        /// <param name="attachments"></param>
        /// <returns></returns>
        public static ILargeFileMessage Load(LargeFileMessageSqlData messageData, MailAddress from, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc,
            IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, IEnumerable<ILargeFileAttachment> attachments)
        {
            // Only the file type, expiry days, download-notification flag and receipt flag come
            // from the stored row. The remaining metadata arguments are fixed values.
            var metaData = new LfsMetaData(
                messageData.LargeFileType, messageData.LargeFileExpiryDays, messageData.SendDownloadNotification,
                messageData.SendReceipt, 1, "", "SYSTEM", true);

            var message = new LargeFileMessage(from, messageData.Subject, to, cc, bcc, extraHeaders,
                                               messageData.Body, messageData.BodyType, attachments,
                                               messageData.MailItemEntryId, metaData,
                                               messageData.RepositoryId, messageData.QueuedTime,
                                               messageData.SendStartTime, messageData.Token, 
                                               messageData.SendCompleteTime, messageData.Cancelled);

            if (_log.IsDebugEnabled)
            {
                _log.Debug("LFS: Loaded message: {0}", message);
                foreach (var att in attachments)
                    _log.Debug("Attachment: {0}", att);
            }

            return message;
        }

        #endregion Constructor

        #region ChunkUploadedNotification

        /// <summary>
        /// Notify anything interested that a chunk has been uploaded. 
        /// </summary>
        public event EventHandler ChunkUploaded;

        #endregion

        #region Properties

        /// <summary>
        /// Identifier for this message within the corresponding repository
        /// </summary>
        public long RepositoryId { get; protected set; }

        /// <summary>
        /// State of this message
        /// </summary>
        public LfsMessageState State { get; protected set; }

        /// <summary>
        /// Number of time this message has been attempted to send
        /// </summary>
        public int SendAttempts { get; private set; }

        #region Message data
        /// <summary>
        /// Message sender
        /// </summary>
        public MailAddress From { get; private set; }
        /// <summary>
        /// Message subject
        /// </summary>
        public string Subject { get; private set; }
        /// <summary>
        /// Message recipients
        /// </summary>
        public IEnumerable<MailAddress> To { get; private set; }
        /// <summary>
        /// Message recipients receiving a copy of the message
        /// </summary>
        public IEnumerable<MailAddress> Cc { get; private set; }
        /// <summary>
        /// Message recipients blindly receiving a copy of the message
        /// </summary>
        public IEnumerable<MailAddress> Bcc { get; private set; }
        /// <summary>
        /// Custom message headers
        /// </summary>
        public NameValueCollection ExtraHeaders { get; private set; }
        /// <summary>
        /// Message body text
        /// </summary>
        public string Body { get; private set; }
        /// <summary>
        /// Message content type of body message
        /// </summary>
        public BodyType BodyType { get; private set; }
        #endregion

        /// <summary>
        /// Large files attached to this message
        /// </summary>
        public IEnumerable<ILargeFileAttachment> Attachments { get; private set; }

        #region Message timings

        /// <summary>
        /// Date/time this message was queued
        /// </summary>
        public DateTime QueuedTime { get; protected set; }
        /// <summary>
        /// Date/time this message actually started being sent
        /// </summary>
        public DateTime? SendStartTime { get; protected set; }
        /// <summary>
        /// Date/time this message was completed being sent
        /// </summary>
        public DateTime? SendCompleteTime { get; private set; }

        #endregion Message timings

        #region Computed properties

        /// <summary>
        /// Returns the repository token for this message (set once a message has been sent).
        /// </summary>
        public string Token { get; protected set; }

        /// <summary>
        /// Returns the Entry ID for this message.
        /// </summary>
        public string MailItemEntryId { get; private set; }

        /// <summary>
        /// Determines if this LargeFileMessage is sent.
        /// </summary>
        public bool Sent { get { return SendCompleteTime != null; } }

        /// <summary>
        /// Confirms whether this media is committed to the repository (sent and in quarantine).
        /// </summary>
        public bool Committed { get { return SendStartTime != null; } }

        /// <summary>
        /// Determines if this media is uploaded (but not yet committed).
        /// </summary>
        public bool Uploaded { get { return AllAttachmentsUploaded(); } }

        /// <summary>
        /// Determines if this LargeFileMessage has been cancelled
        /// </summary>
        public bool Cancelled { get { return State == LfsMessageState.Cancelled; } }

        /// <summary>
        /// Determines if this large file message has failed
        /// </summary>
        public bool Failed
        {
            get { return State == LfsMessageState.Failed; }
        }

        /// <summary>
        /// Associated status text for when a message is placed in failed or cancelled
        /// state, there may be no status text.
        /// </summary>
        public string StatusText { get { return _statusText; } }

        /// <summary>
        /// Associated status code for when a message is placed in failed or cancelled
        /// state, there may be no status text.
        /// </summary>
        public LfsStateCodeType StateTextCode { get; private set; }

        /// <summary>
        /// Number of chunks already uploaded
        /// </summary>
        public long CompletedChunks
        {
            get { return CalculateCompletedChunks(); }
        }


        /// <summary>
        /// Number of chunks that make up all attachments
        /// </summary>
        public long TotalChunks
        {
            get
            {
                // The total is calculated on first use. After the chunk size moves away from its
                // initial value, it is recalculated on every read.
                if (_totalChunks < 0 | _initialChunkSize!=_chunkSize)
                {
                    _totalChunks = CalculateTotalChunks();
                }

                return _totalChunks;
            }
        }

        /// <summary>
        /// Size of all attachments
        /// </summary>
        public long AttachmentsSize
        {
            get { return Attachments.Sum(lfsAttachment => lfsAttachment.Info.Size); }
        }

        /// <summary>
        /// All large file specific metadata
        /// </summary>
        public LfsMetaData MetaData { get; private set; }

        #endregion Computed properties

        #endregion Properties

        #region Operations

        private bool AllAttachmentsUploaded()
        {
            // Every attachment must be a LargeFileAttachment, or Cast throws InvalidCastException
            // when the sequence is enumerated.
            return Attachments.Cast<LargeFileAttachment>()
                          .Aggregate(true, (current, att) => current && att.Uploaded);
        }

        private bool AllAttachmentsCommitted()
        {
            return Attachments.Cast<LargeFileAttachment>()
                          .Aggregate(true, (current, att) => current && att.Committed);
        }

        private long CalculateTotalChunks()
        {
            return Attachments.Sum(attachment => attachment.CalculateNumberOfChunks(_chunkSize));
        }

        private long CalculateCompletedChunks()
        {
            // Counts uploaded chunks as recorded by each attachment, whatever the current chunk
            // size is.
            return Attachments.Aggregate(0L, (current, largeFileAttachment) => current + largeFileAttachment.UploadedChunks.Count);
        }

        private void MarkAsSent(ILargeFileSendRepository repository)
        {
            // The completion time is set before the repository is updated, so the stored record
            // includes it.
            SendCompleteTime = DateTime.UtcNow;
            repository.MarkAsSent(this);
            NotifySendCompleted();
        }

        #endregion

        #region Send Operations

         /// <summary>
        /// Sends a MapiMessage to one or more recipients with names and/or addresses
        /// </summary>
        /// <param name="msoService">MSO LFS Web Service</param>
        /// <param name="repositoryId">Identifier of repository</param>
        /// <param name="from">From address</param>
        /// <param name="sender">Sender address</param>
        /// <param name="subject">Subject</param>
        /// <param name="to">To list</param>
        /// <param name="cc">Cc list</param>
        /// <param name="bcc">Bcc list</param>
        /// <param name="extraHeaders">Extra header list</param>
        /// <param name="plainText">Message in plain text</param>
        /// <param name="htmlText">Message in html text</param>
        /// <param name="attachmentTokens">Attachment tokens</param>
        /// <param name="metaData"></param>
        /// <param name="lfsPackage"> </param>
        /// <param name="sendDate">Date message was sent (UTC)</param>
        /// <param name="operationCompleted">True if the entire operation completed, false if further steps to complete and thus polling necessary</param>
        /// <returns>Token referencing the quarantined message</returns>
        public virtual string SendLargeFileMessage(IMsoService msoService, long repositoryId,
            MailAddress from, MailAddress sender, string subject,
            IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc,
            NameValueCollection extraHeaders, string plainText, string htmlText,
            IEnumerable<ILargeFileAttachment> attachmentTokens, LfsMetaData metaData, string lfsPackage,
            out string sendDate, out bool operationCompleted)
        {
            // Validation runs before any server call. No recipients in To, Cc or Bcc is reported
            // as ArgumentNullException.
            if (from == null)
                throw new ArgumentNullException("SendLargeFileMessage: from");

            if ((to == null || to.Count() == 0)
                && (cc == null || cc.Count() == 0)
                && (bcc == null || bcc.Count() == 0))
                throw new ArgumentNullException("SendLargeFileMessage: to", "TO, CC or BCC required");

            if (subject == null)
                throw new ArgumentNullException("SendLargeFileMessage: subject");

            IEnumerable<ILargeFileAttachment> attachments = null;
            IEnumerable<ILargeFileAttachment> embeddedAttachments = null;
            // In TransferExpire mode every attachment goes in the embedded list and the large-file
            // list stays null. In other modes they are split by whether the HTML body embeds them.
            if (attachmentTokens != null && attachmentTokens.Any())
            {
                if (metaData.LargeFileType == LfsMetaData.FileShareMode.TransferExpire)
                {
                    embeddedAttachments = attachmentTokens;
                }
                else
                {

                    // These Where queries are lazy, so IsEmbedded runs again each time either
                    // sequence is enumerated.
                    attachments = attachmentTokens.Where(a => !a.Info.IsEmbedded(htmlText));
                    embeddedAttachments = attachmentTokens.Where(a => a.Info.IsEmbedded(htmlText));
                }
            }

            // Modes other than TransferExpire need at least one attachment that is not embedded.
            if (metaData.LargeFileType != LfsMetaData.FileShareMode.TransferExpire)
            {
                if (attachments == null || !attachments.Any())
                    throw new ArgumentException("No large files present", "SendLargeFileMessage: largFileAttachments");
            }

            // Expiry is the last second of the local day that many days from now, converted to
            // UTC. For example, 7 days gives 23:59:59 local time, seven days after today. The new
            // DateTime is Unspecified, which ToUniversalTime treats as local.
            var theLtm = DateTime.Now.AddDays(metaData.LargeFileExpiryDays);
            var theUtm = new DateTime(theLtm.Year, theLtm.Month, theLtm.Day, 23, 59, 59);
            var expiryDate = theUtm.ToUniversalTime();
            var token = msoService.SendLargeFileMessage(repositoryId, from, sender, subject, to, cc, bcc, extraHeaders,
                                                        plainText, htmlText, embeddedAttachments, attachments,
                                                        metaData, expiryDate, lfsPackage,
                                                        out sendDate, out operationCompleted);
            return token;
        }

        protected virtual void BeginSendMessage(IMsoService msoService, ILargeFileSendRepository repository,
                                     out bool sendCompleted)
        {
            if(From==null)
            {
                // A missing sender defaults to an address taken from the current session context.
                // This method only runs inside an MswContext block.
                From = MailAddress.FromAddress(TlsContext<MswContext>.Current.SessionId.Padea);

                if (MetaData.SendReceipt)
                    Bcc = (Bcc ?? new List<MailAddress>()).Concat(new[] { From }).ToList();
            }

            if(Subject==null)
            {
                // A null subject would make SendLargeFileMessage throw, so it is replaced with an
                // empty string.
                Subject = string.Empty;
            }

            string sentDate;
            // The same address is passed as both From and Sender. The body goes into the plain or
            // HTML slot matching BodyType, and the other slot is empty.
            Token = SendLargeFileMessage(msoService, RepositoryId, From, From,
                                          Subject,
                                          To, Cc, Bcc, ExtraHeaders,
                                          BodyType == BodyType.PlainText ? Body : "",
                                          BodyType == BodyType.HtmlText ? Body : "", Attachments,
                                          MetaData, _lfsPackage, out sentDate, out sendCompleted);

            DateTime complete;
            // The server's date string is parsed with the current culture. If it cannot be parsed,
            // the local UTC clock is used instead. Setting SendStartTime is what makes Committed
            // true.
            if (DateTime.TryParse(sentDate, out complete))
            {
                SendStartTime = complete;
            }
            else
            {
                if(_log.IsDebugEnabled)
                    _log.Debug("couldnt parse sent-date. setting to UtcNow.");

                SendStartTime = DateTime.UtcNow;
            }
        }

        protected virtual void NotifySendStarted()
        {
        }

        protected virtual void NotifySendCompleted()
        {
        }

        #endregion

        #region Microsoft LFS feature

        /// <summary>
        /// Save this message to the message repository
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        public virtual bool Save(ILargeFileSendRepository repository)
        {
            try
            {
                // QueuedTime is stamped before storing so the repository saves it. If storing
                // throws, the error is logged, false is returned and RepositoryId keeps its old
                // value.
                QueuedTime = DateTime.UtcNow;
                RepositoryId = repository.StoreMessage(this);
                return true;
            }
            catch (Exception e)
            {
                _log.Error("Unable to save LFS Message", e);
            }

            return false;
        }


        /// <summary>
        /// Asks the server if a message has been successfully sent, this occurs after a message
        /// has been made ready to commit.
        /// </summary>
        /// <param name="msoService">Mso service client proxy</param>
        protected virtual bool ConfirmSent(IMsoService msoService)
        {
            // A token exists only after BeginSendMessage, so this must follow the commit step.
            if (string.IsNullOrEmpty(Token))
                throw new InvalidOperationException("LFS message token null or empty when calling SendHasCompleted");

            bool failed;
            // The failed flag is only logged here. The result depends on completion alone.
            var completed = msoService.SendHasCompleted(Token, out failed);

            if (_log.IsInfoEnabled)
                _log.Info("LFS: ConfirmSent, completed = {0}, failed = {1}", completed.ToString(), failed.ToString());
            return completed;
        }

        #endregion Microsoft LFS feature


        #region GUI

        /// <summary>
        /// Gets the progress status of this message
        /// </summary>
        /// <returns>Copy of the status of this message</returns>
        public LfsMessageUploadStatus GetStatus(bool active)
        {
            // A TransferExpire message may legitimately have no chunks, so zero chunks is logged
            // as an error only for the other modes.
            if (MetaData.LargeFileType != LfsMetaData.FileShareMode.TransferExpire && TotalChunks <= 0)
                _log.Error("{0}: Unexpected total chunks in GetStatus. {1}", "LFS", this);

            return new LfsMessageUploadStatus(RepositoryId, MailItemEntryId, Subject, AttachmentsSize,
                                              TotalChunks, CompletedChunks, 
                                              State, _statusText, StateTextCode, active, 
                                              1, QueuedTime, To);
        }

        #endregion GUI

        #region Send next step controls
        
        /// <summary>
        /// Controls the sending of a message until it athe LFS successfully sent
        /// </summary>
        /// <param name="msoService"></param>
        /// <param name="clientSessionId">Client session ID</param>
        /// <param name="clientProcessId"></param>
        /// <param name="repository"> </param>
        /// <param name="lfsPackage"></param>
        public bool Send(IMsoService msoService, ClientSessionId clientSessionId, int clientProcessId, ILargeFileSendRepository repository,
                                             string lfsPackage)
        {
            // A cancelled message returns without counting an attempt.
            if (State == LfsMessageState.Cancelled) 
                return false;

            // The attempt is counted before validation, so a failure for missing recipients still
            // counts.
            SendAttempts++;
            _lfsPackage = lfsPackage;

            var minimumInformation = To != null && To.Any() || Cc != null && Cc.Any() || Bcc != null && Bcc.Any();
            if (!minimumInformation)
            {
                Fail("No recipients.", LfsStateCodeType.NoRecipients);
                return false;
            }

            var success = true;
            // Re-hashing happens only on the first Send after Queue moved the message out of
            // Cancelled or Failed.
            if (_recalculateHashes)
            {
                RecalculateHashes(repository, clientProcessId);
            }

            // The stages run in order: upload, commit and start sending, then confirm delivery.
            // Each stage is skipped once its flag shows it is done, so a resumed message continues
            // where it stopped. A failed stage stops the later ones.
            if (!Uploaded)
                success = UploadFilesAndBeginCommit(msoService, clientSessionId, clientProcessId, repository);

            if (success && Uploaded)
                success = ConfirmFilesCommittedAndBeginSend(msoService, clientSessionId, repository);

            if(success && Committed)
                success = ConfirmSent(msoService, clientSessionId, repository);
            
            return success;
        }

        public bool UploadFilesAndBeginCommit(IMsoService msoService, ClientSessionId clientSessionId, int clientProcessId, ILargeFileSendRepository repository)
        {
            var success = true;

            NotifySendStarted();
             
            // Attachment and server calls run inside the client session's context, which is
            // disposed when the block exits.
            using (new MswContext(clientSessionId))
            {
                // If any attachment fails to upload, State stays Sending and false is returned.
                State = LfsMessageState.Sending;

                foreach (var attachment in Attachments.Cast<LargeFileAttachment>())
                {
                    if (!attachment.Uploaded)
                    {
                        // The upload may change _chunkSize through ref, which later attachments
                        // then use. Already uploaded attachments are skipped.
                        attachment.Upload(msoService, repository, clientProcessId, ref _chunkSize);
                        attachment.BeginCommit(msoService, repository);
                        success &= attachment.Uploaded;
                    }
                }

                if (success)
                {
                    State = LfsMessageState.Ready;
                }
            }
            return success;
        }

        public bool ConfirmFilesCommittedAndBeginSend(IMsoService msoService, ClientSessionId clientSessionId, ILargeFileSendRepository repository)
        {
            using (new MswContext(clientSessionId))
            {
                bool success = true;

                // Every attachment is checked, not just the first uncommitted one. If any is still
                // uncommitted, false is returned and State stays Ready.
                State = LfsMessageState.Ready;
                foreach (var attachment in Attachments.Cast<LargeFileAttachment>())
                {
                    if (!attachment.Committed)
                    {
                        attachment.ConfirmCommitted(msoService, repository);
                    }
                    success &= attachment.Committed;
                }

                // Sending starts only once, while SendStartTime is still unset.
                if (success && !Committed)
                {
                    State = LfsMessageState.Committing;

                    bool sendCompleted;
                    BeginSendMessage(msoService, repository, out sendCompleted);
                    // This runs after BeginSendMessage so the stored record has the token and send
                    // start time.
                    repository.MarkAsSending(this);

                    // The server may finish in the same call. Otherwise later Send calls poll
                    // ConfirmSent.
                    if (sendCompleted)
                    {
                        MarkAsSent(repository);
                    }
                }
                return success;
            }
        }

        public bool ConfirmSent(IMsoService msoService, ClientSessionId clientSessionId, ILargeFileSendRepository repository)
        {
            using (new MswContext(clientSessionId))
            {
                // The server is asked only while the message is not yet marked sent.
                if (!Sent && ConfirmSent(msoService))
                {
                    MarkAsSent(repository);
                }

                if (Sent)
                {
                    State = LfsMessageState.Sent;

                    if (_log.IsInfoEnabled)
                    {
                        var fileNames = string.Join(", ", Attachments.Select(attachment => attachment.Info.LargeFileName).ToArray());
                        // Converts bytes to megabytes with one decimal place. For example,
                        // 157286400 bytes is logged as "150.0".
                        _log.Info("LFS: ConfirmSent {0} Mb, Attachments: {1}", (AttachmentsSize / 1048576.0).ToString("F1"),
                                   fileNames);
                    }
                }
            }
            
            return Sent;
        }

        #endregion

        /// <summary>
        /// Resets this message send attempt count
        /// </summary>
        public void ResetSendAttempts()
        {
            SendAttempts = 0;
        }

        /// <summary>
        /// Sets this message as queued, to be sent with all other queued messages
        /// </summary>
        public void Queue(ILargeFileSendRepository repository)
        {
            // The message is queued whatever its previous state was. Coming from Cancelled or
            // Failed also forces a re-hash on the next Send.
            if (State == LfsMessageState.Cancelled || State == LfsMessageState.Failed)
            {
                // We attempt to purge everything that may be causing failure
                _recalculateHashes = true;
            }

            State = LfsMessageState.Queued;
        }

		public void Cancel()
        {
            State = LfsMessageState.Cancelled;
            // Clears the attempt count so a re-queued message starts from zero.
            ResetSendAttempts();
        }
        

        /// <summary>
        /// Set this message as failed, given a reason
        /// </summary>
        public void Fail(string reason, LfsStateCodeType code)
        {
            State = LfsMessageState.Failed;
            _statusText = reason;
            StateTextCode = code;

            if(_log.IsErrorEnabled)
                _log.Error("LFS: Message failed to send, {0}", reason);
        }

        private void RecalculateHashes(ILargeFileSendRepository repository, int clientProcessId)
        {
            // The flag is cleared first, so the hashes are not recalculated again on the next
            // Send, even if this pass throws.
            _recalculateHashes = false;

            foreach (var attachment in Attachments.Cast<LargeFileAttachment>())
            {
                // Committed attachments keep their existing hashes.
                if (!attachment.Committed)
                {
                    attachment.RecalculateHash(repository, clientProcessId);
                }
            }
        }


        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses RepositoryId, matching Equals.
            return RepositoryId.GetHashCode();
        }

        /// <summary>
        /// Uses RepositoryID as token to determine if an object is equal
        /// </summary>
        /// <param name="obj">object to determine if it is equal to this one</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The runtime types must match exactly, and then only RepositoryId is compared.
            // Unsaved messages all have -1 and therefore compare equal.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            var other = (ILargeFileMessage)obj;

            return RepositoryId == other.RepositoryId;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Reading TotalChunks here may trigger a chunk calculation.
            return string.Format("RepositoryId = {0}, Num Attachments = {1}, Uploaded Chunks = {2}, Size = {3}, Metadata: {4}",
                                 RepositoryId, Attachments.Count(), TotalChunks, AttachmentsSize, MetaData);
        }
    }
}
