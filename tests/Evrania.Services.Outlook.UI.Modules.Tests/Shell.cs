using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Modules.Tests
{
    /// <summary>
    /// The services the shell's MEF container hands every view model, as their real classes: region manager and event
    /// aggregator (Prism), the service agent and profile service of 014 (with no local service started).
    /// </summary>
    internal sealed class Shell
    {
        public IRegionManager RegionManager { get; } = new RegionManager();

        public IEventAggregator Events { get; } = new EventAggregator();

        public IServiceAgent Agent { get; } = new ServiceAgent();

        public IProfileService Profile { get; }

        public Shell()
        {
            Profile = new ProfileService(Agent);
        }
    }
}
