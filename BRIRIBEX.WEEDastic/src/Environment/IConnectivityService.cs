using Plugin.Connectivity.Abstractions;

namespace BRIRIBEX.WEEDastic.Environment
{
    /// <summary>
    /// Defines the contract for network connectivity service.
    /// </summary>
    public interface IConnectivityService
    {
        /// <summary>
        /// Gets the current connectivity info.
        /// </summary>
        /// <returns>Current connectivity info.</returns>
        IConnectivity GetCurrentConnectivity();
    }
}
