/*
 * Groups the four typed caches behind one disposable interface, so a single owner can hand them
 * all out and dispose of them.
 */
using System;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    public interface ICacheManager: IDisposable
    {
        ITtpMessageCache TtpMessageCache { get; }

        ITtpMailPreviewDataCache TtpMailPreviewDataCache { get; }
        ITtpUrlProtectCache TtpUrlProtectCache { get; }
        ITtpScannedUrlCache TtpScannedUrlCache { get; }
    }
}
