namespace Evrania.Services.Windows.Core.Application.Cryptography.MimeProtocol
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A parsed MIME message: its headers and its tree of parts. Attachments are the leaf parts
    /// that are not text, or that are marked as attachments (an S/MIME message's pkcs7 part is one).
    /// </summary>
    public class MimeEntityMailMessage
    {
        /// <summary>
        /// Parses the raw message. Without <paramref name="parseBody"/> only the headers are read
        /// and the message has no parts.
        /// </summary>
        public MimeEntityMailMessage(byte[] rawMessageContent, bool parseBody)
        {
            if (rawMessageContent == null)
            {
                throw new ArgumentNullException("rawMessageContent");
            }

            Dictionary<string, string> headers;
            int bodyStart;
            MimeEntityMessagePart.SplitHeaders(rawMessageContent, 0, rawMessageContent.Length, out headers, out bodyStart);
            Headers = new MimeEntityHeaders(headers);

            if (parseBody)
            {
                MessagePart = new MimeEntityMessagePart(rawMessageContent, 0, rawMessageContent.Length);
            }
        }

        public MimeEntityHeaders Headers { get; private set; }

        /// <summary>
        /// The root part (the whole message as a MIME entity); null when the body was not parsed.
        /// </summary>
        public MimeEntityMessagePart MessagePart { get; private set; }

        /// <summary>
        /// Every attachment part, in the order they appear.
        /// </summary>
        public List<MimeEntityMessagePart> FindAllAttachments()
        {
            return LeafParts().Where(part => part.IsAttachment).ToList();
        }

        /// <summary>
        /// Every text part (plain or html) that is not an attachment, in the order they appear.
        /// </summary>
        public List<MimeEntityMessagePart> FindAllTextVersions()
        {
            return LeafParts().Where(part => part.IsText && !part.IsAttachment).ToList();
        }

        /// <summary>
        /// The first text/html part that is not an attachment, or null.
        /// </summary>
        public MimeEntityMessagePart FindFirstHtmlVersion()
        {
            return LeafParts().FirstOrDefault(part => !part.IsAttachment && string.Equals(part.ContentType.MediaType, "text/html", StringComparison.OrdinalIgnoreCase));
        }

        private IEnumerable<MimeEntityMessagePart> LeafParts()
        {
            if (MessagePart == null)
            {
                return Enumerable.Empty<MimeEntityMessagePart>();
            }

            var leaves = new List<MimeEntityMessagePart>();
            var pending = new Stack<MimeEntityMessagePart>();
            pending.Push(MessagePart);
            while (pending.Count > 0)
            {
                var part = pending.Pop();
                if (part.IsMultiPart)
                {
                    for (var i = part.MessageParts.Count - 1; i >= 0; i--)
                    {
                        pending.Push(part.MessageParts[i]);
                    }
                }
                else
                {
                    leaves.Add(part);
                }
            }
            return leaves;
        }
    }

    /// <summary>
    /// The top-level headers of a message, names compared without case.
    /// </summary>
    public class MimeEntityHeaders
    {
        private readonly Dictionary<string, string> _headers;

        public MimeEntityHeaders(Dictionary<string, string> headers)
        {
            _headers = headers;
            ContentType = MimeEntityMessagePart.ParseContentType(this["Content-Type"]);
        }

        /// <summary>
        /// The header's value with encoded words decoded, or null when absent.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string value;
                return _headers.TryGetValue(name, out value) ? MimeEntityMessagePart.DecodeWords(value) : null;
            }
        }

        public string Subject => this["Subject"];

        /// <summary>
        /// The message's content type; text/plain when the message gives none.
        /// </summary>
        public System.Net.Mime.ContentType ContentType { get; private set; }
    }
}
