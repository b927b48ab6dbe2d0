namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum OnlineMessagesFolderKind
    {
        Inbox,
        Sent,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        SentItems = Sent
    }
}
