namespace Evrania.Services.Windows.Core.Application.Cryptography.MimeProtocol
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net.Mime;
    using System.Text;
    using System.Text.RegularExpressions;

    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Model.Utils;

    /// <summary>
    /// One MIME entity: its headers, its decoded body, and for a multipart its child parts.
    /// </summary>
    public class MimeEntityMessagePart
    {
        private static readonly Regex EncodedWord = new Regex(@"=\?([^?]+)\?([bBqQ])\?([^?]*)\?=(\s+(?==\?))?", RegexOptions.Compiled);

        private readonly Dictionary<string, string> _headers;

        internal MimeEntityMessagePart(byte[] raw, int start, int end)
        {
            int bodyStart;
            SplitHeaders(raw, start, end, out _headers, out bodyStart);

            ContentType = ParseContentType(Header("Content-Type"));
            ContentTransferEncoding = (Header("Content-Transfer-Encoding") ?? "7bit").Trim().ToLowerInvariant();
            ContentDisposition = Header("Content-Disposition");
            var contentId = Header("Content-ID");
            ContentId = contentId == null ? null : contentId.Trim().Trim('<', '>');
            FileName = DecodeWords(Parameter(ContentDisposition, "filename") ?? ContentType.Name);

            MessageParts = new List<MimeEntityMessagePart>();
            if (IsMultiPart)
            {
                ParseChildren(raw, bodyStart, end, ContentType.Boundary);
                Body = new byte[0];
            }
            else
            {
                Body = DecodeBody(raw, bodyStart, end, ContentTransferEncoding);
            }
        }

        public ContentType ContentType { get; private set; }

        public string ContentTransferEncoding { get; private set; }

        public string ContentDisposition { get; private set; }

        /// <summary>
        /// The Content-ID without its angle brackets, or null.
        /// </summary>
        public string ContentId { get; private set; }

        /// <summary>
        /// The file name from Content-Disposition, else from the content type's name; null when
        /// neither gives one.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// The body with its transfer encoding undone; empty for a multipart.
        /// </summary>
        public byte[] Body { get; private set; }

        public List<MimeEntityMessagePart> MessageParts { get; private set; }

        public bool IsMultiPart => ContentType.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase);

        public bool IsText => ContentType.MediaType.StartsWith("text/", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A leaf that is not text, or any part the sender marked as an attachment.
        /// </summary>
        public bool IsAttachment
        {
            get
            {
                var disposition = ContentDisposition == null ? null : ContentDisposition.Split(';')[0].Trim();
                return (!IsText && !IsMultiPart) || string.Equals(disposition, "attachment", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// An S/MIME enveloped (or opaque-signed) entity: application/pkcs7-mime.
        /// </summary>
        public bool IsEnvelopedAttachment => ContentType.MediaType.ToLowerInvariant().Contains(MailAttachment.SMimeP7MMimeType);

        /// <summary>
        /// A detached S/MIME signature: application/pkcs7-signature.
        /// </summary>
        public bool IsSignatureAttachment => ContentType.MediaType.ToLowerInvariant().Contains(MailAttachment.SMimeP7SSignatureType);

        /// <summary>
        /// SHA-256 of the decoded body, as lowercase hex.
        /// </summary>
        public string Sha256 => HashUtils.CalculateByteArraySha256(Body);

        public long Size => Body.LongLength;

        /// <summary>
        /// The body as text in the part's charset (UTF-8 when none is given or it is unknown).
        /// </summary>
        public string GetBodyAsText()
        {
            Encoding encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(ContentType.CharSet))
            {
                try
                {
                    encoding = Encoding.GetEncoding(ContentType.CharSet.Trim('"'));
                }
                catch (ArgumentException)
                {
                    // unknown charset: UTF-8
                }
            }
            return encoding.GetString(Body);
        }

        private string Header(string name)
        {
            string value;
            return _headers.TryGetValue(name, out value) ? value : null;
        }

        private void ParseChildren(byte[] raw, int start, int end, string boundary)
        {
            if (string.IsNullOrEmpty(boundary))
            {
                return;
            }

            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int partStart = -1;
            var lineStart = start;
            while (lineStart < end)
            {
                var lineEnd = IndexOfLineEnd(raw, lineStart, end);
                if (StartsWith(raw, lineStart, lineEnd, delimiter))
                {
                    var isClose = lineStart + delimiter.Length + 1 < lineEnd && raw[lineStart + delimiter.Length] == '-' && raw[lineStart + delimiter.Length + 1] == '-';
                    if (partStart >= 0)
                    {
                        // the line break before the delimiter belongs to the delimiter
                        var partEnd = lineStart;
                        if (partEnd > partStart && raw[partEnd - 1] == '\n') partEnd--;
                        if (partEnd > partStart && raw[partEnd - 1] == '\r') partEnd--;
                        MessageParts.Add(new MimeEntityMessagePart(raw, partStart, partEnd));
                    }
                    if (isClose)
                    {
                        return;
                    }
                    partStart = NextLine(raw, lineEnd, end);
                }
                lineStart = NextLine(raw, lineEnd, end);
            }

            if (partStart >= 0 && partStart < end)
            {
                // no closing delimiter: the rest is the last part
                MessageParts.Add(new MimeEntityMessagePart(raw, partStart, end));
            }
        }

        private static byte[] DecodeBody(byte[] raw, int start, int end, string transferEncoding)
        {
            var length = Math.Max(0, end - start);
            switch (transferEncoding)
            {
                case "base64":
                    var text = Encoding.ASCII.GetString(raw, start, length);
                    var clean = new StringBuilder(text.Length);
                    foreach (var c in text)
                    {
                        if (char.IsLetterOrDigit(c) || c == '+' || c == '/' || c == '=')
                        {
                            clean.Append(c);
                        }
                    }
                    var base64 = clean.ToString().TrimEnd('=');
                    base64 = base64.Substring(0, base64.Length - (base64.Length % 4 == 1 ? 1 : 0));
                    return Convert.FromBase64String(base64.PadRight((base64.Length + 3) / 4 * 4, '='));
                case "quoted-printable":
                    return DecodeQuotedPrintable(raw, start, end, false);
                default:
                    var body = new byte[length];
                    Buffer.BlockCopy(raw, start, body, 0, length);
                    return body;
            }
        }

        private static byte[] DecodeQuotedPrintable(byte[] raw, int start, int end, bool underscoreIsSpace)
        {
            using (var output = new MemoryStream())
            {
                for (var i = start; i < end; i++)
                {
                    var b = raw[i];
                    if (b == '=' && i + 1 < end && (raw[i + 1] == '\r' || raw[i + 1] == '\n'))
                    {
                        // soft line break
                        i++;
                        if (raw[i] == '\r' && i + 1 < end && raw[i + 1] == '\n') i++;
                    }
                    else if (b == '=' && i + 2 < end && IsHex(raw[i + 1]) && IsHex(raw[i + 2]))
                    {
                        output.WriteByte(byte.Parse(Encoding.ASCII.GetString(raw, i + 1, 2), NumberStyles.HexNumber));
                        i += 2;
                    }
                    else if (b == '_' && underscoreIsSpace)
                    {
                        output.WriteByte((byte)' ');
                    }
                    else
                    {
                        output.WriteByte(b);
                    }
                }
                return output.ToArray();
            }
        }

        private static bool IsHex(byte b)
        {
            return (b >= '0' && b <= '9') || (b >= 'a' && b <= 'f') || (b >= 'A' && b <= 'F');
        }

        /// <summary>
        /// Reads the header block at <paramref name="start"/> (unfolding continuation lines) up to
        /// the first empty line; <paramref name="bodyStart"/> is where the body begins.
        /// </summary>
        internal static void SplitHeaders(byte[] raw, int start, int end, out Dictionary<string, string> headers, out int bodyStart)
        {
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string name = null;
            var value = new StringBuilder();
            var lineStart = start;
            while (lineStart < end)
            {
                var lineEnd = IndexOfLineEnd(raw, lineStart, end);
                var line = Encoding.UTF8.GetString(raw, lineStart, lineEnd - lineStart).TrimEnd('\r');
                lineStart = NextLine(raw, lineEnd, end);

                if (line.Length == 0)
                {
                    break;
                }

                if ((line[0] == ' ' || line[0] == '\t') && name != null)
                {
                    value.Append(' ').Append(line.Trim());
                    continue;
                }

                AddHeader(headers, name, value);
                var colon = line.IndexOf(':');
                name = colon > 0 ? line.Substring(0, colon).Trim() : null;
                value.Clear().Append(colon > 0 ? line.Substring(colon + 1).Trim() : string.Empty);
            }
            AddHeader(headers, name, value);
            bodyStart = Math.Min(lineStart, end);
        }

        private static void AddHeader(Dictionary<string, string> headers, string name, StringBuilder value)
        {
            // the first occurrence of a header wins
            if (name != null && !headers.ContainsKey(name))
            {
                headers[name] = value.ToString();
            }
        }

        internal static ContentType ParseContentType(string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                try
                {
                    return new ContentType(value.Trim().TrimEnd(';'));
                }
                catch (FormatException)
                {
                    var mediaType = value.Split(';')[0].Trim();
                    try
                    {
                        var contentType = new ContentType(mediaType);
                        var boundary = Parameter(value, "boundary");
                        if (boundary != null) contentType.Boundary = boundary;
                        return contentType;
                    }
                    catch (FormatException)
                    {
                        return new ContentType("application/octet-stream");
                    }
                }
            }
            return new ContentType("text/plain; charset=us-ascii");
        }

        /// <summary>
        /// A parameter of a structured header (e.g. filename of Content-Disposition), quotes
        /// removed; RFC 2231 "name*=charset''text" values are decoded.
        /// </summary>
        private static string Parameter(string header, string name)
        {
            if (header == null)
            {
                return null;
            }

            var match = Regex.Match(header, @";\s*" + Regex.Escape(name) + @"(\*)?\s*=\s*(""(?<v>[^""]*)""|(?<v>[^;\s]+))", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }

            var parameter = match.Groups["v"].Value;
            if (match.Groups[1].Success)
            {
                var parts = parameter.Split(new[] { '\'' }, 3);
                if (parts.Length == 3)
                {
                    try
                    {
                        return Encoding.GetEncoding(parts[0]).GetString(DecodePercent(Encoding.ASCII.GetBytes(parts[2])));
                    }
                    catch (ArgumentException)
                    {
                        return parts[2];
                    }
                }
            }
            return parameter;
        }

        private static byte[] DecodePercent(byte[] bytes)
        {
            using (var output = new MemoryStream())
            {
                for (var i = 0; i < bytes.Length; i++)
                {
                    if (bytes[i] == '%' && i + 2 < bytes.Length && IsHex(bytes[i + 1]) && IsHex(bytes[i + 2]))
                    {
                        output.WriteByte(byte.Parse(Encoding.ASCII.GetString(bytes, i + 1, 2), NumberStyles.HexNumber));
                        i += 2;
                    }
                    else
                    {
                        output.WriteByte(bytes[i]);
                    }
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// Decodes RFC 2047 encoded words ("=?utf-8?B?...?=" / "?Q?"); other text is kept.
        /// </summary>
        internal static string DecodeWords(string value)
        {
            if (value == null || value.IndexOf("=?", StringComparison.Ordinal) < 0)
            {
                return value;
            }

            return EncodedWord.Replace(value, match =>
            {
                try
                {
                    var encoding = Encoding.GetEncoding(match.Groups[1].Value.Split('*')[0]);
                    var text = match.Groups[3].Value;
                    var bytes = match.Groups[2].Value.ToUpperInvariant() == "B"
                        ? Convert.FromBase64String(text)
                        : DecodeQuotedPrintable(Encoding.ASCII.GetBytes(text), 0, text.Length, true);
                    return encoding.GetString(bytes);
                }
                catch (Exception)
                {
                    return match.Value;
                }
            });
        }

        private static int IndexOfLineEnd(byte[] raw, int start, int end)
        {
            var index = Array.IndexOf(raw, (byte)'\n', start, end - start);
            return index < 0 ? end : index;
        }

        private static int NextLine(byte[] raw, int lineEnd, int end)
        {
            return lineEnd < end ? lineEnd + 1 : end;
        }

        private static bool StartsWith(byte[] raw, int start, int end, byte[] prefix)
        {
            if (end - start < prefix.Length)
            {
                return false;
            }

            for (var i = 0; i < prefix.Length; i++)
            {
                if (raw[start + i] != prefix[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
