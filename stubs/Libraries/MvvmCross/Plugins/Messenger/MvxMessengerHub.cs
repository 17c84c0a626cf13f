// Stand-in for MvvmCross 5 Messenger plugin (MvvmCross.Plugins.Messenger): the in-process publish/subscribe hub and its plugin loader.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Messenger
{
    public interface IMvxMessenger
    {
        /// <summary>The handler runs on the publishing thread.</summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : MvxMessage;

        /// <summary>The handler runs on the UI thread (inline when published there).</summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;

        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>
    /// Subscriptions are kept per message type, weakly: the hub keeps a handler only while its
    /// subscription token is alive. A message goes to the subscriptions of its runtime type.
    /// Subscriptions whose token has been collected are dropped.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            private readonly WeakReference<Action<object>> _weak;

            public Subscription(Guid id, Action<object> action, bool onMainThread)
            {
                Id = id;
                OnMainThread = onMainThread;
                _weak = new WeakReference<Action<object>>(action);
            }

            public Guid Id { get; }
            public bool OnMainThread { get; }

            public Action<object> Action => _weak.TryGetTarget(out var action) ? action : null;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions =
            new Dictionary<Type, Dictionary<Guid, Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : MvxMessage =>
            Add(deliveryAction, false);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : MvxMessage =>
            Add(deliveryAction, true);

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
        {
            if (mvxSubscriptionId != null)
                Remove(typeof(TMessage), mvxSubscriptionId.Id);
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage =>
            LiveSubscriptions(typeof(TMessage)).Count > 0;

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            foreach (var (subscription, action) in LiveSubscriptions(message.GetType()))
            {
                if (subscription.OnMainThread)
                    MvxMainThread.Run(() => action(message));
                else
                    action(message);
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, bool onMainThread)
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));

            var id = Guid.NewGuid();
            Action<object> action = message => deliveryAction((TMessage)message);
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var byId))
                    _subscriptions[typeof(TMessage)] = byId = new Dictionary<Guid, Subscription>();
                byId[id] = new Subscription(id, action, onMainThread);
            }
            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), action);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_lock)
            {
                if (_subscriptions.TryGetValue(messageType, out var byId))
                    byId.Remove(id);
            }
        }

        /// <summary>Snapshot of the live handlers for a type; dead subscriptions are purged.</summary>
        private List<(Subscription, Action<object>)> LiveSubscriptions(Type messageType)
        {
            var live = new List<(Subscription, Action<object>)>();
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(messageType, out var byId))
                    return live;

                foreach (var subscription in byId.Values.ToList())
                {
                    var action = subscription.Action;
                    if (action == null)
                        byId.Remove(subscription.Id);
                    else
                        live.Add((subscription, action));
                }
            }
            return live;
        }
    }

    /// <summary>Registers IMvxMessenger as one shared hub; the plugin has no platform part.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        /// <summary>The plugin manager of the setup loads it once.</summary>
        public void EnsureLoaded()
        {
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        }
    }
}
