namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum MailMessageStatus
    {
        Unknown,
        Archived,
        Active
    }
}
