/*
 * Generic Prism event wrapping a payload of type T; its setter is private, so the payload is fixed
 * at construction.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
    public class PopupWindowEvent<T> : PubSubEvent<PopupWindowArgs<T>> { }

    public class PopupWindowArgs<T>
    {
        public PopupWindowArgs(T payload)
        {
            Payload = payload;
        }

        public T Payload { get; private set; }
    }
}
