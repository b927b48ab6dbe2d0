namespace Evrania.Services.Outlook.Extension.Views
{
    /// <summary>
    /// The folder of the online (continuity) mailbox a view shows.
    /// </summary>
    public enum OnlineSource
    {
        Inbox,
        SentItems
    }
}
