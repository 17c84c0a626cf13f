/*
 * Reads the device endpoint stored by the backend. GetDeviceEndPoint posts the request DTO as a
 * JSON body to the configured device-endpoint URL and returns the DeviceEndpoint that the
 * inherited Execute produces. The base URL and the basic-auth user and password are overrides that
 * read the configuration manager on each access instead of caching the values.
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
    public class DeviceEndpointClient : Communication.ServiceClientBase, IDeviceEndpointClient
    {
        private IBackendConfigurationManager _configurationManager;

        public DeviceEndpointClient(IBackendConfigurationManager configurationManager)
        {
            if (configurationManager == null)
            {
                throw new ArgumentNullException("configurationManager", "Configuration manager must not be NULL.");
            }

            _configurationManager = configurationManager;
        }
        
        /// <summary>
        /// Callers set only DeviceId. The returned record has a null Endpoint when
        /// the backend holds no endpoint for that device.
        /// </summary>
        [TraceAspect(ApplyToStateMachine = false)]
        public async Task<DeviceEndpoint> GetDeviceEndPoint([NotNull] DeviceEndpoint request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request", "request must not be NULL.");
            }

            // The lookup is a POST that carries the DeviceEndpoint as JSON, with an Accept header
            // asking for a JSON reply; a null request is rejected before any call is made.
            var restRequest = new RestRequest
            {
                Method = Method.POST
            };

            restRequest.AddJsonBody(request);
            restRequest.AddHeader("Accept", "application/json");

            return await Execute<DeviceEndpoint>(restRequest);
        }

        public override string BaseUrl
        {
            get { return _configurationManager.DeviceEndpointUrl; }
        }

        /// <summary>
        /// This client and the insert client use the same basic-auth user and password; only the
        /// base URL differs.
        /// </summary>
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
