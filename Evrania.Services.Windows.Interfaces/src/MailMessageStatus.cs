namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum MailMessageStatus
    {
        Unknown,
        Archived,
        Active,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        None = Unknown
    }
}
