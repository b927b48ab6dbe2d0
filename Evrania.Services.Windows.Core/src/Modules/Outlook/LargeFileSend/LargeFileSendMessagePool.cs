/*
 * Moves large-file mail messages through four stages: a FIFO queue, per-message background upload
 * threads (at most MaxThreads running), a single commit thread that polls uploaded messages until
 * the server reports them sent, and a cancelled list for user-cancelled or retry-exhausted
 * messages. Each stage is a concurrent collection keyed by the message's RepositoryId, and moves
 * between stages take _queueLock so the status snapshots don't see a message half-moved. Message
 * state is persisted through the per-session repository, so Load can rebuild the queue and
 * cancelled list after a restart. The order of use is: construct, Load, then QueueMessage for new
 * messages. An upload thread's finally block decides the next stage. Progress and stage changes
 * reach the connected client through SendEvent.
 */
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application.Repositories;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Interfaces.Faults;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.LargeFileSend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Collections.Concurrent;
using FaultReason = Evrania.Services.Windows.Interfaces.Faults.McFault.FaultReason;

namespace Evrania.Services.Windows.Core.Modules.Outlook.LargeFileSend
{
    class LargeFileSendMessagePool : ILargeFileSendMessagePool
    {
        readonly ILog _log = LogFactory.GetLogger<LargeFileSendMessagePool>();

        IMsoService _msoService;
        /// <summary>
        /// Messages waiting for a free upload thread, taken in arrival order by UploadNextMessage.
        /// </summary>
        readonly ConcurrentQueue<ILargeFileMessage> _queuedMessages = new ConcurrentQueue<ILargeFileMessage>();
        /// <summary>
        /// Messages currently uploading. The entry is paired with the _uploadThreads entry of the
        /// same RepositoryId.
        /// </summary>
        readonly ConcurrentDictionary<long, ILargeFileMessage> _uploadMessages = new ConcurrentDictionary<long, ILargeFileMessage>();
        /// <summary>
        /// Upload threads by RepositoryId. Its Count is what UploadNextMessage compares against
        /// MaxThreads, so a slot frees only when the entry is removed.
        /// </summary>
        readonly ConcurrentDictionary<long, Thread> _uploadThreads = new ConcurrentDictionary<long, Thread>();
        /// <summary>
        /// Fully uploaded messages that the commit thread polls each pass until they are sent,
        /// cancelled or out of retries.
        /// </summary>
        readonly ConcurrentDictionary<long, ILargeFileMessage> _commitMessages = new ConcurrentDictionary<long, ILargeFileMessage>();
        /// <summary>
        /// Cancelled or retry-exhausted messages, held until RequeueMessage or DeleteMessage takes
        /// them out.
        /// </summary>
        readonly ConcurrentDictionary<long, ILargeFileMessage> _cancelledMessages = new ConcurrentDictionary<long, ILargeFileMessage>();
        readonly ClientSessionId _clientSessionId;
        int _clientProcessId;
        /// <summary>
        /// Set at the end of every upload thread so WaitForActiveSendsToComplete wakes before its
        /// one-second timeout.
        /// </summary>
        readonly AutoResetEvent _uploadCompletedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Lets StartCommitThread wake a commit thread that is sleeping out
        /// StatusCheckIntervalSeconds, so a newly added message is checked at once.
        /// </summary>
        readonly AutoResetEvent _runNextCommitCheckEvent = new AutoResetEvent(false);
        readonly ILargeFileSendRepository _lfsRepository;
        /// <summary>
        /// While false, UploadNextMessage starts no threads and queued messages stay queued.
        /// Uploads already running are not affected.
        /// </summary>
        bool _enabled = true;
        /// <summary>
        /// Guards multi-collection moves and the status snapshots; the concurrent collections alone
        /// don't make a move between two of them atomic.
        /// </summary>
        readonly object _queueLock = new object();
        /// <summary>
        /// Null whenever no commit thread is running. It is read and cleared under _queueLock.
        /// </summary>
        Thread _commitThread = null;

        #region Queue and Lists manipulation methods

