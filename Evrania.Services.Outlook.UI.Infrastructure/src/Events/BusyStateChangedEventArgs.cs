/*
 * Carries one flag telling handlers whether the busy state is now on or off.
 */
using System;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class BusyStateChangedEventArgs : EventArgs
	{
		public BusyStateChangedEventArgs(bool isBusy)
		{
			IsBusy = isBusy;
		}

		public bool IsBusy { get; set; }
	}
}
