/*
 * Accepts a mail message only when its received date lies within a fixed, inclusive range given at
 * construction.
 */
using Evrania.Services.Windows.Interfaces.Data;
using System;

namespace Evrania.Services.Windows.Model.MailMatch
{
    internal class MailAgeMatchRule : IMailMatchRule
    {
        private readonly DateTime _min;
        private readonly DateTime _max;

        public MailAgeMatchRule(DateTime min, DateTime max)
        {
            _min = min;
            _max = max;
        }

        public bool Matches(MailMessage msg)
        {
            // Both ends are inclusive; a min later than max matches nothing.
            return msg.ReceivedDate >= _min && msg.ReceivedDate <= _max;
        }
    }
}
