/*
 * Prism event for showing the set-expiry view for an Lfs item; the payload pairs the item's view
 * model with a callback.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class LfsShowSetExpiryViewEvent : PubSubEvent<LfsShowSetExpiryViewEventPayload> {}

	public class LfsShowSetExpiryViewEventPayload
	{
		public LfsShowSetExpiryViewEventPayload(LfsBaseDataItemViewModel mailItemModel, Action<bool> completedAction)
		{
			Model = mailItemModel;
			// The callback takes a bool result; both properties have private setters, so the
			// payload is fixed once built.
			SetExpiryCompletedAction = completedAction;
		}

		public LfsBaseDataItemViewModel Model
		{
			get; private set;
		}

		public Action<bool> SetExpiryCompletedAction
		{
			get; private set;
		}
	}
}
