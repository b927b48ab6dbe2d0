/*
 * Immutable holder of a mail's subject, date and token, all kept as strings and set once by the
 * constructor.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Ttp
{
    internal class MailCompareInfo
    {
        public MailCompareInfo(string subject, string date, string token)
        {
            Subject = subject;
            Date = date;
            Token = token;
        }

        public string Subject { get; }
        public string Date { get; }
        public string Token { get; }
    }
}
