/*
 * Serves mail message details, bodies, attachments and sending for the service layer, in front of
 * a remote mail service (IMsoService) and a local persistence store. A detail lookup tries the
 * per-instance in-memory cache, then the database, then the web service. The web path fetches the
 * details and both HTML and text bodies on parallel tasks and writes the results back to
 * persistence and the body cache. Every returned detail is then post-processed: checked against
 * the serializable cache, filled from its headers, scanned for signing or encryption, and given a
 * sender profile. Sending resolves legacy distinguished-name addresses and turns options into
 * headers. Several methods read the caller's MswContext from TlsContext, so they need one set on
 * the calling thread.
 */
namespace Evrania.Services.Windows.Core.Application.Repositories
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Interfaces;
    using Interfaces.Data;
    using Interfaces.Data.Cryptography;
    using Interfaces.Faults;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Core.Application.Cryptography;
    using Model;

    /// <summary>
    /// Has no state besides the two in-memory caches, the in-flight key set and the static failure
    /// map. Everything else is delegated to the injected service and persistence objects or to the
    /// CacheManager singleton.
    /// </summary>
    internal class MailRepository : IMailRepository
    {
        private readonly Evrania.Logging.ILog _log = LogFactory.GetLogger(typeof(MailRepository));

        /// <summary>
        /// In-memory cache used by GetMessageDetailByMToken, keyed by the requested message token
        /// and also by each fetched message's own Token.
        /// </summary>
        private readonly WeakDictionary<string, MailMessage> _mtokenToMessage = new WeakDictionary<string, MailMessage>(100);

        /// <summary>
        /// In-memory cache used by GetMessageDetailByStubToken, keyed by the stub token the caller
        /// passed in.
        /// </summary>
        private readonly WeakDictionary<string, MailMessage> _stubTokenToMessage = new WeakDictionary<string, MailMessage>(100);

        /// <summary>
        /// Keys treated as having a web-service fetch in progress. GetMessageDetail polls while its
        /// key is present and removes the key in its finally block. Access it only under
        /// _currentWebServiceSync.
        /// </summary>
        private readonly HashSet<string> _currentWebServiceFetch = new HashSet<string>();

        /// <summary>
        /// Guards _currentWebServiceFetch. GetMessageDetail also holds it around the sender profile
        /// lookup, so those lookups run one at a time per repository instance.
        /// </summary>
        private readonly object _currentWebServiceSync = new object();

        /// <summary>
        /// Static, so it is shared by every repository instance. It maps a request key to the fault
        /// its detail fetch raised with reason NotEnoughPermissions or IllegalStateError. WsFetch
        /// rethrows the stored exception for that key instead of calling the service again.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Exception> FailedMTokens = new ConcurrentDictionary<string, Exception>();

        private readonly IMsoService _msoService;

        private readonly IPersistence _persistence;

        /// <summary>
        /// Both dependencies are required. A null argument throws ArgumentNullException at
        /// construction rather than failing later on first use.
        /// </summary>
        public MailRepository(IMsoService msoService, IPersistence persistence)
        {
            if (msoService == null) {
                throw new ArgumentNullException("msoService");
            }
            if (persistence == null) {
                throw new ArgumentNullException("persistence");
            }

            this._msoService = msoService;
            this._persistence = persistence;
        }

        /// <summary>
        /// Passes straight to the service; nothing here is cached.
        /// </summary>
        public OnlineItemsResult ViewOnlineFolder(string accountAddress, OnlineFolderKind folderKind, NextPageMetadata nextPageMetadata, string culture)
        {
            return this._msoService.ViewOnlineFolder(accountAddress, folderKind, nextPageMetadata, culture);
        }

        public OnlineItemsResult GetSecureMessageSentItems(NextPageMetadata nextPageMetadata)
        {
            return this._msoService.GetSecureMessageSentItems(nextPageMetadata);
        }

        /// <summary>
        /// Runs the detail delegate inside a new MswContext built from the caller's context, so
        /// code running on a task thread sees the same call context. The using block disposes that
        /// context before the finally logs the time taken.
        /// </summary>
        private MailMessage ParallelWsDetailFetch(Func<MailMessage> msg, MswContext fetchContext)
        {
            var startTime = DateTime.UtcNow;

            try {
                using (new MswContext(fetchContext)) {
                    return msg();
                }
            }
            finally {
                // Sits in finally, so the elapsed time is logged whether the fetch returns or
                // throws.
                if (_log.IsDebugEnabled) {
                    _log.Debug("message detail fetched in {0}", DateTime.UtcNow - startTime);
                }
            }
        }

        /// <summary>
        /// Fetches one body type under the caller's context. The service's HTML-availability out
        /// value is discarded here. Only the returned string is used.
        /// </summary>
        private string ParallelWsBodyFetch(string accountAddress, string mtoken, BodyType bodyType, MswContext fetchContext)
        {
            var startTime = DateTime.UtcNow;

            using (new MswContext(fetchContext)) {
                try {
                    bool htmlBodyAvailable;
                    return this._msoService.GetMessageBody(accountAddress, mtoken, bodyType, out htmlBodyAvailable);
                }
                finally {
                    if (_log.IsDebugEnabled) {
                        _log.Debug(
                            "{0} body fetched in {1}",
                            bodyType,
                            DateTime.UtcNow - startTime
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Chooses between the two fetch strategies by token type. It fills all three out values or
        /// throws.
        /// </summary>
        private void WsFetch(string accountAddress, string key, Func<MailMessage> detailsFetchFn, out MailMessage messageDetail, out string htmlBody, out string textBody)
        {
            if (detailsFetchFn == null) {
                throw new ArgumentNullException("detailsFetchFn");
            }

            // A key cached as failed fails again immediately with the same exception object,
            // without touching the service.
            if (FailedMTokens.ContainsKey(key)) {
                if (_log.IsDebugEnabled) {
                    _log.Debug("rethrowing cached exception");
                }
                throw FailedMTokens[key];
            }

            // The context must be captured here on the calling thread, because it is handed to the
            // task delegates, which run elsewhere.
            var ctx = TlsContext<MswContext>.Current;
            if (ctx == null) {
                throw new ApplicationException("call context required");
            }

            // A stub token cannot be used for body fetches, because bodies need a MessageId token.
            // So stub messages fetch details first to learn their real token. Any other supported
            // type fetches all three parts at once.
            var token = new MToken(key);
            switch (token.MTokenType) {
                case MTokenType.StubMessage:
                    this.WsFetchDetailsFirst(accountAddress, detailsFetchFn, ctx, token, out messageDetail, out htmlBody, out textBody);
                    break;
                default:
                    // Any token type declared after MessageId in the enum is rejected before any
                    // service call.
                    if (token.MTokenType > MTokenType.MessageId) {
                        throw new ArgumentException("unsupported token type: " + token.MTokenType, "key");
                    }
                    this.WsFetchAllInParallel(accountAddress, detailsFetchFn, ctx, token, out messageDetail, out htmlBody, out textBody);
                    break;
            }
        }

        /// <summary>
        /// Runs sequentially first, then in parallel. The detail fetch must finish first, because
        /// its Token is the one the two body fetches use.
        /// </summary>
        private void WsFetchDetailsFirst(string accountAddress, Func<MailMessage> detailsFetchFn, MswContext ctx, MToken token, out MailMessage messageDetail, out string htmlBody, out string textBody)
        {
            try {
                messageDetail = this.ParallelWsDetailFetch(detailsFetchFn, ctx);
            }
            catch (FaultException<McFault> fault) {
                // Only these two fault reasons are cached as permanent. Any other fault is
                // rethrown uncached, so a later call for the same key tries the service again.
                if (fault.Detail != null && (fault.Detail.Reason == McFault.FaultReason.NotEnoughPermissions || fault.Detail.Reason == McFault.FaultReason.IllegalStateError)) {
                    FailedMTokens[(string)token] = fault;
                }
                throw;
            }

            // Without details there is no MessageId token to fetch bodies with, so the whole fetch
            // fails.
            if (messageDetail == null) {
                throw new ApplicationException("canot proceed with empty details");
            }
            if (_log.IsDebugEnabled) {
                _log.Debug("key: [{0}] => [{1}]", token, messageDetail.Token);
            }

            // Reassigns the local token, so the body lambdas below capture the returned MessageId
            // token and not the original stub key. A returned token of any other type aborts
            // before any body is fetched.
            token = new MToken(messageDetail.Token);
            if (token.MTokenType != MTokenType.MessageId) {
                throw new ApplicationException("result token is not " + MTokenType.MessageId + " but " + token.MTokenType);
            }

            // The tasks are created and then started explicitly, so both body fetches run
            // concurrently and the thread waits for both.
            var bodyTask = new Task<string>(() => this.ParallelWsBodyFetch(accountAddress, (string)token, BodyType.Html, ctx));
            var bodyTextTask = new Task<string>(() => this.ParallelWsBodyFetch(accountAddress, (string)token, BodyType.Text, ctx));
            bodyTask.Start();
            bodyTextTask.Start();
            // WaitAll throws AggregateException if either body task faulted. Swallowing it lets a
            // failed body become null below instead of failing a fetch whose details already
            // succeeded.
            try {
                Task.WaitAll(bodyTask, bodyTextTask);
            }
            catch (AggregateException) {
            }

            // Reading Result on a faulted task would rethrow, so IsFaulted is checked first and a
            // failed body yields null.
            htmlBody = bodyTask.IsFaulted ? null : bodyTask.Result;
            textBody = bodyTextTask.IsFaulted ? null : bodyTextTask.Result;
        }

        /// <summary>
        /// All three calls use the original key token, which is valid for bodies because WsFetch
        /// sends only MessageId-or-earlier, non-stub types here.
        /// </summary>
        private void WsFetchAllInParallel(string accountAddress, Func<MailMessage> detailsFetchFn, MswContext ctx, MToken token, out MailMessage messageDetail, out string htmlBody, out string textBody)
        {
            var detailTask = new Task<MailMessage>(() => this.ParallelWsDetailFetch(detailsFetchFn, ctx));
            var bodyTask = new Task<string>(() => this.ParallelWsBodyFetch(accountAddress, (string)token, BodyType.Html, ctx));
            var bodyTextTask = new Task<string>(() => this.ParallelWsBodyFetch(accountAddress, (string)token, BodyType.Text, ctx));
            detailTask.Start();
            bodyTask.Start();
            bodyTextTask.Start();
            try {
                Task.WaitAll(detailTask, bodyTask, bodyTextTask);
            }
            catch (AggregateException) {
                // Only a detail failure propagates. Body failures fall through and become null
                // bodies. The inner exception is unwrapped from the AggregateException, so callers
                // see the service's own exception, and caching reasons match WsFetchDetailsFirst.
                if (detailTask.IsFaulted && detailTask.Exception != null && detailTask.Exception.InnerException != null) {
                    var fault = detailTask.Exception.InnerException as FaultException<McFault>;
                    if (fault != null) {
                        if (fault.Detail != null && (fault.Detail.Reason == McFault.FaultReason.NotEnoughPermissions || fault.Detail.Reason == McFault.FaultReason.IllegalStateError)) {
                            FailedMTokens[(string)token] = fault;
                        }

                        throw fault;
                    }

                    throw detailTask.Exception.InnerException;
                }
            }

            // Reached either when all tasks succeed or when only body tasks faulted. In both cases
            // detailTask completed normally, so Result does not throw here.
            messageDetail = detailTask.Result;
            htmlBody = bodyTask.IsFaulted ? null : bodyTask.Result;
            textBody = bodyTextTask.IsFaulted ? null : bodyTextTask.Result;
        }

        /// <summary>
        /// The message row is persisted first. The bodies then go to the body cache keyed by client
        /// process id and message.Token, and a null body is skipped, so a failed body fetch caches
        /// nothing for that type.
        /// </summary>
        private void CacheFetchedMessageObject(ClientSessionId sessionId, MailMessage message, string htmlBody, string textBody)
        {
            this._persistence.CacheMailMessage(sessionId, message);

            try
            {
                if (htmlBody != null)
                {
                    Core.Application.StreamCache.CacheManager.Instance.MessageBodyCache.AssignCachedMailMessageBody(sessionId.ClientProcessId, message.Token, BodyType.Html, htmlBody);
                }

                if (textBody != null)
                {
                    Core.Application.StreamCache.CacheManager.Instance.MessageBodyCache.AssignCachedMailMessageBody(sessionId.ClientProcessId, message.Token, BodyType.Text, textBody);
                }
            }
            catch (Exception exception)
            {
                //most likely cache is full.
                if (exception is IOException)
                {
                    if (this._log.IsErrorEnabled)
                    {
                        this._log.Error("Body caching failed with exception: ", exception);
                    }

                    var fault = McFault.CreateFault(McFault.FaultReason.IllegalStateError, exception.Message); 
                    throw fault;
                }
                //So unknown exception just throw on up
                throw;
            }
        }

        /// <summary>
        /// Stores a fetched message under the key the caller used. Stub keys are recorded on the
        /// message as StubToken and cached once. Otherwise the message is cached under its own
        /// Token and, if the request key differs, a clone carrying the key as Token is cached too.
        /// Example: key "A" returning Token "B" gives cache["B"]=message and cache["A"]=a clone
        /// with Token "A", and both are persisted.
        /// </summary>
        private void CacheFetchedMessage(ClientSessionId sessionId, string token, WeakDictionary<string, MailMessage> inMemoryCache, MailMessage message, string htmlBody, string textBody)
        {
            // A null message leaves both caches untouched; the null still reaches the caller.
            if (message == null) {
                return;
            }

            var keyMessageToken = new MToken(token);
            if (keyMessageToken.MTokenType == MTokenType.StubMessage) {
                message.StubToken = token;
                this.CacheFetchedMessageObject(sessionId, message, htmlBody, textBody);
                inMemoryCache[token] = message;
                return;
            }

            this.CacheFetchedMessageObject(sessionId, message, htmlBody, textBody);
            inMemoryCache[message.Token] = message;
            if (token != message.Token) {
                var msg = (MailMessage)message.Clone();
                msg.Token = token;
                this.CacheFetchedMessageObject(sessionId, msg, htmlBody, textBody);
                inMemoryCache[msg.Token] = msg;
            }
        }

        /// <summary>
        /// Shared lookup for both public detail methods. It waits out any listed in-flight fetch
        /// for the key, then tries memory, database and web service in that order. A found message
        /// gets the serializable-cache check, header parsing, crypto parsing and sender profile.
        /// The delegates let each caller supply its own database query and service call.
        /// </summary>
        private MailMessage GetMessageDetail(ClientSessionId sessionId, string accountAddress, string key, WeakDictionary<string, MailMessage> inMemoryCache, Func<bool, MailMessage> dbFetchFn, Func<MailMessage> wsFetchFn)
        {
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            if (dbFetchFn == null) {
                throw new ArgumentNullException("dbFetchFn");
            }
            if (wsFetchFn == null) {
                throw new ArgumentNullException("wsFetchFn");
            }

            var startTime = DateTime.UtcNow;
            MailMessage messageDetail = null;

            //Band-aid - we use outer networks to fetch new pages for list view created of search result.
            //Thoses call have messagedetail service set to HTML detail on MSO.
            //If user try to drag and drop same message we always try to fetch the message detail from web service instead of outernetwork.
            //If network is bad, it can cause long time delays
            //So in evet if user drag and drop a message which is currently fetchign from web service we wait until it complete its operation.
            //Until we fix it, it is always good idea to keep this at place to prevent unncessary multiple webservice calls.
            while (true) {
                // The lock is held only for the Contains check, never across the 500 ms sleep.
                // Other threads can therefore update the set while this one waits. The loop exits
                // as soon as the key is absent.
                bool isAlreadyFetching = false;
                lock (this._currentWebServiceSync)
                {
                    isAlreadyFetching = this._currentWebServiceFetch.Contains(key);
                }

                if (!isAlreadyFetching)
                    break;

                if (this._log.IsDebugEnabled)
                    this._log.Debug("GetMessageDetail: Already fetching message from webservice. Token: {0}", key);

                Thread.Sleep(500);
            }

            try {
                // Checked first and needs no I/O. A hit skips both the database and the web
                // service.
                if (inMemoryCache.ContainsKey(key)) {
                    if (_log.IsDebugEnabled) {
                        _log.Debug("GetMessageDetail: message was found in in-memory cache. Token: {0}", key);
                    }
                    messageDetail = inMemoryCache[key];
                }
                else if ((messageDetail = dbFetchFn(true)) != null) {
                    if (_log.IsDebugEnabled) {
                        _log.Debug("GetMessageDetail: message fetched from database and added to cache. Token: {0}", key);
                    }
                    inMemoryCache[key] = messageDetail;
                }
                else {
                    if (_log.IsDebugEnabled) {
                        _log.Debug("GetMessageDetail: fetching message from webservice. Token: {0}", key);
                    }

                    string htmlBody, textBody;
                    // Exceptions from WsFetch, including rethrown cached faults, leave the method
                    // through the finally. Only the caching step below has a handler.
                    this.WsFetch(accountAddress, key, wsFetchFn, out messageDetail, out htmlBody, out textBody);
                    try {
                        this.CacheFetchedMessage(sessionId, key, inMemoryCache, messageDetail, htmlBody, textBody);
                    }
                    catch (System.Data.SQLite.SQLiteException sqliteException) {
                        //sqlite library used incordrrectly w multithread
                        if (sqliteException.ErrorCode == 21) {
                            if (_log.IsDebugEnabled) {
                                _log.Debug("CACHE: Sqlite error occured while caching. Library used incorrectly. Error: " + sqliteException.Message);
                            }
                        }
                        else {
                            if (_log.IsDebugEnabled) {
                                _log.Debug("CACHE: Sqlite error occured while caching fetched message and handled. Error: " + sqliteException.Message);
                            }
                        }
                    }
                }
            }
            finally {
                // Runs on success and on failure. Removing the key here keeps waiters in the
                // polling loop from waiting on a fetch that has already ended.
                var timeTaken = DateTime.UtcNow - startTime;

                if (_log.IsDebugEnabled) {
                    _log.Debug("GetMessageDetail: message [{0}] fetched in {1}", (messageDetail == null) ? String.Empty : messageDetail.Subject, timeTaken);
                }

                //remove fetch operation
                lock (_currentWebServiceSync)
                {
                    this._currentWebServiceFetch.Remove(key);
                }
            }

            // Post-processing runs for all three sources, including an in-memory hit.
            if (messageDetail != null) {
                // A hit in the serializable cache replaces the detail from the earlier lookup. On
                // a miss, either secure-message details are attached or the detail is refetched
                // from the service, and the result is added only when that extra fetch returned
                // something.
                var cachedMailMessage = Core.Application.StreamCache.CacheManager.Instance.SerializableCache.GetItem<MailMessage>(sessionId.ClientProcessId, messageDetail.Token);
                if (cachedMailMessage == null) {
                    //Check to see it is the Secure Message
                    if (messageDetail.IsSecureMessage) {
                        // The IsSecureMessage flag is read as the message came from cache or
                        // service; PopulatePropsFromHeaders sets it from headers only further
                        // down. A null result from GetSecureMessageDetail leaves the message
                        // uncached, so a later call tries again.
                        var secureMessageDetail = this.GetSecureMessageDetail(messageDetail.Token);
                        if (secureMessageDetail != null) {
                            messageDetail.SecureMessageDetail = secureMessageDetail;
                            Core.Application.StreamCache.CacheManager.Instance.SerializableCache.AddItem(sessionId.ClientProcessId, messageDetail.Token, messageDetail);
                        }
                    }
                    else {
                        // Calls the two-argument private overload, which returns null on any
                        // service error. In that case the existing detail is kept and nothing is
                        // added to the serializable cache.
                        var newMessageDetail = this.GetMessageDetail(sessionId.Padea, messageDetail.Token);
                        if (newMessageDetail != null) {
                            messageDetail = newMessageDetail;
                            Core.Application.StreamCache.CacheManager.Instance.SerializableCache.AddItem(sessionId.ClientProcessId, messageDetail.Token, messageDetail);
                        }
                    }
                }
                else {
                    messageDetail = cachedMailMessage;
                }

                // Header parsing runs on the final object. A serializable-cache hit is therefore
                // re-parsed on every call.
                this.PopulatePropsFromHeaders(messageDetail);

                //Check for encryptions and signings
                this.CheckForEncryptionAndSigning(sessionId.ClientProcessId, messageDetail, accountAddress);

                // Looks up the sender's profile while holding _currentWebServiceSync and keeps the
                // first one returned. An empty or null result leaves FromUserProfile as it was.
                if (messageDetail.From != null) {
                    lock (_currentWebServiceSync) {
                        var sender = messageDetail.From.Address;
                        var userProfiles = this._msoService.GetBasicUserProfile(new string[] { sender });

                        if (userProfiles != null && userProfiles.Any()) {
                            messageDetail.FromUserProfile = userProfiles.First();
                        }
                    }
                }
            }

            return messageDetail;
        }

        /// <summary>
        /// Acts only on signed or encrypted messages. It loads the raw RFC822 text from the body
        /// cache or, failing that, from the service, then caches it and parses it. The parsed
        /// crypto info and attachments are written back onto the message. Failures are logged and
        /// do not propagate.
        /// </summary>
        private void CheckForEncryptionAndSigning(int clientSessionId, MailMessage message, string accountAddress)
        {
            if (message.IsSigned || message.IsEncrypted) {
                if (_log.IsDebugEnabled) {
                    _log.Debug(string.Format("Detected Encrypted or Signed message. Is Signed = {0}. Is Encrypted = {1}", message.IsSigned, message.IsEncrypted));
                }
            }
            else {
                return;
            }

            if (this._log.IsDebugEnabled) {
                this._log.Debug("Checking for raw message rfc822 in cache");
            }
            var rawMessageRfc822 = Core.Application.StreamCache.CacheManager.Instance.MessageBodyCache.GetCachedMailMessageBody(
                clientSessionId, 
                message.Token, 
                BodyType.Rfc822, 
                false, 
                false, 
                false, 
                true);
            
            //Didnt find in cache. Download it from service
            if (string.IsNullOrWhiteSpace(rawMessageRfc822)) {
                if (this._log.IsDebugEnabled) {
                    this._log.Debug("Downloading raw message rfc822");
                }
                rawMessageRfc822 = this._msoService.DownloadRawMessage(accountAddress, message.Token);

                if (!string.IsNullOrWhiteSpace(rawMessageRfc822)) {
                    Core.Application.StreamCache.CacheManager.Instance.MessageBodyCache.AssignCachedMailMessageBody(
                    clientSessionId,
                    message.Token,
                    BodyType.Rfc822,
                    rawMessageRfc822);
                }
            }

            // Still blank after the download: the message is returned with only its original flags
            // and no crypto info.
            if (string.IsNullOrWhiteSpace(rawMessageRfc822)) {
                if (this._log.IsDebugEnabled) {
                    this._log.Debug("Empty raw mail message rfc822");
                }
                return;
            }

            if (this._log.IsDebugEnabled) {
                this._log.Debug("Parsing raw mail message rfc822");
            }
            try {
                // Signed takes precedence when both flags are set. The signed path attaches an
                // empty EncryptedMailMessageInfo, and the encrypted path builds
                // SignedMailMessageInfo from the signature info it parsed. In both, Attachments is
                // replaced by the parsed set, and the content is cached so
                // DownloadMessageAttachment can serve it by Sha256.
                if (message.IsSigned) {
                    var mailReader = new SignedMailReader(rawMessageRfc822);
                    var signedMailMessage = mailReader.GetSignedMailMessage();
                    message.EncryptedMailMessageInfo = new EncryptedMailMessageInfo();
                    message.SignedMailMessageInfo = signedMailMessage.SignedMailMessageInfo;
                    message.Attachments = signedMailMessage.Attachments;

                    this.CacheSignedAttachments(clientSessionId, signedMailMessage);
                }
                else if(message.IsEncrypted) {
                    var mailReader = new EncryptedMailReader(rawMessageRfc822);
                    var encryptedMailMessage = mailReader.GetEncryptedMailMessage();
                    message.EncryptedMailMessageInfo = encryptedMailMessage.EncryptedMailMessageInfo;
                    message.SignedMailMessageInfo = new SignedMailMessageInfo(encryptedMailMessage.MailSignatureInfo);
                    message.Attachments = encryptedMailMessage.Attachments;

                    this.CacheEncryptedAttachments(clientSessionId, encryptedMailMessage);
                }
            }
            catch (Exception exception) {
                if (this._log.IsErrorEnabled) {
                    this._log.Error("Failed to retrieve encrypted-signed email information", exception);
                }
            }
        }

        /// <summary>
        /// Saves every parsed attachment's content under its Sha256 for the client process. A null
        /// message or attachment list saves nothing.
        /// </summary>
        private void CacheSignedAttachments(int clientSessionId, ISignedMailMessage signedMailMessage)
        {
            if (signedMailMessage == null || signedMailMessage.Attachments == null) {
                return;
            }
            
            foreach (var attachment in signedMailMessage.Attachments) {
                var content = signedMailMessage.GetAttachmentContent(attachment.Sha256);
                Core.Application.StreamCache.CacheManager.Instance.AttachmentCache.SaveEncryptedAttachment(
                        clientSessionId,
                        attachment.Sha256,
                        content);
            }
        }

        /// <summary>
        /// Same as CacheSignedAttachments, for the encrypted reader's attachments and content.
        /// </summary>
        private void CacheEncryptedAttachments(int clientSessionId, IEncryptedMailMessage encryptedMailMessage)
        {
            if (encryptedMailMessage == null || encryptedMailMessage.Attachments == null) {
                return;
            }

            foreach (var attachment in encryptedMailMessage.Attachments) {
                var content = encryptedMailMessage.GetAttachmentContent(attachment.Sha256);
                Core.Application.StreamCache.CacheManager.Instance.AttachmentCache.SaveEncryptedAttachment(
                        clientSessionId,
                        attachment.Sha256,
                        content);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the service call fails, and logs only the
        /// exception message.
        /// </summary>
        private SecureMessageDetail GetSecureMessageDetail(string token)
        {
            SecureMessageDetail secureMessageDetail = null;
            try {
                secureMessageDetail = this._msoService.GetSecureMessageDetailFromId(token);
            }
            catch (Exception e) {
                if (_log.IsErrorEnabled) {
                    _log.Error("CCM: Failed to get secure message details. " + e.Message);
                }
            }

            return secureMessageDetail;
        }

        /// <summary>
        /// Service-only detail fetch used by the post-processing step. Any exception is logged and
        /// becomes null, so callers treat failure the same as no result.
        /// </summary>
        private MailMessage GetMessageDetail(string accountAddress, string token)
        {
            MailMessage messageDetail = null;
            try
            {
                //Get subject from web service
                messageDetail = this._msoService.GetMessageDetail(accountAddress, token);
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("MSG: Failed to get message details. " + e.Message);
                }
            }

            return messageDetail;
        }

        /// <summary>
        /// Database lookup by stub token that can reject legacy rows. A stored Token starting with
        /// "MTOKEN:" in any letter case, for example "mtoken:abc", counts as legacy. With
        /// fixLegacyToken true such a row returns null, which forces a web refetch; with false it
        /// is returned as stored.
        /// </summary>
        private MailMessage GetUpgradeSafeMailMessageByStubToken(ClientSessionId sessionId, string messageSmashOrXToken, bool fixLegacyToken)
        {
            var msg = this._persistence.GetCachedMailMessageByStubToken(sessionId, messageSmashOrXToken);
            bool isLegacyToken = msg != null && !String.IsNullOrEmpty(msg.Token) && msg.Token.ToUpperInvariant().StartsWith("MTOKEN:");
            if (isLegacyToken && fixLegacyToken) {
                if (_log.IsDebugEnabled) {
                    _log.Debug("Found legacy mtoken in db: {0}, for message: {1}. Returning null so that we can pull a new token from grid.", msg.Token, msg.Subject);
                }
                return null;
            }
            return msg;
        }

        /// <summary>
        /// Lookup by message-id token. The database delegate ignores the fixLegacyToken flag, and
        /// results are cached in _mtokenToMessage.
        /// </summary>
        public MailMessage GetMessageDetailByMToken(ClientSessionId sessionId, string accountAddress, string mtoken)
        {
            return this.GetMessageDetail(
                sessionId,
                accountAddress,
                mtoken,
                this._mtokenToMessage,
                fixLegacyToken =>
                this._persistence.GetCachedMailMessageByMToken(sessionId, mtoken),
                () => this._msoService.GetMessageDetail(accountAddress, mtoken)
            );
        }

        /// <summary>
        /// Lookup by stub or X token. messageDate is passed only to the web-service call, and
        /// results are cached in _stubTokenToMessage.
        /// </summary>
        public MailMessage GetMessageDetailByStubToken(ClientSessionId sessionId, string accountAddress, string messageSmashOrXToken, DateTime messageDate)
        {
            return this.GetMessageDetail(
                sessionId,
                accountAddress,
                messageSmashOrXToken,
                this._stubTokenToMessage,
                fixLegacyToken => GetUpgradeSafeMailMessageByStubToken(sessionId, messageSmashOrXToken, fixLegacyToken),
                () => this._msoService.GetStubbedMessageDetail(
                       accountAddress,
                       messageSmashOrXToken,
                       messageDate
                       )
            );
        }

        public MailMessage GetMailMessageBySmash(MailXSmash mailXSmash, string culture)
        {
            return this._msoService.GetMailMessageBySmash(mailXSmash, culture);
        }

        /// <summary>
        /// Serves what it can from the mail message cache and asks the service only for the rest.
        /// Cached messages come first in the result, then newly fetched ones. Example: ids [A,B,C]
        /// with A and C cached gives a service call for [B] and a result [A,C,B]. A null id list
        /// returns null.
        /// </summary>
        public IEnumerable<MailMessage> GetBatchMessageDetail(ClientSessionId sessionId, IEnumerable<string> messageIdList, int previewSize)
        {
            if (messageIdList == null) {
                return null;
            }

            var resultList = new List<MailMessage>();
            var remainMessageList = messageIdList.ToList();

            var cachedMessages = Core.Application.StreamCache.CacheManager.Instance.MailMessageCache.GetCachedMailMessage(sessionId.ClientProcessId, remainMessageList);
            if (cachedMessages != null) {
                resultList = cachedMessages.ToList();
                // Equal counts are taken to mean every requested id was found, so no service call
                // is made.
                if (resultList.Count == remainMessageList.Count) {
                    return resultList;
                }

                // Remove from token list if thera are cached message.
                foreach (var msg in resultList) {
                    // List.Remove drops only the first occurrence, so an id listed twice stays
                    // once in the remaining list.
                    if (remainMessageList.Contains(msg.Token)) {
                        remainMessageList.Remove(msg.Token);
                    }
                }
            }

            if (!remainMessageList.Any()) {
                return resultList;
            }

            // A null from the service returns only the cached part. Fetched messages are stored in
            // the cache before being appended.
            var webServiceMessages = this._msoService.GetBatchMessageDetail(remainMessageList, previewSize);
            if (webServiceMessages == null) {
                return resultList;
            }

            // Cache fetched messages.
            var webServiceMessagesList = webServiceMessages.ToList();
            Core.Application.StreamCache.CacheManager.Instance.MailMessageCache.SetCachedMailMessage(sessionId.ClientProcessId, webServiceMessagesList);
            resultList.AddRange(webServiceMessagesList);

            return resultList;
        }

        /// <summary>
        /// Bodies and attachments go through the same upload call, keyed by hash and size. The
        /// service's return value is passed back unchanged.
        /// </summary>
        public string UploadMessageBody(string sha256, long size, Stream bodyStream)
        {
            return this._msoService.UploadFile(sha256, size, bodyStream);
        }

        public string UploadMessageAttachment(string sha256, long size, Stream attachmentStream)
        {
            return this._msoService.UploadFile(sha256, size, attachmentStream);
        }

        /// <summary>
        /// Downloads an attached message and parses it into a MailMessage with only Attachments,
        /// Subject and BodyTypes set. BodyTypes lists Html before Text and includes only the parts
        /// that are not blank. Null content, a failed parse or any parsing exception all give null.
        /// </summary>
        public MailMessage DownloadRfcAttachment(string accountAddress, string attachmentId)
        {
            var content = this._msoService.DownloadRfcAttachment(accountAddress, attachmentId);
            if (content == null) { 
                return null;
            }

            try {
                var mimeReader = new MailMimeEntityReader(content);
                if (mimeReader.IsMessageParsed) {
                    var result = new MailMessage();
                    string body;
                    string html;
                    
                    mimeReader.GetMessageBody(out body, out html);
                    result.Attachments = mimeReader.MailAttachments;
                    result.Subject = mimeReader.Subject;

                    var supportedBodyTypes = new List<BodyType>();
                    if (!string.IsNullOrWhiteSpace(html)) {
                        supportedBodyTypes.Add(BodyType.Html);
                    }

                    if (!string.IsNullOrWhiteSpace(body)) {
                        supportedBodyTypes.Add(BodyType.Text);
                    }

                    result.BodyTypes = supportedBodyTypes.ToArray();                   
                    return result;
                }

                if (this._log.IsDebugEnabled) {
                    this._log.Debug("Failed to parse raw mail message rfc822.");
                }
            }
            catch (Exception ex) {
                if (_log.IsErrorEnabled) {
                    _log.Error("Unable to parse raw mail message. ", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Requires a current MswContext, since its SessionId is read for defaults and resolution.
        /// A null from uses an address built from SessionId.Padea, a null sender falls back to
        /// from, and a null subject becomes empty. The option parameters are turned into headers,
        /// and all addresses go through legacy-DN resolution before the service call.
        /// CheckAndResolve changes the caller's from and sender objects in place.
        /// </summary>
        public string SendMessage(MailAddress from, MailAddress sender, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, 
                                    string plainText, string htmlText, IEnumerable<MailAttachment> attachments, MessageImportance importance = MessageImportance.Normal, string conversationThreadId = null,string requestDeliveryReportTo = null,string requestReadReceiptTo = null)
        {
            var theCallingUser = TlsContext<MswContext>.Current.SessionId;
            if (from == null) {
                from = MailAddress.FromAddress(TlsContext<MswContext>.Current.SessionId.Padea);
            }
            if (sender == null) {
                sender = from ?? MailAddress.FromAddress(TlsContext<MswContext>.Current.SessionId.Padea);
            }
            if (subject == null) {
                subject = String.Empty;
            }
            extraHeaders = PopulateHeadersBeforeSend(extraHeaders, importance, conversationThreadId, requestDeliveryReportTo, requestReadReceiptTo);

            return this._msoService.SendMessage(
                CheckAndResolve(theCallingUser, from), 
                CheckAndResolve(theCallingUser, sender), 
                subject,
                TryResolveLedns(theCallingUser, to),
                TryResolveLedns(theCallingUser, cc),
                TryResolveLedns(theCallingUser, bcc),
                extraHeaders,
                plainText,
                htmlText,
                attachments                
            );
        }

        /// <summary>
        /// Places body into plainText or htmlText according to bodyType. Any other body type sends
        /// neither, and sender is always null here, so it defaults to from.
        /// </summary>
        public string SendMessage(MailAddress from, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders,
                                string body, BodyType bodyType, IEnumerable<MailAttachment> attachments, MessageImportance importance = MessageImportance.Normal, string conversationThreadId = null,string requestDeliveryReportTo = null,string requestReadReceiptTo = null)
        {
            if (this._log.IsDebugEnabled) {
                this._log.Debug("{0}: SendMessage, uploading body...", "SEND");
            }

            return SendMessage(from,
                                sender: null,
                                subject: subject,
                                to: to,
                                cc: cc,
                                bcc: bcc,
                                extraHeaders: extraHeaders,
                                plainText: bodyType == BodyType.Text ? body : null,
                                htmlText: bodyType == BodyType.Html ? body : null,
                                attachments: attachments,
                                importance: importance,
                                conversationThreadId: conversationThreadId,
                                requestDeliveryReportTo: requestDeliveryReportTo,
                                requestReadReceiptTo: requestReadReceiptTo);
        }

        /// <summary>
        /// Resolves one legacy DN. It returns the resolved address, or null when resolution left
        /// the value still shaped like a legacy DN.
        /// </summary>
        public string TryResolveLedn(ClientSessionId sessionId, string ledn)
        {
            var address = MailAddress.FromAddress(ledn);
            this.CheckAndResolve(sessionId, address);

            return (MailAddress.IsLedn(address.Address, isHeader: false)) ? null : address.Address;
        }

        /// <summary>
        /// Only MessageId tokens are accepted, and EmbeddedImagesHtml is fetched as Html with the
        /// embedded-images flag set. It reads the body cache, and on DriveNotFoundException
        /// refetches the message detail, which recaches it, then reads the cache once more. If the
        /// body is still missing it fetches from the service and caches the result under the
        /// requested type.
        /// </summary>
        public string GetMessageBody(ClientSessionId sessionId, string accountAddress, string mtoken, BodyType bodyType)
        {
            if (((MToken)mtoken).MTokenType != MTokenType.MessageId) {
                throw new InvalidOperationException("body can only be fetched by MToken");
            }

            var startTime = DateTime.UtcNow;
            string result = null;
            bool includeEmbeddedImages = bodyType == BodyType.EmbeddedImagesHtml;
            if (bodyType == BodyType.EmbeddedImagesHtml)
            {
                bodyType = BodyType.Html;
            }

            try {
                // note: in case firs cache fetch fails - retry pull MessageDetal (shall result in MailDropCache re-creating) and retry
                bool htmlBodyAvailable, textBodyAvailable;
                try {
                    this._persistence.GetCachedMailMessageBodyInfo(sessionId, mtoken, out htmlBodyAvailable, out textBodyAvailable);
                    result = Core.Application.StreamCache.CacheManager.Instance.MessageBodyCache.GetCachedMailMessageBody(sessionId.ClientProcessId, mtoken, bodyType, includeEmbeddedImages, textBodyAvailable, htmlBodyAvailable);
                    if (this._log.IsDebugEnabled) {
                        this._log.Debug("fetched cached body");
                    }
                }
                catch (DriveNotFoundException) {
                    if (this._log.IsDebugEnabled) {
                        _log.Debug("message not found, fetching...");
                    }
                    // The detail result is discarded. The call is made only for its caching side
                    // effects, so the retry below can find the body.
                    this.GetMessageDetailByMToken(sessionId, accountAddress, mtoken); // fix the cached drive
                }

                if (result == null) {
                    try {
                        this._persistence.GetCachedMailMessageBodyInfo(sessionId, mtoken, out htmlBodyAvailable, out textBodyAvailable);
                        result = Core.Application.StreamCache.CacheManager.Instance.MessageBodyCache.GetCachedMailMessageBody(sessionId.ClientProcessId, mtoken, bodyType, includeEmbeddedImages, textBodyAvailable, htmlBodyAvailable);
                    }
                    catch (DriveNotFoundException) {
                    }
                }

                // just fetch it form the grid
                if (result == null) {
                    if (this._log.IsDebugEnabled) {
                        _log.Debug("fetching body from the grid...");
                    }

                    bool realBodyTypeIsHtml;
                    result = this._msoService.GetMessageBody(accountAddress, mtoken, bodyType, out realBodyTypeIsHtml);
                    // When Html was asked for but the service says the body is not HTML, the text
                    // body is fetched instead. That text is then cached under the Html type.
                    if (!realBodyTypeIsHtml && bodyType == BodyType.Html) {
                        result = this._msoService.GetMessageBody(accountAddress, mtoken, BodyType.Text, out realBodyTypeIsHtml);
                    }

                    try {
                        Core.Application.StreamCache.CacheManager.Instance.MessageBodyCache.AssignCachedMailMessageBody(sessionId.ClientProcessId, mtoken, bodyType, result);
                    }
                    catch (FileNotFoundException) {
                        if (this._log.IsDebugEnabled) {
                            this._log.Debug("CACHEPROB: Cannot find the message with mtoken: {0}, so just returning body - will be refetched next time", mtoken);
                        }
                    }
                }
            }
            finally {
                TimeSpan timeTaken = DateTime.UtcNow - startTime;
                if (this._log.IsDebugEnabled) {
                    // Debug logging shows at most the first 50 characters of the body with HTML
                    // and line breaks stripped.
                    var bodyStrippedOfHtml = result.StripHtml(removeLineBreaks: true);
                    if (bodyStrippedOfHtml != null && bodyStrippedOfHtml.Length > 50) {
                        bodyStrippedOfHtml = bodyStrippedOfHtml.Substring(0, 50);
                    }

                    this._log.Debug("body fetched in {0}, starts from: {1}", timeTaken, bodyStrippedOfHtml);
                }
            }

            return result;
        }

        /// <summary>
        /// Encrypted attachments come from the attachment cache filled during crypto parsing, where
        /// attachmentId is the attachment's Sha256. Others get a wrapper stream that reads through
        /// the service. Both need a current MswContext.
        /// </summary>
        public Stream DownloadMessageAttachment(string accountAddress, string attachmentId, bool isEncrypted = false)
        {
            var theCallingUser = TlsContext<MswContext>.Current.SessionId;
            if (isEncrypted) {
                return Core.Application.StreamCache.CacheManager.Instance.AttachmentCache.GetEncryptedAttachment(theCallingUser.ClientProcessId, attachmentId);
            }

            return Core.Application.StreamCache.CacheManager.Instance.AttachmentCache.CreateWrapperStream(theCallingUser.ClientProcessId, accountAddress, attachmentId, this._msoService);
        }

        /// <summary>
        /// Reads one chunk through the attachment cache, which is given the service for data it
        /// does not hold.
        /// </summary>
        public int ReadAttachmentChunk(string accountAddress, string attachmentId, byte[] buffer, int start, int offset, int count)
        {
            var theCallingUser = TlsContext<MswContext>.Current.SessionId;

            return Core.Application.StreamCache.CacheManager.Instance.AttachmentCache.ReadChunk(theCallingUser.ClientProcessId, accountAddress, attachmentId, this._msoService, buffer, start, offset, count);
        }

        /// <summary>
        /// Resolves one legacy DN in place, first from the local cache and then from the service. A
        /// service result is saved locally for next time. A null input returns null, a non-DN
        /// address is returned untouched, and an unresolved DN is returned unchanged after a
        /// warning.
        /// </summary>
        private MailAddress CheckAndResolve(ClientSessionId sessionId, MailAddress dirty)
        {
            if (dirty == null) {
                return null;
            }

            if (MailAddress.IsLedn(dirty.Address, isHeader: false)) {
                var resolvedAddress = this._persistence.ResolveLegacyDn(sessionId, dirty.Address);
                if (resolvedAddress != null) {
                    if (this._log.IsDebugEnabled) {
                        this._log.Debug("ledn [{0}] resolved to [{1}] via local cache", dirty.Address, resolvedAddress);
                    }
                    dirty.Address = resolvedAddress;
                }
                else {
                    var ledns = this._msoService.ResolveLedns(new[] { dirty.Address });
                    if (ledns != null && ledns[dirty.Address] != null) {
                        resolvedAddress = ledns[dirty.Address];

                        this._persistence.CacheLegacyDn(sessionId, dirty.Address, resolvedAddress);

                        if (this._log.IsDebugEnabled) {
                            this._log.Debug("ledn [{0}] resolved to [{1}] via web wervice", dirty.Address, resolvedAddress);
                        }
                        dirty.Address = resolvedAddress;
                    }
                    else {
                        this._log.Warn("LEDN {0} could not be resolved, this is Alex's fault!");
                    }
                }
            }

            return dirty;
        }

        /// <summary>
        /// Resolves a recipient list. Non-DN addresses are kept as they are, and DNs found locally
        /// are rewritten in place. The rest go to the service in one batch. Service results are
        /// appended as new MailAddress objects with null as their first constructor argument, so
        /// any other data on the original object is not copied. Unresolved DNs, or all of them if
        /// the call throws, are left out. Example: [a@x, L1 cached, L2 resolved by service] gives
        /// [a@x, L1 resolved, L2 resolved].
        /// </summary>
        private IEnumerable<MailAddress> TryResolveLedns(ClientSessionId sessionId, IEnumerable<MailAddress> dirty)
        {
            if (dirty != null)
            {
                var resolved = new List<MailAddress>();
                var unresolved = new List<MailAddress>();
                
                foreach (var address in dirty)
                {
                    if (!MailAddress.IsLedn(address.Address, isHeader: false))
                    {
                        resolved.Add(address);
                        continue;
                    }

                    var resolvedAddress = this._persistence.ResolveLegacyDn(sessionId, address.Address);
                    if (resolvedAddress != null)
                    {
                        if (this._log.IsDebugEnabled)
                        {
                            this._log.Debug("ledn [{0}] resolved to [{1}] via local cache", address.Address, resolvedAddress);
                        }
                        address.Address = resolvedAddress;
                        resolved.Add(address);
                    }
                    else
                    {
                        unresolved.Add(address);
                    }
                }

                if (unresolved.Count > 0)
                {
                    if (this._log.IsDebugEnabled)
                    {
                        this._log.Debug("sending resolve request for {0} addresses...", unresolved.Count);
                    }

                    try
                    {
                        var ledns = this._msoService.ResolveLedns(unresolved.Select(addr => addr.Address));
                        if (ledns != null && ledns.Count > 0)
                        {
                            foreach (string theLedn in ledns.Keys)
                            {
                                var resolvedTo = ledns[theLedn];
                                if (this._log.IsDebugEnabled)
                                {
                                    this._log.Debug("ledn [{0}] resolved to [{1}]", theLedn, resolvedTo);
                                }
                                this._persistence.CacheLegacyDn(sessionId, theLedn, resolvedTo);
                                resolved.Add(new MailAddress(null, resolvedTo));                                
                            }
                            
                            if (this._log.IsDebugEnabled)
                            {
                                this._log.Debug("{0} out of {1} LEDNs were resolved", ledns.Count, unresolved.Count);
                            }
                        }
                        else
                        {
                            this._log.Warn("no LEDNs could be resolved, this is Alex's fault! :)");
                        }
                    }
                    catch (Exception exception) {
                        this._log.Error("failed to resolve LEDNs via web service", exception);
                    }
                }

                return resolved;
            }
            return null;
        }

        /// <summary>
        /// Sets message properties from its headers. Importance is read before X-Priority, so
        /// X-Priority wins: headers "Importance: high" and "X-Priority: 5" give Low. X-Priority 1
        /// maps to High and 5 to Low, and other values leave the importance unchanged. HeaderDate
        /// is filled only if it is empty. The raw headers are rebuilt at the end.
        /// </summary>
        private void PopulatePropsFromHeaders(MailMessage msg)
        {
            if (msg != null && msg.Headers != null)
            {
                var messageHeaders = msg.Headers.ToDictionary(false);

                if (messageHeaders.ContainsKey("Importance")) {
                    var headerValue = messageHeaders["Importance"];
                    if (headerValue != null) {
                        if (headerValue.Equals("low", StringComparison.OrdinalIgnoreCase)) {
                            msg.Importance = MessageImportance.Low;
                        }
                        else if (headerValue.Equals("high", StringComparison.OrdinalIgnoreCase)) {
                            msg.Importance = MessageImportance.High;
                        }
                    }
                }

                if (messageHeaders.ContainsKey("X-Priority")) {
                    var headerValue = messageHeaders["X-Priority"];
                    int xPriority;
                    if (headerValue != null) {
                        if (Int32.TryParse(headerValue, out xPriority)) {
                            if (xPriority == 1) {
                                msg.Importance = MessageImportance.High;
                            }
                            else if (xPriority == 5) {
                                msg.Importance = MessageImportance.Low;
                            }
                        }
                    }
                }

                if (messageHeaders.ContainsKey("Thread-Index")) {
                    msg.ConversationThreadId = messageHeaders["Thread-Index"];
                }

                if (messageHeaders.ContainsKey("Return-Receipt-To")) {
                    var headerValue = messageHeaders["Return-Receipt-To"];
                    if (!string.IsNullOrEmpty(headerValue)) {
                        msg.RequestDeliveryReportTo = headerValue;
                    }
                }

                if (messageHeaders.ContainsKey("Disposition-Notification-To")) {
                    var headerValue = messageHeaders["Disposition-Notification-To"];
                    if (!string.IsNullOrEmpty(headerValue)) {
                        msg.RequestReadReceiptTo = headerValue;
                    }
                }

                if (string.IsNullOrEmpty(msg.HeaderDate)) {
                    if (messageHeaders.ContainsKey("date")) {
                        var headerValue = messageHeaders["date"];
                        if (!string.IsNullOrEmpty(headerValue)) {
                            msg.HeaderDate = headerValue;
                        }
                    }
                }

                if (messageHeaders.ContainsKey("x-mc-isccm"))
                {
                    msg.IsSecureMessage = true;
                }

                // Scans AllHeaders rather than the dictionary, matching the impersonation header
                // name as a case-insensitive prefix. "suspicious" anywhere in the value sets
                // IsSuspicious, and the substring "external=true" in any case sets IsExternal.
                foreach (var header in msg.AllHeaders) {
                    var key = header.Key;
                    var value = header.Value;
                    if (key != null && value != null && key.ToLowerInvariant().StartsWith("X-Evrania-Impersonation-Protect".ToLowerInvariant())) {
                        if (value.ToLowerInvariant().Contains("suspicious")) {
                            msg.IsSuspicious = true;
                        }
                        if (value.Trim().ToLowerInvariant().Contains("external=" + bool.TrueString.ToLowerInvariant())) {
                            msg.IsExternal = true;
                        }
                    }
                }

                msg.RebuildRawHeaders();
            }
        }

        /// <summary>
        /// Adds send-option headers, mirroring what PopulatePropsFromHeaders reads. High writes
        /// Importance "high" and X-Priority "1", and Low writes "low" and "5". Added values
        /// overwrite entries with the same key. When no option is set, the original collection is
        /// returned unchanged, even if it is null.
        /// </summary>
        private NameValueCollection PopulateHeadersBeforeSend(NameValueCollection headers, MessageImportance importance, string conversationThreadId,string requestDeliveryReportTo, string requestReadReceiptTo)
        {
            if (importance != MessageImportance.Normal || !string.IsNullOrEmpty(requestDeliveryReportTo) || !string.IsNullOrEmpty(requestReadReceiptTo) || !string.IsNullOrEmpty(conversationThreadId)) {
                // A null collection starts an empty dictionary, so a new collection is returned
                // whenever any option is present.
                var newHeaders = headers != null ?  headers.ToDictionary(false) : new Dictionary<string,string>();

                if (importance != MessageImportance.Normal) {
                    if (this._log.IsDebugEnabled) {
                        this._log.Debug("{0}: Adding MessageImportance header.", "SEND");
                    }
                    if (importance == MessageImportance.High) {
                        newHeaders["Importance"] = "high";
                        newHeaders["X-Priority"] = "1";
                    }
                    else if (importance == MessageImportance.Low) {
                        newHeaders["Importance"] = "low";
                        newHeaders["X-Priority"] = "5";
                    }
                }

                if (!string.IsNullOrEmpty(conversationThreadId)) {
                    if (this._log.IsDebugEnabled) {
                        this._log.Debug("{0}: Adding ConversationThreadId header.", "SEND");
                    }
                    newHeaders["Thread-Index"] = conversationThreadId;
                }

                if (!string.IsNullOrEmpty(requestDeliveryReportTo)) {
                    if (this._log.IsDebugEnabled) {
                        this._log.Debug("{0}: Adding RequestDeliveryReportTo header.", "SEND");
                    }
                    newHeaders["Return-Receipt-To"] = requestDeliveryReportTo;
                }

                if (!string.IsNullOrEmpty(requestReadReceiptTo)) {
                    if (this._log.IsDebugEnabled) {
                        this._log.Debug("{0}: Adding RequestReadReceiptTo header.", "SEND");
                    }
                    newHeaders["Disposition-Notification-To"] = requestReadReceiptTo;
                }

                return newHeaders.ToNameValueCollection();
            }

            return headers;
        }
    }
}
