// Stands in for the TinyMessenger library (TinyIoC's message hub): a small in-process publish/subscribe hub
// with only the members the app calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalreLio.Messaging.TinyMessenger
{
    public interface ITinyMessage
    {
        object Sender { get; }
    }

    public abstract class TinyMessageBase : ITinyMessage
    {
        private readonly WeakReference sender;

        public object Sender => sender?.Target;

        protected TinyMessageBase(object sender)
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            this.sender = new WeakReference(sender);
        }
    }

    public sealed class TinyMessageSubscriptionToken
    {
        internal TinyMessageSubscriptionToken()
        {
        }
    }

    public interface ITinyMessengerHub
    {
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage;
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter) where TMessage : class, ITinyMessage;
        void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken) where TMessage : class, ITinyMessage;
        void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage;
    }

    public sealed class TinyMessengerHub : ITinyMessengerHub
    {
        private sealed class Subscription
        {
            public TinyMessageSubscriptionToken Token;
            public Func<ITinyMessage, bool> Filter;
            public Action<ITinyMessage> Deliver;
        }

        private readonly object padlock = new object();
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter) where TMessage : class, ITinyMessage
        {
            if (deliveryAction == null) throw new ArgumentNullException(nameof(deliveryAction));
            if (messageFilter == null) throw new ArgumentNullException(nameof(messageFilter));
            var token = new TinyMessageSubscriptionToken();
            lock (padlock)
                subscriptions.Add(new Subscription
                {
                    Token = token,
                    Filter = m => m is TMessage t && messageFilter(t),
                    Deliver = m => deliveryAction((TMessage)m)
                });
            return token;
        }

        public void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken) where TMessage : class, ITinyMessage
        {
            if (subscriptionToken == null) throw new ArgumentNullException(nameof(subscriptionToken));
            lock (padlock)
                subscriptions.RemoveAll(s => s.Token == subscriptionToken);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            List<Subscription> targets;
            lock (padlock)
                targets = subscriptions.Where(s => s.Filter(message)).ToList();
            foreach (var s in targets)
                s.Deliver(message);
        }
    }
}
