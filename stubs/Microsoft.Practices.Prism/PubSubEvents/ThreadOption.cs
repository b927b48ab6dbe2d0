// Stub: stands in for Prism 5's Microsoft.Practices.Prism.PubSubEvents.ThreadOption (the thread a subscriber is
// called on).
namespace Microsoft.Practices.Prism.PubSubEvents
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread
    }
}
