// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events): an event with a payload that subscribers
// receive on the thread they chose, optionally filtered, held weakly unless asked to keep them
// alive.
namespace Microsoft.Practices.Prism.Events
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;

    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public class SubscriptionToken
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        /// <summary>
        /// Prism 4 also has an overload that takes only the action and the
        /// keepSubscriberReferenceAlive flag; here that flag must be passed by name or after a
        /// ThreadOption.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action,
                                           ThreadOption threadOption = ThreadOption.PublisherThread,
                                           bool keepSubscriberReferenceAlive = false,
                                           Predicate<TPayload> filter = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var subscription = new Subscription
                                   {
                                       Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                                       Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                                       ThreadOption = threadOption,
                                       Context = threadOption == ThreadOption.UIThread ? SynchronizationContext.Current : null,
                                       Token = new SubscriptionToken()
                                   };
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        /// <summary>
        /// Every subscription of this delegate is removed, whereas Prism 4 removes only the first
        /// one it finds.
        /// </summary>
        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(subscription => subscription.Action.Refers(subscriber));
            }
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(subscription => subscription.Token == token);
            }
        }

        public void Publish(TPayload payload)
        {
            var targets = new List<KeyValuePair<Subscription, Action<TPayload>>>();
            lock (subscriptions)
            {
                // Subscribers that have been collected are dropped on the way.
                subscriptions.RemoveAll(subscription => !subscription.IsAlive);
                foreach (Subscription subscription in subscriptions)
                {
                    var action = (Action<TPayload>)subscription.Action.Target;
                    var filter = subscription.Filter == null ? null : (Predicate<TPayload>)subscription.Filter.Target;
                    if (action != null && (subscription.Filter == null || (filter != null && filter(payload))))
                    {
                        targets.Add(new KeyValuePair<Subscription, Action<TPayload>>(subscription, action));
                    }
                }
            }

            foreach (var target in targets)
            {
                Dispatch(target.Key, target.Value, payload);
            }
        }

        private static void Dispatch(Subscription subscription, Action<TPayload> action, TPayload payload)
        {
            switch (subscription.ThreadOption)
            {
                // A UI-thread subscription made where there was no SynchronizationContext runs on
                // the publisher thread here; Prism 4 always sends it to the application's
                // dispatcher, wherever Subscribe was called.
                case ThreadOption.UIThread when subscription.Context != null:
                    subscription.Context.Post(state => action(payload), null);
                    break;
                case ThreadOption.BackgroundThread:
                    ThreadPool.QueueUserWorkItem(state => action(payload));
                    break;
                default:
                    action(payload);
                    break;
            }
        }

        private sealed class Subscription
        {
            public DelegateReference Action { get; set; }

            public DelegateReference Filter { get; set; }

            public ThreadOption ThreadOption { get; set; }

            public SynchronizationContext Context { get; set; }

            public SubscriptionToken Token { get; set; }

            public bool IsAlive
            {
                get { return Action.Target != null && (Filter == null || Filter.Target != null); }
            }
        }

        /// <summary>
        /// Holds a delegate strongly, or only its method and a weak reference to its target, so that
        /// a subscription does not keep its subscriber alive.
        /// </summary>
        private sealed class DelegateReference
        {
            private readonly Delegate strongDelegate;
            private readonly WeakReference weakTarget;
            private readonly MethodInfo method;
            private readonly Type delegateType;

            public DelegateReference(Delegate target, bool keepReferenceAlive)
            {
                if (keepReferenceAlive || target.Target == null)
                {
                    strongDelegate = target;
                }
                else
                {
                    weakTarget = new WeakReference(target.Target);
                    method = target.Method;
                    delegateType = target.GetType();
                }
            }

            public Delegate Target
            {
                get
                {
                    if (strongDelegate != null)
                    {
                        return strongDelegate;
                    }

                    object target = weakTarget.Target;
                    return target == null ? null : Delegate.CreateDelegate(delegateType, target, method);
                }
            }

            public bool Refers(Delegate other)
            {
                Delegate target = Target;
                return target != null && target.Equals(other);
            }
        }
    }
}
