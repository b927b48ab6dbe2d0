namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum MailRoute
    {
        NoRoute,
        Internal,
        Inbound,
        Outbound,
        // Names the callers in the other parts use.
        All
    }
}
