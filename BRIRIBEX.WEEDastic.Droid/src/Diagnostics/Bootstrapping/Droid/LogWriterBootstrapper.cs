/*
 * Adds a step to the bootstrap chain that registers a LogWriterTraceListener with Trace and
 * returns the same result object, so more bootstrap calls can follow.
 */
using System;
using BRIRIBEX.WEEDastic.ConfigurationMgmt.Bootstrapping;
using BRIRIBEX.WEEDastic.Diagnostics.Droid;

namespace BRIRIBEX.WEEDastic.Diagnostics.Bootstrapping.Droid
{
    public static class LogWriterBootstrapper
    {
        public static BootstrapResultWithConfigurationManager ForTracingUsingLogWriter(
            this BootstrapResultWithConfigurationManager result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result", "Bootstrap result must not be NULL.");
            }

            // Each call adds a new listener instance, and nothing checks whether one is already
            // registered.
            Trace.TraceListeners.Add(new LogWriterTraceListener());

            return result;
        }
    }
}
