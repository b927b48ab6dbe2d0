namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ReportSpamType
    {
        Spam,
        Phishing,
        Generic,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        External,
        NotSpam,
        Safe,
        IsSpam = Spam,
        TrainAsSpam = Spam,
        Sophos = Phishing,
        Message = Generic,
        ManageMessage = Generic
    }
}
