/*
 * Prism event whose payload carries a single BrandingStates value to subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class LoadResourcesEvent : PubSubEvent<LoadResourcesEventArg>
	{
	}

	public class LoadResourcesEventArg
	{
		public BrandingStates State { get; set; }
	}
}
