using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.StreamCache
{
    /// <summary>
    /// Message details fetched at run time, kept in memory per client session and token for a few
    /// minutes (a <see cref="TimeBoundList"/> per session times them out).
    /// </summary>
    internal class MailMessageCache : IMailMessageCache, IDisposable
    {
        private const int TimeToLiveMinutes = 5;

        private readonly ConcurrentDictionary<int, SessionMessages> _sessions = new ConcurrentDictionary<int, SessionMessages>();

        public MailMessage GetCachedMailMessage(int clientSessionId, string mailMessageToken)
        {
            if (mailMessageToken == null)
            {
                return null;
            }

            SessionMessages session;
            if (!_sessions.TryGetValue(clientSessionId, out session))
            {
                return null;
            }

            session.Expiry.RemoveExpiredEntries();
            MailMessage message;
            return session.Expiry.Contains(mailMessageToken) && session.Messages.TryGetValue(mailMessageToken, out message)
                ? message
                : null;
        }

        public IEnumerable<MailMessage> GetCachedMailMessage(int clientSessionId, IEnumerable<string> mtokenList)
        {
            if (mtokenList == null)
            {
                return Enumerable.Empty<MailMessage>();
            }

            return mtokenList.Select(token => GetCachedMailMessage(clientSessionId, token))
                .Where(message => message != null)
                .ToList();
        }

        public void SetCachedMailMessage(int clientSessionId, MailMessage mailMessage)
        {
            if (mailMessage == null || mailMessage.Token == null)
            {
                return;
            }

            var session = _sessions.GetOrAdd(clientSessionId, id => new SessionMessages());
            session.Messages[mailMessage.Token] = mailMessage;
            session.Expiry.Add(mailMessage.Token);
            foreach (var token in session.Messages.Keys.Where(token => !session.Expiry.Contains(token)).ToList())
            {
                MailMessage removed;
                session.Messages.TryRemove(token, out removed);
            }
        }

        public void SetCachedMailMessage(int clientSessionId, IEnumerable<MailMessage> messageList)
        {
            if (messageList == null)
            {
                return;
            }

            foreach (var message in messageList)
            {
                SetCachedMailMessage(clientSessionId, message);
            }
        }

        public void Dispose()
        {
            _sessions.Clear();
        }

        private class SessionMessages
        {
            public readonly ConcurrentDictionary<string, MailMessage> Messages = new ConcurrentDictionary<string, MailMessage>();

            /// <summary>
            /// Expires on every add.
            /// </summary>
            public readonly TimeBoundList Expiry = new TimeBoundList(TimeToLiveMinutes, true);
        }
    }
}
