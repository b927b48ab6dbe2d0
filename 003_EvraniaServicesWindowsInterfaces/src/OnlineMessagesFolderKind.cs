namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum OnlineMessagesFolderKind
    {
        Inbox,
        Sent
    }
}
