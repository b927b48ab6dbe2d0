// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>URL protection (scan, decode of rewritten URLs), message recall, analytics events
    /// and user feedback (v2 calls, {"data":[…]} in and out).</summary>
    internal static class TtpHandlers
    {
        public static void Register(CloudApiServer s)
        {
            s.Add("POST", "/api/ttp/url/scan-url", ScanUrl, true);
            s.Add("POST", "/api/ttp/url/decode-url", DecodeUrl, true);
            s.Add("POST", "/api/ttp/remediation/recall", Recall, true);
            s.Add("POST", "/api/analytics/track-event", TrackEvent, true);
            s.Add("POST", "/api/user/feedback", Feedback, true);
        }

        /// <summary>The URL a rewritten one stands for, or the URL itself.</summary>
        private static string Target(CloudStore store, string url)
        {
            return store.ShortUrls.TryGetValue(url, out var target) ? target : url;
        }

        /// <summary>Each {url, scanLevel}: unsafe when it (or the URL it stands for) is on a host
        /// the store lists unsafe; a URL that is no absolute URL fails.</summary>
        private static Reply ScanUrl(Call c)
        {
            c.Binding();
            var data = new List<JToken>();
            var failures = new List<ApiException>();
            foreach (var item in c.Data)
            {
                var url = (string)item["url"];
                if (!Uri.TryCreate(Target(c.Store, url ?? string.Empty), UriKind.Absolute, out var uri))
                {
                    failures.Add(ApiException.ItemFailure("err_invalid_url", "0014 Invalid Parameter: not a URL", item));
                    continue;
                }

                var host = uri.Host;
                var safe = !c.Store.UnsafeHosts.Any(h => host.Equals(h, StringComparison.OrdinalIgnoreCase) || host.EndsWith("." + h, StringComparison.OrdinalIgnoreCase));
                data.Add(new JObject { ["url"] = url, ["safeUrl"] = safe });
            }

            return Reply.V2(data, failures);
        }

        /// <summary>Each {url}: success and the URL it stands for when it is a rewritten URL this
        /// server issued; otherwise success false with the URL as sent.</summary>
        private static Reply DecodeUrl(Call c)
        {
            c.Binding();
            return Reply.V2(c.Data.Select(item =>
            {
                var url = (string)item["url"] ?? string.Empty;
                var known = c.Store.ShortUrls.TryGetValue(url, out var target);
                return (JToken)new JObject { ["success"] = known, ["url"] = known ? target : url };
            }));
        }

        /// <summary>Each message lookup (MailXSmashRaw with the message id found by the client):
        /// the recipients' copies are recalled (removed from view), and the request gets an id.</summary>
        private static Reply Recall(Call c)
        {
            var user = c.User;
            var data = new List<JToken>();
            var failures = new List<ApiException>();
            foreach (var item in c.Data)
            {
                var message = c.Store.FindMessage((string)item["id"]) ?? c.Store.FindMessage((string)item["smash"]) ?? c.Store.FindMessage((string)item["internetMessageId"]);
                if (message == null || !c.Store.CanAccess(user, message.Mailbox))
                {
                    failures.Add(ApiException.ItemFailure("err_message_not_found", "0001 Message Not Found In Archive", item));
                    continue;
                }

                var copies = c.Store.Messages.Where(m => m.InternetMessageId == message.InternetMessageId && m.Folder != "SENT_ITEMS").ToList();
                copies.ForEach(m => m.Recalled = true);
                var recall = new CloudRecall { Id = c.Store.NewId("recall-"), Requester = user.Email, MessageId = message.Id, Lookup = item, Success = copies.Count > 0 };
                c.Store.Recalls.Add(recall);
                data.Add(new JObject { ["id"] = recall.Id, ["success"] = recall.Success });
            }

            return Reply.V2(data, failures);
        }

        /// <summary>Records each event {type "track", event, timestamp, context, properties}.</summary>
        private static Reply TrackEvent(Call c)
        {
            var user = c.User;
            var data = new List<JToken>();
            var failures = new List<ApiException>();
            foreach (var item in c.Data)
            {
                if ((string)item["type"] != "track" || string.IsNullOrWhiteSpace((string)item["event"]) || Shapes.ParseDate((string)item["timestamp"]) == null)
                {
                    failures.Add(ApiException.ItemFailure("err_invalid_event", "0014 Invalid Parameter: event needs type track, event and timestamp", item));
                    continue;
                }

                var recorded = (JObject)item.DeepClone();
                recorded["user"] = user.Email;
                c.Store.AnalyticsEvents.Add(recorded);
                data.Add(new JObject { ["event"] = item["event"] });
            }

            return Reply.V2(data, failures);
        }

        /// <summary>Records each {"feedback":{…}}; a file token in it must name an uploaded file.</summary>
        private static Reply Feedback(Call c)
        {
            var user = c.User;
            var data = new List<JToken>();
            var failures = new List<ApiException>();
            foreach (var item in c.Data)
            {
                var feedback = item["feedback"] as JObject;
                var token = (string)feedback?["token"];
                if (feedback == null || (token != null && !c.Store.Files.ContainsKey(token)))
                {
                    failures.Add(ApiException.ItemFailure("err_invalid_feedback", "0014 Invalid Parameter: feedback (or its file token)", item));
                    continue;
                }

                var recorded = (JObject)feedback.DeepClone();
                recorded["id"] = c.Store.NewId("fb-");
                recorded["user"] = user.Email;
                c.Store.Feedback.Add(recorded);
                data.Add(new JObject { ["success"] = true, ["id"] = recorded["id"] });
            }

            return Reply.V2(data, failures);
        }
    }
}
