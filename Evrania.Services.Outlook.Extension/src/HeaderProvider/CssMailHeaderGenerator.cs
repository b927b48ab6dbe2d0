/*
 * Builds an HTML block with a message's subject, date, sender and recipients, plus copy recipients
 * and attachments when present, laid out as a print-only table. Message values are HTML-encoded,
 * while resource labels are inserted as they are. WebBrowserHeaderProvider adds the Css constant
 * as a stylesheet beside the block from Generate. Any failure yields an empty string rather than
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.HeaderProvider
{
    public class CssMailHeaderGenerator : IMailHeaderGenerator
    {
        private readonly ILog _log = Log.Default.GetLogger<CssMailHeaderGenerator>();

        /// <summary>
        /// The mso_header_for_printing class is hidden by default and set to display:block only
        /// under print media. The block therefore shows on paper but not on screen, provided this
        /// stylesheet is in the page.
        /// </summary>
        public const string Css =   
        @"
   .header { padding-top:15px; font-family:""Helvetica,Arial,Sans-Serif""; font-size:15px; vertical-align:top }
   .headertitle { font-weight:bold; padding-right:5px; }
   .headertable { width:100%; height=100%; }

   .mso_header_for_printing { display:none; }
   @media print { .mso_header_for_printing { display:block; } }
";

        public CssMailHeaderGenerator(MailMessage msg)
        {
            MailMessage = msg;
            // Attachments are left out unless a caller sets this back to false.
            ShouldExcludeAttachments = true;
        }

        public bool ShouldExcludeAttachments { get; set; }

        public MailMessage MailMessage { get; private set; }

        public virtual string Generate()
        {
            if (MailMessage == null)
            {
                if (_log.IsErrorEnabled) _log.Error("Mail message is null. Cannot generate header.");
                return string.Empty;
            }

            try
            {
                // The outer div carries the print-only class. Each row is a label cell followed by
                // an encoded value cell.
                var headerBuilder = new StringBuilder("<div class=\"mso_header_for_printing\">")
                    .Append("<table cellpadding=\"2\">")
                    .Append("<tr class=\"header\">")
                    .Append("<td class=\"headertitle\">").Append(Resources.Subject_1).Append("</td>")
                    .Append(" <td>").Append(WebUtility.HtmlEncode(MailMessage.Subject)).Append("</td>")
                    .Append("</tr>")
                    .Append("<tr class=\"header\">")
                    .Append("<td class=\"headertitle\">").Append(Resources.Date_1).Append("</td>")
                    .Append(" <td>").Append(WebUtility.HtmlEncode(MailMessage.ReceivedDate.ToLocalShortDateTime(OfficeCultureManager.GetWindowsCultureInfo().DateTimeFormat))).Append("</td>")
                    .Append("</tr>")
                    .Append("<tr class=\"header\">")
                    .Append("<td class=\"headertitle\">").Append(Resources.From_1).Append("</td>")
                    .Append(" <td>").Append(WebUtility.HtmlEncode(GetConcatenatedAddress(MailMessage.From))).Append("</td>")
                    .Append("</tr>")
                    .Append("<tr class=\"header\">")
                    .Append("<td class=\"headertitle\">").Append(Resources.To_1).Append("</td>")
                    .Append(" <td>").Append(WebUtility.HtmlEncode(GetConcatenatedAddress(MailMessage.To))).Append("</td>")
                    .Append("</tr>");

                // The Cc row appears only with at least one copy recipient. The From and To rows
                // are always written, and are empty when their value is null.
                if (MailMessage.Cc != null && MailMessage.Cc.Length > 0)
                {
                    headerBuilder
                        .Append("<tr class=\"header\">")
                        .Append("<td class=\"headertitle\">").Append(Resources.Cc).Append("</td>")
                        .Append(" <td>").Append(WebUtility.HtmlEncode(GetConcatenatedAddress(MailMessage.Cc))).Append("</td>")
                        .Append("</tr>");
                }

                // Attachment names are already encoded inside GetConcatenatedAttachments. The
                // value is not encoded again here, which keeps its <br/> separators as markup.
                if (!ShouldExcludeAttachments && MailMessage.Attachments != null && MailMessage.Attachments.Length > 0)
                {
                    headerBuilder
                        .Append("<tr class=\"header\">")
                        .Append("<td class=\"headertitle\">").Append(Resources.Attachments).Append("</td>")
                        .Append(" <td>").Append(GetConcatenatedAttachments(MailMessage.Attachments)).Append("</td>")
                        .Append("</tr>");
                }

                headerBuilder
                    .Append("</table>")
                    .Append("<hr/>")
                    .Append("</div>");

                return headerBuilder.ToString();
            }
            catch (Exception exn)
            {
                // Errors from building or formatting are logged and fall through to the empty
                // result.
                if (_log.IsErrorEnabled) _log.Error("Failed to generate header. ", exn);
            }

            return string.Empty;
        }

        private string GetConcatenatedAttachments(IEnumerable<MailAttachment> mailAttachment)
        {
            if (mailAttachment == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();

            foreach (var attachment in mailAttachment)
            {
                // Each attachment becomes its quoted, encoded name, its size in SI units, and a
                // line break.
                sb.Append($"\"{WebUtility.HtmlEncode(attachment.Name)}\" {WebUtility.HtmlEncode(ByteFormat.ToString((ulong) attachment.Size, ByteFormat.Standard.SI))}")
                   .Append("<br/>");
            }
            return sb.ToString();
        }

        private string GetConcatenatedAddress(IEnumerable<MailAddress> addressList)
        {
            if (addressList == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            foreach (var address in addressList)
            {
                // Each address is followed by a comma and a space, so two addresses A and B build
                // "A, B, " before trimming.
                sb.Append(GetConcatenatedAddress(address)).Append(", ");
            }

            // The builder is either empty or ends with the separator, so this check only skips
            // trimming an empty result. A null entry still adds an empty item.
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 2, 2);
            }

            return sb.ToString();
        }

        private string GetConcatenatedAddress(MailAddress address)
        {
            if (address == null)
            {
                return string.Empty;
            }

            // The display name goes in quotes and the address in angle brackets. The caller's
            // HtmlEncode turns both into entities.
            return $"\"{address.DisplayName}\" <{address.Address}>";
        }
    }
}
