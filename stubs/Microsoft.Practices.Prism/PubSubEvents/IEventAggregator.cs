// Stub: stands in for Prism 5's Microsoft.Practices.Prism.PubSubEvents.IEventAggregator (hands out one event
// instance per event type).
namespace Microsoft.Practices.Prism.PubSubEvents
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
