/*
 * Exposes a ServiceAgent instance together with a flag that tells callers whether it has been
 * initialised.
 */
using Evrania.Services.Outlook.Extension.Server;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IServiceAgent
    {
        Evrania.Services.Outlook.Extension.Server.ServiceAgent Instance { get; }
        bool IsInstanceInitialised { get; }
    }
}
