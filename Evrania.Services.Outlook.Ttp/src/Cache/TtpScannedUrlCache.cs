/*
 * Caches scanned-URL results by token; base(500) trims it to 500 entries, each expiring after 15
 * minutes.
 */
using Evrania.Services.Outlook.Ttp.Model;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    public class TtpScannedUrlCache : MemoryCache<TtpScannedUrl>, ITtpScannedUrlCache
    {
        public TtpScannedUrlCache() : base(500) { }
    }
}
