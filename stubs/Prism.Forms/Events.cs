// Stand-in for Prism.Events: an event aggregator whose subscribers are held weakly, as Prism's default is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Events
{
    /// <summary>
    /// Keeps one event object per type; publishing drops subscribers whose targets were collected,
    /// then calls each of the rest on the thread its option names.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// Carries nothing here: Prism's token is disposable and unsubscribes on Dispose, and this one
    /// cannot end a subscription.
    /// </summary>
    public class SubscriptionToken
    {
    }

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
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption)
        {
            var subscription = new Subscription(action, threadOption);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        protected void InternalPublish(params object[] arguments)
        {
            List<Subscription> live;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                live = _subscriptions.ToList();
            }

            foreach (var subscription in live)
            {
                subscription.Invoke(arguments);
            }
        }

        private class Subscription
        {
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly ThreadOption _threadOption;

            public Subscription(Delegate action, ThreadOption threadOption)
            {
                _target = action.Target == null ? null : new WeakReference(action.Target);
                _method = action.Method;
                _threadOption = threadOption;
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public bool IsAlive => _target == null || _target.IsAlive;

            public void Invoke(object[] arguments)
            {
                var target = _target?.Target;
                if (_target != null && target == null)
                {
                    return;
                }

                // MethodInfo.Invoke wraps a subscriber's exception in TargetInvocationException;
                // Prism calls the delegate directly, so the exception arrives as thrown.
                Action call = () => _method.Invoke(target, arguments);
                switch (_threadOption)
                {
                    case ThreadOption.UIThread:
                        Device.BeginInvokeOnMainThread(call);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(call);
                        break;
                    default:
                        call();
                        break;
                }
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread)
        {
            return InternalSubscribe(action, threadOption);
        }

        public void Publish()
        {
            InternalPublish();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread)
        {
            return InternalSubscribe(action, threadOption);
        }

        public void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }
    }
}
