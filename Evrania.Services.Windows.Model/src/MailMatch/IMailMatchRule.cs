/*
 * A single predicate that decides whether a MailMessage satisfies one matching rule.
 */
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model.MailMatch
{
    internal interface IMailMatchRule
    {
        bool Matches(MailMessage msg);
    }
}
