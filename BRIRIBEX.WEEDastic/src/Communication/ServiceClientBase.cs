using System.Threading;
using System.Threading.Tasks;
using RestSharp.Portable;

namespace BRIRIBEX.WEEDastic.Communication
{
    /// <summary>
    /// Base of the backend service clients: posts a request to the base URL with HTTP basic
    /// authentication, as <see cref="AWSServiceClientBase"/> does, and returns the deserialized
    /// response body.
    /// </summary>
    public abstract class ServiceClientBase : AWSServiceClientBase, IServiceClientBase
    {
        [BRIRIBEX.WEEDastic.Testability.ExcludeFromCodeCoverage]
        protected new async Task<T> Execute<T>(RestRequest request) where T : new()
        {
            return ((IRestResponse<T>)await base.Execute<T>(request)).Data;
        }

        [BRIRIBEX.WEEDastic.Testability.ExcludeFromCodeCoverage]
        protected new async Task<T> Execute<T>(RestRequest request, CancellationToken token) where T : new()
        {
            return ((IRestResponse<T>)await base.Execute<T>(request, token).ConfigureAwait(true)).Data;
        }
    }
}
