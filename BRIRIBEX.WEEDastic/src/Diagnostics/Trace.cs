using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIRIBEX.WEEDastic.Diagnostics
{
    /// <summary>
    /// Static tracing facade: every message is handed on to all registered
    /// <see cref="ITraceListener"/>s.
    /// </summary>
    public static class Trace
    {
        private static readonly List<ITraceListener> Listeners = new List<ITraceListener>();

        /// <summary>
        /// The listeners that receive the trace messages.
        /// </summary>
        public static IList<ITraceListener> TraceListeners
        {
            get { return Listeners; }
        }

        public static void TraceInformation(string message)
        {
            ForEachListener(l => l.TraceInformation(message));
        }

        public static void TraceInformation(string format, params object[] args)
        {
            ForEachListener(l => l.TraceInformation(format, args));
        }

        public static void TraceWarning(string message)
        {
            ForEachListener(l => l.TraceWarning(message));
        }

        public static void TraceWarning(string format, params object[] args)
        {
            ForEachListener(l => l.TraceWarning(format, args));
        }

        public static void TraceError(string message)
        {
            ForEachListener(l => l.TraceError(message));
        }

        public static void TraceError(string format, params object[] args)
        {
            ForEachListener(l => l.TraceError(format, args));
        }

        /// <summary>
        /// Runs <paramref name="action"/>, tracing its start, its end and a failure, which is
        /// rethrown.
        /// </summary>
        public static void ExecutionOf(Action action, string name)
        {
            ExecutionOf<object>(() =>
            {
                action();
                return null;
            }, name);
        }

        /// <summary>
        /// Runs <paramref name="function"/> and returns its result, tracing its start, its end and
        /// a failure, which is rethrown.
        /// </summary>
        public static T ExecutionOf<T>(Func<T> function, string name)
        {
            TraceInformation("Entering " + name);
            try
            {
                var result = function();
                TraceInformation("Leaving " + name);
                return result;
            }
            catch (Exception ex)
            {
                TraceError("Failed " + name + ": " + ex);
                throw;
            }
        }

        private static void ForEachListener(Action<ITraceListener> write)
        {
            ITraceListener[] listeners;
            lock (Listeners)
            {
                listeners = Listeners.ToArray();
            }

            foreach (var listener in listeners)
            {
                write(listener);
            }
        }
    }
}
