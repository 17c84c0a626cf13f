/*
 * Fetches weed information by posting a WeedInformationRequestV2 to the configured weed
 * information endpoint and returns the parsed WeedInformationResponse. Both GetInformationAsync
 * overloads reject a null request, build it with ToRestRequest, add a JSON Accept header and hand
 * it to ServiceClientBase.Execute. They differ only in whether a CancellationToken is passed on.
 * The endpoint URL and credentials are read from the configuration manager on each property
 * access.
 */
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.ApiVersioning;
using BRIRIBEX.WEEDastic.Communication;
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using RestSharp.Portable;


namespace BRIRIBEX.WEEDastic.WeedInformation.Services.ServiceClient
{
	public class WeedInformationClient: ServiceClientBase, IWeedInformationClient
	{
		private IBackendConfigurationManager _configurationManager;

		public WeedInformationClient(IBackendConfigurationManager configurationManager)
		{
			// Failing at construction lets every later property getter dereference the manager
			// without its own check.
			if (configurationManager == null)
				throw new System.ArgumentNullException(nameof(configurationManager), "Configuration manager must not be NULL.");

			this._configurationManager = configurationManager;
		}

		/// <summary>
		/// Gets the information of the recognized weeds from WEEDastic database. 
		/// </summary>
		/// <param name="request">request containing weed ids.</param>
		/// <returns>Response is including information of the weed.</returns>
		[TraceAspect(ApplyToStateMachine = false)]
		public async Task<WeedInformationResponse> GetInformationAsync([NotNull]WeedInformationRequestV2 request)
		{
			if (request == null)
				throw new System.ArgumentNullException(nameof(request), $"{nameof(request)} must not be NULL.");

			// Built through ToRestRequest, so the version 2 header of WeedInformationRequestV2 is
			// sent with the JSON body.
			var restRequest = request.ToRestRequest();
			restRequest.AddHeader("Accept", "application/json");

			return await Execute<WeedInformationResponse>(restRequest);
		}

		[TraceAspect(ApplyToStateMachine = false)]
		public async Task<WeedInformationResponse> GetInformationAsync([NotNull]WeedInformationRequestV2 request, CancellationToken token)
		{
			if (request == null)
				throw new System.ArgumentNullException(nameof(request), $"{nameof(request)} must not be NULL.");

			// Same steps as the overload without a token; the token is only forwarded to Execute.
			var restRequest = request.ToRestRequest();
			restRequest.AddHeader("Accept", "application/json");

			return await Execute<WeedInformationResponse>(restRequest, token);
		}

		/// <summary>
		/// Read on every access and not cached here, so whatever the configuration manager returns
		/// at call time is used.
		/// </summary>
		public override string BaseUrl
		{
			get
			{
				return _configurationManager.WeedInformationEndpointUrl;
			}
		}

		public override string BasicAuthUser
		{
			get
			{
				return _configurationManager.WeedInformationEndpointBasicAuthUser;
			}
		}

		public override string BasicAuthPassword
		{
			get
			{
				return _configurationManager.WeedInformationEndpointBasicAuthPassword;
			}
		}
	}
}