        private void AddToQueue(ILargeFileMessage message)
        {
            // Subscribed before queuing so chunk progress during the later upload is forwarded as
            // Uploading events.
            message.ChunkUploaded += Message_ChunkUploaded;
            message.Queue(_lfsRepository);
            _queuedMessages.Enqueue(message);
        }

        private ILargeFileMessage GetNextMessageFromQueue()
        {
            // Returns null when another thread emptied the queue between the caller's Count check
            // and this call.
            return _queuedMessages.TryDequeue(out var result) ? result : null;
        }

        /// <summary>
        /// Tidies up the Upload event handler and resets and send attempts
        /// </summary>
        /// <param name="message"></param>
        private void ResetMessage(ILargeFileMessage message)
        {
            message.ResetSendAttempts();
            message.ChunkUploaded -= Message_ChunkUploaded;
        }

        private void AddToCancelledList(ILargeFileMessage message)
        {
            ResetMessage(message);
            // Indexer assignment overwrites any entry with the same id rather than failing on a
            // duplicate.
            _cancelledMessages[message.RepositoryId] = message;
            // Persists the cancelled flag so the message stays out of the upload path in the
            // repository as well as in memory.
            _lfsRepository.MarkAsCancelled(message.RepositoryId, true);
        }
        private ILargeFileMessage RemoveFromCancelledList(long messageId)
        {
            return _cancelledMessages.TryRemove(messageId, out var result) ? result : null;
        }

        private Thread AddToUploadList(ILargeFileMessage message)
        {
            // The thread is created but not started. The caller starts it with an object array
            // holding the message and this thread.
            var uploadThread = new Thread(DoUploadMessageWork) { IsBackground = true, Name = "LargeFileSend " + message.RepositoryId };

            // Registered before Start so the thread count seen by UploadNextMessage's loop already
            // includes it.
            _uploadThreads[message.RepositoryId] = uploadThread;
            _uploadMessages[message.RepositoryId] = message;

            return uploadThread;
        }

        /// <summary>
        /// Adds a message to the committing queue
        /// Once committed this method marks the message as ready for server commit and sending
        /// </summary>
        /// <param name="message"></param>
        private void AddToCommitList(ILargeFileMessage message)
        {
            // Re-queues the message's persisted state before it joins the commit dictionary.
            message.Queue(_lfsRepository);
            _commitMessages[message.RepositoryId] = message;
        }

        private ILargeFileMessage RemoveFromCommitList(ILargeFileMessage message)
        {
            return _commitMessages.TryRemove(message.RepositoryId, out var result) ? result : null;
        }


        private ILargeFileMessage RemoveFromUploadList(ILargeFileMessage message, Thread thread)
        {
            // Both entries are removed by RepositoryId. A missing entry is ignored, and null is
            // returned if the message was not in the upload dictionary.
            _uploadThreads.TryRemove(message.RepositoryId, out _);

            return _uploadMessages.TryRemove(message.RepositoryId, out var result) ? result : null;
        }


        private void StartCommitThread()
        {
            // Only one commit thread runs. Later calls just signal the running thread to re-check
            // immediately.
            if (_commitThread == null)
            {
                _commitThread = new Thread(DoCommitMessageWork) { IsBackground = true, Name = "LFS Commit Thread ID (" + Guid.NewGuid() + ")" };
                _commitThread.Start();
            }
            _runNextCommitCheckEvent.Set();
        }

        private bool HasCommittingMessages()
        {
            lock (_queueLock)
            {
                return _commitMessages.Count > 0;
            }
        }

        private bool HasActiveMessages()
        {
            lock (_queueLock)
            {
                // Both upload dictionaries are checked because their entries for a message are
                // removed by two separate calls.
                return _uploadMessages.Count > 0 || _uploadThreads.Count > 0 || _commitMessages.Count > 0;
            }
        }

