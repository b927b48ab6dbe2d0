using System;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	/// <summary>
	/// Provides data for cancelable events.
	/// </summary>
	public class CancelEventArgs : EventArgs
	{
		/// <summary>
		/// Handlers set this to true to ask the raiser to stop the action.
		/// </summary>
		public bool Cancel { get; set; }
	}
}
