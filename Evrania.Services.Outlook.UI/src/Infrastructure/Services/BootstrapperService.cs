using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Core;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Sample implementation of IBootstrapperService to pragmatically launch MenuNames regions.
    /// </summary>
    [Export(typeof(IBootstrapperService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BootstrapperService : BootstrapperServiceBase
    {
        /// <summary>
        /// Indicates whether if Bootstrapper is running for Shutdown
        /// </summary>
        public override bool IsShuttingDown => BootstrapperFactory.Instance.IsShuttingDown;

        /// <summary>
        /// Navigates a prism view to a given region
        /// </summary>
        /// <param name="navigationTarget">Destination region</param>
        /// <param name="navigationEventSource">indicates point of origin of a navigation</param>
        /// <param name="navigationParameters">The optional navigation parameters to pass to the destination.</param>
        /// <returns>void</returns>
        public override void ActivateView(MenuNames navigationTarget, NavigationEventSource navigationEventSource, params object[] navigationParameters)
        {
            // Forwards to the shared bootstrapper instance. The navigation parameters array is
            // passed through unchanged.
            BootstrapperFactory.Instance.ActivateView(navigationTarget, navigationEventSource, navigationParameters);
        }
    }
}
