namespace Evrania.Services.Outlook.Extension.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Html inline attachments finder
    /// </summary>
    public class HtmlInlineAttachmentFinder
    {
        /// <summary>
        /// Group 1 captures the whole "cid:..." value including the scheme, and group 2 captures
        /// the identifier alone. The lazy match stops at the first closing double quote, so
        /// single-quoted src attributes are never found.
        /// </summary>
        private const string CidExpression = @"src=""(cid:(.*?)?)""";

        /// <summary>
        /// This is static but assigned in every constructor, so each new finder replaces the regex
        /// that all instances share.
        /// </summary>
        private static Regex _cidExpression;

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlInlineAttachmentFinder"/> class.
        /// </summary>
        public HtmlInlineAttachmentFinder()
        {
            _cidExpression = new Regex(CidExpression, RegexOptions.Multiline | RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Find all cids from a html string
        /// </summary>
        /// <param name="htmlBody">An html string</param>
        /// <returns>An enumerator of cids</returns>
        public IEnumerable<string> FindCids(string htmlBody)
        {
            // A null or empty body gives an empty list instead of running the regex.
            if (string.IsNullOrEmpty(htmlBody))
            {
                return new List<string>();
            }

            // The query is deferred, so it runs against the body each time it is enumerated.
            // Repeated cids in the body are returned once per occurrence.
            return _cidExpression.Matches(htmlBody)
                .Cast<Match>()
                .Where(mtch => mtch.Success)
                .Select(mtch => mtch.Groups[1].Value);
        }

        /// <summary>
        /// Get the associated attachment based on attachments' cid.
        /// </summary>
        /// <param name="cid">Attachment's cid.</param>
        /// <param name="attachments">The list of attachments that we get from the back-end.</param>
        /// <returns><see cref="MailAttachment"/> instance of the attachment.</returns>
        public MailAttachment GetMailAttachmentFromCid(string cid, IEnumerable<MailAttachment> attachments)
        {
            // Only values that start with a lowercase "cid:" are accepted; the check is
            // case-sensitive even though the regex is not. For example, "cid:img1@x" becomes
            // "img1@x".
            string cleanCid = cid.StartsWith("cid:") ? cid.Substring(4) : null;
            if (cleanCid == null)
            {
                return null;
            }

            // Content-ID headers are often stored with angle brackets, so both "img1@x" and
            // "<img1@x>" are compared, ignoring case.
            string cleanCidInsideAngleBrackets = "<" + cleanCid + ">";
            MailAttachment attachment =
                attachments.FirstOrDefault(
                    a => a.ContentId != null &&
                         (a.ContentId.Equals(cleanCid, System.StringComparison.InvariantCultureIgnoreCase) ||
                          a.ContentId.Equals(cleanCidInsideAngleBrackets, System.StringComparison.InvariantCultureIgnoreCase)));

            return attachment;
        }

        /// <summary>
        /// Get the all inline attachments based on the contents of the body of the email message.
        /// </summary>
        /// <param name="htmlBody">The HMTL body.</param>
        /// <param name="attachments">The list of attachments that we get from the back-end.</param>
        /// <returns><see cref="MailAttachment"/> instance of the attachment.</returns>
        public IEnumerable<MailAttachment> GetAvailableInlineAttachments(string htmlBody, MailAttachment[] attachments)
        {
            var returnList = new List<MailAttachment>();
            if (
                string.IsNullOrEmpty(htmlBody) ||
                attachments == null ||
                attachments.Length == 0)
            {
                return returnList;
            }

            // An attachment referenced by several cids is added once for each reference, so the
            // result can hold duplicates.
            var cids = this.FindCids(htmlBody);
            foreach (string cid in cids)
            {
                MailAttachment mailAttachment = this.GetMailAttachmentFromCid(cid, attachments);
                if (mailAttachment != null)
                {
                    returnList.Add(mailAttachment);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Gets the list of attachments that are not inline.
        /// </summary>
        /// <param name="allAttachments">All attchments</param>
        /// <param name="inlineAttachments">Inline attachments</param>
        /// <returns><see cref="IEnumerable{MailAttachment}"/> for additional attachments.</returns>
        public IEnumerable<MailAttachment> ExcludedInlineAttachmentList(MailAttachment[] allAttachments, MailAttachment[] inlineAttachments)
        {
            var returnList = new List<MailAttachment>();
            if (allAttachments == null)
            {
                return returnList;
            }

            if (inlineAttachments == null || inlineAttachments.Length == 0)
            {
                // When there are no inline attachments, the input array itself is returned rather
                // than a copy.
                return allAttachments;
            }

            foreach (var mailAttachment in allAttachments)
            {
                // An attachment is treated as inline only when both Token and Name match one of
                // the inline entries.
                if (inlineAttachments.Any(inlineAttachment => inlineAttachment.Token == mailAttachment.Token && inlineAttachment.Name == mailAttachment.Name))
                {
                    continue;
                }

                returnList.Add(mailAttachment);
            }

            return returnList;
        }
    }
}
