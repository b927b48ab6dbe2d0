// Stub: stands in for Prism 5's Microsoft.Practices.Prism.PubSubEvents.EventAggregator (MEF-exported as the shared
// IEventAggregator; remembers the SynchronizationContext it was made on for ThreadOption.UIThread subscribers).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    [Export(typeof(IEventAggregator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType { SynchronizationContext = _synchronizationContext };
                    _events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }
}
