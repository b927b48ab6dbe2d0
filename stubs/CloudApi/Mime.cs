// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CloudApi
{
    /// <summary>Writes a held message as RFC 822 text (GET /messages/{id}/rfc822).</summary>
    internal static class Mime
    {
        public static string Compose(CloudMessage m)
        {
            var sb = new StringBuilder();
            string Address(CloudRecipient r) => string.IsNullOrEmpty(r.Name) || r.Name == r.Address ? r.Address : "\"" + r.Name.Replace("\"", "'") + "\" <" + r.Address + ">";
            if (m.From != null)
            {
                sb.Append("From: ").Append(Address(m.From)).Append("\r\n");
            }

            sb.Append("To: ").Append(string.Join(", ", m.To.Select(Address))).Append("\r\n");
            if (m.Cc.Count > 0)
            {
                sb.Append("Cc: ").Append(string.Join(", ", m.Cc.Select(Address))).Append("\r\n");
            }

            sb.Append("Subject: =?utf-8?B?").Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(m.Subject ?? string.Empty))).Append("?=\r\n");
            sb.Append("Date: ").Append(m.Received.ToUniversalTime().ToString("ddd, dd MMM yyyy HH:mm:ss +0000", CultureInfo.InvariantCulture)).Append("\r\n");
            sb.Append("Message-ID: ").Append(m.InternetMessageId).Append("\r\n");
            sb.Append("MIME-Version: 1.0\r\n");

            var boundary = "=_" + m.Id;
            sb.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");
            if (m.PlainBody != null)
            {
                Part(sb, boundary, "text/plain; charset=utf-8", null, Encoding.UTF8.GetBytes(m.PlainBody));
            }

            if (m.HtmlBody != null)
            {
                Part(sb, boundary, "text/html; charset=utf-8", null, Encoding.UTF8.GetBytes(m.HtmlBody));
            }

            foreach (var a in m.Attachments)
            {
                Part(sb, boundary, a.ContentType + "; name=\"" + a.FileName + "\"", "attachment; filename=\"" + a.FileName + "\"", a.Content);
            }

            sb.Append("--").Append(boundary).Append("--\r\n");
            return sb.ToString();
        }

        private static void Part(StringBuilder sb, string boundary, string contentType, string disposition, byte[] content)
        {
            sb.Append("--").Append(boundary).Append("\r\n");
            sb.Append("Content-Type: ").Append(contentType).Append("\r\n");
            if (disposition != null)
            {
                sb.Append("Content-Disposition: ").Append(disposition).Append("\r\n");
            }

            sb.Append("Content-Transfer-Encoding: base64\r\n\r\n");
            var text = Convert.ToBase64String(content);
            for (var i = 0; i < text.Length; i += 76)
            {
                sb.Append(text, i, Math.Min(76, text.Length - i)).Append("\r\n");
            }
        }
    }
}
