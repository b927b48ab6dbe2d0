using System.IO;
using System.IO.Compression;

namespace Evrania.Services.Persistence.Decoration
{
    /// <summary>
    /// Decoration to create a stream which wraps and compresses/decompresses the inner stream using the GZip algorithm.
    /// </summary>
    public class GZipDecoration : IDecoration
    {
        #region Private Fields
        
        /// <summary>
        /// The <see cref="GZipStream"/> which is the main decoration.
        /// </summary>
        private Stream _stream;

        #endregion

        #region IDecoration Implementation

        /// <summary>
        /// Wraps the stream in a <see cref="GZipStream"/>.
        /// </summary>
        /// <param name="s">The stream to use for decoration.</param>
        /// <param name="forWriting">Tells if creation is happening for writing or reading</param>
        /// <returns></returns>
        public Stream Decorate(Stream s, bool forWriting)
        {
            // Each call replaces the kept stream, so one instance must serve only one stream.
            // Disposing the GZipStream also closes the inner stream.
            _stream = new GZipStream(s, forWriting ? CompressionMode.Compress : CompressionMode.Decompress);
            return _stream;
        }

        /// <summary>
        /// Calls flush on the underlaying <see cref="GZipStream"/>.
        /// </summary>
        public void Flush()
        {
            if(_stream != null)
            {
                // Flushing does not write the closing gzip data; only Dispose completes the
                // compressed output.
                _stream.Flush();
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if(_stream != null)
            {
                // Finishes the compressed output and closes the wrapped stream; before Decorate
                // there is nothing to release.
                _stream.Dispose();
            }
        }
        #endregion
    }
}
