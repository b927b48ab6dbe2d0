namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    using System.Diagnostics.CodeAnalysis;

    using Microsoft.Practices.Prism.Regions;

    using Evrania.Services.Outlook.UI.Infrastructure.Events;

    /// <summary>
    ///     The bootstrapper service base class.
    /// </summary>
    public abstract class BootstrapperServiceBase : IBootstrapperService
    {
        /// <summary>
        /// Activates a view.
        /// </summary>
        /// <param name="navigationTarget">
        /// The navigation target name.
        /// </param>
        /// <param name="navigationEventSource">
        /// The navigation source.
        /// </param>
        /// <param name="navigationParameters">
        /// The navigation parameters.
        /// </param>
        public abstract void ActivateView(MenuNames navigationTarget, NavigationEventSource navigationEventSource, params object[] navigationParameters);

        /// <summary>
        ///     Gets a value indicating whether is shutting down.
        /// </summary>
        public virtual bool IsShuttingDown { get; }
    }
}
