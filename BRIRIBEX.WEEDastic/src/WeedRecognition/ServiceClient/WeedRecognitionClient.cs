/*
 * REST client for the weed recognition service. The base URL and basic-auth credentials are read
 * from the configuration manager on each property access, so the client uses the configuration
 * values current at call time. Both submit methods validate the request, convert it to a JSON
 * POST, execute it through the base class as a JObject, and map that onto WeedRecognitionResponse.
 * The second method also passes a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Communication;
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Testability;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using Newtonsoft.Json.Linq;

namespace BRIRIBEX.WEEDastic.WeedRecognition.ServiceClient
{
	public class WeedRecognitionClient : ServiceClientBase, IWeedRecognitionClient
	{
		/// <summary>
		/// The only source of the endpoint URL and credentials; set once in the constructor.
		/// </summary>
		IBackendConfigurationManager _configurationManager;

		/// <summary>
		/// Read through on every access instead of being cached.
		/// </summary>
		public override string BaseUrl { get { return _configurationManager.WeedRecognitionEndpointUrl; } }
		public override string BasicAuthUser { get { return _configurationManager.WeedRecognitionEndpointBasicAuthUser; } }
		public override string BasicAuthPassword { get { return _configurationManager.WeedRecognitionEndpointBasicAuthPassword; } }

		public WeedRecognitionClient(IBackendConfigurationManager configurationManager)
		{
			// Failing here keeps a null reference from surfacing later when a property is read.
			if (configurationManager == null)
			{
				throw new ArgumentNullException("configurationManager", "Configuration manager must not be NULL.");
			}

			_configurationManager = configurationManager;
		}
        
        /// <summary>
        /// Submits weed recognition request asynchronously.
        /// </summary>
        /// <param name="request">Request info. Must not be NULL.</param>
        /// <returns>Response info.</returns>
        [TraceAspect(ApplyToStateMachine = false)]
        [ExcludeFromCodeCoverage(Justification = "Integration with platform specific REST client. Should be covered by integration test.")]
        public async Task<WeedRecognitionResponse> SubmitWeedRecognitionRequestAsync(WeedRecognitionRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request", "Request must not be NULL.");
            }

            var restRequest = request.ToRestRequest();
            // Execute is awaited before ToObject maps the JSON onto the response DTO. Fields
            // missing from the JSON keep their constructor defaults, so an absent Results stays an
            // empty array.
            return (await Execute<JObject>(restRequest)).ToObject<WeedRecognitionResponse>();
        }
        /// <summary>
        /// Submits weed recognition request asynchronously.
        /// </summary>
        /// <param name="request">Request info. Must not be NULL.</param>
        /// <param name="token">Token used to cancel async calls.</param>
        /// <returns>Response info.</returns>
        [ExcludeFromCodeCoverage(Justification = "Integration with platform specific REST client. Should be covered by integration test.")]
        [TraceAspect(ApplyToStateMachine = false)]
        public async Task<WeedRecognitionResponse> SubmitWeedRecognitionRequestAsync(WeedRecognitionRequest request, CancellationToken token)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request", "Request must not be NULL.");
            }

            var restRequest = request.ToRestRequest();
            // Same as the overload above, except the token is forwarded to Execute so the call can
            // be cancelled.
            return (await Execute<JObject>(restRequest, token)).ToObject<WeedRecognitionResponse>();
        }
    }
}
