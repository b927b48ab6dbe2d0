/*
 * Prism pub-sub event whose payload is an OnlineHelpAspectId.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.Extension.Help;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class HelpEvent : PubSubEvent<OnlineHelpAspectId>
	{
	}
}
