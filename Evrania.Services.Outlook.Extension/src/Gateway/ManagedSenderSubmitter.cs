using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// Adds senders to the user's managed senders (blocked or permitted). Senders in the organisation's internal
    /// domains are never submitted.
    /// </summary>
    public class ManagedSenderSubmitter
    {
        public ManagedSenderSubmitter(IServiceAgentManagedSendersManager agent)
        {
            if (agent == null)
            {
                throw new ArgumentNullException("agent");
            }

            ServiceAgent = agent;
            // Internal domains are fetched once, as the spam submitter does.
            _domains = ServiceAgent.GetInternalDomains();
        }

        public IServiceAgentManagedSendersManager ServiceAgent { get; private set; }
        protected IEnumerable<string> _domains;

        /// <summary>
        /// True when the address is outside the internal domains: a sender that can be submitted.
        /// </summary>
        public bool IsSubmittableAddress(string address)
        {
            return !string.IsNullOrWhiteSpace(address) && !MailUtils.IsInDomains(address, _domains);
        }

        /// <summary>
        /// The sources whose sender is outside the internal domains, each sender once.
        /// </summary>
        public IEnumerable<MessageSource> GetSubmittableAddresses(IEnumerable<MessageSource> items)
        {
            return items
                .Where(m => m != null && !string.IsNullOrWhiteSpace(m.Address) && !MailUtils.IsInDomains(m.Address, _domains))
                .GroupBy(m => m.Address.Trim(), StringComparer.InvariantCultureIgnoreCase)
                .Select(g => g.First());
        }

        /// <summary>
        /// Submits the external senders of <paramref name="items"/> for <paramref name="emailAddress"/> (null: the
        /// primary mailbox); with <see cref="BlockPart.Domain"/> each sender address is reduced to its domain. Returns
        /// the entries the service added, or an empty list when nothing was left to submit.
        /// </summary>
        protected Task<IEnumerable<ManagedSource>> SubmitAsync(string emailAddress, BlockPart part, BlockType block, IEnumerable<MessageSource> items, CancellationToken ct)
        {
            var sources = GetSubmittableAddresses(items
                    .Where(m => m != null)
                    .Select(m => part == BlockPart.Domain ? new MessageSource(m.Token, MailUtils.GetAddressDomain(m.Address, m.Address)) : m))
                .Select(m => new ManagedSource(m.Token, m.Address.Trim(), block))
                .ToList();

            if (!sources.Any())
            {
                return Task.FromResult<IEnumerable<ManagedSource>>(sources);
            }

            return Task.Run(() => ServiceAgent.AddManagedSenders(emailAddress, sources), ct);
        }
    }
}
