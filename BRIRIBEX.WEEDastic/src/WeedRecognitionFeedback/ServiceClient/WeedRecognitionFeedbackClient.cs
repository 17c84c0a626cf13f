/*
 * Submits recognition feedback to the backend. The request is turned into a REST request, run
 * through the inherited service-client Execute as a JSON object, and mapped to a feedback
 * response. The endpoint URL and basic-auth credentials are read from the configuration manager on
 * each property access, so changed settings apply to the next call.
 */
using System;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Communication;
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos;
using BRIRIBEX.WEEDastic.Testability;
using Newtonsoft.Json.Linq;

namespace BRIRIBEX.WEEDastic.WeedRecognitionFeedback.ServiceClient
{
    public class WeedRecognitionFeedbackClient : ServiceClientBase, IWeedRecognitionFeedbackClient
    {
        private IBackendConfigurationManager _configurationManager;

        public WeedRecognitionFeedbackClient(IBackendConfigurationManager configurationManager)
        {
            if (configurationManager == null)
            {
                throw new ArgumentNullException(nameof(configurationManager), $"Configuration manager must not be NULL.");
            }
            _configurationManager = configurationManager;
        }

        [TraceAspect(ApplyToStateMachine = false), ExcludeFromCodeCoverage]
        public async Task<RecognitionFeedbackResponse> SubmitRecognitionFeedbackAsync(
            RecognitionFeedbackRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request), "Request must not be NULL.");
            }

            var restRequest = request.ToRestRequest();

            // Json.NET's ToObject maps the returned JObject onto RecognitionFeedbackResponse by
            // property name; JSON fields with no matching property are ignored, and properties
            // missing from the JSON keep their defaults.
            return (await Execute<JObject>(restRequest)).ToObject<RecognitionFeedbackResponse>();
        }

        public override string BaseUrl
        {
            get { return _configurationManager.WeedRecognitionFeedbackEndpointUrl; }
        }

        public override string BasicAuthUser {
            get { return _configurationManager.WeedRecognitionFeedbackEndpointBasicAuthUser; }
        }

        public override string BasicAuthPassword {
            get { return _configurationManager.WeedRecognitionFeedbackEndpointBasicAuthPassword; }
        }


    }
}
