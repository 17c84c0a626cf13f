// Stand-in for RestSharp.Portable (IRestResponse, IRestResponse<T>): the answer to a RestRequest.
using System;
using System.Net;

namespace RestSharp.Portable
{
    public interface IRestResponse
    {
        RestRequest Request { get; }

        Uri ResponseUri { get; }

        HttpStatusCode StatusCode { get; }

        string StatusDescription { get; }

        /// <summary>True for a 2xx status.</summary>
        bool IsSuccess { get; }

        string ContentType { get; }

        byte[] RawBytes { get; }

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
        public RestRequest Request { get; set; }

        public Uri ResponseUri { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        public string StatusDescription { get; set; }

        public bool IsSuccess => (int)StatusCode >= 200 && (int)StatusCode <= 299;

        public string ContentType { get; set; }

        public byte[] RawBytes { get; set; }

        public string Content { get; set; }

        public T Data { get; set; }
    }
}
