using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Ttp.Cache;
using Evrania.Services.Outlook.Ttp.Extensions;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Ttp;

namespace Evrania.Services.Outlook.Ttp
{
    /// <summary>
    /// The add-in's TTP calls, over the service agent. The preview data comes from the mail item (as the TTP add-in
    /// manager gathers it); this service makes its body safe to show: the warning block removed, embedded images
    /// pointed at their saved files, and every protected link given the address it stands for (from the message's
    /// URL-protect header, else decoded by the service, cached by link).
    /// </summary>
    [Export(typeof(ITtpService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TtpService : ITtpService
    {
        private readonly ILog _log = Log.Default.GetLogger<TtpService>();
        private readonly IServiceAgent _serviceAgent;

        [ImportingConstructor]
        public TtpService(IServiceAgent serviceAgent)
        {
            _serviceAgent = serviceAgent;
        }

        /// <summary>
        /// Nothing to set up: each call reaches the service agent when it is made.
        /// </summary>
        public void Initialise(object data = null)
        {
        }

        public Task<TtpMailPreviewData> GetTtpMailPreviewDataAsync(TtpMailPreviewData data, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                if (data == null)
                {
                    return null;
                }

                var htmlBody = TtpHtmlParser.RemoveHtmlWarningDiv(data.HtmlBody);
                htmlBody = TtpHtmlParser.AssignAttachments(htmlBody, data.Attachments);
                htmlBody = TtpHtmlParser.InsertTtpUrlTooltips(htmlBody, GetUrlProtectPairs(htmlBody, data.TtpMessageData?.UrlProtectUrlMapList, cancellationToken));
                htmlBody = TtpHtmlParser.InsertCssStyleTag(htmlBody);

                // A copy: the data given stays as read from the mail item (it is cached, and shown again).
                return new TtpMailPreviewData(data.TtpMessageData)
                {
                    HtmlBody = htmlBody,
                    MailXSmash = data.MailXSmash,
                    Subject = data.Subject,
                    From = data.From,
                    ReceivedDate = data.ReceivedDate,
                    To = data.To,
                    Cc = data.Cc,
                    Bcc = data.Bcc,
                    Attachments = data.Attachments,
                    ParentWindowHandle = data.ParentWindowHandle
                };
            }, cancellationToken);
        }

        public Task<TtpAutoEnrolRedirect> GetEnrolmentRedirectionRequestAsync(string enrolmentUrl, bool resolveRedirectUrl, CancellationToken cancellationToken)
        {
            return Task.Run(() => _serviceAgent.Instance.TtpAutoEnrol(enrolmentUrl, resolveRedirectUrl), cancellationToken);
        }

        public Task<TtpRecallMessageResult> RecallMessageAsync(MailXSmash mailXSmash, CancellationToken cancellationToken)
        {
            return _serviceAgent.Instance.RecallMessageAsync(mailXSmash, cancellationToken);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The header's pairs, then the body's other protected links: from the cache, else decoded by the service
        /// (a failure leaves those links without their address).
        /// </summary>
        private IEnumerable<TtpUrlProtectPair> GetUrlProtectPairs(string htmlBody, IEnumerable<TtpUrlProtectPair> headerPairs, CancellationToken cancellationToken)
        {
            var pairs = headerPairs?.ToList() ?? new List<TtpUrlProtectPair>();
            var cache = CacheManager.Instance.TtpUrlProtectCache;

            var unknownLinks = new List<string>();
            foreach (var link in TtpHtmlParser.GetAllLinks(htmlBody, true, pairs.Select(pair => pair.ShortUrl)).Distinct())
            {
                if (!link.IsTtpUrl())
                {
                    continue;
                }

                if (cache.HasEntry(link))
                {
                    pairs.Add(cache.GetEntry(link));
                }
                else
                {
                    unknownLinks.Add(link);
                }
            }

            if (unknownLinks.Any() && !cancellationToken.IsCancellationRequested && _serviceAgent.IsInstanceInitialised)
            {
                try
                {
                    var decoded = _serviceAgent.Instance.TtpDecodeShortUrl(unknownLinks);
                    if (decoded != null)
                    {
                        foreach (var entry in decoded)
                        {
                            var pair = new TtpUrlProtectPair(entry.Value, entry.Key);
                            cache.AddEntry(entry.Key, pair);
                            pairs.Add(pair);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("GetTtpMailPreviewDataAsync: Failed to decode the protected links.", ex);
                    }
                }
            }

            return pairs;
        }
    }
}
