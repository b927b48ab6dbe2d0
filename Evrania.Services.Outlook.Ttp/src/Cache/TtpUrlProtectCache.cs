/*
 * Caches URL-protect pairs by token; base(500) trims it to 500 entries, each expiring after 15
 * minutes.
 */
using Evrania.Services.Outlook.Ttp.Model;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    public class TtpUrlProtectCache : MemoryCache<TtpUrlProtectPair>, ITtpUrlProtectCache
    {
        public TtpUrlProtectCache(): base(500) { }
    }
}
