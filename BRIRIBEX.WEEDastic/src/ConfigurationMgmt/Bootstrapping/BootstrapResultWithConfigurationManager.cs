using System;
using BRIRIBEX.WEEDastic.Bootstrapping;

namespace BRIRIBEX.WEEDastic.ConfigurationMgmt.Bootstrapping
{
    /// <summary>
    /// Bootstrap result that carries the backend configuration manager.
    /// </summary>
    public class BootstrapResultWithConfigurationManager : BootstrapResult
    {
        public BootstrapResultWithConfigurationManager(IBackendConfigurationManager configurationManager)
        {
            if (configurationManager == null) throw new ArgumentNullException(nameof(configurationManager));
            ConfigurationManager = configurationManager;
        }

        /// <summary>
        /// The backend configuration manager.
        /// </summary>
        public IBackendConfigurationManager ConfigurationManager { get; private set; }
    }
}
