// Stand-in for Android's main (UI) thread looper (part of the Android stand-in): a queue of posted work run in order.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Stubs.Android
{
    /// <summary>
    /// Work is run by whichever thread calls <see cref="Run"/>; that thread is the UI thread from then on and
    /// gets a SynchronizationContext, so awaits on it come back to the looper.
    /// </summary>
    public sealed class MainLooper
    {
        private readonly object _lock = new object();
        private readonly List<(DateTime Due, long Seq, Action Action)> _queue = new List<(DateTime, long, Action)>();
        private long _seq;
        private Thread _thread;

        public static MainLooper Instance { get; } = new MainLooper();

        private MainLooper()
        {
        }

        public bool IsCurrentThread => _thread == Thread.CurrentThread;

        /// <summary>Exceptions of posted work that no AndroidEnvironment.UnhandledExceptionRaiser handler took.</summary>
        public event Action<Exception> UnhandledException;

        public void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        public void PostDelayed(Action action, TimeSpan delay)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (_lock)
            {
                var item = (DateTime.UtcNow + (delay < TimeSpan.Zero ? TimeSpan.Zero : delay), _seq++, action);
                var index = _queue.FindIndex(q => q.Due > item.Item1);
                _queue.Insert(index < 0 ? _queue.Count : index, item);
                Monitor.PulseAll(_lock);
            }
        }

        public void Reset()
        {
            lock (_lock)
                _queue.Clear();
        }

        /// <summary>Runs posted work until stop is signalled.</summary>
        public void Run(CancellationToken stop)
        {
            Bind();
            using (stop.Register(() => { lock (_lock) Monitor.PulseAll(_lock); }))
            {
                while (!stop.IsCancellationRequested)
                {
                    var action = Take(DateTime.MaxValue, stop);
                    if (action != null)
                        Execute(action);
                }
            }
        }

        private void Bind()
        {
            _thread = Thread.CurrentThread;
            if (!(SynchronizationContext.Current is LooperSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
        }

        private Action Take(DateTime deadline, CancellationToken stop)
        {
            lock (_lock)
            {
                while (!stop.IsCancellationRequested)
                {
                    var now = DateTime.UtcNow;
                    if (_queue.Count > 0 && _queue[0].Due <= now)
                    {
                        var action = _queue[0].Action;
                        _queue.RemoveAt(0);
                        return action;
                    }

                    var wakeAt = _queue.Count > 0 && _queue[0].Due < deadline ? _queue[0].Due : deadline;
                    if (wakeAt <= now)
                        return null;
                    var wait = wakeAt - now;
                    Monitor.Wait(_lock, wait > TimeSpan.FromSeconds(1) ? TimeSpan.FromSeconds(1) : wait);
                }

                return null;
            }
        }

        private void Execute(Action action)
        {
            try
            {
                action();
                // Unlike Android's looper, each posted action is followed by a check of the shown
                // page, so pushes and pops raise Appearing and Disappearing.
                FormsPlatform.UpdateShownPage();
            }
            catch (Exception exception)
            {
                // An exception that no raiser handler takes goes to UnhandledException or to the
                // console, and the looper keeps running; on Android it would end the app.
                if (global::Android.Runtime.AndroidEnvironment.Raise(exception))
                    return;
                var handler = UnhandledException;
                if (handler != null)
                    handler(exception);
                else
                    Console.Error.WriteLine("Unhandled exception on the main looper: " + exception);
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly MainLooper _looper;

            public LooperSynchronizationContext(MainLooper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
