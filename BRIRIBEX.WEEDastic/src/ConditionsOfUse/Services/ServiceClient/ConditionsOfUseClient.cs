/*
 * Sends the user's acceptance of the conditions of use as a JSON POST through the inherited
 * Execute method. The endpoint URL and the basic auth user and password come from the backend
 * configuration manager through the overridden properties.
 */
using System;
using System.Threading.Tasks;
using RestSharp.Portable;
using BRIRIBEX.WEEDastic.Communication;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.ConditionsOfUse.Dtos;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.ConfigurationMgmt;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse.Services.ServiceClient
{
    public class ConditionsOfUseClient : AWSServiceClientBase, IConditionsOfUseClient
    {
        /// <summary>
        /// Assigned once in the constructor and guaranteed non-null after it.
        /// </summary>
        private IBackendConfigurationManager _configurationManager;

        public ConditionsOfUseClient(IBackendConfigurationManager configurationManager)
        {
            if (configurationManager == null)
            {
                throw new ArgumentNullException("configurationManager", "Configuration manager must not be NULL.");
            }

            _configurationManager = configurationManager;
        }

        [TraceAspect(ApplyToStateMachine = false)]
        public async Task<IRestResponse> AcceptTermsAndConditionsAsync([NotNull] ConditionsOfUseAcceptanceRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request", "request must not be NULL.");
            }

            // The request has no resource path of its own; where it goes depends on the BaseUrl
            // override below.
            RestRequest restRequest = new RestRequest(Method.POST);
            restRequest.AddJsonBody(request);
            restRequest.AddHeader("Accept", "application/json");

            // The awaited response is returned to the caller unchanged, with no status check here.
            return await Execute<ConditionsOfUseAcceptanceRequest>(restRequest);
        }

        /// <summary>
        /// This and the two credential overrides read the configuration manager on every access, so
        /// nothing is cached in this class.
        /// </summary>
        public override string BaseUrl
        {
            get { return _configurationManager.ConditionsOfUseAcceptanceEndpointURL; }
        }

        public override string BasicAuthUser
        {
            get { return _configurationManager.ConditionsOfUseAcceptanceBasicAuthUser; }
        }

        public override string BasicAuthPassword
        {
            get { return _configurationManager.ConditionsOfUseAcceptanceBasicAuthPassword; }
        }
    }
}
