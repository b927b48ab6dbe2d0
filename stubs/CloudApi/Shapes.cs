// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>
    /// The JSON shapes the client's data contracts read (member names as their DataMember names;
    /// value-type members always present, since a JSON null can't fill them).
    /// </summary>
    internal static class Shapes
    {
        /// <summary>API date text: ISO 8601 in UTC, "2024-05-01T10:00:00Z".</summary>
        public static string Date(DateTime date)
        {
            return date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        public static string Date(DateTime? date) => date.HasValue ? Date(date.Value) : null;

        public static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var unix))
            {
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unix);
            }

            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var value)
                ? value
                : (DateTime?)null;
        }

        /// <summary>RcptRaw: {"emailAddress","displayableName"}.</summary>
        public static JObject Rcpt(CloudRecipient r)
        {
            return r == null ? null : new JObject { ["emailAddress"] = r.Address, ["displayableName"] = r.Name };
        }

        public static JArray Rcpts(IEnumerable<CloudRecipient> list) => new JArray(list.Select(Rcpt));

        /// <summary>MailAttachmentRaw.</summary>
        public static JObject Attachment(CloudAttachment a)
        {
            var dot = (a.FileName ?? string.Empty).LastIndexOf('.');
            return new JObject
            {
                ["bodyType"] = 0,
                ["contentId"] = a.ContentId,
                ["contentType"] = a.ContentType,
                ["extension"] = dot < 0 ? string.Empty : a.FileName.Substring(dot + 1),
                ["fileName"] = a.FileName,
                ["id"] = a.Id,
                ["sha256"] = CloudStore.Sha256(a.Content),
                ["size"] = a.Content.LongLength
            };
        }

        public static JArray Headers(CloudMessage m)
        {
            return new JArray(
                Header("From", m.From == null ? null : m.From.Name + " <" + m.From.Address + ">"),
                Header("To", string.Join(", ", m.To.Select(t => t.Address))),
                Header("Subject", m.Subject),
                Header("Date", m.Received.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture)),
                Header("Message-ID", m.InternetMessageId));
        }

        private static JObject Header(string name, string value) => new JObject { ["name"] = name, ["values"] = new JArray(value ?? string.Empty) };

        /// <summary>MessageDetailRaw (GET /messages/{id}, batch fetch).</summary>
        public static JObject MessageDetail(CloudStore store, CloudMessage m, string viewer, int previewSize = 0)
        {
            var detail = new JObject
            {
                ["id"] = m.Id,
                ["status"] = "archived",
                ["subject"] = m.Subject,
                ["dateReceived"] = Date(m.Received),
                ["dateHeader"] = Date(m.Received),
                ["headerFromAddress"] = Rcpt(m.From),
                ["envelopeFromAddress"] = Rcpt(m.From),
                ["replyTo"] = Rcpt(m.From),
                ["dateProcessed"] = Date(m.Received),
                ["hasTextBody"] = m.PlainBody != null,
                ["hasHtmlBody"] = m.HtmlBody != null,
                ["isCCM"] = m.IsSecure,
                ["isPassthrough"] = false,
                ["size"] = (int)m.Size,
                ["to"] = Rcpts(m.To),
                ["cc"] = Rcpts(m.Cc),
                ["smash"] = m.Smash,
                ["messageBodyPreview"] = Preview(m, previewSize),
                ["mimeMessageId"] = m.InternetMessageId,
                ["attachments"] = new JArray(m.Attachments.Select(Attachment)),
                ["isMultilingual"] = false,
                ["headers"] = Headers(m)
            };
            if (m.IsSecure)
            {
                foreach (var part in SecureParts(store, m, viewer))
                {
                    detail[part.Key] = part.Value;
                }
            }

            return detail;
        }

        public static string Preview(CloudMessage m, int size)
        {
            var text = m.PlainBody ?? System.Text.RegularExpressions.Regex.Replace(m.HtmlBody ?? string.Empty, "<[^>]*>", " ");
            text = text.Trim();
            return size > 0 && text.Length > size ? text.Substring(0, size) : text;
        }

        /// <summary>The secure message parts of a detail reply: allowedActions, messageSettings,
        /// recipientsStatus, userPolicyTags, userStatus.</summary>
        public static Dictionary<string, JToken> SecureParts(CloudStore store, CloudMessage m, string viewer)
        {
            var policy = store.SecurePolicies.FirstOrDefault(p => p.Id == m.SecurePolicyId) ?? new CloudSecurePolicy();
            var expired = m.Expiry.HasValue && m.Expiry.Value < DateTime.UtcNow;
            var isSender = m.From != null && string.Equals(m.From.Address, viewer, StringComparison.OrdinalIgnoreCase);
            var maxExpiry = m.Received.AddDays(policy.ExpiryDays + policy.PermittedExtensionDays);
            JObject Status(CloudRecipient r) => new JObject
            {
                ["displayName"] = r.Name,
                ["emailAddress"] = r.Address,
                ["isExpired"] = expired,
                ["isReadNotificationSent"] = policy.NotifyOnRead && m.ReadBy.Contains(r.Address),
                ["isRecalled"] = m.Recalled,
                ["isUnread"] = !m.ReadBy.Contains(r.Address)
            };
            var viewerRcpt = m.To.Concat(m.Cc).FirstOrDefault(r => string.Equals(r.Address, viewer, StringComparison.OrdinalIgnoreCase))
                             ?? new CloudRecipient(viewer);
            return new Dictionary<string, JToken>
            {
                ["allowedActions"] = new JObject
                {
                    ["canDownload"] = policy.Download && !m.Recalled,
                    ["canExtend"] = isSender && policy.CanExtend && !m.Recalled,
                    ["canForward"] = policy.Forward && !m.Recalled,
                    ["canPrint"] = policy.Print && !m.Recalled,
                    ["canRecall"] = isSender && !m.Recalled,
                    ["canReply"] = policy.Reply && !m.Recalled,
                    ["canReplyAll"] = policy.ReplyAll && !m.Recalled,
                    ["earliestNewExpiryDatePossible"] = Date(DateTime.UtcNow.AddDays(1)),
                    ["maxExpiryDate"] = Date(maxExpiry)
                },
                ["messageSettings"] = new JObject
                {
                    ["canDownload"] = policy.Download,
                    ["canForward"] = policy.Forward,
                    ["canPrint"] = policy.Print,
                    ["canReply"] = policy.Reply,
                    ["canReplyAll"] = policy.ReplyAll,
                    ["expiryDate"] = Date(m.Expiry),
                    ["extendByDays"] = policy.PermittedExtensionDays.ToString(CultureInfo.InvariantCulture),
                    ["notifyOnRead"] = policy.NotifyOnRead
                },
                ["recipientsStatus"] = new JArray(m.To.Concat(m.Cc).Select(Status)),
                ["userPolicyTags"] = new JArray(new JObject
                {
                    ["canBeExtended"] = policy.CanExtend,
                    ["canDownload"] = policy.Download,
                    ["canPrint"] = policy.Print,
                    ["canReply"] = policy.Reply,
                    ["canReplyAll"] = policy.ReplyAll,
                    ["emailAddress"] = viewer,
                    ["sendReadNotification"] = policy.NotifyOnRead
                }),
                ["userStatus"] = Status(viewerRcpt)
            };
        }

        /// <summary>ResultMessageRaw (search results).</summary>
        public static JObject ResultMessage(CloudMessage m)
        {
            return new JObject
            {
                ["subject"] = m.Subject,
                ["id"] = m.Id,
                ["smash"] = m.Smash,
                ["status"] = "archived",
                ["receiveddate"] = Date(m.Received),
                ["displayfrom"] = m.From?.Address,
                ["displayto"] = string.Join(", ", m.To.Select(t => t.Address)),
                ["attachmentcount"] = m.Attachments.Count,
                ["size"] = m.Size,
                ["routing"] = m.Route,
                ["eventtype"] = "message",
                ["isccm"] = m.IsSecure,
                ["isexpired"] = m.Expiry.HasValue && m.Expiry.Value < DateTime.UtcNow,
                ["internetmessageid"] = m.InternetMessageId
            };
        }

        /// <summary>MessageRaw (online inbox / sent items lists).</summary>
        public static JObject Message(CloudMessage m)
        {
            return new JObject
            {
                ["id"] = m.Id,
                ["from"] = Rcpt(m.From),
                ["to"] = Rcpt(m.To.FirstOrDefault()),
                ["subject"] = m.Subject,
                ["dateReceived"] = Date(m.Received),
                ["size"] = m.Size,
                ["smash"] = m.Smash,
                ["attachmentCount"] = m.Attachments.Count,
                ["isCCM"] = m.IsSecure,
                ["isExpired"] = m.Expiry.HasValue && m.Expiry.Value < DateTime.UtcNow,
                ["isRead"] = m.Read,
                ["isRecalled"] = m.Recalled,
                ["status"] = "archived"
            };
        }

        /// <summary>NextPageMetadataRaw list: one "next" link, or none on the last page.</summary>
        public static JArray Paging(string nextUri)
        {
            return nextUri == null
                ? new JArray()
                : new JArray(new JObject { ["uri"] = nextUri, ["name"] = "next", ["method"] = "GET" });
        }

        /// <summary>ManagedSourceRaw / ManagedSource (same member names, plus mtoken).</summary>
        public static JObject ManagedSource(CloudStore store, CloudManagedSender s)
        {
            return new JObject
            {
                ["itemid"] = 0,
                ["id"] = s.Id,
                ["from"] = s.From,
                ["to"] = s.Mailbox,
                ["mtoken"] = s.FromEmailId,
                ["type"] = s.Type,
                ["trusted"] = store.TrustedSenders.Any(t => t.Mailbox == s.Mailbox && string.Equals(t.Address, s.From, StringComparison.OrdinalIgnoreCase))
            };
        }
    }
}
