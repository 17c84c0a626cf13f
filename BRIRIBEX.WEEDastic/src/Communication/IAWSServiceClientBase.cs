/*
 * Contract that exposes a base URL and basic-authentication credentials for a service client.
 */
namespace BRIRIBEX.WEEDastic.Communication
{
    public interface IAWSServiceClientBase
    {
        string BaseUrl { get; }
        string BasicAuthUser { get; }
        string BasicAuthPassword { get; }
    }
}
