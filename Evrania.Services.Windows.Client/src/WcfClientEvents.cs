using System;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Client
{
	#region Event arguments
	/// <summary>
	/// Carries stage, kind, time and a free-text comment for a continuity change; Time is the only
	/// settable property.
	/// </summary>
	public class ContinuityStateChangedEventArgs : EventArgs
	{
		public ContinuityStage Stage { get; private set; }
		public ContinuityKind Kind { get; private set; }
		/// <summary>
		/// Time of the event
		/// </summary>
		public DateTime EventTime { get; private set; }
		public string Comment { get; private set; }
		/// <summary>
		/// Gets or sets the time that was necessary to carry out the operation.
		/// </summary>
		/// <value>The time, elapsed as <see cref="TimeSpan"/></value>
		public TimeSpan Time { get; set; }

		public ContinuityStateChangedEventArgs(ContinuityStage stage, ContinuityKind kind, DateTime eventTime, string comment, TimeSpan time)
		{
			Stage = stage;
			Kind = kind;
			EventTime = eventTime;
			Comment = comment;
			Time = time;
		}
	}

	public class CapabilitiesChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The array is kept as passed, so later changes by the sender are visible to handlers.
		/// </summary>
		public ClientCapability[] Capabilities { get; private set; }

		public CapabilitiesChangedEventArgs(ClientCapability[] capabilities)
		{
			Capabilities = capabilities;
		}
	}

	/// <summary>
	/// Argument for NotificationArrived event
	/// </summary>
	public class NotificationEventArgs : EventArgs
	{
		public Notification Notification { get; private set; }

		/// <summary>
		/// The notification may be null; it is stored without checks.
		/// </summary>
		public NotificationEventArgs(Notification notification)
		{
			Notification = notification;
		}
	}	
	#endregion
}
