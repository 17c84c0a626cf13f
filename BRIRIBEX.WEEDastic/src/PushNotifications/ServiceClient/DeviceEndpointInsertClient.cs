/*
 * Writes a device endpoint record to the backend. InsertDeviceEndPoint posts the full
 * DeviceEndpoint, including the token, the SNS endpoint and the subscriptions, as JSON to the
 * configured insert URL and returns the record that Execute yields. PushNotificationsManager calls
 * it after creating, updating or resubscribing an endpoint.
 */
using System;
using System.Threading.Tasks;

using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.PushNotifications.Dtos;

using RestSharp.Portable;

namespace BRIRIBEX.WEEDastic.PushNotifications.ServiceClient
{
    public class DeviceEndpointInsertClient : Communication.ServiceClientBase, IDeviceEndpointInsertClient
    {
        private IBackendConfigurationManager _configurationManager;

        public DeviceEndpointInsertClient(IBackendConfigurationManager configurationManager)
        {
            if (configurationManager == null)
            {
                throw new ArgumentNullException("configurationManager", "Configuration manager must not be NULL.");
            }

            _configurationManager = configurationManager;
        }

        [TraceAspect(ApplyToStateMachine = false)]
        public async Task<DeviceEndpoint> InsertDeviceEndPoint([NotNull] DeviceEndpoint request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request", "request must not be NULL.");
            }

            // The request has the same shape as in the lookup client; only the base URL override
            // below differs, so the same kind of body goes to a different service.
            var restRequest = new RestRequest
            {
                Method = Method.POST
            };

            restRequest.AddJsonBody(request);
            restRequest.AddHeader("Accept", "application/json");

            return await Execute<DeviceEndpoint>(restRequest);
        }

        /// <summary>
        /// Read from configuration on each access, so a changed insert URL applies to the next
        /// request.
        /// </summary>
        public override string BaseUrl
        {
            get { return _configurationManager.DeviceEndpointInsertUrl; }
        }

        public override string BasicAuthUser
        {
            get { return _configurationManager.DeviceEndpointBasicAuthUser; }
        }

        public override string BasicAuthPassword
        {
            get { return _configurationManager.DeviceEndpointBasicAuthPassword; }
        }
    }
}
