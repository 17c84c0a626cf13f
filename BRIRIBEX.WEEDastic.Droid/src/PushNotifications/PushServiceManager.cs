using System;
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using Gcm.Client;

namespace BRIRIBEX.WEEDastic.PushNotifications
{
    /// <summary>
    /// Registers the device with the push service; the token arrives at <see cref="GCMIntentService"/>.
    /// </summary>
    public class PushServiceManager : IPushServiceManager
    {
        private readonly IBackendConfigurationManager _configurationManager;

        public PushServiceManager(IBackendConfigurationManager configurationManager)
        {
            if (configurationManager == null) throw new ArgumentNullException(nameof(configurationManager));
            _configurationManager = configurationManager;
        }

        public void RegisterService()
        {
            GcmClient.Register(Android.App.Application.Context, _configurationManager.DroidSenderID);
        }
    }
}
