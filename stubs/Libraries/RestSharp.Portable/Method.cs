// Stand-in for RestSharp.Portable (RestSharp.Portable.Method): the HTTP verbs a request can use.
namespace RestSharp.Portable
{
    public enum Method
    {
        GET,
        POST,
    }
}
