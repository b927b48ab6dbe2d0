/*
 * Prism event carrying one bool for the sliding panel overlay's visibility.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class SlidingPanelOverlayVisibilityEvent : PubSubEvent<bool>
	{
	}
}
