namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// The Exchange connection state of a mail session, as the status monitor polls it.
    /// </summary>
    public interface IExchangeRepository
    {
        bool IsExchangeNetworkOffline { get; }
    }
}
