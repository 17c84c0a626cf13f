/*
 * Cache of class-type items that checks and writes files by name, reads all items or those
 * matching Guids, clears itself, and holds and localizes weed information in memory.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories
{
    public interface IJsonFileCache<T> where T : class
    {

        Task<bool> DoesFileExist(string filename);
        Task<bool> WriteToFile(string filename, T item);
        Task<List<T>> ReadAllFromCache();
        /// <summary>
        /// Returns the concrete WeedInformation type, not T, whatever T is.
        /// </summary>
        WeedInformation.Dtos.WeedInformation ReadFromCacheById(string weedId);
        bool ClearCache();
        List<T> ReadFromCacheByIds(IEnumerable<Guid> guids);
        WeedInformation.Dtos.WeedInformation[] InMemoryWeeds { get; set; }
        Task<bool> LocalizeAllWeedsAsync(WeedInformation.Dtos.WeedInformation[] allWeeds, ISettingsManager settingsManager, bool skipWriteToCache);
    }
}
