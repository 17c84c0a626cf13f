using System;
using System.Threading;
using System.Threading.Tasks;
using RestSharp.Portable;
using RestSharp.Portable.Authenticators;
using RestSharp.Portable.HttpClient;

namespace BRIRIBEX.WEEDastic.Communication
{
    /// <summary>
    /// Base of the backend service clients: posts a request to <see cref="BaseUrl"/> with HTTP
    /// basic authentication and returns the deserialized response body.
    /// </summary>
    public abstract class ServiceClientBase : IServiceClientBase
    {
        public abstract string BaseUrl { get; }

        public abstract string BasicAuthUser { get; }

        public abstract string BasicAuthPassword { get; }

        [BRIRIBEX.WEEDastic.Testability.ExcludeFromCodeCoverage]
        protected async Task<T> Execute<T>(RestRequest request) where T : new()
        {
            var client = CreateClient();
            client.Timeout = TimeSpan.FromSeconds(10);

            try
            {
                return (await client.Execute<T>(request)).Data;
            }
            catch (Exception ex)
            {
                throw new Exception("Error retrieving response.  Check inner details for more info.", ex);
            }
        }

        [BRIRIBEX.WEEDastic.Testability.ExcludeFromCodeCoverage]
        protected async Task<T> Execute<T>(RestRequest request, CancellationToken token) where T : new()
        {
            var client = CreateClient();

            try
            {
                return (await client.Execute<T>(request, token).ConfigureAwait(true)).Data;
            }
            catch (Exception ex)
            {
                throw new Exception("Error retrieving response.  Check inner details for more info.", ex);
            }
        }

        private RestClient CreateClient()
        {
            return new RestClient
            {
                BaseUrl = new Uri(BaseUrl),
                Authenticator = new HttpBasicAuthenticator(BasicAuthUser, BasicAuthPassword)
            };
        }
    }
}
