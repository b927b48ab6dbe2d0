/*
 * Exposes the shared message cache, the service and whether initialisation has completed.
 */
using Evrania.Services.Outlook.Ttp.Cache;

namespace Evrania.Services.Outlook.Ttp
{
    public interface ITtpAddinManager
    {
        ITtpMessageCache TtpMessageCache { get; }
        ITtpService TtpService { get; }

        bool Initialized { get; }
    }
}