        private bool HasActiveOrQueuedMessages()
        {
            lock (_queueLock)
            {
                // Adds the queue to the active check. This is used by CanDispose and
                // WaitForQueuedSendsToComplete to mean "nothing left to do".
                return _uploadMessages.Count > 0 || _uploadThreads.Count > 0 || _commitMessages.Count > 0 || _queuedMessages.Count > 0;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// startEnabled = false keeps uploads from starting until Enabled is set. No stored
        /// messages are read until Load is called.
        /// </summary>
        public LargeFileSendMessagePool(IMsoService msoService, IPersistence persistence, ClientSessionId clientSessionId, int clientProcessId, int maxThreads, int maxResendAttempts, bool startEnabled = true)
        {
            _msoService = msoService;
            _clientSessionId = clientSessionId;
            _clientProcessId = clientProcessId;
            _enabled = startEnabled;
            MaxThreads = maxThreads;
            MaxResendAttempts = maxResendAttempts;
            StatusCheckIntervalSeconds = 60;
            // The repository is scoped to this client session, and every persisted state change in
            // this class goes through it.
            _lfsRepository = new LargeFileSendRepository(clientSessionId, persistence);
            RefreshLfsPackage();
        }

        /// <summary>
        /// Replaces the service and process id used by later Send calls. Because of +=, calling
        /// this twice with the same handler subscribes it twice.
        /// </summary>
        public void ConnectClient(IMsoService msoService, EventHandler<LfsEventArgs> completionHandler, int clientProcessId)
        {
            _msoService = msoService;
            _clientProcessId = clientProcessId;
            SendEvent += completionHandler;
        }

        public void DisconnectClient()
        {
            // Drops every subscriber. Events raised while disconnected are simply not delivered.
            SendEvent = null;
        }

        public string LfsPackage { get; private set; }

        public void RefreshLfsPackage()
        {
            // Stays "Unknown" when there is no repository, no environment or an empty option set.
            LfsPackage = "Unknown";

            if (_lfsRepository != null)
            {
                var env = _lfsRepository.GetUserEnvironment();

                if (env != null && env.RawOptions != null && env.RawOptions.Count > 0)
                {
                    // StringMap reads a missing key as null, so options without this key give a
                    // null package; it is only read when at least one option exists.
                    LfsPackage = env.RawOptions["LargeFileSend.Package"];
                }
            }
        }

        public bool Enabled
        {
            get => _enabled;
            // Setting true immediately starts queued uploads up to MaxThreads. Setting false stops
            // only new starts; PauseAllUploads is what aborts running ones.
            set
            {
                _enabled = value;
                if (_enabled)
                {
                    UploadNextMessage();
                }
            }
        }

        public int StatusCheckIntervalSeconds { get; set; }

        public int MaxThreads { get; private set; }

        public int MaxResendAttempts { get; private set; }

        public event EventHandler<LfsEventArgs> SendEvent;

        public void Load()
        {
            // The caller's enabled state is restored in finally, so Load never leaves uploads
            // switched on or off as a side effect.
            var isEnabled = Enabled;
            try
            {
                // turn off upload-processing while we load any messages
                Enabled = false;

                // load any unsent messages from last time, and add to the queue
                var messages = _lfsRepository.LoadUnsentMessages();
                // Cancelled messages go straight to the cancelled list; everything else re-enters
                // the queue from the start of the upload path.
                foreach (var message in messages)
                {
                    if (message.Cancelled)
                    {
                        AddToCancelledList(message);
                    }
                    else
                    {
                        AddToQueue(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. Messages added before the failure stay in their
                // lists.
                _log.Error($"{nameof(LargeFileSendMessagePool)}.Load : ", ex);
            }
            finally
            {
                Enabled = isEnabled;
            }

            // When the pool was enabled, restoring Enabled has already started uploads; this call
            // then starts nothing extra. When it was disabled, the _enabled check stops it here.
            UploadNextMessage();
        }

        public LfsMessageUploadStatus[] GetActiveSends()
        {
            lock (_queueLock)
            {
                // Snapshot taken under _queueLock. Active entries report GetStatus(true), while
                // queued and cancelled ones use GetStatus(false).
                var result = new List<LfsMessageUploadStatus>(_uploadMessages.Count + _commitMessages.Count);

                result.AddRange(_uploadMessages.Values.Select(message => message.GetStatus(true)));
                result.AddRange(_commitMessages.Values.Select(message => message.GetStatus(true)));

                return result.ToArray();
            }
        }

        public LfsMessageUploadStatus[] GetQueuedSends()
        {
            lock (_queueLock)
            {
                var result = new List<LfsMessageUploadStatus>(_queuedMessages.Count);
                result.AddRange(_queuedMessages.Select(message => message.GetStatus(false)));

                return result.ToArray();
            }
        }

        public LfsMessageUploadStatus[] GetCancelledSends()
        {
            lock (_queueLock)
            {
                var result = new List<LfsMessageUploadStatus>(_cancelledMessages.Count);
                result.AddRange(_cancelledMessages.Values.Select(message => message.GetStatus(false)));

                return result.ToArray();
            }
        }

        public void PauseAllUploads()
        {
            // Stopping new starts first stops the finishing threads' own UploadNextMessage calls
            // from launching replacements.
            _log.Info($"LFS: PauseAllUploads, aborting {_uploadThreads.Count} active uploads");

            // Stop any other uploads from starting in the background
            Enabled = false;

            // abort any active uploads - saving the detail and putting them back as a queued item so we can resume
            try
            {
                foreach (var uploadThread in _uploadThreads)
                {
                    var thread = uploadThread.Value;
                    // Interrupt breaks a thread out of a blocking wait or sleep so the following
                    // Abort can take effect sooner.
                    thread.Interrupt();
                    // The ClientConnectionTimeout abort state makes DoUploadMessageWork reset the
                    // message's attempts. Its finally then finds the message neither sent,
                    // uploaded nor cancelled, with zero attempts, so it requeues it for
                    // ResumeAllUploads.
                    thread.Abort(FaultReason.ClientConnectionTimeout);
                    if (thread.IsAlive)
                    {
                        // Waits at most 10 seconds per thread. A thread that outlasts this is left
                        // running.
                        thread.Join(10000);
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: Pause All Uploads Failed. {1}", "LFS", ex);
            }
        }

        /// <summary>
        /// Looks for the message in the upload stage first, then in the commit stage, then in the
        /// queue. It returns false only when none of them holds the id, which includes messages
        /// already in the cancelled list. It returns true if an exception is caught.
        /// </summary>
        public bool CancelUpload(long messageId)
        {
            try
            {
                if (_uploadThreads.TryGetValue(messageId, out var thread) && _uploadMessages.TryGetValue(messageId, out var message))
                {
                    // threaded upload, just cancel and block until thread has completed
                    thread.Abort(FaultReason.UserCancelled);
                    if (!thread.Join(10000) && _log.IsErrorEnabled)
                    {
                        _log.Error("LFS: CancelUpload, thread did not abort within the timeout.  Message Id = " + messageId);
                    }
                    SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Cancelled));
                    return true;

                }
                if (_commitMessages.TryGetValue(messageId, out message))
                {
                    // this is a commit-thread message, so cancel it and move it to the cancelled list
                    message.Cancel();
                    _log.Info("LFS: DoCommitMessageWork - Send = USER CANCELLED");
                    MoveCommittingMessageToCancelledList(message);
                    SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Cancelled));
                    return true;
                }
                // remove the message from the queue
                return RemoveFromQueue(messageId);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("LFS: CancelUpload failed, message ID = " + messageId, ex);
                return true;
            }
        }

        private void MoveUploadMessageToCancelledList(ILargeFileMessage message, Thread thread)
        {
            // Removal and insertion happen under one lock so snapshots never show the message in
            // both stages or in neither.
            lock (_queueLock)
            {
                RemoveFromUploadList(message, thread);
                AddToCancelledList(message);
            }
        }

        private void MoveUploadedMessageToCommitList(ILargeFileMessage message, Thread thread)
        {
            lock (_queueLock)
            {
                RemoveFromUploadList(message, thread);
                AddToCommitList(message);
                // Called inside the lock, so a commit thread that is just exiting sees the new
                // message when it re-checks under the same lock.
                StartCommitThread();
            }
        }

        private void MoveCommittingMessageToCancelledList(ILargeFileMessage message)
        {
            lock (_queueLock)
            {
                RemoveFromCommitList(message);
                AddToCancelledList(message);
            }
        }

        /// <summary>
        /// Returns false only when the id is not in the cancelled list. A failure while requeuing
        /// still returns true, after putting the message back and raising Failed.
        /// </summary>
        private bool RequeueCancelledMessage(long id)
        {
            lock (_queueLock)
            {
                var message = RemoveFromCancelledList(id);
                if (message == null)
                {
                    return false;
                }

                try
                {
                    // A message that already finished uploading skips re-upload and goes straight
                    // to the commit stage.
                    if (message.Uploaded)
                    {
                        AddToCommitList(message);
                        StartCommitThread();
                    }
                    else
                    {
                        AddToQueue(message);
                        SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Queued));
                    }
                    // Runs after the stage move so a failed move leaves the persisted cancelled
                    // flag set.
                    _lfsRepository.MarkAsCancelled(message.RepositoryId, false);
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("LFS: RequeueCancelledMessage FAILED.", ex);
                    AddToCancelledList(message);
                    SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Failed));
                }
            }
            // Called outside the lock. It takes _queueLock itself for each dequeue.
            UploadNextMessage();

