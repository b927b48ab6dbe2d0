/*
 * Groups a sender's address, display name and knowledge graph entry. DomainName comes from
 * EmailDomain, and a null or blank address gives an empty string.
 */
using Evrania.Services.Outlook.Ttp.Extensions;

namespace Evrania.Services.Outlook.Ttp.Security.Scanner
{
    public struct SenderDetails
    {
        public GoogleKnowledgeGraph GoogleKnowledgeGraph { get; set; }

        public string EmailAddress { get; set; }

        public string EmailDisplayName { get; set; }

        public string DomainName
        {
            get
            {
                return string.IsNullOrWhiteSpace(EmailAddress) ? string.Empty : EmailAddress.EmailDomain();
            }
        }
    }
}
