/*
 * Filters messages before reporting them as spam through the service agent. The internal domain
 * list is fetched once in the constructor. When DomainFilterEnabled is set, messages whose sender
 * address lies in those domains are dropped; otherwise everything passes. The protected
 * SubmitAsync overloads skip the agent call when nothing is left to report.
 */
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.Extension.Gateway
{
    public class SpamReportSubmitter
    {
        public SpamReportSubmitter(IServiceAgentManagedSendersManager agent)
        {
            if (agent == null)
            {
                throw new ArgumentNullException("agent");
            }

            ServiceAgent = agent;
            _domains = ServiceAgent.GetInternalDomains();
            // Filtering starts off, so a new instance passes every message until a caller enables
            // it.
            DomainFilterEnabled = false;
        }

        public IServiceAgentManagedSendersManager ServiceAgent { get; private set; }
        public bool DomainFilterEnabled { get; set; }
        protected IEnumerable<String> _domains;

        public bool IsSubmittableSmash(MailXSmash xsmash)
        {
            var conditionNullXsmash = xsmash != null && xsmash.From != null;
            // Returns true when the message or its sender is null, when filtering is off, or when
            // the sender is outside the internal domains; only internal senders are rejected, and
            // only with the filter on.
            return !conditionNullXsmash || !DomainFilterEnabled || !MailUtils.IsInDomains(xsmash.From.Address, _domains);
        }

        public IEnumerable<MailXSmash> GetSubmittableXSmashes(IEnumerable<MailXSmash> xsmashes)
        {
            if (!DomainFilterEnabled)
            {
                return xsmashes;
            }
            // Duplicates are removed with Distinct only on this filtered path.
            return xsmashes.Where(
                m => !MailUtils.IsInDomains(m.From.Address, _domains)).Distinct();
        }

        protected async Task<IEnumerable<MailXSmash>> SubmitAsync(
            IEnumerable<MailXSmash> xsmashes, 
			ReportSpamType reportSpamType, 
			string recipientAddress, 
			CancellationToken ct)
        {
            // The result is materialized once, so the same set is both sent and returned to the
            // caller.
            IEnumerable<MailXSmash> submits = new List<MailXSmash>(GetSubmittableXSmashes(xsmashes));

            if (submits.Any())
            {
                await ServiceAgent.ReportAsSpamAsync(
                    submits, 
					reportSpamType, 
                    recipientAddress,
                    ct);
            }
            return submits;
        }

        protected Task SubmitAsync(
            IEnumerable<string> messageTokens,
            ReportSpamType reportSpamType,
            string recipientAddress,
            CancellationToken ct)
        {
            if (messageTokens != null && messageTokens.Any())
            {
                return ServiceAgent.ReportAsSpamAsync(
                   messageTokens,
                   reportSpamType,
                   recipientAddress,
                   ct);
            }
            
            // A null or empty token list completes at once without calling the agent.
            return Task.FromResult(0);
        }
    }
}