            return true;
        }

        private void DoDeleteCancelledMessageWork(object oMessage)
        {
            // Runs on a background thread started by DeleteMessage, so the Deleted event is raised
            // on that thread.
            var message = (ILargeFileMessage)oMessage;
            _lfsRepository.DeleteMessage(message.RepositoryId);

            SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Deleted));
        }

        private void RequeueUploadMessage(ILargeFileMessage outgoingMessage, Thread thread)
        {
            lock (_queueLock)
            {
                RemoveFromUploadList(outgoingMessage, thread);
                // Requeued to the tail, behind every message queued meanwhile.
                AddToQueue(outgoingMessage);
            }
        }

        /// <summary>
        /// ConcurrentQueue has no remove-by-id, so the whole queue is drained and every other
        /// message is re-added in its original order. For example, with queue [5, 7, 9] and id 7,
        /// message 7 is cancelled and [5, 9] is rebuilt. The method returns false for an empty
        /// queue or an unknown id.
        /// </summary>
        private bool RemoveFromQueue(long id)
        {
            var ret = false;

            if (_queuedMessages.Count > 0)
            {
                var wasEnabled = Enabled;
                // Uploads are switched off during the rebuild so UploadNextMessage cannot dequeue
                // from the half-empty queue. Restoring a true state restarts uploads.
                Enabled = false;

                lock (_queueLock)
                {
                    IList<ILargeFileMessage> resultsList = new List<ILargeFileMessage>(_queuedMessages.Count - 1);
                    while (_queuedMessages.TryDequeue(out var message))
                    {
                        if (message.RepositoryId == id)
                        {
                            message.Cancel();
                            AddToCancelledList(message);
                            SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Cancelled));
                            ret = true;
                        }
                        else
                        {
                            resultsList.Add(message);
                        }
                    }
                    foreach (var message in resultsList)
                    {
                        AddToQueue(message);
                    }
                }
                Enabled = wasEnabled;
            }

            return ret;
        }

        private void UploadNextMessage()
        {
            // Take the next waiting message, add it to the upload dictionary and start its upload
            while (_enabled && _queuedMessages.Count > 0 && _uploadThreads.Count < MaxThreads)
            {
                // The dequeue and thread registration share the lock, so concurrent callers cannot
                // both claim the same free slot through lock holders.
                lock (_queueLock)
                {
                    var message = GetNextMessageFromQueue();

                    if (message != null)
                    {
                        var uploadThread = AddToUploadList(message);
                        uploadThread.Start(new object[] { message, uploadThread });
                    }
                }
            }
        }

        /// <summary>
        /// The try and catch blocks only set the message's state (cancelled, reset, failed). The
        /// finally block reads that state to choose the next stage, so a new catch branch must
        /// leave the message in a state that one of those routes handles.
        /// </summary>
        private void DoUploadMessageWork(object workerData)
        {
            var passedData = (object[])workerData;
            var message = (ILargeFileMessage)passedData[0];
            var thread = (Thread)passedData[1];
            try
            {
                SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Sending));

                message.Send(_msoService, _clientSessionId, _clientProcessId, _lfsRepository, LfsPackage);
            }
            catch (ThreadAbortException ex)
            {
                // if the thread was aborted because it was cancelled, don't reset the message or requeue it
                // otherwise go through the usual cancellation/retry handling
                if (ex.ExceptionState != null)
                {
                    // The exception state is the FaultReason passed to Abort by CancelUpload,
                    // PauseAllUploads or Close. A null state comes from an abort raised elsewhere
                    // and is treated as a failure.
                    var faultReason = (FaultReason)ex.ExceptionState;
                    if (faultReason == FaultReason.UserCancelled)
                    {
                        message.Cancel();
                    }
                    else
                    {
                        // thread was aborted due to connectivity, the upload will be retried once connection is restored
                        ResetMessage(message);
                    }
                }
                else
                {
                    message.Fail(ex.Message, LfsStateCodeType.SoapClientError);
                    _log.Error("LFS: DoUploadMessageWork - Send = EXCEPTION", ex);
                }
                // Without ResetAbort the abort is re-raised at the end of this catch block and the
                // exception leaves the thread method.
                Thread.ResetAbort();
            }
            catch (FaultException<McFault> ex)
            {
                // Send can surface a cancel or disconnect as a server fault instead of an abort,
                // so the same two reasons are handled here.
                var faultReason = ex.Detail.Reason;
                if (faultReason == FaultReason.UserCancelled)
                {
                    message.Cancel();
                    // The check is needed because ResetAbort throws ThreadStateException when no
                    // abort was requested on this thread.
                    if ((Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
                        Thread.ResetAbort();
                }
                else if (faultReason == FaultReason.ClientConnectionTimeout)
                {
                    ResetMessage(message);
                    if ((Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
                        Thread.ResetAbort();
                }
                else
                {
                    _log.Error("LFS: DoUploadMessageWork - Send = COMMS EXCEPTION", ex);
                    message.Fail("Communication Error", LfsStateCodeType.ChunkCommunicationError);
                }
            }
            catch (Exception ex)
            {
                message.Fail(ex.Message, LfsStateCodeType.ChunkGeneralError);
                _log.Error("LFS: DoUploadMessageWork - Send = EXCEPTION", ex);
            }
            finally
            {
                // The branch order matters: sent, then uploaded and not failed, then cancelled or
                // out of retries, else requeue. With MaxResendAttempts = 2, SendAttempts of 1 or 2
                // requeue the message, while 3 moves it to the cancelled list with a Failed event.
                // The log shows "attempt 3 of 3".
                if (message.Sent)
                {   //  SEND COMPLETE
                    _log.Info("LFS: DoUploadMessageWork - Send = COMPLETED SUCCESSFULLY");
                    // A sent message leaves all tracking. It is not added to any other stage.
                    RemoveFromUploadList(message, thread);
                    SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Sent));
                }
                else if (message.Uploaded && !message.Failed)
                {
                    _log.Info("LFS: DoUploadMessageWork - Send = UPLOADED");
                    // Upload completed - now needs committing
                    MoveUploadedMessageToCommitList(message, thread);
                }
                else if (message.Cancelled || message.SendAttempts > MaxResendAttempts)
                {
                    _log.Info("LFS: DoUploadMessageWork - Send = " + (message.Cancelled ? "USER CANCELLED" : "FAILED"));
                    MoveUploadMessageToCancelledList(message, thread);
                    SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, message.Cancelled ? LfsEventType.Cancelled : LfsEventType.Failed));
                }
                else
                {
                    _log.Info(string.Format("LFS: DoUploadMessageWork - Send = UNSUCCESSFUL (attempt {0} of {1})", message.SendAttempts,
                        MaxResendAttempts + 1));
                    RequeueUploadMessage(message, thread);
                    SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Queued));
                }

                // process any upload threads waiting in the background
                _uploadCompletedEvent.Set();
                UploadNextMessage();
            }
        }

        /// <summary>
        /// Each pass calls Send on every committing message. Send advances its commit or send state
        /// at the server, and the result decides the message's route. A Committed or
        /// still-committing message stays for the next pass. A Failed one stays and is retried
        /// until SendAttempts exceeds MaxResendAttempts.
        /// </summary>
        private void DoCommitMessageWork()
        {
            // Process any messages that need to be committed then processed at the server
            // NOTE - messages are managed in a separate dictionary to the uploads
            while (_commitMessages.Count > 0)
            {
                if (_log.IsInfoEnabled)
                {
                    _log.Info($"LFS: DoCommitMessageWork - Checking commit/send status for {_commitMessages.Count} messages");
                }

                // Enumerating a ConcurrentDictionary while entries are removed does not throw, so
                // messages can leave during the pass.
                foreach (var commitMessage in _commitMessages)
                {
                    var message = commitMessage.Value;
                    try
                    {
                        message.Send(_msoService, _clientSessionId, _clientProcessId, _lfsRepository, LfsPackage);
                    }
                    catch (CommunicationException ex)
                    {
                        message.Fail("Communication Error", LfsStateCodeType.ChunkCommunicationError);
                        if (_log.IsErrorEnabled) _log.Error("LFS: DoUploadMessageWork - Send = EXCEPTION", ex);
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled) _log.Error("LFS: DoCommitMessageWork - Send = EXCEPTION", ex);
                    }

                    if (message.Sent)
                    {   //  SEND COMPLETE
                        if (_log.IsInfoEnabled)
                        {
                            _log.Info("LFS: DoCommitMessageWork - Send = COMPLETED SUCCESSFULLY");
                        }

                        SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Sent));
                        RemoveFromCommitList(message);
                    }
                    else if (message.Committed)
                    {   // Upload commited - now needs to be fully sent
                        if (_log.IsInfoEnabled)
                        {
                            _log.Info("LFS: DoCommitMessageWork - Send = COMMITTED (now sending)");
                        }
                    }
                    else if (message.Cancelled)
                    {   // CANCELLED OR FAILED
                        if (_log.IsInfoEnabled)
                        {
                            _log.Info("LFS: DoCommitMessageWork - Send = USER CANCELLED");
                        }
                        MoveCommittingMessageToCancelledList(message);

                        SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Cancelled));

                    }
                    else if (message.Failed)
                    {
                        if (_log.IsInfoEnabled)
                        {
                            _log.Info($"LFS: DoCommitMessageWork - Send = UNSUCCESSFUL (attempt {message.SendAttempts} of {MaxResendAttempts + 1})");
                        }

                        if (message.SendAttempts > MaxResendAttempts)
                        {

                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("LFS: DoCommitMessageWork - Send = FAILED, {0}", message.StatusText);
                            }

                            MoveCommittingMessageToCancelledList(message);

                            SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Failed));

                        }
                    }
                    else if (_log.IsInfoEnabled)
                    {
                        _log.Info("LFS: DoCommitMessageWork - Send = STILL COMMITTING");
                    }
                }
                if (_commitMessages.Count > 0)
                {
                    // Sleeps for the status interval unless StartCommitThread signals early. The
                    // default interval of 60 seconds is set in the constructor.
                    _runNextCommitCheckEvent.WaitOne(TimeSpan.FromSeconds(StatusCheckIntervalSeconds));
                }
            }
            // A message added after the loop ended would find _commitThread still set and only
            // signal it. The re-check under the lock starts a fresh thread for it.
            lock (_queueLock)
            {
                _commitThread = null;
                if (_commitMessages.Count > 0)
                {
                    StartCommitThread();
                }
            }
        }

        public void Close()
        {
            // The UserCancelled state sends each aborted upload to the cancelled list rather than
            // back to the queue.
            foreach (var uploadThread in _uploadThreads)
            {
                var tread = uploadThread.Value;
                tread.Abort(FaultReason.UserCancelled);
            }

            // With the default timeout this waits until no upload or commit work remains, which
            // includes commit messages still being polled.
            WaitForActiveSendsToComplete();

            _uploadThreads.Clear();
        }
        #endregion

        #region LargeFileSend Events
        private void Message_ChunkUploaded(object sender, EventArgs e)
        {
            if (sender is ILargeFileMessage message)
            {
                if (SendEvent != null)
                {
                    // Integer percentage. For example, 3 of 8 chunks gives 300 / 8 = 37, and zero
                    // total chunks reports 0.
                    var percentComplete = message.TotalChunks > 0 ? message.CompletedChunks * 100 / message.TotalChunks : 0;
                    SendEvent.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Uploading, percentComplete));
                }
            }
        }
        #endregion

        #region Public management interface methods

        public bool RequeueMessage(long id)
        {
            // only really applies to cancelled messages - which are in a separate dictionary to the active messages
            return RequeueCancelledMessage(id);
        }

        /// <summary>
        /// Only cancelled messages can be deleted. Any other id is a no-op. The repository delete
        /// runs on a background thread so the caller doesn't block.
        /// </summary>
        public void DeleteMessage(long id)
        {
            ILargeFileMessage message = null;

            lock (_queueLock)
            {
                // only really applies to cancelled messages - which are in a separate dictionary to the active messages
                message = RemoveFromCancelledList(id);

                if (message == null)
                {
                    return;
                }
            }
            var backgroundThread = new Thread(DoDeleteCancelledMessageWork) { IsBackground = true, Name = "DeleteMessage " + id };
            backgroundThread.Start(message);
        }

        public void WaitForActiveSendsToComplete(int timeoutSeconds = int.MaxValue)
        {
            // Each iteration waits at most one second, and less when an upload thread finishes.
            // timeoutSeconds therefore roughly bounds the wait in seconds. Commit-stage
            // completions don't signal the event, so they are seen only on the one-second wakeups.
            for (int i = 0; i < timeoutSeconds && HasActiveMessages(); i++)
            {
                _uploadCompletedEvent.WaitOne(TimeSpan.FromSeconds(1));
            }
        }

        public void WaitForQueuedSendsToComplete(int timeoutSeconds = int.MaxValue)
        {
            if (!Enabled)
            {
                Enabled = true;
            }

            // The timeout applies to each round, and rounds repeat while anything is active or
            // queued, so the total wait can exceed timeoutSeconds.
            do
            {
                WaitForActiveSendsToComplete(timeoutSeconds);
            } while (HasActiveOrQueuedMessages());
        }

        public bool CanDispose => !HasActiveOrQueuedMessages();

        public void ResumeAllUploads()
        {
            if (_log.IsInfoEnabled)
                _log.Info($"{"LFS"}: Resuming all uploads {_uploadThreads.Count} active uploads");

            // Starts queued uploads, including those PauseAllUploads put back in the queue.
            Enabled = true;
        }
        public void ResumeUpload(long messageId)
        {
        }

        public void PrioritiseUpload(long messageId)
        {
        }

        public long QueueMessage(ILargeFileMessage message)
        {
            // Persisted before queuing, and RepositoryId is read only afterwards for the event and
            // the return value.
            message.Save(_lfsRepository);
            AddToQueue(message);

            SendEvent?.Invoke(this, new LfsEventArgs(message.RepositoryId, message.MailItemEntryId, message.Subject, LfsEventType.Saved));

            UploadNextMessage();

            return message.RepositoryId;
        }

        public bool TryGetMessageSentDate(string mailItemEntryId, out DateTime? sentDate)
        {
            // Reads persisted data, so it can answer for messages this pool no longer tracks in
            // memory.
            return _lfsRepository.TryGetMessageSentDate(mailItemEntryId, out sentDate);

        }

        public ILargeFileMessage RetrieveMessage(long id)
        {
            // Loads the message from the repository instead of returning the instance held in this
            // pool's collections.
            return _lfsRepository.RetrieveMessage(id);
        }
        #endregion
    }
}
