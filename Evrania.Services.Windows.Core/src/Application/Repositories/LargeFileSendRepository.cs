/*
 * Persists large-file-send messages, attachments and upload chunks by forwarding each call to
 * IPersistence together with the session id fixed at construction. That scopes every read and
 * write to that one session. The class keeps no state beyond those two references, and the order
 * in which the Mark methods are called is left to callers.
 */
using System;
using System.Collections.Generic;

using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.LargeFileSend;

namespace Evrania.Services.Windows.Core.Application.Repositories
{
	internal class LargeFileSendRepository : ILargeFileSendRepository
	{
		private readonly IPersistence _persistence;
		private readonly ClientSessionId _sessionId;

		/// <summary>
		/// The session id is supplied by the caller rather than read from the thread context, so an
		/// instance can be built for a session other than the current thread's.
		/// </summary>
		public LargeFileSendRepository(ClientSessionId sessionId, IPersistence persistence)
		{
			_sessionId = sessionId;
			_persistence = persistence;
		}

		/// <summary>
		/// Returns whatever long persistence hands back for the stored message.
		/// </summary>
		public long StoreMessage(ILargeFileMessage message)
		{
			return _persistence.SaveLargeFileMessage(_sessionId, message);
		}

		public void DeleteMessage(long messageId)
		{
			_persistence.DeleteLargeFileMessage(_sessionId, messageId);
		}

		public void MarkAsUploading(LargeFileAttachment att)
		{
		    _persistence.UpdateLfsAttachmentAsUploading(_sessionId, att);
		}
        
        public void MarkAsCommitting(LargeFileAttachment att)
        {
            _persistence.UpdateLfsAttachmentAsCommitting(_sessionId, att);
        }

        public void MarkAsCommitted(LargeFileAttachment att)
        {
            _persistence.UpdateLfsAttachmentAsCommitted(_sessionId, att);
        }

		public void UpdateHash(LargeFileAttachment att)
		{
			_persistence.UpdateLfsAttachmentHash(_sessionId, att);
		}

		/// <summary>
		/// Chunks are stored against attachmentId, the same key LoadSentChunks later reads them
		/// back by.
		/// </summary>
		public void StoreChunkData(ILargeFileChunk chunk, long attachmentId)
		{
			_persistence.SaveChunkData(_sessionId, chunk, attachmentId);
		}

		public void MarkAsSending(ILargeFileMessage message)
		{
			_persistence.UpdateLargeFileMessageAsSending(_sessionId, message);
		}

		public void MarkAsSent(ILargeFileMessage message)
		{
			_persistence.UpdateLargeFileMessageAsSent(_sessionId, message);
		}

		/// <summary>
		/// Returns whatever unsent messages persistence reports for this session; nothing is
		/// filtered here.
		/// </summary>
		public IEnumerable<ILargeFileMessage> LoadUnsentMessages()
		{
			return _persistence.LoadUnsentLargeFileMessages(_sessionId);
		}

		public IList<ILargeFileChunk> LoadSentChunks(long attachmentId)
		{
			return _persistence.LoadSentChunks(_sessionId, attachmentId);
		}

        /// <summary>
        /// cancelled defaults to true, and passing false forwards false, so the same call serves
        /// both settings of the flag.
        /// </summary>
        public void MarkAsCancelled(long messageId, bool cancelled = true)
        {
            _persistence.UpdateLargeFileMessageAsCancelled(_sessionId, messageId, cancelled);
        }

        /// <summary>
        /// Both the bool result and sentDate come straight from persistence for this session and
        /// mail item entry id.
        /// </summary>
        public bool TryGetMessageSentDate(string mailItemEntryId, out DateTime? sentDate)
        {
            return _persistence.TryGetMessageSentDate(_sessionId, mailItemEntryId, out sentDate);
        }

        public UserEnvironment GetUserEnvironment()
        {
            return _persistence.GetUserEnvironment(_sessionId);
        }

        public ILargeFileMessage RetrieveMessage(long messageId)
        {
            return _persistence.RetrieveLargeFileMessage(_sessionId, messageId);
        }
    }
}
