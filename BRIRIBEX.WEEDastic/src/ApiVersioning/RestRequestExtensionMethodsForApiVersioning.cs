/*
 * Extension that adds an API version header to a RestSharp request and returns the same request,
 * so calls can be chained.
 */
using System;
using System.Runtime.CompilerServices;
using BRIRIBEX.WEEDastic.Properties;
using Newtonsoft.Json;
using RestSharp.Portable;

namespace BRIRIBEX.WEEDastic.ApiVersioning
{
    public static class RestRequestExtensionMethodsForApiVersioning
    {
        public static RestRequest AddApiVersionHeader(this RestRequest request, int apiVersion)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request", "Request must not be NULL.");
            }

            // Zero passes and only negative versions are rejected. The header carries the number
            // as text, e.g. 3 becomes "3".
            if (apiVersion < 0)
            {
                throw new ArgumentOutOfRangeException("apiVersion", "API version must be positive.");
            }

            request.AddHeader("api-version", apiVersion.ToString());
            return request;
        }
    }
}
