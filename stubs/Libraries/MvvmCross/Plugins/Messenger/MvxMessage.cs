// Stand-in for MvvmCross 5 Messenger plugin (MvvmCross.Plugins.Messenger): messages, subscription tokens and reference kinds.
using System;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    public enum MvxReference
    {
        /// <summary>The hub keeps the handler only while the subscription token is alive.</summary>
        Weak,

        /// <summary>The hub keeps the handler until unsubscribed.</summary>
        Strong
    }

    /// <summary>Holds the handler of a weak subscription alive; Dispose unsubscribes.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _unsubscribe;
        private readonly object _keepAlive;

        internal MvxSubscriptionToken(Guid id, Action unsubscribe, object keepAlive)
        {
            Id = id;
            _unsubscribe = unsubscribe;
            _keepAlive = keepAlive;
        }

        public Guid Id { get; }

        public void Dispose() => _unsubscribe();
    }
}
