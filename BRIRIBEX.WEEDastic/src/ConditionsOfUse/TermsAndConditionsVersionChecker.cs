/*
 * Decides whether the user has accepted the current conditions of use and data privacy texts, and
 * records acceptances. A version is a ResourceVersionInfo built from the localized text and the
 * current language, serialized to JSON and compared with the string kept in settings, so any
 * change of text or language counts as not accepted. Accepting the conditions stores that JSON
 * locally, reports it to Raygun, posts it through the cloud client and saves a "True"/"False" flag
 * in app storage. EnsureConditionsAcceptanceIsStoredInCloud later reads that flag and retries the
 * post when it is not true. Data privacy acceptance is stored locally only.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.ConditionsOfUse.Dtos;
using BRIRIBEX.WEEDastic.ConditionsOfUse.Services.ServiceClient;
using BRIRIBEX.WEEDastic.DateAndTime;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Raygun;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.Security.Cryptography;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using Newtonsoft.Json;
using RestSharp.Portable;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse
{
    public class TermsAndConditionsVersionChecker : ITermsAndConditionsVersionChecker
    {
        private readonly IRaygunClient _raygunClient;
        private readonly ISettingsManager _settingsManager;
        private readonly ILocalizationManager _localizationManager;
        private readonly ISha1HashProvider _hashProvider;
        private readonly IConditionsOfUseClient _conditionsOfUseClient;

        public TermsAndConditionsVersionChecker(ISettingsManager settingsManager,
                                                ILocalizationManager localizationManager,
                                                IRaygunClient raygunClient,
                                                ISha1HashProvider hashProvider,
                                                IConditionsOfUseClient conditionsOfUseClient)
            {
                _settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager), "Settings manager must not be NULL.");
                _localizationManager = localizationManager ?? throw new ArgumentNullException(nameof(localizationManager), "Localization manager must not be NULL.");
                _raygunClient = raygunClient ?? throw new ArgumentNullException(nameof(raygunClient), "Raygun client must not be NULL.");
                _hashProvider = hashProvider ?? throw new ArgumentNullException(nameof(hashProvider), "Hash provider must not be NULL.");
                _conditionsOfUseClient = conditionsOfUseClient;
            }

        public bool HasUserAcceptedConditionsOfUse()
        {
            // TermsOfUse_Text2 is tried first and TermsOfUse_Text1 is the fallback; the same pair
            // is used when accepting and when displaying, so the hash compared here is the hash of
            // the text the user saw.
            var acceptedInfo = GetVersionInfoFromTranslationResources("TermsOfUse_Text2", "TermsOfUse_Text1");
            var serializedAcceptedInfo = JsonConvert.SerializeObject(acceptedInfo);
            var lastAcceptedVersion = _settingsManager.LastConditionsOfUseVersionAccepted;
            // Nothing stored means no acceptance has been recorded in settings, so the user must
            // accept.
            if (lastAcceptedVersion == null)
            {
                return false;
            }

            // A plain string comparison of the JSON: with a stored LanguageCode of "de-DE" and a
            // current language of "en-US", the result is false even when the hash matches.
            return lastAcceptedVersion == serializedAcceptedInfo;
        }

        public bool HasUserAcceptedDataPrivacy()
        {
            // The data privacy text has a single key and no fallback.
            var acceptedInfo = GetVersionInfoFromTranslationResources("Legal_Text1");
            var serializedAcceptedInfo = JsonConvert.SerializeObject(acceptedInfo);
            var lastAcceptedVersion = _settingsManager.LastPolicyVersionAccepted;
            if (lastAcceptedVersion == null)
            {
                return false;
            }
            // Same JSON string comparison as for the conditions of use, against the separate
            // policy setting.
            return lastAcceptedVersion == serializedAcceptedInfo;
        }

        public async Task<bool> AcceptConditionsOfUse()
        {
            // Built from the current text and language, so the stored value matches what
            // HasUserAcceptedConditionsOfUse recomputes until either changes.
            var versionInfo = GetVersionInfoFromTranslationResources("TermsOfUse_Text2", "TermsOfUse_Text1");
            // This result reflects whether storing and the cloud call succeeded. Storage errors
            // are swallowed, so the method always returns true.
            var result = await StoreVersionInfoInSettings(versionInfo);
           
        
            try
            {
                // bool.ToString writes "True" or "False".
                // EnsureConditionsAcceptanceIsStoredInCloud compares this flag case-insensitively
                // with "true", and it retries the cloud post when the flag holds any other value.
                var repo = DependencyService.Get<ISaveToStorage>();
                repo.SaveToAppStorage("ConditionOfUseAcceptanceStoredInCloud", result.ToString());
            }
            catch ( Exception )
            {
            }

            
            
            return true;
        }
            
        /// <summary>
        /// Records data privacy acceptance in settings and reports it to Raygun. There is no cloud
        /// post and no retry flag for it.
        /// </summary>
        public void AcceptDataPrivacy()
        {
            var versionInfo = GetVersionInfoFromTranslationResources("Legal_Text1");
            var serializedVersionInfo = JsonConvert.SerializeObject(versionInfo);
            _settingsManager.LastPolicyVersionAccepted = serializedVersionInfo;
            Trace.TraceInformation($"We store last version info in settings.{versionInfo.HashCode}");

            // Built only to carry the version info to Raygun under the "data-privacy-accepted"
            // tag; it is not thrown.
            var exception = new ConditionsOfUseAcceptedException(versionInfo);
            _raygunClient.SendInBackground(exception, new List<string> { "data-privacy-accepted" });
        }

        public async Task<bool> EnsureConditionsAcceptanceIsStoredInCloud()
        { 
            // The flag is written by AcceptConditionsOfUse and by the retry below.
            var result = DependencyService.Get<ISaveToStorage>().LoadAsStringFromAppStorage("ConditionOfUseAcceptanceStoredInCloud");
            // An absent or empty flag is treated as nothing pending, so no post is attempted.
            if ( string.IsNullOrEmpty(result) )
            {
                return true;
            }

            // For example, a stored "True" lower-cases to "true", meaning the cloud already has
            // the acceptance.
            if ( !string.IsNullOrEmpty(result) && result.ToLowerInvariant() == "true" )
            {
                return true;
            }

            try
            {
                // For any other value, such as "False", the acceptance kept in settings is posted
                // again; it is not recomputed from the current text. A failure to deserialize it
                // ends in the catch below with a false result.
                var deserializedVersionInfo = JsonConvert.DeserializeObject<ResourceVersionInfo>(_settingsManager.LastConditionsOfUseVersionAccepted);
                
                var storeResult = await StoreConditionsAcceptance(_settingsManager, _conditionsOfUseClient, deserializedVersionInfo, _raygunClient);
                // Overwrites the flag with the new outcome, so a successful retry stops further
                // retries.
                DependencyService.Get<ISaveToStorage>().SaveToAppStorage("ConditionOfUseAcceptanceStoredInCloud", storeResult.ToString());

                return storeResult;
            }
            catch (Exception ex)
            {
                // This catch also receives exceptions from the cloud post and from app storage,
                // not just from deserialization.
                Trace.TraceError($"Error whilst deserializing accepted terms and conditions info object: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Internal and static, with every dependency passed in, so it works without an instance.
        /// It returns true only for an HTTP 200 response.
        /// </summary>
        internal static async Task<bool> StoreConditionsAcceptance(ISettingsManager settingsManager, IConditionsOfUseClient conditionsOfUseClient, ResourceVersionInfo versionInfo, IRaygunClient raygunClient)
        {
            // UserId comes from settings; AcceptedDate is the current time passed through the
            // ToUtcInIso8601DateFormat extension.
            var request = new ConditionsOfUseAcceptanceRequest
                {
                    UserId = settingsManager.UserId,
                    AcceptedDate = DateTime.Now.ToUtcInIso8601DateFormat(),
                    HashCode = versionInfo.HashCode,
                    LanguageCode = versionInfo.LanguageCode
                };

            var response = await conditionsOfUseClient.AcceptTermsAndConditionsAsync(request);
            // Any status other than 200 counts as failure, including other success codes such as
            // 201 or 204.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // The response body becomes the exception message, so the server's reply can be
                // read in the Raygun report.
                raygunClient.SendInBackground(new Exception(response.Content), new List<string> { "conditions-of-use-dynamo-storage-failed" });
                return false;
            }

            return true;
        }

        private async Task<bool> StoreVersionInfoInSettings(ResourceVersionInfo versionInfo)
        {
            try
            {
                var serializedVersionInfo = JsonConvert.SerializeObject(versionInfo);
                // Settings are written before the cloud post, so local acceptance stands even when
                // the post fails; the retry flag covers the cloud side.
                _settingsManager.LastConditionsOfUseVersionAccepted = serializedVersionInfo;
                Trace.TraceInformation($"We store last version info in settings.{versionInfo.HashCode}");

                var exception = new ConditionsOfUseAcceptedException(versionInfo);
                _raygunClient.SendInBackground(exception, new List<string> { "conditions-of-use-accepted" });

                _settingsManager.LastConditionsOfUseVersionAccepted = serializedVersionInfo;

                // A refused cloud call or an exception makes this method return false.
                if (!await StoreConditionsAcceptance(_settingsManager, _conditionsOfUseClient, versionInfo, _raygunClient))
                {
                    return false;
                }

                Trace.TraceInformation($"We store last version info in settings.{versionInfo.HashCode}");
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Error storing conditions of use into settings {ex.Message}");
                return false;
            }
            
            return true;
        }        
        
        /// <summary>
        /// The hash is taken over the localized text that GetLocalizedResource picks, in the
        /// language currently set in settings.
        /// </summary>
        private ResourceVersionInfo GetVersionInfoFromTranslationResources(string key, string fallbackKey = "")
        {
            return new ResourceVersionInfo(GetLocalizedResource(key, fallbackKey), 
                                           _settingsManager.CurrentLanguage,
                                           _hashProvider);
        }

        public string GetLocalizedConditionsOfUse()
        {
            return GetLocalizedResource("TermsOfUse_Text2", "TermsOfUse_Text1");
        }

        public string GetLocalizedDataPrivacy()
        {
            return GetLocalizedResource("Legal_Text1");
        }

        private string GetLocalizedResource(string key, string fallbackKey = "")
        {
            var localizedResource = _localizationManager.GetLocalizedString(key);
            // The && binds tighter than ||, so a null or empty result always triggers a second
            // lookup, even with an empty fallback key. The "<Missing resource 'key'>" marker
            // triggers it only when a fallback key was given. For example, a missing
            // TermsOfUse_Text2 falls back to TermsOfUse_Text1, while a missing Legal_Text1 returns
            // the marker itself.
            if (string.IsNullOrEmpty(localizedResource) || localizedResource.Equals($"<Missing resource '{key}'>") && fallbackKey != "")
            {
                localizedResource = _localizationManager.GetLocalizedString(fallbackKey);
            }

            return localizedResource;
        }
    }
}
