namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum FolderType
    {
        Other,
        Root,
        Inbox,
        Outbox,
        SentItems,
        DeletedItems,
        Calendar,
        Contacts,
        Notes,
        Tasks,
        Journal,
        Drafts
    }
}
