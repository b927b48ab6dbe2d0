/*
 * Generic Prism event carrying a result of type TResult from a named popup view; each TResult
 * gives a separate event type, so publisher and subscriber must use the same one.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
    public class PopupViewResultEvent<TResult> : PubSubEvent<PopupViewResultPayload<TResult>> { }

    public class PopupViewResultPayload<TResult>
	{
        public PopupViewResultPayload(ViewNames viewName, TResult result)
        {
            Result = result;
            ViewName = viewName;
        }

        public TResult Result { get; private set; }

        public ViewNames ViewName { get; private set; }
    }
}
