using Evrania.Services.Outlook.Ttp.Model;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    /// <summary>
    /// Protected links and the addresses they stand for, by protected (short) link.
    /// </summary>
    public interface ITtpUrlProtectCache : IMemoryCache<TtpUrlProtectPair>
    {
    }
}
