/*
 * Abstract base for clients that send RestSharp requests to a single service. Derived classes
 * supply the base URL and basic-auth credentials, and each Execute call builds a fresh client from
 * them. Any failure during execution is rethrown as a general Exception whose InnerException holds
 * the original.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Properties;
using RestSharp.Portable;
using RestSharp.Portable.Authenticators;
using RestSharp.Portable.HttpClient;

namespace BRIRIBEX.WEEDastic.Communication
{
    public abstract class AWSServiceClientBase : IAWSServiceClientBase
    {

        public abstract string BaseUrl { get; }

        public abstract string BasicAuthUser { get; }

        public abstract string BasicAuthPassword { get; }

        [BRIRIBEX.WEEDastic.Testability.ExcludeFromCodeCoverage]
        protected async Task<IRestResponse> Execute<T>(RestRequest request) where T : new()
        {
            // A new client per call means the abstract properties are read again on every request.
            // BaseUrl must be an absolute URI, or the Uri constructor throws before the try block.
            var client = new RestClient();
            client.BaseUrl = new Uri(BaseUrl);
            client.Timeout = TimeSpan.FromSeconds(10);
            client.Authenticator = new HttpBasicAuthenticator(BasicAuthUser, BasicAuthPassword);
                
            try
            {
                return await client.Execute<T>(request);
            }
            catch (Exception ex)
            {
                throw new Exception("Error retrieving response.  Check inner details for more info.", ex);
            }
        }

        [BRIRIBEX.WEEDastic.Testability.ExcludeFromCodeCoverage]
        protected async Task<IRestResponse> Execute<T>(RestRequest request, CancellationToken token) where T : new()
        {
            // Unlike the overload above, this one sets no 10-second timeout and resumes on the
            // captured context. A cancellation is caught and wrapped like any other failure.
            var client = new RestClient();
            client.BaseUrl = new Uri(BaseUrl);
            client.Authenticator = new HttpBasicAuthenticator(BasicAuthUser, BasicAuthPassword);

            try
            {
                return await client.Execute<T>(request, token).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                throw new Exception("Error retrieving response.  Check inner details for more info.", ex);
            }
        }
    }
}
