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
        Drafts,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        ROOT = Root,
        Custom = Other,
        Unknown = Other
    }
}
