using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// Reports messages from senders outside the internal domains and returns the outcome with its alert text
    /// instead of throwing; the caller shows the alert.
    /// </summary>
    public class NotifyingSpamReportSubmitter : SpamReportSubmitter
    {
        private static readonly ILog _log = Log.Default.GetLogger<NotifyingSpamReportSubmitter>();

        private readonly System.Globalization.CultureInfo _officeCultureInfo;

        public NotifyingSpamReportSubmitter(IServiceAgentManagedSendersManager agent)
            : base(agent)
        {
            _officeCultureInfo = agent.OfficeCultureInfo;
            // Only external messages are reported, as the alert texts say.
            DomainFilterEnabled = true;
        }

        public Task<NotifyingSpamSubmitResult> SubmitAndNotifyAsync(string emailAddress, IEnumerable<MailMessage> messages, ReportSpamType reportSpamType, CancellationToken ct)
        {
            return SubmitAndNotifyAsync(emailAddress, messages.Select(m => m.ToMailXSmash()), reportSpamType, ct);
        }

        public Task<NotifyingSpamSubmitResult> SubmitAndNotifyAsync(string emailAddress, IEnumerable<MailXSmash> xsmashes, ReportSpamType reportSpamType, CancellationToken ct)
        {
            return SubmitAndNotifyAsync(reportSpamType, () => SubmitAsync(xsmashes, reportSpamType, emailAddress, ct));
        }

        /// <summary>
        /// Reports the messages by their tokens.
        /// </summary>
        public Task<NotifyingSpamSubmitResult> SubmitAndNotifyTokensAsync(string emailAddress, IEnumerable<MailMessage> messages, ReportSpamType reportSpamType, CancellationToken ct)
        {
            return SubmitAndNotifyAsync(reportSpamType, async () =>
            {
                var submits = messages.Where(m => IsSubmittableSmash(m.ToMailXSmash())).ToList();
                await SubmitAsync(submits.Select(m => m.Token).ToList(), reportSpamType, emailAddress, ct);
                return submits.Select(m => m.ToMailXSmash());
            });
        }

        private async Task<NotifyingSpamSubmitResult> SubmitAndNotifyAsync(ReportSpamType reportSpamType, Func<Task<IEnumerable<MailXSmash>>> submit)
        {
            IEnumerable<MailXSmash> submitted = null;
            ServiceAgentException sexception = null;

            try
            {
                if (_officeCultureInfo != null)
                {
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = _officeCultureInfo;
                }
                submitted = (await submit()).ToList();
            }
            catch (ServiceAgentException sexn)
            {
                sexception = sexn;
            }
            catch (Exception exn)
            {
                sexception = new ServiceAgentUnknownException("ReportAsSpam", exn);
            }

            if (sexception != null && _log.IsErrorEnabled)
            {
                _log.Error("Spam report submission failed.", sexception);
            }

            return new NotifyingSpamSubmitResult(reportSpamType, submitted, sexception);
        }
    }
}
