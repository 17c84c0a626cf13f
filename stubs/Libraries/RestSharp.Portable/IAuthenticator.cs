// Stand-in for RestSharp.Portable (RestSharp.Portable.IAuthenticator): adds credentials to an
// outgoing HTTP message.
using System.Net.Http;

namespace RestSharp.Portable
{
    public interface IAuthenticator
    {
        void Authenticate(HttpRequestMessage message);
    }
}
