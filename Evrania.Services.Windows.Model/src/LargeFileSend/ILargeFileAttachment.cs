/*
 * Describes one large file send attachment and its progress: an upload in chunks through the
 * service, a commit, and a confirmation of the commit. It also holds the uploaded chunks, a token,
 * a store id and the start and end times.
 */
using System;
using System.Collections.Generic;

using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    public interface ILargeFileAttachment
    {
        event EventHandler ChunkUploaded;

        LargeFileAttachmentInfo Info { get; }

        string Token { get; set; }
        long StoreId { get; set; }
        bool Uploaded { get; }
        bool Committed { get; }
        IList<ILargeFileChunk> UploadedChunks { get; set; }
        DateTime? UploadStartTime { get; set; }
        DateTime? CommitStartTime { get; set; }
        DateTime? CommitCompleteTime { get; set; }

        /// <summary>
        /// The count depends only on the chunk size the caller supplies.
        /// </summary>
        long CalculateNumberOfChunks(long chunkSize);
        void CleanUpAttachment();
        bool BeginCommit(IMsoService msoService, ILargeFileSendRepository repository);
        bool ConfirmCommitted(IMsoService msoService, ILargeFileSendRepository repository);
        /// <summary>
        /// Takes chunkSize by ref, so the caller sees any size the implementation settles on.
        /// </summary>
        void Upload(IMsoService msoService, ILargeFileSendRepository repository, int clientProcessId, ref long chunkSize);
        void RecalculateHash(ILargeFileSendRepository repository, int clientProcessId);
        string ToString();
    }
}
