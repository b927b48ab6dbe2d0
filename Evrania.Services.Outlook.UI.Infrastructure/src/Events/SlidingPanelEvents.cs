/*
 * Prism events that activate a sliding panel by view name, in three forms: plain, with data of
 * type T plus loading state and an external cancellation source, and with an extra response value
 * of type TK.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System.Threading;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	public class ActivateSlidingPanelEvent : PubSubEvent<ActivateSlidingPanel>
	{
	}

	public class ActivateSlidingPanel
	{
		public ViewNames ViewName { get; set; }

		public bool IsExpanded { get; set; }
		public bool ResetContent { get; set; }

		/// <summary>
		/// ResetContent starts true; publishers must set it to false explicitly to turn it off.
		/// </summary>
		public ActivateSlidingPanel()
		{
			ResetContent = true;
		}
	}

	public class ActivateSlidingPanelEvent<T> : PubSubEvent<ActivateSlidingPanel<T>>
	{
	}

	public class ActivateSlidingPanelEvent<T, TK> : PubSubEvent<ActivateSlidingPanelWithResponse<T, TK>>
	{
	}

	public class ActivateSlidingPanel<T> : ActivateSlidingPanel
    {
        public T Data { get; set; }

		public bool IsDataLoading { get; set; }
		public string LoadingDataMessage { get; set; }
		public CancellationTokenSource ExternalCancellationTokenSource { get; set; }

	}

	public class ActivateSlidingPanelWithResponse<T, TK> : ActivateSlidingPanel<T>
	{
		public TK Response { get; set; }
	}

}
