/*
 * Builds a stream by passing a given stream through a sequence of IDecoration layers. Each layer
 * receives the result of the previous one, and all reads, writes, seeks and properties are
 * forwarded to the final result. Flush and Dispose act on the decorations themselves, not on the
 * forwarded stream. The same direction flag reaches every layer.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Evrania.Services.Persistence.Decoration
{
    public class DecoratedStream : Stream
    {
        readonly IEnumerable<IDecoration> _dseq;
        readonly Stream _baseStream;

        public static Stream DecorateForWrite(Stream s, params IDecoration[] decoration)
        {
            return new DecoratedStream(true, s, decoration);
        }

        public static Stream DecorateForWrite(Stream s, IEnumerable<IDecoration> decorations)
        {
            return new DecoratedStream(true, s, decorations);
        }

        public static Stream DecorateForRead(Stream s, params IDecoration[] decoration)
        {
            return new DecoratedStream(false, s, decoration);
        }

        public static Stream DecorateForRead(Stream s, IEnumerable<IDecoration> decorations)
        {
            return new DecoratedStream(false, s, decorations);
        }


        /// <summary>
        /// Tries to rewind the given stream to the start, ignoring the errors that a non-seekable
        /// or already disposed stream raises.
        /// </summary>
        DecoratedStream(bool forWriting, Stream s, IEnumerable<IDecoration> decoration)
        {
            if (s != null)
            {
                try
                {
                    s.Position = 0;
                }
// ReSharper disable EmptyGeneralCatchClause
                catch (IOException) { }
                catch (NotSupportedException) { }
                catch (ObjectDisposedException) { }
// ReSharper restore EmptyGeneralCatchClause
            }
            if (decoration != null)
            {
                // Null decorations are skipped. A decoration may ignore its input entirely, as
                // FileDecoration does by opening a file instead.
                foreach (var d in decoration)
                {
                    if (d != null)
                        s = d.Decorate(s, forWriting);
                }
            }
            // This is the last layer's result, not the stream passed in. It stays null when s was
            // null and no decoration returned a stream, and any member that forwards to it then
            // throws.
            _baseStream = s;
            // The sequence is enumerated again in Flush and Dispose, so it must yield the same
            // decorations each time.
            _dseq = decoration;
        }

        public override void Flush()
        {
            if (_dseq != null)
            {
                foreach (var d in _dseq.Reverse())
                {
                    if (d != null)
                        d.Flush();
                }
            }
        }

        public override long Seek(long offset, SeekOrigin origin) { return _baseStream.Seek(offset, origin); }

        public override void SetLength(long value) { _baseStream.SetLength(value); }

        public override int Read(byte[] buffer, int offset, int count) { return _baseStream.Read(buffer, offset, count); }

        public override void Write(byte[] buffer, int offset, int count) { _baseStream.Write(buffer, offset, count); }

        public override bool CanRead { get { return _baseStream.CanRead; } }

        public override bool CanSeek { get { return _baseStream.CanSeek; } }

        public override bool CanWrite { get { return _baseStream.CanWrite; } }

        public override long Length { get { return _baseStream.Length; } }

        public override long Position { get { return _baseStream.Position; } set { _baseStream.Position = value; } }

        /// <summary>
        /// An exception from one decoration's Dispose is swallowed so the remaining decorations are
        /// still disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_dseq != null)
            {
                foreach (var d in _dseq.Reverse())
                {
                    if (d != null)
                    {
                        try { d.Dispose(); }
// ReSharper disable EmptyGeneralCatchClause
                        catch { }
// ReSharper restore EmptyGeneralCatchClause
                    }
                }
            }
            base.Dispose(disposing);
        }
    }
}
