// Stand-in for MvvmCross 5 Messenger plugin (MvvmCross.Plugins.Messenger): messages and subscription tokens.
using System;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
        }
    }

    /// <summary>Holds the handler of its subscription alive; Dispose unsubscribes.</summary>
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
