namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum MailRoute
    {
        NoRoute,
        Internal,
        Inbound,
        Outbound
    }
}
