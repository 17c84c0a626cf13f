// Stand-in for RestSharp.Portable (RestSharp.Portable.Authenticators.HttpBasicAuthenticator): sends
// "Authorization: Basic base64(user:password)" with every request.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace RestSharp.Portable.Authenticators
{
    public class HttpBasicAuthenticator : IAuthenticator
    {
        private readonly string _username;
        private readonly string _password;

        public HttpBasicAuthenticator(string username, string password)
        {
            _username = username ?? string.Empty;
            _password = password ?? string.Empty;
        }

        public void Authenticate(HttpRequestMessage message)
        {
            var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(_username + ":" + _password));
            message.Headers.Authorization = new AuthenticationHeaderValue("Basic", token);
        }
    }
}
