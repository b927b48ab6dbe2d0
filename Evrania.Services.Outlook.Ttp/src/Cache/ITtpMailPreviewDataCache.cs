using Evrania.Services.Outlook.Ttp.Model;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    /// <summary>
    /// The protected-preview data of messages, by entry id.
    /// </summary>
    public interface ITtpMailPreviewDataCache : IMemoryCache<TtpMailPreviewData>
    {
    }
}
