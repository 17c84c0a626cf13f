using System;
using BRIRIBEX.WEEDastic.ConfigurationMgmt.Bootstrapping;
using Mindscape.Raygun4Net;

namespace BRIRIBEX.WEEDastic.Diagnostics.Raygun.Bootstrapping.Droid
{
    public static class RaygunBootstrapper
    {
        /// <summary>
        /// Attaches Raygun with the configured key, so the crash reports sent through
        /// <paramref name="raygunClient"/> and <see cref="RaygunClient.Current"/> reach it.
        /// </summary>
        public static BootstrapResultWithConfigurationManager ForTracingUsingRaygunWith(
            this BootstrapResultWithConfigurationManager result, IRaygunClient raygunClient)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));
            if (raygunClient == null) throw new ArgumentNullException(nameof(raygunClient));

            RaygunClient.Attach(result.ConfigurationManager.RaygunApiKey);

            return result;
        }
    }
}
