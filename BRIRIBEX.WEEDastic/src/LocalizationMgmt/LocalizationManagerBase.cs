/*
 * Resolves user-visible strings for the app's culture, layering downloaded localisations over the
 * compiled resource file. The constructor settles on a culture, preferring the saved setting and
 * falling back to the device culture, and applies it to the generated resources.
 * GetLocalizedStringsAsync fetches terms-of-use strings and, when the stored copy is over a day
 * old, the full set. GetLocalizedString checks the downloaded dictionaries in
 * Application.Current.Properties first, then the resource manager, then English.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.LocalizationMgmt.Services.ServiceClient;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt
{
    public abstract partial class LocalizationManagerBase : ILocalizationManager
    {
        /// <summary>
        /// SetCulture reads this field, so it must be assigned before SetCulture runs.
        /// </summary>
        private CultureInfo _localizationCulture;
        private ILocalizationServiceClient _localizationServiceClient;
        private ISettingsManager _settingsManager;

        public ResourceManager ResourceManager { get; private set; }

        protected LocalizationManagerBase(
            [NotNull] ISettingsManager settingsManager,
            [NotNull] IDeviceService deviceService,
            [NotNull] ILocalizationServiceClient localizationServiceClient)
        {
            if (settingsManager == null)
            {
                throw new ArgumentNullException("settingsManager", "Settings manager must not be NULL.");
            }

            if (deviceService == null)
            {
                throw new ArgumentNullException("deviceService");
            }

            if (localizationServiceClient == null)
            {
                throw new ArgumentNullException("localizationServiceClient", "LocalizationServiceClient must not be NULL.");
            }

            _localizationServiceClient = localizationServiceClient;

            _settingsManager = settingsManager;

            var currentLanguage = settingsManager.CurrentLanguage;

            var availableLanguages = deviceService.GetAvailableCultures().ToList();

            // The saved language is kept only if some available culture has the same native name,
            // compared in lower case. Otherwise the device culture replaces it and is written back
            // to settings.
            if (currentLanguage == null
                || availableLanguages.All(l => !l.NativeName.ToLower().Equals(currentLanguage.NativeName.ToLower())))
            {
                currentLanguage = deviceService.GetCurrentDeviceCulture();
                settingsManager.CurrentLanguage = currentLanguage;
                // SaveAsync is started but not awaited, so the constructor returns before the
                // setting is persisted.
                settingsManager.SaveAsync();
            }

            // This goes through the setter so that SetCulture runs and ResourceManager is
            // assigned.
            LocalizationCulture = currentLanguage;
        }



        public CultureInfo LocalizationCulture
        {
            get
            {
                return _localizationCulture;
            }
            set
            {
                // Setting an equal culture changes nothing. Because the field starts null, the
                // first non-null assignment always reaches SetCulture.
                if (Equals(_localizationCulture, value))
                {
                    return;
                }

                _localizationCulture = value;
                SetCulture(value);
            }
        }

        /// <summary>
        /// Uses the field rather than the parameter. Both hold the same value because the setter
        /// assigns the field first. An override that skips the base call leaves ResourceManager
        /// unset.
        /// </summary>
        protected virtual void SetCulture([NotNull] CultureInfo culture)
        {
            global::BRIRIBEX.WEEDastic.Properties.Localization.Culture = _localizationCulture;
            ResourceManager = global::BRIRIBEX.WEEDastic.Properties.Localization.ResourceManager;
        }

        /// <summary>
        /// Returns the parsed full set of strings. It returns null when only terms of use were
        /// requested, the stored copy is still fresh, the service returned an empty list, or any
        /// step threw. Terms-of-use strings are only handed to ParseLocalisationsToDictionary under
        /// the DynamicLocalisationsTandC key.
        /// </summary>
        [TraceAspect(ApplyToStateMachine = false)]
        public async Task<Dictionary<string, string>> GetLocalizedStringsAsync(bool onlyTermsOfUse = false)
        {
            try
            {
                var cultureString = _settingsManager.CurrentLanguage.ToString();
                var localizationString = string.Empty;
                var localizationTandCString = string.Empty;
                var downloadFailed = false;
                try
                {
                    localizationTandCString = await _localizationServiceClient.ExecuteLocalizedStringsDownloadRequestAsync(cultureString, true);
                }
                catch (Exception)
                {
                    downloadFailed = true;
                }

                // Retries with the language part alone, e.g. "de-AT" becomes "de". The retry is
                // unguarded, so its failure reaches the outer catch and the method returns null.
                if (downloadFailed && cultureString.IndexOf('-') >= 0)
                {
                    cultureString = cultureString.Substring(0, Math.Max(cultureString.IndexOf('-'), 0));
                    localizationTandCString = await _localizationServiceClient.ExecuteLocalizedStringsDownloadRequestAsync(cultureString, true);
                }

                // The second argument is the Application.Current.Properties key that
                // GetLocalizedStringFromLokaliseCoData reads back.
                if (localizationTandCString.IndexOf("\"strings\":{\"" + cultureString + "\":[]") < 0)
                {
                    ParseLocalisationsToDictionary(localizationTandCString, "DynamicLocalisationsTandC");
                }

                // cultureString may already be shortened by the terms-of-use fallback, in which
                // case the full download starts from the language-only code.
                if (IsDownloadedDataExpired() && !onlyTermsOfUse)
                {
                    downloadFailed = false;
                    try
                    {
                        localizationString = await _localizationServiceClient.ExecuteLocalizedStringsDownloadRequestAsync(cultureString);
                    }
                    catch (Exception)
                    {
                        downloadFailed = true;
                    }

                    if (downloadFailed && cultureString.IndexOf('-') >= 0)
                    {
                        cultureString = cultureString.Substring(0, Math.Max(cultureString.IndexOf('-'), 0));
                        localizationString = await _localizationServiceClient.ExecuteLocalizedStringsDownloadRequestAsync(cultureString);
                    }

                    if (localizationString.IndexOf("\"strings\":{\"" + cultureString + "\":[]") < 0)
                    {
                        return ParseLocalisationsToDictionary(localizationString, "DynamicLocalisations");
                    }
                }
                
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to donwnload and store localizations: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// A missing timestamp defaults to seven days ago and counts as stale. An unparsable value
        /// or a missing storage service throws and also counts as stale. For example, a timestamp
        /// ten hours old gives false and one two days old gives true.
        /// </summary>
        private bool IsDownloadedDataExpired()
        {
            try
            {
                var lastDownloadDate = DateTime.Now.AddDays(-7);
                var lastDownloadDateString =
                    DependencyService.Get<ISaveToStorage>()
                        .LoadAsStringFromAppStorage("LokaliseLastDownloadDate");

                if (!string.IsNullOrEmpty(lastDownloadDateString))
                {
                    // The stored text must match "dd.MM.yyyy HH:mm" exactly under the current UI
                    // culture. Any other shape throws FormatException, which is treated as stale.
                    lastDownloadDate = DateTime.ParseExact(lastDownloadDateString, "dd.MM.yyyy HH:mm", CultureInfo.CurrentUICulture);
                }

                if (lastDownloadDate > DateTime.Now.AddDays(-1))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return true;
            }

            return true;
        }
        /// <summary>
        /// Lookup order is downloaded localisations, then resources for the current culture, then
        /// English. A null or empty key throws.
        /// </summary>
        public string GetLocalizedString(string key)
        {

            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", "Key must not be NULL.");
            }

            //check if there is a custom localisation
            var dynamicLocalisationString = GetLocalizedStringFromLokaliseCoData(key);

            if (!string.IsNullOrEmpty(dynamicLocalisationString))
            {
                return dynamicLocalisationString;
            }
            
            try
            {
                var resourcesValue = ResourceManager.GetString(key, _localizationCulture);

                // A key absent from the resources yields a visible placeholder, e.g. key Save
                // gives "<Missing resource 'Save'>".
                if (string.IsNullOrEmpty(resourcesValue))
                {
                    Trace.TraceWarning("Missing resource '{0}'", key);
                    return "<Missing resource '" + key + "'>";
                }

                return resourcesValue;
            }
            catch
            {
                // Reached when the lookup throws, e.g. while ResourceManager is null; the English
                // retry then also throws and the placeholder is returned. Otherwise the English
                // result is returned as is, which may be null.
                try
                {
                    return ResourceManager.GetString(key, new CultureInfo("en"));
                }
                catch
                {
                    Trace.TraceWarning("Missing resource '{0}'", key);
                    return "<Missing resource '" + key + "'>";
                }

            }
        }

        /// <summary>
        /// Returns an empty string when nothing matches or anything fails. Dictionary keys combine
        /// culture and resource key: for culture "de-AT" and key Save it tries "de_AT:Save", then
        /// "de:Save".
        /// </summary>
        public string GetLocalizedStringFromLokaliseCoData(string key)
        {
            try
            {
                var dynamicLocalisations = new Dictionary<string, string>();
                var cultureString = _settingsManager.CurrentLanguage.ToString();
                // The prefix is cut at the hyphen of LocalizationCulture, not of the settings
                // culture. With no hyphen the prefix is empty, so the second lookup uses ":Save".
                var cultureStringCountryLess = cultureString.Substring(0, Math.Max(_localizationCulture.ToString().IndexOf('-'), 0));

                //localisations might be buffered already, check...
                if (!Application.Current.Properties.ContainsKey("DynamicLocalisations"))
                {
                    // On a cache miss the JSON is read from local storage through the service
                    // client, which seeds the file from an embedded copy when none exists.
                    var dynamicLocalisationsJSON = this._localizationServiceClient.GetDynamicLocalisationsFromFile(cultureString);

                    if (dynamicLocalisationsJSON != string.Empty)
                    {
                        //put localisations into buffer and dictionary
                        dynamicLocalisations = ParseLocalisationsToDictionary(dynamicLocalisationsJSON, "DynamicLocalisations");
                    }
                }
                else
                {
                    // This is the cached dictionary itself, not a copy, so the terms-of-use merge
                    // below writes into the cached entry.
                    dynamicLocalisations = (Dictionary<string, string>)Application.Current.Properties["DynamicLocalisations"];
                }

                if (Application.Current.Properties.ContainsKey("DynamicLocalisationsTandC"))
                {
                    foreach (var localisation in (Dictionary<string, string>)Application.Current.Properties["DynamicLocalisationsTandC"])
                    {
                        if (dynamicLocalisations.ContainsKey(localisation.Key))
                        {
                            dynamicLocalisations[localisation.Key] = localisation.Value;
                        }
                        else
                        {
                            dynamicLocalisations.Add(localisation.Key, localisation.Value);
                        }
                    }
                }

                if (dynamicLocalisations != null)
                {
                    if (dynamicLocalisations.ContainsKey(cultureString.Replace("-", "_") + ":" + key) && !string.IsNullOrEmpty(dynamicLocalisations[cultureString.Replace("-", "_") + ":" + key]))
                    {
                        return dynamicLocalisations[cultureString.Replace("-", "_") + ":" + key];
                    }

                    if (dynamicLocalisations.ContainsKey(cultureStringCountryLess + ":" + key) && !string.IsNullOrEmpty(dynamicLocalisations[cultureStringCountryLess + ":" + key]))
                    {
                        return dynamicLocalisations[cultureStringCountryLess + ":" + key];
                    }
                }
            }
            catch(Exception e)
            {
                Trace.TraceError("error reading dynamic localizations: " + e.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the key from the enum type name and member name, so Color.Red gives "Color_Red".
        /// For a nested enum, the text after the last dot keeps the outer type, e.g.
        /// "Outer+Color_Red".
        /// </summary>
        public string GetLocalizedString(Enum enumValue)
        {
            if (enumValue == null)
            {
                throw new ArgumentNullException("enumValue", "enumValue must not be NULL.");
            }

            var enumName = enumValue.GetType().FullName;

            enumName = enumName.Substring(enumName.LastIndexOf('.') + 1);

            FieldInfo field = enumValue.GetType().GetField(enumValue.ToString());
            string localizedString = GetLocalizedString(enumName + "_" + field.Name);

            // The string overload turns missing resources into a placeholder, so the member name
            // comes back only when the English fallback yields null or empty.
            if (string.IsNullOrEmpty(localizedString))
            {
                return field.Name;
            }

            return localizedString;
        }
    }
}
