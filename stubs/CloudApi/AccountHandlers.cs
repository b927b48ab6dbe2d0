// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>Device registration and what it reads (client settings, profile, aliases,
    /// delegates, gateway key), connectivity, contacts, password change and rules, branding,
    /// legacy DN lookup, smart folders and continuity events.</summary>
    internal static class AccountHandlers
    {
        /// <summary>Every capability name the client settings reply can carry.</summary>
        public static readonly string[] CapabilityNames =
        {
            "ActiveMessageView", "Application.LargeFileSend", "Application.MailboxExport", "ADGroups", "Application.MSO4", "ApplicationSettings",
            "Archive.File", "Archive.File.Network", "Archive.File.User", "Archive.Folders", "Archive.Folders.Fullview", "Archive.Folders.Liveview",
            "Archive.Retention.Folder", "Archive.Search", "Archive.Search.Basic", "Archive.Search.Builder", "Archive.Search.Context",
            "Archive.Search.Export", "Archive.Search.Favourite", "Archive.Search.Logs", "Archive.Search.Manage", "Archive.Search.Quick",
            "Archive.Search.Recent", "Archive.Search.SmartTags", "Archive.Search.ViewLogs", "Archive.Services.Exchange", "Archive.Stubbing",
            "Common.Options.ChangePassword", "Common.Options.Credentials", "Common.Options.Network.Read", "Common.Options.Network.Update",
            "Common.Update", "Common.Update.Manual", "Continuity.Enable", "Continuity.Enable.Admin", "Continuity.Enable.Auto",
            "Continuity.GlobalPause", "Continuity.Mailbox", "Continuity.Mailbox.ReceivedItems", "Continuity.Mailbox.SentItems",
            "Continuity.Monitor.Admin", "Continuity.Monitor.Auto", "Continuity.Monitor.User", "Gateway.AttachmentTrust", "Gateway.Block",
            "Gateway.Block.Address", "Gateway.Block.Domain", "Gateway.Block.ManagedSenders", "Gateway.Block.ReportSpam",
            "Gateway.SpamPhishing.OneButtonExperience", "Gateway.OnHoldItems", "Gateway.OnHoldItems.Block", "Gateway.OnHoldItems.Moderated",
            "Gateway.OnHoldItems.Personal", "Gateway.OnHoldItems.Release", "Gateway.Permit.Address", "Gateway.Permit.Domain", "Gateway.Track",
            "Gateway.Transfer.BounceView", "Gateway.Transfer.RejectionView", "Gateway.Transport.Attachments.Convert",
            "Gateway.Transport.Attachments.Metadata", "Gateway.Transport.Attachments.StripLink", "Gateway.Transport.CCM",
            "Gateway.Transport.CCM.V2", "Gateway.Transport.Secure", "Gateway.Transport.Secure.Enforce", "Gateway.Transport.Secure.Opportunistic",
            "Gateway.Transport.Stationery", "Stationery.AllowNoStationery", "PackageInfo", "Security", "Security.Ttp",
            "Security.Ttp.ProtectedPreview", "Security.Ttp.Ip.SuspiciousMessageBanner", "Security.Ttp.Ip.EnableWarnOnReplyForward",
            "Security.Ttp.Ip.EnableUserReplyForward", "Poc.Security.Ttp.Ip.Recipient.Validation",
            "Poc.Security.Ttp.Ip.Recipient.Validation.EmailDisplayName", "Poc.Security.Ttp.Ip.Recipient.Validation.EmailPrefix",
            "Poc.Security.Ttp.Ip.Recipient.Validation.AccountProfile", "Poc.Security.Ttp.Ip.Recipient.Validation.NewReplyRecipient",
            "Poc.Security.Ttp.Ip.Feedback", "Poc.Security.Ttp.Ip.Chameleon", "Poc.Security.Ttp.Ip.WarnOnReply",
            "Poc.Security.Ttp.Ip.MoveSuspiciousMessage", "Poc.Security.Ttp.Url.ScanNonTtpUrl", "Poc.Security.Ttp.Url.ScanRewrittenUrl",
            "Poc.Security.Ttp.Url.ScanBeforeSend", "Poc.Security.Ttp.Url.PreviewShortUrl", "Poc.Security.Ttp.Url.AutoEnrolment",
            "Poc.Security.Ttp.Url.WarnOnClick", "Poc.Security.Ttp.Ap.RescanAttachment", "Poc.Security.Ttp.Ap.ReleaseInEndUserApp",
            "Poc.Security.Ttp.Ap.ReplaceInlineAttachment", "Poc.Security.Ttp.Ua.HighlightSender", "Poc.Security.Ttp.Ua.HighlightFailedMessage",
            "Poc.Security.Ttp.MessageRecall", "Poc.Security.Ttp.ForceTrafficThroughApi", "Poc.Security.Adlp.MessageBanner"
        };

        public static void Register(CloudApiServer s)
        {
            s.Add("GET", "/connectivity", c => Reply.Ok());
            s.Add("GET", "/connectivity/auth", c => { c.Binding(); return Reply.Ok(); });
            s.Add("POST", "/register-device", RegisterDevice);
            s.Add("GET", "/clientsettings/user/{emailAddress}", ClientSettings);
            s.Add("GET", "/gpd", c => { c.Binding(); return Reply.Wrapped("gpdPublicKey", c.Store.GpdPublicKey, "gpdPublicKeyAlias", c.Store.GpdPublicKeyAlias); });
            s.Add("GET", "/user-profile/address/{emailaddress}", UserProfile);
            s.Add("POST", "/user-profile/basic-profile", BasicProfiles);
            s.Add("GET", "/users/aliases", c => Reply.Wrapped("data", c.User.Aliases));
            s.Add("GET", "/users/delegates", c => Reply.Wrapped("data", c.User.Delegates));
            s.Add("POST", "/users/changepwd", ChangePassword);
            s.Add("GET", "/ccm/password-rules", PasswordRules);
            s.Add("GET", "/contacts/most-used-contacts/{mailBox}", MostUsedContacts);
            s.Add("GET", "/contact/search/{emailAddress}", SearchContacts);
            s.Add("GET", "/branding/{urlprefix}", BrandingItems);
            s.Add("GET", "/branding/{urlprefix}/{itemkey}", BrandingItem);
            s.Add("POST", "/addresses/legacydn/resolve", ResolveLegacyDns);
            s.Add("GET", "/smart-folders/user/{emailaddress}", SmartFolders);
            s.Add("GET", "/continuity/events/current/{username}", CurrentContinuityEvent);
            s.Add("GET", "/continuity/messages/V2/{emailaddress}/lastidbeforedate/{date}", LastContinuityMessageBefore);
            s.Add("POST", "/continuity/messages/V2/{emailaddress}/messagesafter", ContinuityMessagesAfter);
        }

        /// <summary>Records (or updates) the caller's device.</summary>
        private static Reply RegisterDevice(Call c)
        {
            var user = c.User;
            var deviceId = (string)c.Json["deviceId"];
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                throw new ApiException(400, "err_missing_device", "0014 Invalid Parameter: deviceId");
            }

            var device = c.Store.Devices.FirstOrDefault(d => d.Email == user.Email && d.DeviceId == deviceId);
            if (device == null)
            {
                device = new CloudDevice { Email = user.Email, DeviceId = deviceId };
                c.Store.Devices.Add(device);
            }

            device.Details = c.Json;
            device.Registered = DateTime.UtcNow;
            return Reply.Ok();
        }

        /// <summary>The user's client policy; a device must be registered first.</summary>
        private static Reply ClientSettings(Call c)
        {
            var user = c.Store.RequireUser(c.Mailbox(c["emailAddress"]));
            if (string.IsNullOrWhiteSpace(c.Query("application")))
            {
                throw new ApiException(400, "err_missing_application", "0014 Invalid Parameter: application");
            }

            if (!c.Store.Devices.Any(d => d.Email == c.User.Email))
            {
                throw new ApiException(403, "err_device_not_registered", "0002 Operation not permitted: register the device first");
            }

            var capabilities = new JObject();
            foreach (var name in CapabilityNames)
            {
                capabilities[name] = new JObject { ["name"] = name, ["enabled"] = user.Capabilities.TryGetValue(name, out var on) && on };
            }

            return Reply.Wrapped(
                "applicationDescription", user.ApplicationDescription,
                "capabilities", capabilities,
                "lfsSetting", new JObject
                {
                    ["packageName"] = user.LfsPackage,
                    ["accessNotificationAvailable"] = true,
                    ["ccDownloadLinkAvailable"] = true,
                    ["editableLinkExpiry"] = true,
                    ["maxExpiration"] = user.LfsMaxExpirationDays,
                    ["thresholdSize"] = user.LfsThresholdMb,
                    ["uploadLimit"] = user.LfsUploadLimitMb,
                    ["migratedSettings"] = new JArray()
                },
                "mso4Settings", new JObject
                {
                    ["enableAutoUpdate"] = user.EnableAutoUpdate,
                    ["logLevel"] = 2,
                    ["notificationLevel"] = 1,
                    ["overrideLocalSettings"] = false,
                    ["allowFeedback"] = true
                },
                "settings", new JObject
                {
                    ["mso4.enablessearchbar"] = user.Capabilities.TryGetValue("Archive.Search", out var search) && search,
                    ["branding.url.prefix"] = user.BrandingPrefix
                });
        }

        /// <summary>The profile of a user of the caller's account.</summary>
        private static Reply UserProfile(Call c)
        {
            var caller = c.User;
            var user = c.Store.FindUser(c["emailaddress"]);
            if (user == null || user.AccountCode != caller.AccountCode)
            {
                throw new ApiException(404, "err_account_not_found", "0003 Account not found: " + c["emailaddress"]);
            }

            var avatar = string.Equals(c.Query("avatar"), "true", StringComparison.OrdinalIgnoreCase);
            return Reply.Wrapped(
                "name", user.DisplayName,
                "address", user.Email,
                "accountName", user.Company,
                "avatarMimeType", avatar ? user.AvatarMimeType : null,
                "base64Avatar", avatar ? user.Base64Avatar : null,
                "canChangePassword", user.CanChangePassword,
                "company", user.Company,
                "customerCode", user.AccountCode,
                "editable", user == caller,
                "emailAddress", user.Email,
                "external", user.External,
                "hasLocalPassword", user.Password != null,
                "links", new JArray());
        }

        private static Reply BasicProfiles(Call c)
        {
            var caller = c.User;
            var profiles = new JArray();
            foreach (var request in (c.Json["profileRequests"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var user = c.Store.FindUser((string)request["emailAddress"]);
                if (user == null || user.AccountCode != caller.AccountCode)
                {
                    continue;
                }

                var avatar = (bool?)request["includeAvatar"] ?? false;
                profiles.Add(new JObject
                {
                    ["emailAddress"] = (string)request["emailAddress"],
                    ["displayName"] = user.DisplayName,
                    ["avatarMimeType"] = avatar ? user.AvatarMimeType : null,
                    ["base64Avatar"] = avatar ? user.Base64Avatar : null
                });
            }

            return Reply.Wrapped("profiles", profiles);
        }

        private static Reply ChangePassword(Call c)
        {
            var user = c.Store.RequireUser(c.Mailbox((string)c.Json["emailAddress"]));
            var current = (string)c.Json["currentPassword"];
            var next = (string)c.Json["newPassword"];
            if (!user.CanChangePassword)
            {
                throw new ApiException(400, "err_not_allowed", "0002 Not allowed to change password");
            }

            if (current != user.Password)
            {
                throw new ApiException(400, "err_invalid_password", "0117 Invalid password field: current password does not match");
            }

            if (next == user.Password)
            {
                throw new ApiException(400, "err_password_reuse", "0149 Cannot reuse old password");
            }

            var lack = c.Store.PasswordRules.Check(next);
            if (lack != null)
            {
                throw new ApiException(400, "err_password_not_complex", "0155 Password not complex enough: needs " + lack);
            }

            user.Password = next;
            return Reply.Ok();
        }

        private static Reply PasswordRules(Call c)
        {
            c.Binding();
            var r = c.Store.PasswordRules;
            return Reply.Wrapped(
                "minPasswordLength", r.MinLength,
                "passwordLowerChar", r.Lower,
                "passwordUpperChar", r.Upper,
                "passwordNumericChar", r.Numeric,
                "passwordSpecialChar", r.Special,
                "passwordExpirationDays", r.ExpirationDays,
                "passwordAutoUnlock", r.AutoUnlock);
        }

        private static JObject Contact(CloudStore store, CloudRecipient r)
        {
            var user = store.FindUser(r.Address);
            return new JObject
            {
                ["emailAddress"] = r.Address,
                ["name"] = user?.DisplayName ?? r.Name,
                ["avatarMimeType"] = user?.AvatarMimeType,
                ["avatar"] = user?.Base64Avatar
            };
        }

        /// <summary>The addresses the user sent to most, most first.</summary>
        private static Reply MostUsedContacts(Call c)
        {
            var mailbox = c.Mailbox(c["mailBox"]);
            var top = c.Store.Messages
                .Where(m => m.Mailbox == mailbox && m.Folder == "SENT_ITEMS")
                .SelectMany(m => m.To.Concat(m.Cc))
                .GroupBy(r => r.Address.ToLowerInvariant())
                .OrderByDescending(g => g.Count()).ThenBy(g => g.Key)
                .Take(10)
                .Select(g => Contact(c.Store, g.First()));
            return Reply.Wrapped("data", new JArray(top));
        }

        /// <summary>Users of the account and correspondents of the mailbox whose name or address
        /// holds the search text.</summary>
        private static Reply SearchContacts(Call c)
        {
            var mailbox = c.Mailbox(c["emailAddress"]);
            var caller = c.User;
            var text = c.Query("searchtext") ?? string.Empty;
            var people = c.Store.Users.Values.Where(u => u.AccountCode == caller.AccountCode).Select(u => new CloudRecipient(u.Email, u.DisplayName))
                .Concat(c.Store.Messages.Where(m => m.Mailbox == mailbox).SelectMany(m => m.To.Concat(m.Cc).Concat(new[] { m.From })))
                .Where(r => r != null && (r.Address.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || (r.Name ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                .GroupBy(r => r.Address.ToLowerInvariant()).Select(g => g.First());
            var byAddress = string.Equals(c.Query("sorton"), "emailAddress", StringComparison.OrdinalIgnoreCase);
            Func<CloudRecipient, string> key = r => byAddress ? r.Address : r.Name ?? r.Address;
            people = string.Equals(c.Query("sortby"), "desc", StringComparison.OrdinalIgnoreCase)
                ? people.OrderByDescending(key, StringComparer.OrdinalIgnoreCase)
                : people.OrderBy(key, StringComparer.OrdinalIgnoreCase);
            return Reply.Wrapped("data", new JArray(people.Select(r => Contact(c.Store, r))));
        }

        private static List<CloudBrandingItem> BrandingSet(Call c)
        {
            c.Binding();
            if (!c.Store.Branding.TryGetValue(c["urlprefix"], out var items))
            {
                throw new ApiException(404, "err_not_found", "0404 No branding set " + c["urlprefix"]);
            }

            return items;
        }

        private static Reply BrandingItems(Call c)
        {
            var items = BrandingSet(c);
            return Reply.Wrapped(
                "customerToken", c.User.AccountCode,
                "items", new JArray(items.Select(i => new JObject
                {
                    ["key"] = i.Key,
                    ["link"] = "/branding/" + c["urlprefix"] + "/" + i.Key,
                    ["size"] = i.Content.Length,
                    ["name"] = i.Name
                })));
        }

        private static Reply BrandingItem(Call c)
        {
            var item = BrandingSet(c).FirstOrDefault(i => i.Key == c["itemkey"]);
            if (item == null)
            {
                throw new ApiException(404, "err_not_found", "0404 No branding item " + c["itemkey"]);
            }

            return Reply.Raw(item.Content, "application/octet-stream");
        }

        private static Reply ResolveLegacyDns(Call c)
        {
            c.Binding();
            var resolved = new JArray();
            foreach (var item in (c.Json["legacydns"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var dn = (string)item["legacydn"];
                if (dn != null && c.Store.LegacyDns.TryGetValue(dn, out var address))
                {
                    resolved.Add(new JObject { ["legacydn"] = dn, ["address"] = address });
                }
            }

            return Reply.Wrapped("resolvedlegacydns", resolved);
        }

        private static Reply SmartFolders(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            return Reply.Wrapped("data", new JArray(c.Store.SmartFolders.Where(f => f.Mailbox == mailbox).Select(f => new JObject
            {
                ["hasChildren"] = false,
                ["hashToken"] = CloudStore.Sha256(System.Text.Encoding.UTF8.GetBytes(f.Id)),
                ["id"] = f.Id,
                ["name"] = f.Name,
                ["Type"] = f.Type
            })));
        }

        /// <summary>The event in force for the mailbox now, or 204 when there is none.</summary>
        private static Reply CurrentContinuityEvent(Call c)
        {
            var mailbox = c.Mailbox(c["username"]);
            var now = DateTime.UtcNow;
            var e = c.Store.ContinuityEvents.FirstOrDefault(x => x.Start <= now && (x.End == null || x.End > now)
                                                                 && (x.Mailboxes.Count == 0 || x.Mailboxes.Contains(mailbox, StringComparer.OrdinalIgnoreCase)));
            if (e == null)
            {
                return Reply.NoContent();
            }

            return Reply.Wrapped(
                "createtime", Shapes.Date(e.Created),
                "description", e.Description,
                "endmessage", e.EndMessage,
                "eventend", Shapes.Date(e.End),
                "eventstart", Shapes.Date(e.Start),
                "groupid", e.GroupId,
                "id", e.Id,
                "mobile", e.Mobile,
                "mso", e.Mso,
                "notes", e.Notes,
                "startmessage", e.StartMessage);
        }

        private static List<CloudMessage> Received(Call c, string mailbox)
        {
            return c.Store.Messages.Where(m => m.Mailbox == mailbox && m.Folder != "SENT_ITEMS").OrderBy(m => m.Received).ThenBy(m => m.Id).ToList();
        }

        /// <summary>The id of the last message received before the date (Unix seconds); empty
        /// when none was.</summary>
        private static Reply LastContinuityMessageBefore(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var date = Shapes.ParseDate(c["date"]) ?? throw new ApiException(400, "err_bad_date", "0014 Invalid Parameter: date");
            var last = Received(c, mailbox).LastOrDefault(m => m.Received < date);
            return Reply.Wrapped("continuityMsgIds", last?.Id ?? string.Empty);
        }

        /// <summary>A page of up to 50 messages received after the given one; the reply's id is
        /// the last of the page (the same id again when there are no more).</summary>
        private static Reply ContinuityMessagesAfter(Call c)
        {
            var mailbox = c.Mailbox(c["emailaddress"]);
            var after = (string)c.Json["continuityMsgIds"];
            var all = Received(c, mailbox);
            var start = string.IsNullOrEmpty(after) ? 0 : all.FindIndex(m => m.Id == after) + 1;
            if (start == 0 && !string.IsNullOrEmpty(after))
            {
                throw new ApiException(404, "err_not_found", "0404 No continuity message " + after);
            }

            var page = all.Skip(start).Take(50).ToList();
            return Reply.Wrapped(
                "continuityMsgIds", page.Count == 0 ? after : page.Last().Id,
                "data", new JArray(page.Select(m => new JObject { ["messageId"] = m.Id, ["continuityId"] = m.Id, ["smash"] = m.Smash })));
        }
    }
}
