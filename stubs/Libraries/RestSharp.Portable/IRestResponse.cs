// Stand-in for RestSharp.Portable (IRestResponse, IRestResponse<T>): the answer to a RestRequest.
using System.Net;

namespace RestSharp.Portable
{
    public interface IRestResponse
    {
        HttpStatusCode StatusCode { get; }

        /// <summary>The body decoded as text (charset of the response, UTF-8 by default).</summary>
        string Content { get; }
    }

    public interface IRestResponse<T> : IRestResponse
    {
        /// <summary>The body deserialized from JSON with Newtonsoft.Json.</summary>
        T Data { get; }
    }

    internal class RestResponse<T> : IRestResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }

        public string Content { get; set; }

        public T Data { get; set; }
    }
}
