/*
 * Lets code ask whether the app is shutting down and open a view by menu target, event source and
 * parameters.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IBootstrapperService
    {
        bool IsShuttingDown { get; }
        void ActivateView(MenuNames navigationTarget, NavigationEventSource navigationEventSource, params object[] navigationParameters);
    }
}
