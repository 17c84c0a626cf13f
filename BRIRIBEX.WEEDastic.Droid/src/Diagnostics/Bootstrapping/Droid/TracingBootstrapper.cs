using BRIRIBEX.WEEDastic.ConfigurationMgmt.Bootstrapping;
using BRIRIBEX.WEEDastic.Diagnostics.Bootstrapping.Droid;

namespace BRIRIBEX.WEEDastic.Diagnostics.Bootstrapping
{
    public static class TracingBootstrapper
    {
        /// <summary>
        /// Sets up the tracing of this platform: the messages go to the Android log.
        /// </summary>
        public static BootstrapResultWithConfigurationManager ForTracing(this BootstrapResultWithConfigurationManager result)
        {
            return result.ForTracingUsingLogWriter();
        }
    }
}
