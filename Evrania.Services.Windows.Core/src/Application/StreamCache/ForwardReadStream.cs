/*
 * Wraps a ForwardReadDataSource as a read-only, forward-only Stream. Each Read asks the source for
 * bytes at the current position, advances the position by what was read, then invokes the
 * mark-read callback with the token. Dispose invokes the dispose callback with the same token,
 * once. Seeking, setting the position or length, and writing all throw NotSupportedException.
 */
using System;
using System.IO;

using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Core.Application.StreamCache
{
    internal class ForwardReadStream : Stream
    {
        private static readonly ILog _log = LogFactory.GetLogger<ForwardReadStream>();
        private readonly bool _useFullLogging;
        private readonly ForwardReadDataSource _dataSource;
        private readonly string _token;
        private readonly Action<string> _disposeTokenAction;
        private readonly Action<string> _markReadAction;
        /// <summary>
        /// Bytes returned so far; since the stream cannot seek, this is the start position for the
        /// next read.
        /// </summary>
        private long _position;
        private bool _disposed;

        /// <summary>
        /// Source and token are required; either callback may be null and is then skipped.
        /// </summary>
        public ForwardReadStream(ForwardReadDataSource dataSource, string token, Action<string> disposeTokenAction, Action<string> markReadAction, bool useFullLogging = true)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            _dataSource = dataSource;
            _token = token;
            _disposeTokenAction = disposeTokenAction;
            _markReadAction = markReadAction;
            _useFullLogging = useFullLogging;
        }

        /// <summary>
        /// Nothing is written through this stream, so there is nothing to flush.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return SeekImpl(offset, origin);
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return ReadImpl(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Forwarded from the source, so it is -1 when the input stream could not report a length.
        /// </summary>
        public override long Length
        {
            get { return _dataSource.Length; }
        }

        public override long Position
        {
            get
            {
                return _position;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        private long SeekImpl(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// SafeRead is called with wait set and waitMax left false, so it returns once any byte
        /// past the position is on disk. A read can therefore return fewer than count, and 0 means
        /// the download ended with nothing further.
        /// </summary>
        private int ReadImpl(byte[] buffer, int offset, int count)
        {
            if (_useFullLogging && _log.IsDebugEnabled) _log.Debug("ForwardReadStream: ReadImpl, position: {0}, offset: {1}, count: {2}", _position, offset, count);
            
            // Always have to wait as the caller needs the full count read, no matter the sytem buffers the exceeds underlying stream length
            int read = _dataSource.SafeRead(buffer, _position, offset, count, true);

            _position += read;

            if (_useFullLogging && _log.IsDebugEnabled) _log.Debug("ForwardReadStream: ReadImpl, read: {0}, marking as read...", read);
            // The callback runs after every read, including one that returns 0.
            if (_markReadAction != null)
            {
                _markReadAction(_token); // mark as read
            }
            if (_useFullLogging && _log.IsDebugEnabled) _log.Debug("marked");

            return read;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes the dispose callback run once however often Dispose is called; the
            // data source itself is not disposed here.
            if (!_disposed)
            {
                _disposed = true;

                if (_disposeTokenAction != null)
                {
                    if (_useFullLogging && _log.IsDebugEnabled) _log.Debug("calling back dispose action...");
                    _disposeTokenAction(_token); // invoke release action
                }
            }
            base.Dispose(disposing);
        }
    }
}
