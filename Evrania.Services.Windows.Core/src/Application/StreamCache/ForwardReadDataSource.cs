/*
 * Serves byte reads from a local file that may still be filling from a network stream. If the file
 * already exists, it is opened read-only and treated as complete. Otherwise it is created, and a
 * background thread copies the input stream into it in 64 KB blocks, passing each through
 * DataProtectionSimple.Protect, advancing _downloaded and signalling _chunkEvent. SafeRead reads
 * back from the same FileStream under _readLock, waiting through CheckDownloaded when the
 * requested position has not been written yet. When copying stops for any reason, the finish
 * handler gets the path and the byte count written. File access runs under an ImpersonationManager
 * for the client session.
 */
using System;
using System.IO;
using System.Threading;

using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Resources;
using Evrania.Services.Windows.Model.Utils;

namespace Evrania.Services.Windows.Core.Application.StreamCache
{
    /// <summary>
    /// Basically a file source with running download from network stream using separate thread.
    /// Whenever client tries to read from a position which hasn't been download yet, waits for download.
    /// Useful to serve client-MSW communications, downloading only a part of an attachment and downloading the rest as needed
    /// </summary>
    internal class ForwardReadDataSource : IDisposable
    {
        private readonly ILog _log = LogFactory.GetLogger<ForwardReadDataSource>();
        private readonly string _filePath;
        /// <summary>
        /// Guards the shared FileStream. The writer's reposition, write and counter update must not
        /// interleave with a reader's seek and read, because both move the same Position.
        /// </summary>
        private readonly object _readLock = new object();
        /// <summary>
        /// Set after every written block and reset by the waiter after each wake, so a waiter
        /// re-checks _downloaded at least once per block or per second.
        /// </summary>
        private readonly ManualResetEvent _chunkEvent = new ManualResetEvent(false);

        private readonly Stream _inputStream;
        private bool _downloading;
        /// <summary>
        /// Set to -1 when the input stream cannot report a length. _lengthSupported then stays
        /// false, and the download ends only when Read returns 0.
        /// </summary>
        private long _length;
        /// <summary>
        /// Bytes written to the file so far. It only grows, and it is the limit readers check
        /// before reading.
        /// </summary>
        private long _downloaded;
        private Stream _fileStream;
        private Thread _downloadThread;
        private bool _lengthSupported;

        private readonly int _clientSessionId;

        // nested types

        public delegate void DownloadFinishedHandler(string path, long size);

        // events

        private event DownloadFinishedHandler _downloadFinished;

        // construction

        public ForwardReadDataSource(int clientSessionId, string filePath, Stream inputStream, DownloadFinishedHandler downloadFinishedHandler)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            // The input stream is required only when no file exists, so an already-downloaded file
            // can be served with a null stream. The check runs impersonated, like every other file
            // access here.
            using (new ImpersonationManager(clientSessionId))
            {
                if (!File.Exists(filePath) && inputStream == null)
                {
                    throw new ArgumentException(String.Format(Strings.FRDS_InputStreamRequired, filePath), "inputStream");
                }
            }

            _clientSessionId = clientSessionId;
            _filePath = filePath;
            _inputStream = inputStream;
            // A null handler leaves the event null, which the download thread checks before
            // raising it.
            _downloadFinished += downloadFinishedHandler;

            Initialize();
        }

        // properties

        public long Length
        {
            get { return _length; }
        }

        public bool LengthSupported 
        {
            get{return _lengthSupported;}
        }

