// Stand-in for Prism's event aggregator (Prism.Events), which is not served here. Only the members this project
// calls: events are kept one per type, and a published event reaches every subscriber.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var e))
                    _events[typeof(TEventType)] = e = new TEventType();
                return (TEventType)e;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> _subscribers = new List<Delegate>();

        protected void Add(Delegate action)
        {
            lock (_subscribers)
                _subscribers.Add(action);
        }

        protected IEnumerable<Delegate> Subscribers
        {
            get { lock (_subscribers) return _subscribers.ToArray(); }
        }
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Subscribers are held by strong reference and no SubscriptionToken is returned; Prism by
        /// default keeps only a weak reference and returns a token for unsubscribing.
        /// </summary>
        public void Subscribe(Action action) => Add(action);

        public void Publish()
        {
            foreach (Action action in Subscribers)
                action();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => Add(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in Subscribers)
                action(payload);
        }
    }
}
