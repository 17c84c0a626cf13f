// Stand-in for RestSharp.Portable (RestSharp.Portable.RestRequest): a verb, headers and an optional
// JSON body, which RestSharp.Portable.HttpClient.RestClient sends to its BaseUrl.
using System;
using System.Collections.Generic;

namespace RestSharp.Portable
{
    public class RestRequest
    {
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();

        public RestRequest()
            : this(Method.GET)
        {
        }

        public RestRequest(Method method)
        {
            Method = method;
        }

        public Method Method { get; set; }

        internal IReadOnlyList<KeyValuePair<string, string>> Headers => _headers;

        internal bool HasJsonBody { get; private set; }

        internal object JsonBody { get; private set; }

        public RestRequest AddHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            _headers.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
            return this;
        }

        /// <summary>The object is serialized with Newtonsoft.Json (by its runtime type) when the request is sent.</summary>
        public RestRequest AddJsonBody(object obj)
        {
            JsonBody = obj;
            HasJsonBody = true;
            return this;
        }
    }
}
