/*
 * Wraps Amazon SNS for device push registration. It creates platform endpoints for a device token,
 * reads and rewrites endpoint attributes, looks up topic ARNs by name, and subscribes or
 * unsubscribes an endpoint on topics. One SNS client is built in the constructor from the
 * configured access key, secret key and region endpoint, and every call reuses it. Attribute reads
 * swallow errors and return null. Endpoint creation and attribute updates report a non-200 status
 * as null or false, while the subscribe, unsubscribe and topic calls let SNS exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Amazon;
using Amazon.Runtime;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;

using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;
using BRIRIBEX.WEEDastic.PushNotifications.ServiceClient;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using Xamarin.Forms;
using CreatePlatformEndpointRequest = Amazon.SimpleNotificationService.Model.CreatePlatformEndpointRequest;

namespace BRIRIBEX.WEEDastic.PushNotifications
{
    public class AmazonSNSManager : ISNSManager
    {
        private readonly IBackendConfigurationManager _backendConfigurationManager;
        
        private readonly AmazonSimpleNotificationServiceClient _amazonClient;

        private readonly IDeviceEndpointClient _deviceEndpointClient;

        public AmazonSNSManager([NotNull] IBackendConfigurationManager backendConfigurationManager, [NotNull] IDeviceEndpointClient deviceEndpointClient)
        {
            if (backendConfigurationManager == null)
            {
                throw new ArgumentNullException("backendConfigurationManager");
            }

            if (deviceEndpointClient == null)
            {
                throw new ArgumentNullException("deviceEndpointClient");
            }

            _backendConfigurationManager = backendConfigurationManager;
            _deviceEndpointClient = deviceEndpointClient;
            // The keys and region are read only once, here, so later changes to those configured
            // values do not reach this client until a new manager is built.
            _amazonClient = new AmazonSimpleNotificationServiceClient(new BasicAWSCredentials(_backendConfigurationManager.AmazonAccessKey,
                _backendConfigurationManager.AmazonSecretKey), _backendConfigurationManager.PushNotificationsRegionEndpoint);
        }

        /// <summary>
        /// Returns the endpoint's attribute map, including the Token and Enabled entries that
        /// registration compares. It returns null when the lookup throws for any reason, so callers
        /// cannot tell a missing endpoint from any other failure.
        /// </summary>
        public async Task<Dictionary<string, string>> GetEndpointAttributes(string endpoint)
        {
            try
            {
                var attributes = await _amazonClient.GetEndpointAttributesAsync(new GetEndpointAttributesRequest
                {
                    EndpointArn = endpoint
                });

                return attributes.Attributes;
            }
            catch (Exception error)
            {
                Trace.TraceError("Error on GetEndpointAttributes " + error.Message);
                return null;
            }
        }
        
        public async Task<string> SubscribeClient(string userData, string token)
        {
            // Registers the token with the platform application chosen by
            // GetPlatformEndpointRequest and attaches userData as the endpoint's custom data; an
            // exception from SNS is not caught here.
            var clientResult = await _amazonClient.CreatePlatformEndpointAsync(GetPlatformEndpointRequest(userData, token));

            // Any status other than 200 comes back as null, which callers read as no endpoint
            // created.
            if ((int) clientResult.HttpStatusCode != 200)
            {
                Trace.TraceWarning("Problem with subscribing to client " + clientResult.ResponseMetadata);
                return null;
            }

            return clientResult.EndpointArn;
        }

        public async Task<List<EndpointSubscription>> SubscribeTopics(string endpoint, List<PushNotificationTopic> topicsList)
        {
            List<EndpointSubscription> subscriptionARNs = new List<EndpointSubscription>();

            // Topics are subscribed one at a time with the application protocol, and the result
            // holds one entry per topic in input order; an empty list yields an empty result. If a
            // call throws, the subscriptions already made stay in SNS but are not returned.
            foreach (var topic in topicsList)
            {
                var subscriptionResult = await _amazonClient.SubscribeAsync(new SubscribeRequest(topic.TopicArn, "application", endpoint));
                subscriptionARNs.Add(new EndpointSubscription() { Endpoint = endpoint, SubscriptionId = subscriptionResult.SubscriptionArn });
            }

            return subscriptionARNs;
        }

        public async Task UnsubscribeARN(string subscriptionARN)
        {
            await _amazonClient.UnsubscribeAsync(subscriptionARN);
        }

        /// <summary>
        /// Overwrites the custom data and token and sets Enabled to true, so an endpoint that SNS
        /// had disabled becomes active again. It returns true only for a 200 response.
        /// </summary>
        public async Task<bool> UpdateUserData(string endpoint, string newUserData, string token)
        {
            var clientResult = await _amazonClient.SetEndpointAttributesAsync(GetSetEndpointAttributesRequest(endpoint, newUserData, token));

            if ((int)clientResult.HttpStatusCode != 200)
            {
                Trace.TraceWarning("Problem with updating userdata: " + clientResult);
                return false;
            }

            return true;
        }

        public async Task<List<PushNotificationTopic>> GetTopicsArns(IEnumerable<string> topicsNameList)
        {
            var topicsArns = new List<PushNotificationTopic>();

            // Names that FindTopicAsync cannot find are dropped, so the result can be shorter than
            // the input; each entry carries both the topic name and its ARN.
            foreach (var topic in topicsNameList)
            {
                var topicResult = await _amazonClient.FindTopicAsync(topic);
                if (topicResult != null)
                {
                    topicsArns.Add(new PushNotificationTopic(topic, topicResult.TopicArn));
                }
            }

            return topicsArns;
        }

        private CreatePlatformEndpointRequest GetPlatformEndpointRequest(string userData, string token)
        {
            // Device.OS picks the iOS application ARN on iOS and the Android ARN on every other
            // platform.
            var appAmazonArn = Device.OS == TargetPlatform.iOS ? _backendConfigurationManager.AppiOSARN : _backendConfigurationManager.AppDroidARN;
            
            return new CreatePlatformEndpointRequest
            {
                Token = token,
                PlatformApplicationArn = appAmazonArn,
                CustomUserData = userData
            };
        }

        private SetEndpointAttributesRequest GetSetEndpointAttributesRequest(string endpoint, string userData, string token)
        {
            // These keys match those that GetEndpointAttributes returns, which the registration
            // flow compares against the current token.
            var attributes = new Dictionary<string, string>()
            {
                {"CustomUserData", userData},
                { "Token", token},
                {"Enabled", "true"}
            };

            return new SetEndpointAttributesRequest
            {
                Attributes = attributes,
                EndpointArn = endpoint
            };
        }
    }
}
