namespace BRIRIBEX.WEEDastic.Communication
{
    /// <summary>
    /// Defines the contract for the REST client class.
    /// </summary>
    public interface IServiceClientBase
    {
        /// <summary>
        /// Every REST client supplies its endpoint and basic-auth credentials.
        /// </summary>
        string BaseUrl { get; }
        string BasicAuthUser { get; }
        string BasicAuthPassword { get; }
    }
}
