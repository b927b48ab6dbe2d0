// Stub: stands in for Prism 5's Microsoft.Practices.Prism.PubSubEvents.SubscriptionToken (identifies one
// subscription, for Unsubscribe).
namespace Microsoft.Practices.Prism.PubSubEvents
{
    public sealed class SubscriptionToken
    {
    }
}
