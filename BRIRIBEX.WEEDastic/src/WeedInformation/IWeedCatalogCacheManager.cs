/*
 * Updates the weed catalog cache asynchronously, exposing whether an update is required or
 * running, plus an AutoResetEvent.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.WeedInformation
{
    public interface IWeedCatalogCacheManager
    {
        Task UpdateWeedCatalogCacheAsync();
        bool IsUpdateRequired { get; }
        bool IsCacheUpdateInProgress { get; }
        AutoResetEvent AutoResetEvent { get; }
    }
}