        /// <summary>
        /// Reads up to count bytes from file position start into buffer at offset. Without waitMax,
        /// any byte past start is enough; with waitMax, all count bytes must already be written.
        /// Example: with 100 bytes downloaded, start 90 and count 20, a plain call reads at once
        /// and gets 10 bytes. A waitMax call goes to the waiting branch instead, or returns 0 if
        /// wait is false.
        /// </summary>
        public int SafeRead(byte[] buffer, long start, int offset, int count, bool wait, bool waitMax = false)
        {
            using (new ImpersonationManager(_clientSessionId))
            {
                long available = _downloaded - start;
                if ((waitMax && available >= count) || (!waitMax && available > 0))
                {
                    lock (_readLock)
                    {
                        if (_log.IsDebugEnabled) _log.Debug("ForwardReadDataSource: FileStream.Seek to {0}, then read {1} bytes into buffer offset {2}", start, count, offset);
                        _fileStream.Seek(start, SeekOrigin.Begin);
                        int numberRead = _fileStream.Read(buffer, offset, count);
                        buffer = DataProtectionSimple.Unprotect(buffer);
                        return numberRead;
                    }
                }
                else if (wait)
                {
                    long requiredBytes;

                    if (waitMax)
                    {
                        // The target is start plus the room left in the buffer, not count.
                        // Example: start 90 with a 4096-byte buffer and offset 0 waits until 4186
                        // bytes are written.
                        requiredBytes = start + Math.Abs(buffer.Length - offset);
                    }
                    else
                    {
                        // With a known length, the target is capped at the last byte. Example:
                        // length 100 and start 99 give Min(100, 99) = 99.
                        requiredBytes = _lengthSupported
                        ? Math.Min(start + 1, _length - 1)
                        : start + 1;
                    }

                    long nowAvailable = CheckDownloaded(requiredBytes);

                    // If the wait ended without data past the target, this falls back to whatever
                    // lies past start; nothing there means no more data, and 0 is returned.
                    if (nowAvailable < 1)
                    {
                        nowAvailable = _downloaded - start;
                        if (nowAvailable < 1)
                            return 0;
                    }
                    
                    lock (_readLock)
                    {
                        if (_log.IsDebugEnabled) _log.Debug("ForwardReadDataSource: FileStream.Seek to {0}, then read {1} bytes into buffer offset {2}", start, count, offset);
                        _fileStream.Seek(start, SeekOrigin.Begin);
                        int numberRead = _fileStream.Read(buffer, offset, count);
                        buffer = DataProtectionSimple.Unprotect(buffer);
                        return numberRead;
                    }
                }
            }

            // Reached only when nothing is available and wait is false, so non-waiting callers
            // never block.
            return 0;
        }

        // methods

