using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Faults;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    using System;
    using System.IO;
    using System.ServiceModel;

    using Evrania.Services.Windows.Model.Utils;

    internal class LargeFileChunk : ILargeFileChunk
    {
        private readonly Logging.ILog _log = LogFactory.GetLogger<LargeFileChunk>();

        /// <summary>
        /// Gets the SHA256 value of the chunk.
        /// </summary>
        public string Sha256 { get; private set; }
        
        /// <summary>
        /// Gets the start position of the chunk in the large file.
        /// </summary>
        public long StartPosition { get; protected set; }
        
        /// <summary>
        /// Gets the end position of the chunk in the large file.
        /// </summary>
        public long EndPosition { get; private set; }

        /// <summary>
        /// Gets the upload duration.
        /// </summary>
        public TimeSpan? UploadDuration { get; set; }
        
        /// <summary>
        /// Gets the size of chunk
        /// </summary>
        public long Size { get; private set; }

        /// <summary>
        /// Size is derived as end minus start, so an end at or before start gives a chunk that
        /// Upload rejects.
        /// </summary>
        public LargeFileChunk(string sha256, long startPosition, long endPosition, TimeSpan? uploadDuration = null)
        {
            this.Sha256 = sha256;
            StartPosition = startPosition;
            EndPosition = endPosition;
            Size = this.EndPosition - this.StartPosition;
            UploadDuration = uploadDuration;
        }

        /// <summary>
        /// Sends this chunk's content tagged with the file hash and chunk hash. An invalid upload
        /// id or no pending upload fault is swallowed, so the chunk is still recorded as sent.
        /// </summary>
        public void Upload(IMsoService msoService, string fileHash, Stream chunkContent)
        {
            if (string.IsNullOrEmpty(fileHash))
            {
                throw new ArgumentOutOfRangeException("fileHash", fileHash, "LFS file hash cannot be null or empty");
            }
            if (this.Size <= 0)
            {
                throw new ArgumentOutOfRangeException("chunkSize", this.Size, "LFS chunk size must be > 0");
            }

            try
            {
                msoService.UploadChunk(fileHash, this.Sha256, this.Size, chunkContent);
            }
            catch (FaultException<McFault> fault)
            {
                if (fault.Detail.Reason != McFault.FaultReason.INVALID_UPLOADID && fault.Detail.Reason != McFault.FaultReason.NO_PENDING_UPLOAD)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Hashes the stream from its current position to the end and returns a chunk spanning
        /// [startPosition, startPosition + size).
        /// </summary>
        public static ILargeFileChunk GetChunk(Stream chunkContent, long startPosition, long size)
        {
            var sha256 = HashUtils.CalculateStreamSha256(chunkContent);
            // Hashing leaves the stream at its end; without rewinding, Upload would send an empty
            // body.
            chunkContent.Seek(0, SeekOrigin.Begin); // make sure we seek back to the beginning before uploading!! (not after)
            return new LargeFileChunk(sha256, startPosition, startPosition + size);
        }
    }
}
