/*
 * Storage contract for queued large-file messages, their attachments and their uploaded chunks,
 * addressed by the long ids that StoreMessage returns.
 */
using System;
using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model.LargeFileSend;

namespace Evrania.Services.Windows.Model
{
    public interface ILargeFileSendRepository
    {
        long StoreMessage(ILargeFileMessage message);
        void DeleteMessage(long messageId);

        void MarkAsSending(ILargeFileMessage message);
        void MarkAsSent(ILargeFileMessage message);
        /// <summary>
        /// The cancelled flag defaults to true, so a caller sets it to false explicitly.
        /// </summary>
        void MarkAsCancelled(long messageId, bool cancelled = true);
        void MarkAsUploading(LargeFileAttachment att);

        void MarkAsCommitting(LargeFileAttachment att);
        void MarkAsCommitted(LargeFileAttachment att);

        void UpdateHash(LargeFileAttachment att);

        /// <summary>
        /// Chunks are stored under their owning attachment id, the same id LoadSentChunks takes to
        /// read them back.
        /// </summary>
        void StoreChunkData(ILargeFileChunk chunk, long attachmentId);
        IList<ILargeFileChunk> LoadSentChunks(long attachmentId);

        IEnumerable<ILargeFileMessage> LoadUnsentMessages();
        /// <summary>
        /// In this try pattern, sentDate is nullable, so even a successful lookup may report no
        /// sent date.
        /// </summary>
        bool TryGetMessageSentDate(string mailItemEntryId, out DateTime? sentDate);

        UserEnvironment GetUserEnvironment();
        ILargeFileMessage RetrieveMessage(long messageId);
    }
}
