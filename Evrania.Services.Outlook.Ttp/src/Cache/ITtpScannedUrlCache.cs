using Evrania.Services.Outlook.Ttp.Model;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    /// <summary>
    /// Links the TTP services have scanned, by link.
    /// </summary>
    public interface ITtpScannedUrlCache : IMemoryCache<TtpScannedUrl>
    {
    }
}
