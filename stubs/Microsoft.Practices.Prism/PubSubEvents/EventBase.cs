// Stub: stands in for Prism 5's Microsoft.Practices.Prism.PubSubEvents.EventBase (base of every event type the
// aggregator hands out).
using System.Threading;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public abstract class EventBase
    {
        /// <summary>
        /// The UI thread's context, used to deliver to ThreadOption.UIThread subscribers; null delivers them on the
        /// publishing thread.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }
    }
}
