using System;
using Evrania.Services.Outlook.Extension.Capabilities;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// A feature module of the add-in's ribbon (022's ContinuityUiModule): it follows the capabilities and the
    /// sign-in, and starts and stops with the service connection.
    /// </summary>
    public interface IMsoUiModule : IDisposable
    {
        string Name { get; }

        void UpdateCaps(ExtensionCapabilities caps, bool authenticated);

        void Authenticated();

        void Start(OutlookProfile profile);

        void Stop();
    }
}
