/*
 * Prism event carrying one bool that requests a window modal state change.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
    public class WindowModalStateRequestEvent : PubSubEvent<bool> {}
}
