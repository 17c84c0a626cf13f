using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.LocalizationMgmt.Services.ServiceClient;
using BRIRIBEX.WEEDastic.SettingsMgmt;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt.Droid
{
    /// <summary>
    /// The localization manager of this platform.
    /// </summary>
    public class LocalizationManager : LocalizationManagerBase
    {
        /// <summary>
        /// All behaviour comes from LocalizationManagerBase; this type only lets the container
        /// build it here.
        /// </summary>
        public LocalizationManager(ISettingsManager settingsManager, IDeviceService deviceService, ILocalizationServiceClient localizationServiceClient)
            : base(settingsManager, deviceService, localizationServiceClient)
        {
        }
    }
}
