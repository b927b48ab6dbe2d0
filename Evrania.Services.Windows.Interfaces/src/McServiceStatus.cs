/*
 * Serializable record naming a mailbox and the account, company and region codes tied to it. The
 * parameterless constructor leaves all four values null, and the other constructor sets all four
 * at once.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class McServiceStatus
    {
        [DataMember]
        public string MailboxName { get; set; }

        [DataMember]
        public string AccountCode { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string RegionCode { get; set; }

        public McServiceStatus()
        {
        }

        public McServiceStatus(string mailboxName, string accountCode, string companyName, string regionCode)
        {
            MailboxName = mailboxName;
            AccountCode = accountCode;
            CompanyName = companyName;
            RegionCode = regionCode;
        }
    }
}
