/*
 * Uploads one large file attachment to a remote service in chunks and then commits it in two
 * steps. Upload goes through ThrottledUpload into UploadChunks, which first calls
 * EnsureHashExists; that in turn calls CreateUploadFile to choose the original file or a temporary
 * copy, hashes it with SHA-256 and syncs the stored size. Each chunk is read through a read-only
 * memory-mapped view, hashed, uploaded, appended to UploadedChunks and stored in the repository,
 * so a later call resumes after the furthest chunk end. After upload, BeginCommit sends the chunk
 * hashes in upload order and keeps the returned Token. ConfirmCommitted then needs that Token,
 * stamps completion and deletes the temporary copy.
 */
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Interfaces.Faults;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.MemoryMappedFiles;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;

    using Evrania.Services.Windows.Model.Configuration;
    using Evrania.Services.Windows.Model.Utils;

    public class LargeFileAttachment : ILargeFileAttachment
    {
        /// <summary>
        /// Read once in the static constructor. When true, ConfirmCommitted still calls
        /// ConfirmChunks but never reports completion or marks the attachment committed.
        /// </summary>
        private static readonly bool PreventCommit;
        /// <summary>
        /// When true and DeleteAfterSend is false, CreateUploadFile uploads a temporary copy
        /// instead of the original file.
        /// </summary>
        private static readonly bool CopyAttachments;

        private readonly Logging.ILog _log = LogFactory.GetLogger<LargeFileAttachment>();

        /// <summary>
        /// Raised once per chunk, after the chunk has been uploaded, added to UploadedChunks and
        /// stored in the repository.
        /// </summary>
        public event EventHandler ChunkUploaded;

        /// <summary>
        /// Gets the attachment information.
        /// </summary>
        public LargeFileAttachmentInfo Info { get; private set; }

        /// <summary>
        /// Filled by BeginCommit from CommitChunks. ConfirmCommitted throws if it is still empty,
        /// which is the constructor default.
        /// </summary>
        public string Token { get; set; }

        public long StoreId { get; set; }

        /// <summary>
        /// Gets/sets the path of the file that is actually uploaded (original or a temporary copy).
        /// </summary>
        public string UploadFileName { get; set; }

        /// <summary>
        /// Tied to CommitStartTime, so this becomes true only once BeginCommit succeeds or a commit
        /// start time is passed in, not when the last chunk is sent.
        /// </summary>
        public bool Uploaded
        {
            get { return CommitStartTime.HasValue; }
        }

        public bool Committed
        {
            get { return CommitCompleteTime.HasValue; }
        }

        /// <summary>
        /// Holds the resume state. The next upload starts at the largest EndPosition in this list,
        /// and the commit calls send each chunk's Sha256 in list order.
        /// </summary>
        public IList<ILargeFileChunk> UploadedChunks { get; set; }

        public DateTime? UploadStartTime { get; set; }

        public DateTime? CommitStartTime { get; set; }

        public DateTime? CommitCompleteTime { get; set; }

        /// <summary>
        /// Runs once for the type, so later changes to either setting are not seen by instances
        /// created afterwards.
        /// </summary>
        static LargeFileAttachment()
        {
            PreventCommit = new ConfigMgr(null, null, null, null).Read<bool>(KnownSetting.LargeFileSendPreventCommit);
            CopyAttachments = new ConfigMgr(null, null, null, null).Read<bool>(KnownSetting.LargeFileSendCopyAttachments);
        }

        public LargeFileAttachment(string largeFileName, string displayName, string uploadFileName, bool deleteAfterSend, string hash, long size, long storeId, DateTime? uploadStartTime, string mtoken, DateTime? commitStartTime, DateTime? commitCompleteTime)
            : this(new LargeFileAttachmentInfo(largeFileName, displayName, deleteAfterSend, hash, size), uploadFileName, storeId, uploadStartTime, mtoken, commitStartTime, commitCompleteTime)
        {
        }

        /// <summary>
        /// The chunk list always starts empty. A caller restoring a partly sent attachment must
        /// assign UploadedChunks before uploading, or the upload restarts at offset 0.
        /// </summary>
        public LargeFileAttachment(LargeFileAttachmentInfo info, string uploadFileName = null, long storeId = -1L, DateTime? uploadStartTime = null, string mtoken = "", DateTime? commitStartTime = null, DateTime? commitCompleteTime = null)
        {
            Info = info;
            UploadFileName = uploadFileName;
            StoreId = storeId;
            Token = mtoken;
            UploadStartTime = uploadStartTime;
            CommitStartTime = commitStartTime;
            CommitCompleteTime = commitCompleteTime;
            UploadedChunks = new List<ILargeFileChunk>();
        }

        /// <summary>
        /// Makes sure an upload file exists, then hashes it only when no hash is stored or
        /// recalculate is set. When the new hash differs from the old one (ignoring case), the size
        /// is resynced from disk and the change is persisted with UpdateHash. A first hash always
        /// counts as different, since the old value is empty.
        /// </summary>
        protected void EnsureHashExists(ILargeFileSendRepository repository, int clientProcessId, bool recalculate = false)
        {
            CreateUploadFile(clientProcessId);
            if (string.IsNullOrEmpty(Info.Hash) || recalculate)
            {
                var originalHash = Info.Hash;
                // Hashes UploadFileName, which may be the temporary copy, so the hash describes
                // the bytes that are actually sent.
                Info.Hash = HashUtils.CalculateFileSha256(UploadFileName);
                if (string.IsNullOrEmpty(Info.Hash))
                {
                    throw new ArgumentException("file hash cannot be empty");
                }

                if (string.Compare(originalHash, Info.Hash, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    // The size is refreshed only when the content hash changed. The returned
                    // length is not used here.
                    SetUploadFileSize();
                    if (recalculate && _log.IsErrorEnabled)
                    {
                        _log.Error("{0}: EnsureHashExists, recalcuated hash did not match original. Original = {1}, Recalculated = {2}", "LFS", originalHash, Info.Hash);
                    }

                    repository.UpdateHash(this);
                }
            }
        }

        /// <summary>
        /// Copies the on-disk length of UploadFileName into Info.Size and returns it. When the file
        /// is missing or reading it fails, it returns 0 and leaves Info.Size unchanged.
        /// </summary>
        private long SetUploadFileSize()
        {
            if (string.IsNullOrEmpty(UploadFileName) || !File.Exists(UploadFileName))
            {
                return 0L;
            }

            try
            {
                var fileInfo = new FileInfo(UploadFileName);
                if (Info.Size != fileInfo.Length)
                {
                    var originalSize = Info.Size;
                    Info.Size = fileInfo.Length;
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: SetUploadFileSize, file has changed since it was attached. Original size = {1}, new size = {2}", "LFS", originalSize.ToString(), Info.Size.ToString());
                    }
                }

                return Info.Size;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: SetUploadFileSize, unexpected exception ", "LFS", ex);
                }

                return 0L;
            }
        }

        private void CreateUploadFile(int clientProcessId)
        {
            // An existing upload file is reused, so a resumed upload keeps hashing and sending the
            // same copy.
            if (!string.IsNullOrEmpty(UploadFileName) && File.Exists(UploadFileName))
            {
                return;
            }

            // Files already marked for deletion, or any file when copying is off, are uploaded in
            // place with no copy made.
            if (Info.DeleteAfterSend || !CopyAttachments)
            {
                UploadFileName = Info.LargeFileName;
                if (_log.IsInfoEnabled)
                {
                    _log.Info("{0}: CreateUploadFile, NOT copying.  Use original file for upload = {1}", "LFS", UploadFileName);
                }

                return;
            }

            var tempFileName = string.Empty;
            try
            {
                // The copy runs inside the ImpersonationManager scope for the client process,
                // which ends before UploadFileName is reassigned.
                using (new ImpersonationManager(clientProcessId))
                {
                    if (_log.IsInfoEnabled)
                    {
                        _log.Info("{0}: LFS Process ID = {1}, Current Identity = {2}", "IMPRS", clientProcessId, ImpersonationManager.CurrentIdentity);
                    }

                    tempFileName = LargeFileAttachmentInfo.GetUniqueTempFilename(Info.LargeFileName, Info.DisplayName);
                    File.Copy(Info.LargeFileName, tempFileName);
                    if (_log.IsInfoEnabled)
                    {
                        _log.Info("{0}: CreateUploadFile, copied {1} to {2}.", "LFS", Info.LargeFileName, tempFileName);
                    }
                }

                UploadFileName = tempFileName;
                // Marks the copy for deletion so CleanUpAttachment can remove it after the commit.
                // That method still deletes only paths containing EvraniaLFS.
                Info.DeleteAfterSend = true;
            }
            catch (DirectoryNotFoundException)
            {
                throw;
            }
            catch (FileNotFoundException)
            {
                throw;
            }
            catch
            {
                UploadFileName = Info.LargeFileName;
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: CreateUploadFile, FAILED to copy {1} to {2}.  Defaulting to upload the original file.", "LFS", Info.LargeFileName, tempFileName);
                }
            }

            // Reached only after a copy attempt, so in-place uploads chosen above skip the size
            // resync here.
            SetUploadFileSize();
        }

        /// <summary>
        /// Maps the range from offset to offset+size as a read-only view. GetChunk hashes the view
        /// and rewinds it before sending. If Upload throws, the chunk is neither recorded nor
        /// stored, so a retry resends it. Faults that Upload swallows still lead to the chunk being
        /// recorded.
        /// </summary>
        private TimeSpan UploadMappedFileChunk(IMsoService msoService, ILargeFileSendRepository repository, MemoryMappedFile mappedFile, long offset, long size)
        {
            TimeSpan duration;
            using (var viewStream = mappedFile.CreateViewStream(offset, size, MemoryMappedFileAccess.Read))
            {
                var chunk = LargeFileChunk.GetChunk(viewStream, offset, size);
                var start = DateTime.UtcNow;
                chunk.Upload(msoService, Info.Hash, viewStream);
                duration = DateTime.UtcNow - start;
                viewStream.Close();
                chunk.UploadDuration = duration;
                UploadedChunks.Add(chunk);
                repository.StoreChunkData(chunk, StoreId);
            }

            return duration;
        }

        /// <summary>
        /// Marks the attachment as uploading on every call, even when nothing is left to send. It
        /// then sends only the bytes after the resume position.
        /// </summary>
        private void UploadChunks(IMsoService msoService, ILargeFileSendRepository repository, int clientProcessId, long chunkSize)
        {
            EnsureHashExists(repository, clientProcessId, false);
            UploadStartTime = DateTime.UtcNow;
            repository.MarkAsUploading(this);

            long alreadySentUpTo;
            CalculateNumberOfRemainingChunks(chunkSize, out alreadySentUpTo);
            // Returns early when everything is sent. A resume position past the end, for example
            // when the file shrank after its chunks were sent, is logged as an error.
            if (alreadySentUpTo >= Info.Size)
            {
                if (alreadySentUpTo > Info.Size && _log.IsErrorEnabled)
                {
                    _log.Error("{0}: Upload location ({1}) exceeded file size. {2}", "LFS", alreadySentUpTo, this);
                }

                return;
            }

            var remaining = Info.Size - alreadySentUpTo;
            // A fresh Guid per call keeps the map name unique across attempts.
            var mapName = "EvraniaLFS-" + Guid.NewGuid();
            if (_log.IsDebugEnabled)
            {
                _log.Debug(string.Format("{0}: UploadChunks, Creating memory mapped file for {1} ({2}), Id = {3}, Already uploaded {4} of {5} bytes", "LFS", Info.LargeFileName, UploadFileName, mapName, alreadySentUpTo, Info.Size));
            }

            using (var fileStream = new FileStream(UploadFileName, FileMode.Open, FileAccess.Read))
            using (var mappedFile = MemoryMappedFile.CreateFromFile(fileStream, mapName, 0L, MemoryMappedFileAccess.Read, null, HandleInheritability.None, true))
            {
                var position = alreadySentUpTo;
                while (position < Info.Size)
                {
                    // The last chunk is whatever remains. For example, a 10 MiB file with 4 MiB
                    // chunks sends 4, 4 and then 2 MiB.
                    var size = Math.Min(remaining, chunkSize);
                    var duration = UploadMappedFileChunk(msoService, repository, mappedFile, position, size);

                    var handler = ChunkUploaded;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }

                    position += size;
                    remaining -= size;

                    var megabytes = size / 1048576d;
                    var speed = size / 1024d / duration.TotalSeconds;
                    // Integer percentage. For example, 3 MiB of 10 MiB gives 300/10 = 30.
                    var percent = 100L * position / Info.Size;
                    if (_log.IsInfoEnabled)
                    {
                        _log.Info("{0}: Uploaded {1} of {2} bytes ({3}%) for file {4}, {5} Mb in {6} seconds. Upload speed = {7} kb/sec", "LFS", position.ToString(), Info.Size.ToString(), percent.ToString(), UploadFileName, megabytes.ToString("F1"), duration.TotalSeconds.ToString("F0"), speed.ToString("F1"));
                    }
                }

                fileStream.Close();
            }
        }

        /// <summary>
        /// Retries with half the chunk size after TimeoutException or CommunicationException, as
        /// long as chunkSize was at least 2 MiB. Each retry resumes after the chunks already
        /// recorded. Example: 4 MiB fails, retry at 2 MiB; that fails, retry at 1 MiB; a further
        /// failure is rethrown. chunkSize is passed by ref, so the caller keeps the reduced value.
        /// </summary>
        private void ThrottledUpload(IMsoService msoService, ILargeFileSendRepository repository, int clientProcessId, ref long chunkSize)
        {
            do
            {
                try
                {
                    UploadChunks(msoService, repository, clientProcessId, chunkSize);
                    break;
                }
                catch (ThreadAbortException)
                {
                    if (_log.IsInfoEnabled)
                    {
                        _log.Info("{0}: ThrottledUpload, thread aborted.", "LFS");
                    }

                    throw;
                }
                catch (Exception ex)
                {
                    // Non-transient errors, and transient ones at chunk sizes below 2 MiB, are
                    // logged and rethrown.
                    var isTransient = ex is TimeoutException || ex is CommunicationException;
                    if (!isTransient || chunkSize < 2097152L)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("{0}: ThrottledUpload, chunkSize = {1}", "LFS", chunkSize, ex);
                        }

                        throw;
                    }
                }

                // Halving only ever happens from 2 MiB or more, so the result is at least 1 MiB
                // and the loop ends only by break or by throw.
                chunkSize = chunkSize / 2L;
                if (_log.IsInfoEnabled)
                {
                    _log.Info("{0}: ThrottledUpload.  Reducing chunk size to {1} bytes", "LFS", chunkSize);
                }
            }
            while (chunkSize >= 1048576L);
        }

        protected string[] GetSentChunkHashes()
        {
            return UploadedChunks.Select(largeFileChunk => largeFileChunk.Sha256).ToArray();
        }

        /// <summary>
        /// Chunks already sent plus the chunks still needed at the current size. For example, with
        /// 2 chunks sent covering 8 of 10 MiB and 4 MiB chunks, this gives 2 + 1 = 3.
        /// </summary>
        public long CalculateNumberOfChunks(long chunkSize)
        {
            long alreadySentUpTo;
            var remainingChunks = CalculateNumberOfRemainingChunks(chunkSize, out alreadySentUpTo);
            return UploadedChunks.Count + remainingChunks;
        }

        private long CalculateNumberOfRemainingChunks(long chunkSize, out long alreadySentUpToFilePosition)
        {
            // The resume point is the largest EndPosition, not the sum of chunk sizes, and is 0
            // when no chunks are recorded.
            alreadySentUpToFilePosition = UploadedChunks.Any() ? UploadedChunks.Select(largeFileChunk => largeFileChunk.EndPosition).Max() : 0L;
            long remainder;
            // Ceiling division. 6 MiB left with 4 MiB chunks gives 1 remainder 2, so 2 chunks.
            var chunks = Math.DivRem(Info.Size - alreadySentUpToFilePosition, chunkSize, out remainder);
            if (remainder != 0L)
            {
                chunks++;
            }

            return chunks;
        }

        /// <summary>
        /// Deletes the upload file and its folder only when DeleteAfterSend is set and the path
        /// contains EvraniaLFS, so an original user file outside those temp folders is never
        /// deleted. Failures are logged, not thrown.
        /// </summary>
        public void CleanUpAttachment()
        {
            if (!Info.DeleteAfterSend)
            {
                return;
            }

            try
            {
                if (!UploadFileName.Contains("EvraniaLFS"))
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error(string.Format("{0}: CleanUpAttachment - filepath doesn't contain EvraniaLFS folder, filename = {1}", "LFS", UploadFileName));
                    }

                    return;
                }

                File.Delete(UploadFileName);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: CleanUpAttachment - deleted file: {1}", "LFS", UploadFileName);
                }

                var directory = Path.GetDirectoryName(UploadFileName);
                Directory.Delete(directory);
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: CleanUpAttachment - deleted folder: {1}", "LFS", directory);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: CleanUpAttachment - unable to delete filename = {1}", "LFS", UploadFileName, ex);
                }
            }
        }

        /// <summary>
        /// Forces a fresh hash even when one is stored. The new hash and size are persisted only if
        /// the hash changed.
        /// </summary>
        public void RecalculateHash(ILargeFileSendRepository repository, int clientProcessId)
        {
            EnsureHashExists(repository, clientProcessId, true);
        }

        public override string ToString()
        {
            return string.Format("UploadFileName = {0}, Commited = {1}, Info: {2}", UploadFileName, Committed, Info);
        }

        /// <summary>
        /// Commits the recorded chunk hashes and stores the returned Token. It returns true after
        /// stamping CommitStartTime and calling MarkAsCommitting. INVALID_UPLOADID and
        /// NO_PENDING_UPLOAD faults return false without logging. Other faults are rethrown without
        /// logging, and other exceptions are logged and rethrown.
        /// </summary>
        public virtual bool BeginCommit(IMsoService msoService, ILargeFileSendRepository repository)
        {
            try
            {
                var hashes = GetSentChunkHashes();
                var start = DateTime.UtcNow;
                bool completed;
                Token = msoService.CommitChunks(Info.Hash, Info.Size, hashes, out completed);
                var duration = DateTime.UtcNow - start;
                var secondsPerChunk = duration.TotalSeconds / hashes.Length;
                if (_log.IsInfoEnabled)
                {
                    _log.Info("{0}: Begin Commit (completed = {5}) {1} chunks in {2} seconds ({3} secs/chunks), Token = {4}", "LFS", hashes.Length.ToString(), duration.TotalSeconds.ToString("F0"), secondsPerChunk.ToString("F1"), Token, completed);
                }

                CommitStartTime = DateTime.UtcNow;
                repository.MarkAsCommitting(this);
                return true;
            }
            catch (FaultException<McFault> fault)
            {
                if (fault.Detail.Reason != McFault.FaultReason.INVALID_UPLOADID && fault.Detail.Reason != McFault.FaultReason.NO_PENDING_UPLOAD)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: BeginCommit FAILED", "LFS", ex);
                }

                throw;
            }

            return false;
        }

        /// <summary>
        /// The hash, Token and positive size are checked before the try, so their
        /// InvalidOperationExceptions always reach the caller. Success needs ConfirmChunks to
        /// return true and PreventCommit to be false. Unlike BeginCommit, non-fault exceptions are
        /// logged and turned into false.
        /// </summary>
        public virtual bool ConfirmCommitted(IMsoService msoService, ILargeFileSendRepository repository)
        {
            if (string.IsNullOrEmpty(Info.Hash))
            {
                throw new InvalidOperationException("LFS file null or empty when calling ConfirmChunks");
            }

            if (string.IsNullOrEmpty(Token))
            {
                throw new InvalidOperationException("LFS file token null or empty when calling ConfirmChunks");
            }

            if (Info.Size <= 0L)
            {
                throw new InvalidOperationException("LFS file size <= 0 when calling ConfirmChunks");
            }

            if (PreventCommit && _log.IsInfoEnabled)
            {
                _log.Info("{0}: ConfirmCommitted, completed = false (PreventCommit)", "LFS");
            }

            try
            {
                var hashes = GetSentChunkHashes();
                if (msoService.ConfirmChunks(Token, Info.Hash, Info.Size, hashes) && !PreventCommit)
                {
                    if (_log.IsInfoEnabled)
                    {
                        _log.Info("{0}: ConfirmCommitted, completed = true", "LFS");
                    }

                    // Stamps completion and persists it before deleting the temporary upload file,
                    // so a failed cleanup does not undo the commit.
                    CommitCompleteTime = DateTime.UtcNow;
                    repository.MarkAsCommitted(this);
                    CleanUpAttachment();
                    return true;
                }
            }
            catch (FaultException<McFault> fault)
            {
                if (fault.Detail.Reason != McFault.FaultReason.INVALID_UPLOADID && fault.Detail.Reason != McFault.FaultReason.NO_PENDING_UPLOAD)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: ConfirmCommitted FAILED", "LFS", ex);
                }
            }

            if (_log.IsInfoEnabled)
            {
                _log.Info("{0}: ConfirmCommitted, completed = False", "LFS");
            }

            return false;
        }

        /// <summary>
        /// chunkSize is passed by ref, so any reduction made while retrying is handed back to the
        /// caller for later uploads.
        /// </summary>
        public virtual void Upload(IMsoService msoService, ILargeFileSendRepository repository, int clientProcessId, ref long chunkSize)
        {
            ThrottledUpload(msoService, repository, clientProcessId, ref chunkSize);
        }
    }
}
