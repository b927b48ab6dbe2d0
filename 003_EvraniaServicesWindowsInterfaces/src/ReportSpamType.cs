namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ReportSpamType
    {
        Spam,
        Phishing,
        Generic
    }
}
