// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events): hands out one instance of each event
// type, so that publishers and subscribers that ask for the same type meet on the same event.
namespace Microsoft.Practices.Prism.Events
{
    using System;
    using System.Collections.Generic;

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public abstract class EventBase
    {
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existingEvent;
                if (!events.TryGetValue(typeof(TEventType), out existingEvent))
                {
                    existingEvent = new TEventType();
                    events.Add(typeof(TEventType), existingEvent);
                }

                return (TEventType)existingEvent;
            }
        }
    }
}
