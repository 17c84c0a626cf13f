using System;
using BRIRIBEX.WEEDastic.Bootstrapping;

namespace BRIRIBEX.WEEDastic.ConfigurationMgmt.Bootstrapping
{
    /// <summary>
    /// Bootstraps the backend configuration.
    /// </summary>
    public static class ConfigurationMgmtBootstrapper
    {
        /// <summary>
        /// Loads the backend configuration, the development set when <paramref name="useDevelopmentServices"/>
        /// is <c>TRUE</c>, else the production set.
        /// </summary>
        public static BootstrapResultWithConfigurationManager ForConfigurationMgmt(this BootstrapResult result, bool useDevelopmentServices)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            return new BootstrapResultWithConfigurationManager(new BackendConfigurationManager(useDevelopmentServices));
        }
    }
}
