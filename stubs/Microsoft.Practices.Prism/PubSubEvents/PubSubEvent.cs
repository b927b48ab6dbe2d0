// Stub: stands in for Prism 5's Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<TPayload> (publish a payload to
// every subscriber whose filter accepts it, on the thread the subscriber chose).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        /// <summary>
        /// The subscriber's delegate is held strongly whatever keepSubscriberReferenceAlive says, so a lambda
        /// subscription lives as long as the event does.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var subscription = new Subscription(new SubscriptionToken(), action, threadOption, filter);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public void Publish(TPayload payload)
        {
            Subscription[] subscriptions;
            lock (_subscriptions)
            {
                subscriptions = _subscriptions.ToArray();
            }

            foreach (var subscription in subscriptions.Where(s => s.Filter == null || s.Filter(payload)))
            {
                var action = subscription.Action;
                if (subscription.ThreadOption == ThreadOption.UIThread && SynchronizationContext != null
                    && SynchronizationContext != System.Threading.SynchronizationContext.Current)
                {
                    SynchronizationContext.Post(state => action(payload), null);
                }
                else
                {
                    action(payload);
                }
            }
        }

        private sealed class Subscription
        {
            public Subscription(SubscriptionToken token, Action<TPayload> action, ThreadOption threadOption, Predicate<TPayload> filter)
            {
                Token = token;
                Action = action;
                ThreadOption = threadOption;
                Filter = filter;
            }

            public SubscriptionToken Token { get; }

            public Action<TPayload> Action { get; }

            public ThreadOption ThreadOption { get; }

            public Predicate<TPayload> Filter { get; }
        }
    }
}
