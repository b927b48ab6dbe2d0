// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>The archive: search (v1 and v2), saved searches, message detail, bodies and raw
    /// message, batch fetch, lookup of a stubbed message, delivery metadata, online inbox and
    /// sent items, online folders, sending a message.</summary>
    internal static class MailHandlers
    {
        public static void Register(CloudApiServer s)
        {
            s.Add("POST", "/search", c => Search(c, c.Text, false));
            s.Add("GET", "/search/{token}", c => NextPage(c, false));
            s.Add("GET", "/search/saved-searches/{emailaddress}", SavedSearches);
            s.Add("POST", "/search/saved-searches/{emailaddress}", AddSavedSearch);
            s.Add("DELETE", "/search/saved-searches/{emailaddress}/{id}", DeleteSavedSearch);
            s.Add("POST", "/ccm/search", c => Search(c, c.Text, true));
            s.Add("GET", "/ccm/search/{token}", c => NextPage(c, true));
            s.Add("POST", "/api/archive/search", SearchV2, true);
            s.Add("POST", "/api/archive/get-message-list", MessageListV2, true);
            s.Add("GET", "/messages/{messageId}", c => Reply.Json(Shapes.MessageDetail(c.Store, Visible(c, c["messageId"]), c.User.Email)));
            s.Add("GET", "/messages/{messageId}/plain", c => Body(c, "plain"));
            s.Add("GET", "/messages/{messageId}/html", c => Body(c, "html"));
            s.Add("GET", "/messages/{messageId}/best", c => Body(c, "best"));
            s.Add("GET", "/messages/{messageId}/rfc822", c => Reply.Raw(Encoding.UTF8.GetBytes(Mime.Compose(Visible(c, c["messageId"]))), "message/rfc822"));
            s.Add("GET", "/messages/{messageId}/metadata/delivery/{recipient}", DeliveryMetadata);
            s.Add("POST", "/messages/batch-message-fetch", BatchFetch);
            s.Add("POST", "/messages/lookup", Lookup);
            s.Add("POST", "/messages/send-message", SendMessage);
            s.Add("GET", "/mail/{emailaddress}/inbox", c => OnlineFolder(c, false));
            s.Add("GET", "/mail/{emailaddress}/sent-items", c => OnlineFolder(c, true));
            s.Add("GET", "/ccm/sent-items", SecureSentItems);
            s.Add("GET", "/metadata/onlinefolders/folders", Folders);
            s.Add("GET", "/metadata/onlinefolders/messages", FolderMessages);
        }

        /// <summary>A message the caller may see: one in their mailbox or a delegated one, or one
        /// they sent or received.</summary>
        public static CloudMessage Visible(Call c, string id)
        {
            var user = c.User;
            var m = c.Store.FindMessage(id);
            if (m == null || !(c.Store.CanAccess(user, m.Mailbox)
                               || m.To.Concat(m.Cc).Concat(new[] { m.From }).Any(r => r != null && c.Store.Addresses(user).Contains(r.Address.ToLowerInvariant()))))
            {
                throw new ApiException(404, "err_not_found", "0001 Message Not Found In Archive");
            }

            return m;
        }

        private static IEnumerable<CloudMessage> Matching(Call c, ArchiveQuery query, bool secureSent)
        {
            var user = c.User;
            var mailboxes = query.Mailboxes.Count == 0 ? new List<string> { user.Email } : query.Mailboxes.Select(c.Mailbox).ToList();
            return c.Store.Messages
                .Where(m => mailboxes.Contains(m.Mailbox) && (!secureSent || (m.IsSecure && m.Folder == "SENT_ITEMS")) && query.Matches(m))
                .OrderByDescending(m => m.Received).ThenBy(m => m.Id);
        }

        /// <summary>POST /search (and /ccm/search): the XML query from the body; later pages
        /// through GET /search/{token}.</summary>
        private static Reply Search(Call c, string xml, bool secure)
        {
            var watch = Stopwatch.StartNew();
            var query = ArchiveQuery.Parse(xml);
            var ids = Matching(c, query, secure).Select(m => m.Id).ToList();
            var page = new CloudSearchPage { MessageIds = ids, Next = query.StartRow, PageSize = Math.Max(1, query.PageSize), Owner = c.User.Email, Duration = watch.ElapsedMilliseconds };
            return Page(c, page, secure);
        }

        private static Reply NextPage(Call c, bool secure)
        {
            if (!c.Store.SearchPages.TryGetValue(c["token"], out var page) || page.Owner != c.User.Email)
            {
                throw new ApiException(404, "err_not_found", "0404 Search page " + c["token"] + " not found or already read");
            }

            c.Store.SearchPages.Remove(c["token"]);
            return Page(c, page, secure);
        }

        private static Reply Page(Call c, CloudSearchPage page, bool secure)
        {
            var items = page.MessageIds.Skip(page.Next).Take(page.PageSize).Select(c.Store.FindMessage).Where(m => m != null).ToList();
            string next = null;
            if (page.Next + page.PageSize < page.MessageIds.Count)
            {
                var token = CloudStore.NewSecret(12);
                c.Store.SearchPages[token] = new CloudSearchPage { MessageIds = page.MessageIds, Next = page.Next + page.PageSize, PageSize = page.PageSize, Owner = page.Owner, Duration = page.Duration };
                next = (secure ? "/ccm/search/" : "/search/") + token;
            }

            return Reply.Wrapped(
                "paging", Shapes.Paging(next),
                "partialResult", false,
                "queryDuration", page.Duration,
                "totalCount", (long)page.MessageIds.Count,
                "results", new JArray(items.Select(Shapes.ResultMessage)));
        }

        private static JObject SavedSearch(CloudSavedSearch s)
        {
            return new JObject { ["id"] = s.Id, ["search"] = s.Search, ["created"] = Shapes.Date(s.Created), ["name"] = s.Name };
        }

        private static Reply SavedSearches(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            return Reply.Wrapped("data", new JArray(c.Store.SavedSearches.Where(s => s.Mailbox == mailbox).Select(SavedSearch)));
        }

        private static Reply AddSavedSearch(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var search = (string)c.Json["search"];
            ArchiveQuery.Parse(search ?? string.Empty);
            var saved = new CloudSavedSearch { Id = c.Store.NewId("saved-"), Mailbox = mailbox, Name = (string)c.Json["name"], Search = search };
            c.Store.SavedSearches.Add(saved);
            return Reply.Wrapped("id", saved.Id, "created", Shapes.Date(saved.Created));
        }

        private static Reply DeleteSavedSearch(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            if (c.Store.SavedSearches.RemoveAll(s => s.Mailbox == mailbox && s.Id == c["id"]) == 0)
            {
                throw new ApiException(404, "err_not_found", "0404 Saved search " + c["id"] + " not found");
            }

            return Reply.Ok();
        }

        /// <summary>v2 search: data[0] {query, viewType}; reply data[0] {queryDuration, items}.</summary>
        private static Reply SearchV2(Call c)
        {
            var watch = Stopwatch.StartNew();
            var item = c.First;
            var query = ArchiveQuery.Parse((string)item["query"] ?? string.Empty);
            var found = Matching(c, query, false).Skip(query.StartRow).Take(Math.Max(1, query.PageSize)).ToList();
            return Reply.V2(new JObject { ["queryDuration"] = (int)watch.ElapsedMilliseconds, ["items"] = new JArray(found.Select(Shapes.ResultMessage)) });
        }

        /// <summary>v2 message list: data[0] {view INBOX|SENTITEMS, mailbox, start, end,
        /// pageSize, startPos}; reply data = the messages.</summary>
        private static Reply MessageListV2(Call c)
        {
            var item = c.First;
            var mailbox = c.Mailbox((string)item["mailbox"]);
            var sent = ((string)item["view"] ?? "INBOX").ToUpperInvariant().StartsWith("SENT");
            var start = Shapes.ParseDate((string)item["start"]);
            var end = Shapes.ParseDate((string)item["end"]);
            var pageSize = (int?)item["pageSize"] ?? 0;
            var list = c.Store.Messages
                .Where(m => m.Mailbox == mailbox && (m.Folder == "SENT_ITEMS") == sent && (!start.HasValue || m.Received >= start) && (!end.HasValue || m.Received <= end))
                .OrderByDescending(m => m.Received)
                .Skip((int?)item["startPos"] ?? 0)
                .Take(pageSize > 0 ? pageSize : int.MaxValue);
            return Reply.V2(list.Select(m => (JToken)new JObject
            {
                ["read"] = m.Read,
                ["recalled"] = m.Recalled,
                ["subject"] = m.Subject,
                ["received"] = Shapes.Date(m.Received),
                ["ccm"] = m.IsSecure,
                ["expired"] = m.Expiry.HasValue && m.Expiry < DateTime.UtcNow,
                ["size"] = (int)m.Size,
                ["from"] = Shapes.Rcpt(m.From),
                ["attachmentCount"] = m.Attachments.Count,
                ["id"] = m.Id,
                ["to"] = Shapes.Rcpt(m.To.FirstOrDefault()),
                ["smash"] = m.Smash,
                ["status"] = "archived"
            }));
        }

        /// <summary>A body as text; 404 when the message has no body of that kind.</summary>
        private static Reply Body(Call c, string kind)
        {
            var m = Visible(c, c["messageId"]);
            var html = kind == "html" || (kind == "best" && m.HtmlBody != null);
            var body = html ? m.HtmlBody : m.PlainBody;
            if (body == null)
            {
                throw new ApiException(404, "err_not_found", "0404 Message has no " + kind + " body");
            }

            if (m.IsSecure && !m.ReadBy.Contains(c.User.Email))
            {
                m.ReadBy.Add(c.User.Email);
            }

            return Reply.Raw(Encoding.UTF8.GetBytes(body), (html ? "text/html" : "text/plain") + "; charset=utf-8");
        }

        private static Reply DeliveryMetadata(Call c)
        {
            var m = Visible(c, c["messageId"]);
            var recipient = m.To.Concat(m.Cc).FirstOrDefault(r => string.Equals(r.Address, c["recipient"], StringComparison.OrdinalIgnoreCase))
                            ?? throw new ApiException(404, "err_not_found", "0404 " + c["recipient"] + " is no recipient of the message");
            return Reply.Json(new JObject
            {
                ["encryption"] = true,
                ["fromEnvelope"] = Shapes.Rcpt(m.From),
                ["fromHeader"] = Shapes.Rcpt(m.From),
                ["receiptAcknowledgement"] = "250 2.0.0 OK",
                ["recipients"] = new JArray(Shapes.Rcpt(recipient)),
                ["remoteIp"] = "127.0.0.1",
                ["subject"] = m.Subject,
                ["route"] = m.Route,
                ["deliveryEvent"] = "delivered",
                ["expire"] = Shapes.Date(m.Received.AddDays(7)),
                ["processingServer"] = "loopback",
                ["transmissionSize"] = m.Size,
                ["remoteHost"] = "localhost",
                ["remoteGreeting"] = "220 localhost ESMTP",
                ["transmissionStart"] = Shapes.Date(m.Received),
                ["transmissionEnd"] = Shapes.Date(m.Received.AddSeconds(1)),
                ["transmissionDuration"] = 1000
            });
        }

        /// <summary>Body {"messageIds":[…]}, ?previewSize=n; each id answers its detail or an
        /// exception text.</summary>
        private static Reply BatchFetch(Call c)
        {
            var previewSize = c.QueryInt("previewSize", 0);
            var data = new JArray();
            foreach (var id in (c.Json["messageIds"] as JArray ?? new JArray()).Select(t => (string)t))
            {
                try
                {
                    data.Add(new JObject { ["id"] = id, ["message"] = Shapes.MessageDetail(c.Store, Visible(c, id), c.User.Email, previewSize), ["exception"] = null });
                }
                catch (ApiException ex)
                {
                    data.Add(new JObject { ["id"] = id, ["message"] = null, ["exception"] = ex.Message });
                }
            }

            return Reply.Wrapped("data", data);
        }

        /// <summary>Finds a stubbed message by its smash (or token), else by internet message id,
        /// else by subject, sender and date.</summary>
        private static Reply Lookup(Call c)
        {
            var j = c.Json;
            var user = c.User;
            var m = c.Store.FindMessage((string)j["smash"]) ?? c.Store.FindMessage((string)j["internetMessageId"]);
            if (m == null)
            {
                var date = Shapes.ParseDate((string)j["date"]);
                var sender = (string)j["sender"] ?? string.Empty;
                m = c.Store.Messages.FirstOrDefault(x => c.Store.CanAccess(user, x.Mailbox) && x.Subject == (string)j["subject"]
                                                         && x.From != null && sender.IndexOf(x.From.Address, StringComparison.OrdinalIgnoreCase) >= 0
                                                         && (!date.HasValue || Math.Abs((x.Received - date.Value).TotalSeconds) < 1));
            }

            m = Visible(c, m?.Id);
            return Reply.Wrapped(
                "id", m.Id,
                "status", "archived",
                "subject", m.Subject,
                "dateReceived", Shapes.Date(m.Received),
                "dateHeader", Shapes.Date(m.Received),
                "headerFromAddress", Shapes.Rcpt(m.From),
                "envelopeFromAddress", Shapes.Rcpt(m.From),
                "replyTo", Shapes.Rcpt(m.From),
                "dateProcessed", Shapes.Date(m.Received),
                "hasTextBody", m.PlainBody != null,
                "hasHtmlBody", m.HtmlBody != null,
                "isCCM", m.IsSecure,
                "isPassthrough", false,
                "size", (int)m.Size,
                "to", Shapes.Rcpts(m.To),
                "cc", Shapes.Rcpts(m.Cc),
                "smash", m.Smash,
                "mimeMessageId", m.InternetMessageId,
                "attachments", new JArray(m.Attachments.Select(Shapes.Attachment)),
                "headers", Shapes.Headers(m));
        }

        private static CloudRecipient Rcpt(JToken j)
        {
            return j is JObject o && !string.IsNullOrWhiteSpace((string)o["emailAddress"])
                ? new CloudRecipient(((string)o["emailAddress"]).Trim(), (string)o["displayableName"])
                : null;
        }

        public static List<CloudRecipient> Rcpts(JToken j)
        {
            return (j as JArray ?? new JArray()).Select(Rcpt).Where(r => r != null).ToList();
        }

        public static bool IsAddress(string address)
        {
            var at = address.IndexOf('@');
            return at > 0 && at == address.LastIndexOf('@') && address.IndexOf('.', at) > at + 1 && !address.Any(char.IsWhiteSpace);
        }

        /// <summary>Sends a message: a copy in the sender's sent items and one in the inbox of
        /// each recipient held here; attachments name uploaded files by token. Addresses that
        /// are no addresses come back as invalid recipients.</summary>
        private static Reply SendMessage(Call c)
        {
            var user = c.User;
            var j = c.Json;
            var from = Rcpt(j["from"]) ?? new CloudRecipient(user.Email, user.DisplayName);
            if (!c.Store.CanAccess(user, from.Address))
            {
                throw new ApiException(403, "err_not_permitted", "0002 Operation not permitted: cannot send as " + from.Address);
            }

            var all = Rcpts(j["tos"]).Concat(Rcpts(j["ccs"])).Concat(Rcpts(j["bcs"])).ToList();
            var invalid = all.Where(r => !IsAddress(r.Address)).ToList();
            if (all.Count == invalid.Count)
            {
                throw new ApiException(400, "err_no_recipients", "0014 Invalid Parameter: no valid recipient");
            }

            var attachments = new List<CloudAttachment>();
            foreach (var a in (j["attachments"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var token = (string)a["fileToken"];
                var content = c.Store.FindFileContent(token ?? string.Empty)
                              ?? throw new ApiException(400, "err_unknown_file", "0014 Invalid Parameter: unknown file token " + token);
                attachments.Add(new CloudAttachment { FileName = (string)a["fileName"], ContentId = (string)a["contentId"], Content = content });
            }

            var when = DateTime.UtcNow;
            CloudMessage Copy(string mailbox, string folder)
            {
                var m = new CloudMessage
                {
                    Mailbox = mailbox,
                    Folder = folder,
                    From = from,
                    Subject = (string)j["subject"],
                    Received = when,
                    PlainBody = (string)j["plainText"]?["content"],
                    HtmlBody = (string)j["htmlText"]?["content"],
                    Route = folder == "SENT_ITEMS" ? "outbound" : "internal"
                };
                m.To.AddRange(Rcpts(j["tos"]).Where(r => IsAddress(r.Address)));
                m.Cc.AddRange(Rcpts(j["ccs"]).Where(r => IsAddress(r.Address)));
                m.Attachments.AddRange(attachments.Select(a => new CloudAttachment { FileName = a.FileName, ContentId = a.ContentId, Content = a.Content }));
                return m;
            }

            var sentCopy = c.Store.AddMessage(Copy(c.Store.PrimaryAddress(from.Address), "SENT_ITEMS"));
            foreach (var mailbox in all.Where(r => IsAddress(r.Address)).Select(r => c.Store.FindUser(r.Address)?.Email).Where(e => e != null).Distinct())
            {
                var copy = Copy(mailbox, "INBOX");
                copy.InternetMessageId = sentCopy.InternetMessageId;
                c.Store.AddMessage(copy);
            }

            return Reply.Wrapped(
                "invalidRecipients", new JArray(invalid.Select(Shapes.Rcpt)),
                "messageId", sentCopy.InternetMessageId,
                "messageDateHeader", Shapes.Date(when));
        }

        /// <summary>Online inbox or sent items, paged by ?pageSize and ?pageToken (an offset).</summary>
        private static Reply OnlineFolder(Call c, bool sent)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var list = c.Store.Messages.Where(m => m.Mailbox == mailbox && (m.Folder == "SENT_ITEMS") == sent).OrderByDescending(m => m.Received).ToList();
            return PagedMessages(c, list, "/mail/" + Uri.EscapeDataString(mailbox) + (sent ? "/sent-items" : "/inbox"));
        }

        private static Reply SecureSentItems(Call c)
        {
            var user = c.User;
            var list = c.Store.Messages.Where(m => m.Mailbox == user.Email && m.IsSecure && m.Folder == "SENT_ITEMS").OrderByDescending(m => m.Received).ToList();
            return PagedMessages(c, list, "/ccm/sent-items");
        }

        private static Reply PagedMessages(Call c, List<CloudMessage> list, string path)
        {
            var pageSize = c.QueryInt("pageSize", 100);
            pageSize = pageSize > 0 ? pageSize : 100;
            var offset = int.TryParse(c.Query("pageToken"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var o) ? o : 0;
            var page = list.Skip(offset).Take(pageSize);
            var next = offset + pageSize < list.Count ? path + "?pageSize=" + pageSize + "&pageToken=" + (offset + pageSize) : null;
            return Reply.Wrapped(
                "data", new JArray(page.Select(Shapes.Message)),
                "paging", Shapes.Paging(next),
                "totalCount", (long)list.Count);
        }

        private static string FolderToken(string mailbox, string folder) => "FOLDER:" + mailbox + ":" + folder;

        private static string FolderName(string folder)
        {
            switch (folder)
            {
                case "INBOX": return "Inbox";
                case "SENT_ITEMS": return "Sent Items";
                case "DELETED_ITEMS": return "Deleted Items";
                case "DRAFTS": return "Drafts";
                default: return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(folder.ToLowerInvariant().Replace('_', ' '));
            }
        }

        /// <summary>The folder tree of the mailbox's archive: a ROOT holding a folder for every
        /// folder its messages are in.</summary>
        private static Reply Folders(Call c)
        {
            var mailbox = c.Mailbox(c.Query("user"));
            var folders = c.Store.Messages.Where(m => m.Mailbox == mailbox).Select(m => m.Folder).Distinct().OrderBy(f => f).ToList();
            JObject Folder(string folder) => new JObject
            {
                ["id"] = FolderToken(mailbox, folder),
                ["type"] = "FOLDER",
                ["parentId"] = FolderToken(mailbox, "ROOT"),
                ["wellKnowType"] = folder,
                ["name"] = FolderName(folder),
                ["hasAttachments"] = false,
                ["size"] = 0L,
                ["read"] = false,
                ["locatedInArchive"] = true,
                ["subfoldercount"] = 0L,
                ["subFolders"] = new JArray()
            };
            var root = new JObject
            {
                ["id"] = FolderToken(mailbox, "ROOT"),
                ["type"] = "FOLDER",
                ["wellKnowType"] = "ROOT",
                ["name"] = mailbox,
                ["hasAttachments"] = false,
                ["size"] = 0L,
                ["read"] = false,
                ["locatedInArchive"] = true,
                ["subfoldercount"] = (long)folders.Count,
                ["subFolders"] = new JArray(folders.Select(Folder))
            };
            var parentId = c.Query("parentId");
            if (!string.IsNullOrEmpty(parentId) && parentId != FolderToken(mailbox, "ROOT"))
            {
                // Folders here have no subfolders.
                return Reply.Wrapped("data", new JArray());
            }

            return Reply.Wrapped("data", new JArray(root));
        }

        /// <summary>The messages of one folder, sorted and paged by ?offSet and ?pageSize.</summary>
        private static Reply FolderMessages(Call c)
        {
            var mailbox = c.Mailbox(c.Query("user"));
            var parentId = c.Query("parentId") ?? string.Empty;
            var prefix = FolderToken(mailbox, string.Empty);
            if (!parentId.StartsWith(prefix, StringComparison.Ordinal))
            {
                throw new ApiException(404, "err_not_found", "0404 Folder " + parentId + " not found");
            }

            var folder = parentId.Substring(prefix.Length);
            IEnumerable<CloudMessage> list = c.Store.Messages.Where(m => m.Mailbox == mailbox && m.Folder == folder);
            var sortBy = (c.Query("sortBy") ?? string.Empty).ToLowerInvariant();
            list = sortBy.Contains("subject") ? list.OrderBy(m => m.Subject, StringComparer.OrdinalIgnoreCase)
                : sortBy.Contains("from") ? list.OrderBy(m => m.From?.Address, StringComparer.OrdinalIgnoreCase)
                : sortBy.Contains("size") ? list.OrderBy(m => m.Size)
                : list.OrderByDescending(m => m.Received);
            var all = list.ToList();
            var offset = c.QueryInt("offSet", 0);
            var pageSize = c.QueryInt("pageSize", 100);
            return Reply.Wrapped(
                "totalCount", (long)all.Count,
                "data", new JArray(all.Skip(offset).Take(pageSize > 0 ? pageSize : 100).Select(m => new JObject
                {
                    ["id"] = m.Id,
                    ["itemId"] = m.Id,
                    ["type"] = "MESSAGE",
                    ["parentId"] = parentId,
                    ["subject"] = m.Subject,
                    ["dateReceived"] = Shapes.Date(m.Received),
                    ["from"] = Shapes.Rcpt(m.From),
                    ["sender"] = Shapes.Rcpt(m.From),
                    ["hasAttachments"] = m.Attachments.Count > 0,
                    ["smash"] = m.Smash,
                    ["internetMessageId"] = m.InternetMessageId,
                    ["size"] = m.Size,
                    ["to"] = m.To.FirstOrDefault()?.Address,
                    ["exchangeThreadId"] = m.ExchangeThreadId,
                    ["read"] = m.Read,
                    ["locatedInArchive"] = true,
                    ["subfoldercount"] = 0L
                })));
        }
    }
}
