/*
 * Prism event whose payload carries a breadcrumb string to subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class ChangeBreadcrumbEvent : PubSubEvent<ChangeBreadcrumb>
	{}

	public class ChangeBreadcrumb
	{
		public string Breadcrumb { get; set; }
	}
}
