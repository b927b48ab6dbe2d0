// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>Large file send (chunks, commit, confirm, the send, its list, expiry), file
    /// upload and file download.</summary>
    internal static class FileHandlers
    {
        public static void Register(CloudApiServer s)
        {
            s.Add("POST", "/files/upload-chunk/{sha256}/{chunksha256}/{filesize}", UploadChunk);
            s.Add("POST", "/files/commit-chunks/{sha256}/{filesize}", c => Commit(c, false));
            s.Add("POST", "/files/confirm-chunks/{sha256}/{filesize}", c => Commit(c, true));
            s.Add("GET", "/files/{attachmentId}", Download);
            s.Add("POST", "/messages/largefilesend", LargeFileSend);
            s.Add("GET", "/lfs/sent-items", SentItems);
            s.Add("POST", "/lfs/{lfstoken}/extend", Extend);
            s.Add("POST", "/api/file/file-upload", FileUpload, true);
        }

        private static long Size(string text, string what)
        {
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var size) && size >= 0
                ? size
                : throw new ApiException(400, "err_bad_size", "0014 Invalid Parameter: " + what);
        }

        /// <summary>Stores a chunk whose length and SHA-256 match the path.</summary>
        private static Reply UploadChunk(Call c)
        {
            c.Binding();
            var body = c.Body;
            if (body.LongLength != Size(c["filesize"], "chunk size"))
            {
                throw new ApiException(400, "err_size_mismatch", "0014 Invalid Parameter: chunk is " + body.LongLength + " bytes, path says " + c["filesize"]);
            }

            var sha = CloudStore.Sha256(body);
            if (!string.Equals(sha, c["chunksha256"], StringComparison.OrdinalIgnoreCase))
            {
                throw new ApiException(400, "err_checksum_mismatch", "0014 Invalid Parameter: chunk SHA-256 is " + sha);
            }

            c.Store.Chunks[sha] = body;
            return Reply.Ok();
        }

        /// <summary>Joins the chunks {"chunks":[sha…]} in order into a file, which must have the
        /// size and SHA-256 of the path; commit answers its token, confirm checks it was
        /// committed.</summary>
        private static Reply Commit(Call c, bool confirm)
        {
            var user = c.User;
            var size = Size(c["filesize"], "file size");
            var chunks = (c.Json["chunks"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
            if (confirm)
            {
                var committed = c.Store.Files.Values.FirstOrDefault(f => f.Owner == user.Email && string.Equals(f.Sha256, c["sha256"], StringComparison.OrdinalIgnoreCase)
                                                                         && f.Size == size && f.Chunks.SequenceEqual(chunks, StringComparer.OrdinalIgnoreCase));
                if (committed == null)
                {
                    throw new ApiException(404, "err_not_found", "0404 No committed file with these chunks");
                }

                committed.Confirmed = true;
                return Reply.Ok();
            }

            using (var file = new MemoryStream())
            {
                foreach (var chunk in chunks)
                {
                    if (chunk == null || !c.Store.Chunks.TryGetValue(chunk, out var data))
                    {
                        throw new ApiException(400, "err_missing_chunk", "0014 Invalid Parameter: chunk " + chunk + " was not uploaded");
                    }

                    file.Write(data, 0, data.Length);
                }

                var content = file.ToArray();
                if (content.LongLength != size)
                {
                    throw new ApiException(400, "err_size_mismatch", "0014 Invalid Parameter: chunks hold " + content.LongLength + " bytes, not " + size);
                }

                var sha = CloudStore.Sha256(content);
                if (!string.Equals(sha, c["sha256"], StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApiException(400, "err_checksum_mismatch", "0014 Invalid Parameter: file SHA-256 is " + sha);
                }

                var stored = new CloudFile { Token = c.Store.NewId("file-"), Sha256 = sha, Size = size, Owner = user.Email, Content = content };
                stored.Chunks.AddRange(chunks);
                c.Store.Files[stored.Token] = stored;
                return Reply.Wrapped("token", stored.Token);
            }
        }

        /// <summary>An attachment of a message the caller may see, or a file the caller stored.</summary>
        private static Reply Download(Call c)
        {
            var user = c.User;
            var id = c["attachmentId"];
            var message = c.Store.Messages.FirstOrDefault(m => m.Attachments.Any(a => a.Id == id));
            if (message != null)
            {
                MailHandlers.Visible(c, message.Id);
                var attachment = message.Attachments.First(a => a.Id == id);
                return Reply.Raw(attachment.Content, attachment.ContentType);
            }

            if (c.Store.Files.TryGetValue(id, out var file) && file.Owner == user.Email)
            {
                return Reply.Raw(file.Content, "application/octet-stream");
            }

            throw new ApiException(404, "err_not_found", "0404 File " + id + " not found");
        }

        /// <summary>Sends a message whose large files are committed files of the caller; the
        /// send gets an id the sent-items list reports.</summary>
        private static Reply LargeFileSend(Call c)
        {
            var user = c.User;
            var j = c.Json;
            var recipients = MailHandlers.Rcpts(j["tos"]).Concat(MailHandlers.Rcpts(j["ccs"])).Concat(MailHandlers.Rcpts(j["bcs"])).ToList();
            if (recipients.Count == 0 || recipients.Any(r => !MailHandlers.IsAddress(r.Address)))
            {
                throw new ApiException(400, "err_bad_recipients", "0014 Invalid Parameter: recipients");
            }

            var largeFiles = (j["largefiles"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            if (largeFiles.Count == 0)
            {
                throw new ApiException(400, "err_no_files", "0014 Invalid Parameter: largefiles");
            }

            var files = new List<CloudFile>();
            foreach (var f in largeFiles)
            {
                var token = (string)f["fileToken"] ?? string.Empty;
                if (!c.Store.Files.TryGetValue(token, out var file) || file.Owner != user.Email)
                {
                    throw new ApiException(400, "err_unknown_file", "0014 Invalid Parameter: unknown file token " + token);
                }

                files.Add(file);
            }

            var expiry = Shapes.ParseDate((string)j["largefileexpirydate"]) ?? DateTime.UtcNow.AddDays(user.LfsMaxExpirationDays);
            if (expiry > DateTime.UtcNow.AddDays(user.LfsMaxExpirationDays).AddMinutes(5))
            {
                throw new ApiException(400, "err_expiry_too_late", "0014 Invalid Parameter: expiry is more than " + user.LfsMaxExpirationDays + " days away");
            }

            var send = new CloudLfsSend
            {
                Id = c.Store.NewId("lfs-"),
                Sender = (string)j["from"]?["emailAddress"] ?? user.Email,
                Subject = (string)j["subject"],
                Expiry = expiry,
                TotalFileSize = files.Sum(f => f.Size),
                Password = (string)j["largefilepassword"],
                PasswordType = (string)j["passwordtype"],
                SendPassword = (bool?)j["sendpassword"] ?? false,
                DownloadNotification = (bool?)j["downloadnotification"] ?? false,
                SendReceipt = (bool?)j["sendreceipt"] ?? false,
                Type = (string)j["type"] ?? "LFS"
            };
            send.Recipients.AddRange(recipients.Select(r => r.Address));
            send.FileTokens.AddRange(files.Select(f => f.Token));

            var sent = new CloudMessage
            {
                Mailbox = user.Email,
                Folder = "SENT_ITEMS",
                From = new CloudRecipient(send.Sender, user.DisplayName),
                Subject = send.Subject,
                PlainBody = (string)j["plainText"]?["content"],
                HtmlBody = (string)j["htmlText"]?["content"],
                Route = "outbound"
            };
            sent.To.AddRange(MailHandlers.Rcpts(j["tos"]));
            sent.Cc.AddRange(MailHandlers.Rcpts(j["ccs"]));
            c.Store.AddMessage(sent);
            send.MessageId = sent.InternetMessageId;
            c.Store.LfsSends.Add(send);
            return Reply.Wrapped("message-id", sent.InternetMessageId, "date", Shapes.Date(sent.Received), "id", send.Id);
        }

        private static Reply SentItems(Call c)
        {
            var user = c.User;
            var now = DateTime.UtcNow;
            return Reply.Wrapped("results", new JArray(c.Store.LfsSends
                .Where(s => c.Store.Addresses(user).Contains(s.Sender.ToLowerInvariant()))
                .OrderByDescending(s => s.Created)
                .Select(s => new JObject
                {
                    ["status"] = s.Expiry <= now ? "EXPIRED" : s.Status,
                    ["sendPassword"] = s.SendPassword,
                    ["passwordType"] = s.PasswordType,
                    ["downloadNotification"] = s.DownloadNotification,
                    ["sendReceipt"] = s.SendReceipt,
                    ["sender"] = s.Sender,
                    ["subject"] = s.Subject,
                    ["expiryDate"] = Shapes.Date(s.Expiry),
                    ["recipientCount"] = (long)s.Recipients.Count,
                    ["id"] = s.Id,
                    ["accessCount"] = s.AccessCount,
                    ["totalFileSize"] = s.TotalFileSize,
                    ["createdDate"] = Shapes.Date(s.Created),
                    ["toRecipients"] = new JArray(s.Recipients),
                    ["type"] = s.Type
                })));
        }

        /// <summary>Sets the expiry of the caller's send (?expirydate); a past date expires it.</summary>
        private static Reply Extend(Call c)
        {
            var user = c.User;
            var send = c.Store.LfsSends.FirstOrDefault(s => s.Id == c["lfstoken"] && c.Store.Addresses(user).Contains(s.Sender.ToLowerInvariant()))
                       ?? throw new ApiException(404, "err_not_found", "0404 Large file send " + c["lfstoken"] + " not found");
            var date = Shapes.ParseDate(c.Query("expirydate")) ?? throw new ApiException(400, "err_bad_date", "0014 Invalid Parameter: expirydate");
            if (date > DateTime.UtcNow.AddDays(user.LfsMaxExpirationDays).AddMinutes(5))
            {
                throw new ApiException(400, "err_expiry_too_late", "0014 Invalid Parameter: expiry is more than " + user.LfsMaxExpirationDays + " days away");
            }

            send.Expiry = date;
            return Reply.Ok();
        }

        /// <summary>v2 upload: the body is the file, x-mc-arg {"data":[{sha256, fileSize}]}
        /// must match it. The reply carries the file id as data[0].id and as a top-level "id"
        /// (what the client's upload reply type reads).</summary>
        private static Reply FileUpload(Call c)
        {
            var user = c.User;
            JObject arg;
            try
            {
                arg = (JObject)(JObject.Parse(c.Header("x-mc-arg") ?? "{}")["data"] as JArray)?.FirstOrDefault() ?? new JObject();
            }
            catch (Exception)
            {
                throw new ApiException(400, "err_bad_arg", "0014 Invalid Parameter: x-mc-arg");
            }

            var body = c.Body;
            var sha = CloudStore.Sha256(body);
            if ((long?)arg["fileSize"] != body.LongLength || !string.Equals((string)arg["sha256"], sha, StringComparison.OrdinalIgnoreCase))
            {
                throw ApiException.ItemFailure("err_checksum_mismatch", "0014 Invalid Parameter: file is " + body.LongLength + " bytes with SHA-256 " + sha, arg);
            }

            var file = new CloudFile { Token = c.Store.NewId("file-"), Sha256 = sha, Size = body.LongLength, Owner = user.Email, Content = body };
            c.Store.Files[file.Token] = file;
            return Reply.Json(new JObject
            {
                ["meta"] = new JObject { ["status"] = 200 },
                ["data"] = new JArray(new JObject { ["id"] = file.Token }),
                ["fail"] = new JArray(),
                ["id"] = file.Token
            });
        }
    }
}
