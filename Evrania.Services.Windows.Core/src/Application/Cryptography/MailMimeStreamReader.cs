/*
 * An abstract base with two virtual helpers that turn a MIME message, given as a stream or as
 * text, into a byte array. Both return null instead of throwing when there is nothing to convert,
 * so callers must check for null.
 */
namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Evrania.Logging;
    using Evrania.Services.Windows.Common;

    public abstract class MailMimeStreamReader
    {
        private readonly ILog _log = LogFactory.GetLogger<MailMimeStreamReader>();

        protected virtual byte[] GetBytesFromStream(Stream mimeStream)
        {
            if (mimeStream == null)
            {
                return null;
            }

            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    // CopyTo reads from the stream's current position, so a stream that was
                    // already partly read gives only its remaining bytes.
                    mimeStream.CopyTo(memoryStream);

                    // ToArray still works after Close, and the using block disposes the stream
                    // again without harm.
                    memoryStream.Close();

                    return memoryStream.ToArray();
                }
            }
            catch (Exception exception)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to convert mime stream to byte array", exception);
                }
            }

            return null;
        }

        protected virtual byte[] GetBytesFromString(string rawMessage)
        {
            // Whitespace-only text counts as empty and returns null, not the bytes of the spaces.
            if (string.IsNullOrWhiteSpace(rawMessage))
            {
                return null;
            }

            return Encoding.UTF8.GetBytes(rawMessage);
        }

    }
}
