/*
 * Carries the on-hold type whose item count changed, together with the new count as a long.
 */
using System;
using Evrania.Services.Outlook.Extension.Archive;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class OnHoldItemsCountChangedEventArgs : EventArgs
	{
		public OnHoldItemsCountChangedEventArgs(OnHoldType type, long count)
		{
			Type = type;
			Count = count;
		}

		public OnHoldType Type { get; set; }
		public long Count { get; set; }
	}
}
