using Evrania.Services.Outlook.Extension;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// The Exchange connection state of a mail session, as the status monitor polls it.
    /// </summary>
    public interface IExchangeRepository
    {
        string ExchangeMailboxServerName { get; }

        bool IsExchangeOnline { get; }

        bool IsExchangeNetworkOffline { get; }

        bool IsCachedExchangeMode { get; }

        OutlookVersion OutlookVersion { get; }
    }
}
