/*
 * Carries the newly active mailbox, the menu target to navigate to, and any extra navigation
 * arguments.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class ActivePadeaChangedEventArgs : EventArgs
	{
		public ActivePadeaChangedEventArgs(Models.Mailbox activePadea, MenuNames navigationTarget, params object[] navigationParameters)
		{
			ActivePadea = activePadea;
			NavigationTarget = navigationTarget;
			// When the constructor is called with no extra arguments, params supplies an empty
			// array here rather than null.
			NavigationParameters = navigationParameters;
		}

		public Models.Mailbox ActivePadea { get; set; }
		public MenuNames NavigationTarget { get; set; } = MenuNames.UnSet;
		public object[] NavigationParameters { get; set; }
	}
}
