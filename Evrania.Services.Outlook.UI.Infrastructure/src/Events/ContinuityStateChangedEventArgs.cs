/*
 * Carries the new ContinuityState value to handlers of a continuity state change.
 */
using System;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class ContinuityStateChangedEventArgs : EventArgs
	{
		public ContinuityStateChangedEventArgs(ContinuityState state)
		{
			ContinuityState = state;
		}

		public ContinuityState ContinuityState { get; set; }
	}
}