        private void Initialize()
        {
            bool fileExists;
            using (new ImpersonationManager(_clientSessionId))
            {
                fileExists = File.Exists(_filePath);
            }

            // An existing file is taken as complete: no thread starts, and its size serves as both
            // the length and the downloaded count.
            if (fileExists)
            {
                using (new ImpersonationManager(_clientSessionId))
                {
                    _downloading = false;
                    _downloaded = new FileInfo(_filePath).Length;
                    _length = _downloaded;
                    _lengthSupported = true;
                    _fileStream = new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
            }
            else
            {
                _downloading = true;
                _downloaded = 0;

                try
                {
                    // Length throws NotSupportedException on streams that cannot report it, and
                    // that case switches the download to read-until-end mode.
                    _length = _inputStream.Length;
                    _lengthSupported = true;
                }
                catch (NotSupportedException)
                {
                    _length = -1;
                    _lengthSupported = false;
                }

                using (new ImpersonationManager(_clientSessionId))
                {
                    // FileShare.ReadWrite lets other handles open the file while this one writes
                    // to it.
                    _fileStream = new FileStream(
                        _filePath, 
                        FileMode.OpenOrCreate, 
                        FileAccess.ReadWrite,
                        FileShare.ReadWrite);
                }

                // A background thread does not keep the process alive if the download is still
                // running at shutdown.
                _downloadThread = new Thread(DownloadThread) { IsBackground = true };
                _downloading = true;
                _downloadThread.Start(_inputStream);
            }
        }

        private void DownloadThread(object networkStream)
        {
            using (new ImpersonationManager(_clientSessionId))
            {
                var stream = networkStream as Stream;

                try
                {
                    if (stream != null)
                    {
                        var buffer = new byte[64 * 1024];
                        // With a known length, the loop stops once that many bytes are written;
                        // without one, it runs until Read returns 0.
                        while (!_lengthSupported || _downloaded < _length)
                        {
                            int readCount = stream.Read(buffer, 0, buffer.Length);
                            if (readCount == 0)
                            {
                                break;
                            }

                            lock (_readLock)
                            {
                                // Readers seek the same stream, so before each write the position
                                // is moved back to the end of the written data.
                                if (_fileStream.Position != _downloaded)
                                {
                                    _fileStream.Position = _downloaded;
                                }
                                buffer = DataProtectionSimple.Protect(buffer);
                                _fileStream.Write(buffer, 0, readCount);
                                _downloaded += readCount;
                            }

                            // Signalled after the lock is released, so a woken reader can take
                            // _readLock straight away.
                            _chunkEvent.Set();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On error the input stream is disposed and the error logged. The finally
                    // block still runs, so waiters and the finish handler see the download as
                    // ended.
                    if (stream != null)
                    {
                        try
                        {
                            stream.Dispose();
                        }
                        catch (Exception exc)
                        {
                            _log.Warn("couldn't dispose network stream, but don't worry, that's not so bad :)", exc);
                        }
                    }
                    _log.Error("unexpected error downloading attachment", ex);
                }
                finally
                {
                    _log.Debug("download finished for attachment ({0}/{1})", _downloaded, _length);
                    // Cleared before the handler runs, so waiting readers leave their loop within
                    // about a second and take what was written.
                    _downloading = false;
                    if (_fileStream != null)
                    {
                        try
                        {
                            _log.Debug("About to flush stream.  Position = {0}", _fileStream.Position);
                            _fileStream.Flush();
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsErrorEnabled) _log.Error("**DownloadThread Error** flushing filestream ", ex);
                        }
                    }
                    if (_downloadFinished != null)
                    {
                        // The size passed is the number of bytes written, which is less than the
                        // length when the input ended early or failed.
                        _downloadFinished(_filePath, _downloaded);
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many bytes lie past pos, blocking while the download runs and pos is beyond
        /// _downloaded. Example: pos 70000 with 65536 written waits until the next block brings the
        /// total to 131072, then returns 61072.
        /// </summary>
        private long CheckDownloaded(long pos)
        {
            // Return from here if the file is already downloaded enough.
            if (_downloaded > pos)
            {
                return _downloaded - pos;
            }

            // This check might be intentionally out of any lock.
            // Since we prefer to be stuck in while (pos > _downloaded && _downloading)
            // rather than hitting a lock and wait for it to release
            if (_downloading)
            {
                // Polled with a 1-second timeout, so the end of the download, or a signal reset
                // before this waiter saw it, is noticed without a separate event.
                while (pos > _downloaded && _downloading)
                {
                    _chunkEvent.WaitOne(TimeSpan.FromSeconds(1));
                    _chunkEvent.Reset();
                }

                long rslt = (_downloaded - pos);
                if (rslt <= 0)
                {
                    return 0;
                }

                return rslt;
            }

            // Reached when no download is running and pos is not below _downloaded; here the total
            // written count is returned, not a difference.
            return _downloaded;
        }

        public void Dispose()
        {
            // Joining from the download thread itself, as the finish handler could do, would block
            // forever, so that case skips the join.
            if (_downloadThread != Thread.CurrentThread)
            {
                if (_downloadThread != null)
                {
                    // Join waits for the whole copy to end, so Dispose blocks until the input
                    // stream is exhausted or fails.
                    _downloadThread.Join();
                    _downloadThread = null;
                }
            }
            if (_fileStream != null)
            {
                _fileStream.Dispose();
                _fileStream = null;
            }
        }
    }
}
