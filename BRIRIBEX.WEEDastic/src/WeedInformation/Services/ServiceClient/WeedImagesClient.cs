/*
 * Posts a WeedImagesRequest as JSON to the weed images endpoint, asks for a JSON reply, and
 * returns the parsed WeedImagesResponse through ServiceClientBase.Execute. The endpoint URL and
 * basic-auth values are read from the configuration manager each time the overridden properties
 * are accessed.
 */
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Communication;
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using RestSharp.Portable;


namespace BRIRIBEX.WEEDastic.WeedInformation.Services.ServiceClient
{
	public class WeedImagesClient: ServiceClientBase, IWeedImagesClient
	{

		private IBackendConfigurationManager _configurationManager;

		public WeedImagesClient(IBackendConfigurationManager configurationManager)
		{
			if (configurationManager == null)
				throw new System.ArgumentNullException(nameof(configurationManager), "Configuration manager must not be NULL.");

			this._configurationManager = configurationManager;
		}

		[TraceAspect(ApplyToStateMachine = false)]
		public async Task<WeedImagesResponse> GetImagesAsync(WeedImagesRequest request)
		{
			// Built here rather than through ToRestRequest, but it comes out the same: a POST with
			// the request as its JSON body and no API version header.
			var restRequest = new RestRequest()
			{
				Method = Method.POST
			};

			restRequest.AddJsonBody(request);
			restRequest.AddHeader("Accept", "application/json");
			return await Execute<WeedImagesResponse>(restRequest);
		}

		public override string BaseUrl
		{
			get
			{
				return _configurationManager.WeedImagesEndpointUrl;
			}
		}

		public override string BasicAuthUser
		{
			get
			{
				// The user and password are read from the weed-information settings; only the base
				// URL is specific to images.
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
