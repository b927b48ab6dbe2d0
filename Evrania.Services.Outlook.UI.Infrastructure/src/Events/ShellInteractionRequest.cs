/*
 * Prism events for confirmations and notifications; a confirmation is published together with a
 * callback that receives the bool answer.
 */
using System;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class ConfirmationEvent : PubSubEvent<ConfirmationWithResponse>
	{}

	public class ConfirmationWithResponse
	{
		public Confirmation Confirmation { get; set; }
		public Action<bool> Response { get; set; }
	}

	public class NotificationEvent : PubSubEvent<Notification>
	{}
}
