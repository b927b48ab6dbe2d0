/*
 * Selects which online archive folder to view; Sent has the same value as SentItems.
 */
namespace Evrania.Services.Windows.Model
{
    public enum OnlineFolderKind
    {
        Inbox = 0,
        SentItems,

        Sent = SentItems
    }
}
