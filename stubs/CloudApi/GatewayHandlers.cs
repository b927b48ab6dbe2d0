// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>The gateway: hold queues, managed and trusted senders, spam and abuse reports,
    /// rejections and bounces, stationery and document policies, secure messages.</summary>
    internal static class GatewayHandlers
    {
        public static void Register(CloudApiServer s)
        {
            s.Add("GET", "/hold/on-hold/user/{emailaddress}", c => HoldQueue(c, false));
            s.Add("GET", "/hold/release-requests/user/{emailaddress}", c => HoldQueue(c, true));
            s.Add("POST", "/hold/release", Release);
            s.Add("POST", "/hold/reject-with-notification", c => Reject(c, true));
            s.Add("POST", "/hold/reject-without-notification", c => Reject(c, false));
            s.Add("GET", "/managed-senders/user/{emailaddress}", ManagedSenders);
            s.Add("POST", "/managed-senders/user/{emailaddress}/addentries", AddManagedSenders);
            s.Add("POST", "/managed-senders/user/{emailaddress}/removeentries", RemoveManagedSenders);
            s.Add("GET", "/managed-senders/user/{emailaddress}/trust", TrustedSenders);
            s.Add("PUT", "/managed-senders/user/{emailaddress}/trust/{trustedEmail}", AddTrustedSender);
            s.Add("DELETE", "/managed-senders/user/{emailaddress}/trust/{trustedEmail}", RemoveTrustedSender);
            s.Add("POST", "/mail/abuse/report", AbuseReport);
            s.Add("POST", "/api/archive/report-email", ReportEmail, true);
            s.Add("GET", "/rejection/user/{emailaddress}", Rejections);
            s.Add("GET", "/bounce/user/{emailaddress}", Bounces);
            s.Add("GET", "/policies/stationary", c => Policies(c, c.Store.StationeryPolicies));
            s.Add("GET", "/policies/documentconversion", c => Policies(c, c.Store.DocumentPolicies));
            s.Add("GET", "/ccm/policies", SecurePolicies);
            s.Add("POST", "/ccm/lookup", SecureLookup);
            s.Add("GET", "/ccm/{messageId}", SecureDetail);
            s.Add("POST", "/ccm/set-expiry/{messageId}", SetSecureExpiry);
            s.Add("PUT", "/ccm/extend/{messageId}/{days}", ExtendSecureExpiry);
            s.Add("PUT", "/ccm/recall/{messageId}", RecallSecure);
        }

        /// <summary>A page of a list: ?pagesize and ?nextpage (an offset); the "next" link
        /// carries the following offset.</summary>
        private static Reply Paged<T>(Call c, IList<T> list, string path, Func<T, JObject> shape, bool withTotal)
        {
            var pageSize = c.QueryInt("pagesize", 100);
            pageSize = pageSize > 0 ? pageSize : 100;
            var offset = int.TryParse(c.Query("nextpage"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var o) ? o : 0;
            var next = offset + pageSize < list.Count ? path + "?pagesize=" + pageSize + "&nextpage=" + (offset + pageSize) : null;
            var data = new JArray(list.Skip(offset).Take(pageSize).Select(shape));
            return withTotal
                ? Reply.Wrapped("data", data, "totalCount", list.Count, "paging", Shapes.Paging(next))
                : Reply.Wrapped("data", data, "paging", Shapes.Paging(next));
        }

        private static Reply HoldQueue(Call c, bool moderated)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var items = c.Store.HoldItems.Where(h => h.Mailbox == mailbox && h.Moderated == moderated && h.State == "held").OrderByDescending(h => h.Received).ToList();
            var path = (moderated ? "/hold/release-requests/user/" : "/hold/on-hold/user/") + Uri.EscapeDataString(mailbox);
            return Paged(c, items, path, h => new JObject
            {
                ["id"] = h.Id,
                ["from"] = Shapes.Rcpt(h.From),
                ["to"] = Shapes.Rcpt(new CloudRecipient(h.Mailbox)),
                ["dateReceived"] = Shapes.Date(h.Received),
                ["route"] = h.Route,
                ["subject"] = h.Subject,
                ["reason"] = h.Reason,
                ["reasonId"] = h.ReasonId,
                ["hasAttachments"] = h.HasAttachments,
                ["policyInfo"] = h.Reason,
                ["size"] = h.Size
            }, true);
        }

        /// <summary>The held items named by {"ids":[{"id"}]}; all must be held for a mailbox the
        /// caller may act for, else nothing is done.</summary>
        private static List<CloudHoldItem> HeldItems(Call c)
        {
            var user = c.User;
            var ids = (c.Json["ids"] as JArray ?? new JArray()).Select(t => (string)t["id"]).ToList();
            if (ids.Count == 0)
            {
                throw new ApiException(400, "err_missing_ids", "0014 Invalid Parameter: ids");
            }

            return ids.Select(id => c.Store.HoldItems.FirstOrDefault(h => h.Id == id && h.State == "held" && c.Store.CanAccess(user, h.Mailbox))
                                    ?? throw new ApiException(404, "err_not_found", "0404 Held message " + id + " not found")).ToList();
        }

        /// <summary>Released items leave the hold queue and are delivered to the mailbox.</summary>
        private static Reply Release(Call c)
        {
            foreach (var h in HeldItems(c))
            {
                h.State = "released";
                var m = new CloudMessage { Mailbox = h.Mailbox, Folder = "INBOX", From = h.From, Subject = h.Subject, Received = h.Received, PlainBody = h.Body ?? string.Empty, Route = h.Route };
                m.To.Add(new CloudRecipient(h.Mailbox));
                c.Store.AddMessage(m);
            }

            return Reply.Ok();
        }

        private static Reply Reject(Call c, bool notify)
        {
            foreach (var h in HeldItems(c))
            {
                h.State = "rejected";
                h.RejectReason = (string)c.Json["reasonCode"];
                h.RejectNarrative = (string)c.Json["message"];
                h.SenderNotified = notify;
                if (notify)
                {
                    c.Server.Say("Rejection notice to {0}: {1} {2}", h.From?.Address, h.RejectReason, h.RejectNarrative);
                }
            }

            return Reply.Ok();
        }

        private static readonly string[] EntryTypes = { "blocked", "permitted", "whiteList" };

        private static Reply ManagedSenders(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var types = (c.Query("types") ?? string.Empty).Trim('(', ')').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToList();
            var text = c.Query("searchtext");
            var list = c.Store.ManagedSenders
                .Where(s => s.Mailbox == mailbox
                            && (types.Count == 0 || types.Contains(s.Type, StringComparer.OrdinalIgnoreCase) || (s.Type == "permitted" && types.Contains("manual")))
                            && (text == null || s.From.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderBy(s => s.From, StringComparer.OrdinalIgnoreCase).ToList();
            var start = c.QueryInt("startrow", 0);
            var limit = c.QueryInt("limit", 100);
            return Reply.Wrapped(
                "totalCount", list.Count,
                "data", new JArray(list.Skip(start).Take(limit > 0 ? limit : 100).Select(s => Shapes.ManagedSource(c.Store, s))));
        }

        /// <summary>Adds entries {"entries":[{from, fromEmailId, type}]}; an entry for a sender
        /// already listed changes its type.</summary>
        private static Reply AddManagedSenders(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var entries = (c.Json["entries"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            foreach (var e in entries)
            {
                var from = ((string)e["from"] ?? string.Empty).Trim();
                if (!EntryTypes.Contains((string)e["type"]) || from.Length == 0 || from.Any(char.IsWhiteSpace))
                {
                    throw new ApiException(400, "err_invalid_entry", "0014 Invalid Parameter: entry " + e.ToString(Newtonsoft.Json.Formatting.None));
                }
            }

            var added = new JArray();
            foreach (var e in entries)
            {
                var from = ((string)e["from"]).Trim().ToLowerInvariant();
                var entry = c.Store.ManagedSenders.FirstOrDefault(s => s.Mailbox == mailbox && s.From == from);
                if (entry == null)
                {
                    entry = new CloudManagedSender { Id = c.Store.NewId("ms-"), Mailbox = mailbox, From = from };
                    c.Store.ManagedSenders.Add(entry);
                }

                entry.Type = (string)e["type"];
                entry.FromEmailId = (string)e["fromEmailId"];
                added.Add(Shapes.ManagedSource(c.Store, entry));
            }

            return Reply.Wrapped("data", added);
        }

        private static Reply RemoveManagedSenders(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var ids = (c.Json["ids"] as JArray ?? new JArray()).Select(t => (string)t["id"]).ToList();
            var missing = ids.FirstOrDefault(id => !c.Store.ManagedSenders.Any(s => s.Mailbox == mailbox && s.Id == id));
            if (missing != null)
            {
                throw new ApiException(404, "err_not_found", "0404 Managed sender " + missing + " not found");
            }

            c.Store.ManagedSenders.RemoveAll(s => s.Mailbox == mailbox && ids.Contains(s.Id));
            return Reply.Ok();
        }

        private static Reply TrustedSenders(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var list = c.Store.TrustedSenders.Where(t => t.Mailbox == mailbox).OrderBy(t => t.Address, StringComparer.OrdinalIgnoreCase).ToList();
            var start = c.QueryInt("startrow", 0);
            var limit = c.QueryInt("limit", 100);
            return Reply.Wrapped(
                "totalCount", list.Count,
                "data", new JArray(list.Skip(start).Take(limit > 0 ? limit : 100).Select(t => new JObject
                {
                    ["from"] = t.Address,
                    ["id"] = t.Address,
                    ["to"] = t.Mailbox,
                    ["type"] = "trusted",
                    ["trusted"] = true
                })));
        }

        /// <summary>A sender that is no address is refused "0014 Invalid Parameter", one the
        /// mailbox blocks "0163 Sender Blocked".</summary>
        private static Reply AddTrustedSender(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var address = (c["trustedEmail"] ?? string.Empty).Trim().ToLowerInvariant();
            if (!MailHandlers.IsAddress(address))
            {
                throw new ApiException(400, "err_invalid_parameter", "0014 Invalid Parameter: " + address);
            }

            var domain = address.Substring(address.IndexOf('@') + 1);
            if (c.Store.ManagedSenders.Any(s => s.Mailbox == mailbox && s.Type == "blocked" && (s.From == address || s.From == domain)))
            {
                throw new ApiException(400, "err_sender_blocked", "0163 Sender Blocked: " + address);
            }

            if (!c.Store.TrustedSenders.Any(t => t.Mailbox == mailbox && t.Address == address))
            {
                c.Store.TrustedSenders.Add(new CloudTrustedSender { Mailbox = mailbox, Address = address });
            }

            return Reply.Ok();
        }

        private static Reply RemoveTrustedSender(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var address = (c["trustedEmail"] ?? string.Empty).Trim().ToLowerInvariant();
            if (c.Store.TrustedSenders.RemoveAll(t => t.Mailbox == mailbox && t.Address == address) == 0)
            {
                throw new ApiException(404, "err_not_found", "0404 " + address + " is not a trusted sender");
            }

            return Reply.Ok();
        }

        /// <summary>The held message a lookup (MailXSmashRaw) names, if any.</summary>
        private static CloudMessage Resolve(Call c, JObject lookup)
        {
            if (lookup == null)
            {
                return null;
            }

            return c.Store.FindMessage((string)lookup["id"]) ?? c.Store.FindMessage((string)lookup["smash"]) ?? c.Store.FindMessage((string)lookup["internetMessageId"]);
        }

        /// <summary>Body {phishingLookups, spamLookups} of message lookups, or {phishing, spam}
        /// of message tokens; every entry is recorded as a report.</summary>
        private static Reply AbuseReport(Call c)
        {
            var user = c.User;
            var count = 0;
            foreach (var kind in new[] { "phishing", "spam" })
            {
                foreach (var lookup in (c.Json[kind + "Lookups"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    c.Store.Reports.Add(new CloudReport { Kind = kind, Reporter = user.Email, MessageId = Resolve(c, lookup)?.Id, Lookup = lookup });
                    count++;
                }

                foreach (var token in (c.Json[kind] as JArray ?? new JArray()).Select(t => (string)t))
                {
                    c.Store.Reports.Add(new CloudReport { Kind = kind, Reporter = user.Email, MessageId = MailHandlers.Visible(c, token).Id, Lookup = token });
                    count++;
                }
            }

            if (count == 0)
            {
                throw new ApiException(400, "err_nothing_reported", "0014 Invalid Parameter: no message to report");
            }

            return Reply.Ok();
        }

        /// <summary>v2 report: data [{messageLookup} | {id}]; an id naming no message fails.</summary>
        private static Reply ReportEmail(Call c)
        {
            var user = c.User;
            var done = new List<JToken>();
            foreach (var item in c.Data)
            {
                var id = (string)item["id"];
                var message = id != null ? c.Store.FindMessage(id) : Resolve(c, item["messageLookup"] as JObject);
                if (id != null && message == null)
                {
                    throw ApiException.ItemFailure("err_message_not_found", "0001 Message Not Found In Archive", item);
                }

                var report = new CloudReport { Kind = "report-email", Reporter = user.Email, MessageId = message?.Id, Lookup = item };
                c.Store.Reports.Add(report);
                done.Add(new JObject { ["id"] = message?.Id });
            }

            return Reply.V2(done);
        }

        private static Reply Rejections(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var list = c.Store.Rejections.Where(r => r.Mailbox == mailbox).OrderByDescending(r => r.Created).ToList();
            return Paged(c, list, "/rejection/user/" + Uri.EscapeDataString(mailbox), r => new JObject
            {
                ["createTime"] = Shapes.Date(r.Created),
                ["fromAddress"] = r.From,
                ["info"] = r.Info,
                ["ipAddress"] = r.IpAddress,
                ["rejectionType"] = r.Type,
                ["rejectionTypeDesc"] = r.Description,
                ["remoteEhlo"] = r.RemoteName,
                ["remoteName"] = r.RemoteName,
                ["toAddress"] = r.Mailbox
            }, false);
        }

        private static Reply Bounces(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var list = c.Store.Bounces.Where(b => b.Mailbox == mailbox).OrderByDescending(b => b.Date).ToList();
            return Paged(c, list, "/bounce/user/" + Uri.EscapeDataString(mailbox), b => new JObject
            {
                ["archiveToken"] = b.Id,
                ["attach"] = false,
                ["date"] = Shapes.Date(b.Date),
                ["emailId"] = (long)list.IndexOf(b) + 1,
                ["fromAddr"] = b.From,
                ["id"] = b.Id,
                ["info"] = b.Info,
                ["queueTypeDescription"] = "Bounced",
                ["queueTypeId"] = 2L,
                ["remoteIp"] = "127.0.0.3",
                ["remoteName"] = "mx.recipient.example",
                ["route"] = 2L,
                ["size"] = b.Size,
                ["subject"] = b.Subject,
                ["time"] = (long)(b.Date - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds,
                ["toAddr"] = b.To,
                ["typeDescription"] = "Hard bounce",
                ["type"] = 1L
            }, false);
        }

        private static Reply Policies(Call c, List<CloudPolicy> policies)
        {
            c.Binding();
            return Reply.Wrapped("data", new JArray(policies.Select(p => new JObject { ["id"] = p.Id, ["description"] = p.Description })));
        }

        private static Reply SecurePolicies(Call c)
        {
            c.Binding();
            return Reply.Wrapped("data", new JArray(c.Store.SecurePolicies.Select(p => new JObject
            {
                ["policyId"] = p.Id,
                ["description"] = p.Description,
                ["autoPopulateGroup"] = 0,
                ["canExtend"] = p.CanExtend,
                ["reply"] = p.Reply,
                ["replyAll"] = p.ReplyAll,
                ["forward"] = p.Forward,
                ["print"] = p.Print,
                ["download"] = p.Download,
                ["notifyOnRead"] = p.NotifyOnRead,
                ["expiry"] = p.ExpiryDays,
                ["permittedExtension"] = p.PermittedExtensionDays,
                ["type"] = 1,
                ["id"] = p.Id
            })));
        }

        private static CloudMessage Secure(Call c, CloudMessage m)
        {
            if (m == null || !m.IsSecure)
            {
                throw new ApiException(404, "err_not_found", "0404 Secure message not found");
            }

            return m;
        }

        private static Reply SecureReply(Call c, CloudMessage m, bool withId)
        {
            var parts = Shapes.SecureParts(c.Store, m, c.User.Email);
            var values = new List<object>();
            if (withId)
            {
                values.Add("id");
                values.Add(m.Id);
            }

            foreach (var name in new[] { "allowedActions", "messageSettings", "recipientsStatus", "userPolicyTags", "userStatus" })
            {
                values.Add(name);
                values.Add(parts[name]);
            }

            return Reply.Wrapped(values.ToArray());
        }

        private static Reply SecureLookup(Call c)
        {
            var m = Secure(c, Resolve(c, c.Json));
            return SecureReply(c, MailHandlers.Visible(c, m.Id), true);
        }

        private static Reply SecureDetail(Call c) => SecureReply(c, Secure(c, MailHandlers.Visible(c, c["messageId"])), false);

        /// <summary>A secure message the caller sent, with every copy of it (the sender's and the
        /// recipients').</summary>
        private static List<CloudMessage> SentSecure(Call c)
        {
            var user = c.User;
            var m = Secure(c, MailHandlers.Visible(c, c["messageId"]));
            if (m.From == null || !c.Store.Addresses(user).Contains(m.From.Address.ToLowerInvariant()))
            {
                throw new ApiException(403, "err_not_permitted", "0002 Operation not permitted: only the sender can change a secure message");
            }

            return c.Store.Messages.Where(x => x.InternetMessageId == m.InternetMessageId).ToList();
        }

        private static Reply SetSecureExpiry(Call c)
        {
            var copies = SentSecure(c);
            var date = Shapes.ParseDate((string)c.Json["date"]) ?? throw new ApiException(400, "err_bad_date", "0014 Invalid Parameter: date");
            var m = copies.First();
            var policy = c.Store.SecurePolicies.FirstOrDefault(p => p.Id == m.SecurePolicyId) ?? new CloudSecurePolicy();
            if (date > m.Received.AddDays(policy.ExpiryDays + policy.PermittedExtensionDays))
            {
                throw new ApiException(400, "err_past_max_expiry", "0014 Invalid Parameter: date is after the latest expiry the policy permits");
            }

            copies.ForEach(x => x.Expiry = date);
            return Reply.Ok();
        }

        private static Reply ExtendSecureExpiry(Call c)
        {
            var copies = SentSecure(c);
            var m = copies.First();
            var policy = c.Store.SecurePolicies.FirstOrDefault(p => p.Id == m.SecurePolicyId) ?? new CloudSecurePolicy();
            if (!int.TryParse(c["days"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var days) || days <= 0 || days > policy.PermittedExtensionDays || !policy.CanExtend)
            {
                throw new ApiException(400, "err_bad_extension", "0014 Invalid Parameter: days (policy permits up to " + policy.PermittedExtensionDays + ")");
            }

            copies.ForEach(x => x.Expiry = (x.Expiry ?? x.Received.AddDays(policy.ExpiryDays)).AddDays(days));
            return Reply.Ok();
        }

        private static Reply RecallSecure(Call c)
        {
            SentSecure(c).ForEach(x => x.Recalled = true);
            return Reply.Ok();
        }
    }
}
