/*
 * Drives push-notification registration for the device. It starts platform registration once the
 * network is available. When a token arrives, it reconciles that token with the endpoint the
 * backend stores and with Amazon SNS, then writes the result back to the backend and into local
 * settings. OnRegistrationsSucceed chooses between creating a new SNS endpoint, updating the
 * stored one, or leaving it as is; the first two persist through the insert client, and every
 * successful path sets RegisteredForPushNotifications and the registration ID. Topic names are
 * built from a configured prefix, the current region and a two-letter language, and
 * ResubscribeNotifications replaces the stored subscriptions with that current topic set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;
using BRIRIBEX.WEEDastic.PushNotifications.ServiceClient;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;

using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace BRIRIBEX.WEEDastic.PushNotifications
{
    public class PushNotificationsManager : IPushNotificationsManager
    {
        private readonly IPushServiceManager _pushServiceManager;

        private readonly ISNSManager _snsManager;

        private readonly ISettingsManager _settingsManager;

        private readonly IBackendConfigurationManager _configurationManager;

        private readonly IDeviceEndpointClient _deviceEndpointClient;

        private readonly IDeviceEndpointInsertClient _deviceEndpointInsertClient;

        public PushNotificationsManager([NotNull] IPushServiceManager pushServiceManager, [NotNull] ISNSManager snsManager,
            [NotNull] ISettingsManager settingsManager, [NotNull] IBackendConfigurationManager configurationManager,
            [NotNull] IDeviceEndpointClient deviceEndpointClient, [NotNull] IDeviceEndpointInsertClient deviceEndpointInsertClient)
        {
            if (pushServiceManager == null)
            {
                throw new ArgumentNullException("pushServiceManager");
            }

            if (snsManager == null)
            {
                throw new ArgumentNullException("snsManager");
            }

            if (settingsManager == null)
            {
                throw new ArgumentNullException("settingsManager");
            }

            if (configurationManager == null)
            {
                throw new ArgumentNullException("configurationManager");
            }

            if (deviceEndpointClient == null)
            {
                throw new ArgumentNullException("deviceEndpointClient");
            }

            if (deviceEndpointInsertClient == null)
            {
                throw new ArgumentNullException("deviceEndpointInsertClient");
            }

            _pushServiceManager = pushServiceManager;
            _snsManager = snsManager;
            _settingsManager = settingsManager;
            _configurationManager = configurationManager;
            _deviceEndpointClient = deviceEndpointClient;
            _deviceEndpointInsertClient = deviceEndpointInsertClient;
        }

        public void InitializePushNotifications()
        {
            try
            {
                // When offline, registration waits for the first connectivity change that reports
                // a connection. Exceptions are only traced, which leaves push notifications
                // uninitialised.
                if (CrossConnectivity.Current.IsConnected)
                {
                    _pushServiceManager.RegisterService();
                }
                else
                {
                    CrossConnectivity.Current.ConnectivityChanged += CurrentOnConnectivityChanged;
                }
            }
            catch (Exception error)
            {
                Trace.TraceError(string.Format("\tError on initialization of push notifications {0}\n\n\tInner exception {1}", error.Message,
                    error.InnerException), error);
            }
        }

        /// <summary>
        /// The backend is looked up with the token as DeviceId, and the cases are tried in order.
        /// No stored endpoint, or SNS attributes that cannot be read, creates a new endpoint and
        /// new topic subscriptions. A stored Token different from the new one, or Enabled equal to
        /// "false", rewrites the SNS attributes and keeps the stored subscriptions. Otherwise the
        /// backend record is returned unchanged. Example: stored Token "abc" with new token "xyz"
        /// takes the update branch.
        /// </summary>
        public async Task<DeviceEndpoint> OnRegistrationsSucceed(string token)
        {
            try
            {
                var isDeviceEndpointUnchanged = false;
                var deviceEndpointRequest = new DeviceEndpoint { DeviceId = token };
                var deviceEndpointResponse = await _deviceEndpointClient.GetDeviceEndPoint(deviceEndpointRequest);

                if (deviceEndpointResponse.Endpoint == null)
                {
                    deviceEndpointRequest = await CreateNewDeviceEndpointRequest(deviceEndpointRequest, token);
                    _settingsManager.PushNotificationRegistrationID = token;
                }
                else
                {
                    var attributes = await _snsManager.GetEndpointAttributes(deviceEndpointResponse.Endpoint);

                    // Null here covers any failure to read the endpoint from SNS, so a lookup
                    // error also leads to creating a fresh endpoint.
                    if (attributes == null)
                    {
                        deviceEndpointRequest = await CreateNewDeviceEndpointRequest(deviceEndpointRequest, token);
                        _settingsManager.PushNotificationRegistrationID = token;
                    }
                    else if (attributes["Token"] != token || attributes["Enabled"] == "false")
                    {
                        deviceEndpointRequest = await UpdateDeviceEndpointRequest(deviceEndpointRequest, deviceEndpointResponse, token);
                        _settingsManager.PushNotificationRegistrationID = token;
                    }
                    else
                    {
                        isDeviceEndpointUnchanged = true;
                        _settingsManager.RegisteredForPushNotifications = true;
                        _settingsManager.PushNotificationRegistrationID = token;
                        await _settingsManager.SaveAsync();
                    }
                }

                // Only the unchanged case skips the backend write; every other path persists the
                // request. Both mark the device as registered.
                return isDeviceEndpointUnchanged
                    ? deviceEndpointResponse
                    : await UpdateDeviceEndpoint(deviceEndpointRequest);
            }
            catch (Exception error)
            {
                Trace.TraceError(
                    string.Format("\tAn error occurred whilst registering for notifications {0}\n\n\tInner exception {1}", error.Message,
                        error.InnerException));
                // Every exception ends here, including the one UpdateDeviceEndpointRequest throws
                // and the ArgumentNullException UpdateDeviceEndpoint raises when endpoint creation
                // returned null. The device is marked unregistered, the settings are saved, and
                // the caller gets null.
                _settingsManager.RegisteredForPushNotifications = false;
                await _settingsManager.SaveAsync();
            }
            return null;
        }

        /// <summary>
        /// Persists the request through the insert client first, and only after that returns marks
        /// the device as registered, with its DeviceId, which is the token, as the registration ID.
        /// </summary>
        private async Task<DeviceEndpoint> UpdateDeviceEndpoint(DeviceEndpoint deviceEndpoint)
        {
            if (deviceEndpoint == null)
            {
                throw new ArgumentNullException("deviceEndpoint");
            }

            var deviceEndpointResult = await _deviceEndpointInsertClient.InsertDeviceEndPoint(deviceEndpoint);

            _settingsManager.RegisteredForPushNotifications = true;
            _settingsManager.PushNotificationRegistrationID = deviceEndpoint.DeviceId;
            await _settingsManager.SaveAsync();

            return deviceEndpointResult;
        }

        private async Task<DeviceEndpoint> CreateNewDeviceEndpointRequest(DeviceEndpoint deviceEndpoint, string token)
        {
            // A new endpoint gets custom user data such as "en-undefined" and is subscribed to the
            // full current topic set. A null from SubscribeClient comes back to the caller as a
            // null request.
            var endpoint = await _snsManager.SubscribeClient(GetUserData(), token);

            if (endpoint == null)
            {
                return null;
            }

            deviceEndpoint.Token = token;
            deviceEndpoint.Endpoint = endpoint;

            deviceEndpoint.EndpointSubscriptions = await _snsManager.SubscribeTopics(deviceEndpoint.Endpoint, await GetAllCurrentTopicArns());

            return deviceEndpoint;
        }

        /// <summary>
        /// Keeps the endpoint ARN and subscriptions the backend already stores and swaps only the
        /// token. A failed SNS update throws, so OnRegistrationsSucceed falls into its catch
        /// instead of persisting a token that SNS does not hold.
        /// </summary>
        private async Task<DeviceEndpoint> UpdateDeviceEndpointRequest(DeviceEndpoint deviceEndpointRequest, DeviceEndpoint deviceEndpointResponse, string token)
        {
            if (await _snsManager.UpdateUserData(deviceEndpointResponse.Endpoint, GetUserData(), token))
            {
                deviceEndpointRequest.Endpoint = deviceEndpointResponse.Endpoint;
                deviceEndpointRequest.Token = token;
                deviceEndpointRequest.EndpointSubscriptions = deviceEndpointResponse.EndpointSubscriptions;
            }
            else
            {
                throw new Exception("Failed to update SNS with the newly assigned token for device.");
            }

            return deviceEndpointRequest;
        }

        /// <summary>
        /// Does nothing until a registration has completed. Each subscription the backend lists is
        /// removed from SNS before the endpoint is subscribed to the topics for the current region
        /// and language. The record with the new subscription ARNs is then written back. On failure
        /// NeedUpdateCulture is set to true and the settings are saved.
        /// </summary>
        public async Task ResubscribeNotifications()
        {
            if (!_settingsManager.RegisteredForPushNotifications || string.IsNullOrWhiteSpace(_settingsManager.PushNotificationRegistrationID))
            {
                return;
            }

            var deviceEndpointRequest = new DeviceEndpoint();
            deviceEndpointRequest.DeviceId = _settingsManager.PushNotificationRegistrationID;

            try
            {
                var resp = await _deviceEndpointClient.GetDeviceEndPoint(deviceEndpointRequest);
                foreach (var subscription in resp.EndpointSubscriptions)
                {
                    await _snsManager.UnsubscribeARN(subscription.SubscriptionId);
                }

                resp.EndpointSubscriptions = await _snsManager.SubscribeTopics(resp.Endpoint, await GetAllCurrentTopicArns());
                await _deviceEndpointInsertClient.InsertDeviceEndPoint(resp);
            }
            catch (Exception error)
            {
                Trace.TraceError(
                    string.Format("\tError resubscribing {0}\n\n\tInner exception {1}", error.Message,
                        error.InnerException));
                _settingsManager.NeedUpdateCulture = true;
                _settingsManager.SaveAsync();
            }
        }

        /// <summary>
        /// Unhooks itself before registering, so later connectivity changes do not register the
        /// service again; events that report a disconnect are ignored.
        /// </summary>
        private void CurrentOnConnectivityChanged(object sender, ConnectivityChangedEventArgs connectivityChangedEventArgs)
        {
            if (connectivityChangedEventArgs.IsConnected)
            {
                CrossConnectivity.Current.ConnectivityChanged -= CurrentOnConnectivityChanged;
                _pushServiceManager.RegisterService();
            }
        }

        /// <summary>
        /// Example with prefix "p-", Regions.Undefined and an accepted language "de": the names are
        /// p-campaigns, p-general-updates, p-regions, p-regions-de, p-campaigns-de and
        /// p-general-updates-de, in that order. They are then resolved to ARNs, and unknown names
        /// are dropped.
        /// </summary>
        private async Task<List<PushNotificationTopic>> GetAllCurrentTopicArns()
        {
            var subscribedTopicNames = new List<string>();
            subscribedTopicNames.AddRange(GetGeneralTopicsNamesList());
            subscribedTopicNames.AddRange(GetTopicsLanguageAndRegionDependent(_settingsManager.CurrentRegion, GetLanguageTwoLettersIsoName()));

            return await _snsManager.GetTopicsArns(subscribedTopicNames);
        }

        private IEnumerable<string> GetGeneralTopicsNamesList()
        {
            var globalTopicsList = new List<string>
            {
                string.Format("{0}campaigns", _configurationManager.PushNotificationsTopicPrefix),
                string.Format("{0}general-updates", _configurationManager.PushNotificationsTopicPrefix)
            };

            return globalTopicsList;
        }

        private List<string> GetTopicsLanguageAndRegionDependent(Regions regionName, string languageName)
        {
            var topicsList = new List<string>();

            topicsList.AddRange(GetTopicsRegionDependent(regionName, languageName));
            topicsList.Add(string.Format("{0}campaigns-{1}", _configurationManager.PushNotificationsTopicPrefix, languageName));
            topicsList.Add(string.Format("{0}general-updates-{1}", _configurationManager.PushNotificationsTopicPrefix, languageName));

            return topicsList;
        }

        private List<string> GetTopicsRegionDependent(Regions regionName, string languageName)
        {
            var regionTopicGenericName = string.Format("{0}regions", _configurationManager.PushNotificationsTopicPrefix);
            // Regions.Undefined adds no suffix, so that region uses the generic
            // "{prefix}regions" topic.
            regionTopicGenericName += regionName == Regions.Undefined ? string.Empty : string.Format("-{0}", regionName.ToString().ToLower());
            
            // Returns the region topic followed by its language variant, for example "p-regions"
            // and "p-regions-de" for Regions.Undefined.
            var topicList = new List<string>
            {
                regionTopicGenericName,
                string.Format("{0}-{1}", regionTopicGenericName, languageName)
            };

            return topicList;
        }

        private string GetUserData()
        {
            // Builds the custom user data stored on the SNS endpoint: the language code and the
            // region enum name, lowercased, for example "en-undefined" for English and
            // Regions.Undefined.
            return string.Format("{0}-{1}", GetLanguageTwoLettersIsoName(), _settingsManager.CurrentRegion).ToLower();
        }

        private string GetLanguageTwoLettersIsoName()
        {
            // A language that RegionsExtensionMethods does not report falls back to "en", so topic
            // names and user data use either a language that check accepts or "en".
            var languageNameTwoLetters = _settingsManager.CurrentLanguage.TwoLetterISOLanguageName.ToLower();
            if (!RegionsExtensionMethods.ExistTwoLetterISOLanguageNameForRegion(languageNameTwoLetters))
            {
                languageNameTwoLetters = "en";
            }
            
            return languageNameTwoLetters;
        }
    }
}
