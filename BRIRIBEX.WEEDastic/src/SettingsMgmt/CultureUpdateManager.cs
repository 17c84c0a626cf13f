/*
 * The two update methods only store the new language or region and set NeedUpdateCulture. The
 * costly reload waits until UpdateApplicationLocalizedDataIfNeeded is called, so callers must call
 * it after them. That method reads the flag and redoes the push subscriptions, the texts and the
 * weed catalogue, in that order. It clears the flag only when all three steps succeed.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.PushNotifications;
using BRIRIBEX.WEEDastic.WeedInformation;

namespace BRIRIBEX.WEEDastic.SettingsMgmt
{
    /// <summary>
    /// Changes the app's language or region and reloads what depends on them.
    /// </summary>
    public class CultureUpdateManager : ICultureUpdateManager
    {
        private readonly ISettingsManager _settingsManager;
        private readonly ILocalizationManager _localizationManager;
        private readonly IPushNotificationsManager _pushNotificationsManager;
        private readonly IWeedCatalogCacheManager _weedCatalogCacheManager;

        public CultureUpdateManager(
            [NotNull] ISettingsManager settingsManager,
            [NotNull] ILocalizationManager localizationManager,
            [NotNull] IPushNotificationsManager pushNotificationsManager,
            [NotNull] IWeedCatalogCacheManager weedCatalogCacheManager)
        {
            if (settingsManager == null) throw new ArgumentNullException(nameof(settingsManager));
            if (localizationManager == null) throw new ArgumentNullException(nameof(localizationManager));
            if (pushNotificationsManager == null) throw new ArgumentNullException(nameof(pushNotificationsManager));
            if (weedCatalogCacheManager == null) throw new ArgumentNullException(nameof(weedCatalogCacheManager));

            _settingsManager = settingsManager;
            _localizationManager = localizationManager;
            _pushNotificationsManager = pushNotificationsManager;
            _weedCatalogCacheManager = weedCatalogCacheManager;
        }

        public void UpdateLanguageBasedOnCulture(CultureInfo language)
        {
            if (language == null) throw new ArgumentNullException(nameof(language));

            _settingsManager.CurrentLanguage = language;
            _localizationManager.LocalizationCulture = language;
            // Marks the reload as pending for UpdateApplicationLocalizedDataIfNeeded.
            _settingsManager.NeedUpdateCulture = true;
            // Not awaited: the method returns before the settings are written.
            _settingsManager.SaveAsync();
        }

        /// <summary>
        /// Unlike the language, the region is only stored; the localization manager is not told
        /// here.
        /// </summary>
        public void UpdateRegion(Regions region)
        {
            _settingsManager.CurrentRegion = region;
            _settingsManager.NeedUpdateCulture = true;
            _settingsManager.SaveAsync();
        }

        /// <summary>
        /// After a change of language or region: moves the push subscriptions, reloads the texts
        /// and the weed catalogue.
        /// </summary>
        public async Task UpdateApplicationLocalizedDataIfNeeded()
        {
            // Nothing has changed since the last successful reload, so none of the three steps
            // runs.
            if (!_settingsManager.NeedUpdateCulture)
            {
                return;
            }

            try
            {
                // A failing step skips the later ones and leaves the flag set, so the next call
                // repeats all three.
                await _pushNotificationsManager.ResubscribeNotifications();
                await _localizationManager.GetLocalizedStringsAsync();
                await _weedCatalogCacheManager.UpdateWeedCatalogCacheAsync();

                // Cleared and saved only after every step has succeeded.
                _settingsManager.NeedUpdateCulture = false;
                await _settingsManager.SaveAsync();
            }
            catch (Exception ex)
            {
                // Only the message is traced and the task completes normally, so callers cannot
                // tell a failure from a success.
                Trace.TraceError("Failed to update the localized data: " + ex.Message);
            }
        }
    }
}
