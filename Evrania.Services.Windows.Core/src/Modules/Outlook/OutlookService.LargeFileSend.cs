namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evrania.Services.Windows.Core.Application.Repositories;
    using Evrania.Services.Windows.Core.Modules.Outlook.LargeFileSend;
    using Evrania.Services.Windows.Core.Modules.Outlook.Notifications;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Model.LargeFileSend;

    using MailAddress = Evrania.Services.Windows.Interfaces.Data.MailAddress;

    /// <summary>
    /// Large file send: messages are queued in the session's message pool, which uploads, commits
    /// and sends them in the background and reports its events to the add-in.
    /// </summary>
    internal partial class OutlookService
    {
        private bool _messagePoolConnected;

        /// <summary>
        /// The session's message pool. The first use on this connection creates it, or connects
        /// this connection to the one the session already has.
        /// </summary>
        private ILargeFileSendMessagePool MessagePool
        {
            get
            {
                var sessionId = SessionId;
                EnsureMessagePool(sessionId);
                return LargeFileSendManager.Instance.GetMessagePool(sessionId);
            }
        }

        private void EnsureMessagePool(ClientSessionId sessionId)
        {
            lock (_sync)
            {
                if (!_messagePoolConnected)
                {
                    LargeFileSendManager.Instance.CreateMessagePool(_msoService, _persistence, sessionId, sessionId.ClientProcessId, OnLargeFileSendEvent,
                        Config.Read(KnownSetting.LargeFileSendEnableQueuesOnStartup));
                    _messagePoolConnected = true;
                }
            }
        }

        /// <summary>
        /// Stops the session's uploads when its connection closes.
        /// </summary>
        private void DisconnectMessagePool(ClientSessionId sessionId)
        {
            if (_messagePoolConnected)
            {
                LargeFileSendManager.Instance.DisconnectClientFromMessagePool(sessionId);
                _messagePoolConnected = false;
            }
        }

        private void OnLargeFileSendEvent(object sender, LfsEventArgs e)
        {
            var notifications = _notifications;
            var handler = notifications == null ? null : notifications.Get<NotificationLargeFileSend>();
            if (handler != null)
            {
                handler.Send(e);
            }
        }

        /// <summary>
        /// Queues the message and returns its id in the session's store.
        /// </summary>
        public long SendLargeFilesMail(string subject, MailAddress from, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, StringMap extraHeaders, string body, BodyType bodyType, IEnumerable<LargeFileAttachmentInfo> attachments, string mailItemEntryId, LfsMetaData metaData)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: SendLargeFilesMail, subject: [{1}], entry id: {2}", "LFS", subject, mailItemEntryId);

            var message = new LargeFileMessage(from, subject, to, cc, bcc, extraHeaders == null ? null : extraHeaders.ToNameValueCollection(), body, bodyType,
                attachments.Select(a => (ILargeFileAttachment)new LargeFileAttachment(a)).ToList(), mailItemEntryId, metaData);

            return MessagePool.QueueMessage(message);
        }

        public bool ResendLargeFilesMail(long id)
        {
            return MessagePool.RequeueMessage(id);
        }

        public bool CancelLargeFilesMail(long id)
        {
            return MessagePool.CancelUpload(id);
        }

        public void DeleteLargeFilesMail(long id)
        {
            MessagePool.DeleteMessage(id);
        }

        public bool RetrieveLargeFilesMail(long id, out string subject, out IEnumerable<MailAddress> to, out IEnumerable<MailAddress> cc, out IEnumerable<MailAddress> bcc, out string body, out BodyType bodyType, out IEnumerable<LargeFileAttachmentInfo> attachments, out LfsMetaData metaData)
        {
            var message = new LargeFileSendRepository(SessionId, _persistence).RetrieveMessage(id);
            if (message == null)
            {
                subject = body = null;
                to = cc = bcc = null;
                bodyType = default(BodyType);
                attachments = null;
                metaData = null;
                return false;
            }

            subject = message.Subject;
            to = message.To;
            cc = message.Cc;
            bcc = message.Bcc;
            body = message.Body;
            bodyType = message.BodyType;
            attachments = message.Attachments == null ? null : message.Attachments.Select(a => a.Info).ToList();
            metaData = message.MetaData;
            return true;
        }

        public bool TryGetMessageSentDate(string mailItemEntryId, out DateTime? sentDate)
        {
            return new LargeFileSendRepository(SessionId, _persistence).TryGetMessageSentDate(mailItemEntryId, out sentDate);
        }

        public IEnumerable<LfsMessageUploadStatus> GetActiveUploads()
        {
            return MessagePool.GetActiveSends();
        }

        public IEnumerable<LfsMessageUploadStatus> GetQueuedUploads()
        {
            return MessagePool.GetQueuedSends();
        }

        /// <summary>
        /// Failed sends end in the pool's cancelled list, with the ones the user cancelled.
        /// </summary>
        public IEnumerable<LfsMessageUploadStatus> GetFailedUploads()
        {
            return MessagePool.GetCancelledSends();
        }

        /// <summary>
        /// Resumes the queue, or pauses it: active uploads are stopped and queued again.
        /// </summary>
        public void EnableLfsMessageQueue(bool enable)
        {
            if (enable)
            {
                MessagePool.ResumeAllUploads();
            }
            else
            {
                MessagePool.PauseAllUploads();
            }
        }

        public bool IsLfsMessageQueueEnable()
        {
            return LargeFileSendManager.Instance.IsMessagePoolEnable(SessionId);
        }

        public bool MessagePoolIsInitialised()
        {
            return LargeFileSendManager.Instance.HasMessagePool(SessionId);
        }

        public IEnumerable<LfsSentItem> GetMyLfs()
        {
            LfsSentItem[] mySends;
            _msoService.GetMyLFS(out mySends);
            return mySends;
        }

        public void ExpireLfs(string id)
        {
            _msoService.ExpireLFS(id);
        }

        public void ExtendLfs(string id, DateTime expiryDate)
        {
            _msoService.ExtendLFS(id, expiryDate);
        }
    }
}
