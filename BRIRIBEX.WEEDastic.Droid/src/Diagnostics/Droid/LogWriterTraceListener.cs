using System;
using Android.Util;

namespace BRIRIBEX.WEEDastic.Diagnostics.Droid
{
    /// <summary>
    /// Writes the trace messages to the Android log.
    /// </summary>
    public class LogWriterTraceListener : ITraceListener
    {
        private const string Tag = "WEEDastic";

        public void TraceInformation(string message)
        {
            Log.Info(Tag, message);
        }

        public void TraceInformation(string format, params object[] args)
        {
            Log.Info(Tag, Format(format, args));
        }

        public void TraceError(string message)
        {
            Log.Error(Tag, message);
        }

        public void TraceError(string format, params object[] args)
        {
            Log.Error(Tag, Format(format, args));
        }

        public void TraceWarning(string message)
        {
            Log.Warn(Tag, message);
        }

        public void TraceWarning(string format, params object[] args)
        {
            Log.Warn(Tag, Format(format, args));
        }

        /// <summary>
        /// Formats the message; a text with braces that are no format items is written with the
        /// arguments after it.
        /// </summary>
        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0) return format;

            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(" ", args);
            }
        }
    }
}
