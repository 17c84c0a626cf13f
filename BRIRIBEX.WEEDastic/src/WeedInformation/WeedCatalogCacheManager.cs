/*
 * Keeps the full weed catalog cache current. UpdateWeedCatalogCacheAsync clears the JSON file
 * cache, fetches every weed for the current language, localizes them, keeps them in memory and
 * records the cache date in settings. A flag guarded by one lock stops updates from overlapping.
 * IsUpdateRequired is false while an update runs; otherwise it is true when no in-memory list
 * exists or the cache date is over seven days old. AutoResetEvent stays unsignaled during an
 * update and is set when it ends, whether it succeeded or failed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedInformation.Services.ServiceClient;
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.WeedInformation
{
    public class WeedCatalogCacheManager : IWeedCatalogCacheManager
    {
        private readonly ISettingsManager _settingsManager;
        private readonly IWeedInformationClient _weedInformationClient;
        private readonly IJsonFileCache<Dtos.WeedInformation> _weedInformationCache;

        /// <summary>
        /// True from the moment an update claims the lock until its finally block; it is read and
        /// written only under _cacheUpdateLock.
        /// </summary>
        private bool _isCacheUpdateInProgress;
        private readonly object _cacheUpdateLock = new object();

        /// <summary>
        /// Starts signaled, so a wait before any update returns at once; each update replaces it
        /// with an unsignaled instance and sets it in the finally block.
        /// </summary>
        public AutoResetEvent AutoResetEvent { get; private set; }

        public WeedCatalogCacheManager([NotNull] ISettingsManager settingsManager,
            [NotNull] IWeedInformationClient weedInformationClient,
            [NotNull] IJsonFileCache<Dtos.WeedInformation> weedInformationCache, [NotNull] IMvxMessenger mvxMessenger)

        {
            if (settingsManager == null)
            {
                throw new ArgumentNullException("settingsManager");
            }

            if (weedInformationClient == null)
            {
                throw new ArgumentNullException("weedInformationClient");
            }

            if (weedInformationCache == null)
            {
                throw new ArgumentNullException("weedInformationCache");
            }

            if (mvxMessenger == null)
            {
                throw new ArgumentNullException("mvxMessenger");
            }

            _settingsManager = settingsManager;
            _weedInformationClient = weedInformationClient;
            _weedInformationCache = weedInformationCache;
            AutoResetEvent = new AutoResetEvent(initialState: true);
        }

        public async Task UpdateWeedCatalogCacheAsync()
        {
            
            // A second call while an update runs returns immediately instead of waiting for that
            // update. The check and the set share one lock, so two callers cannot both start.
            lock (_cacheUpdateLock)
            {
                if (_isCacheUpdateInProgress)
                {
                    return;
                }

                _isCacheUpdateInProgress = true;
            }

            try
            {
                lock (_cacheUpdateLock)
                {
                    _isCacheUpdateInProgress = true;
                    // The event is replaced, not reset, so waiting code gets the unsignaled
                    // instance only if it reads AutoResetEvent after this point.
                    AutoResetEvent = new AutoResetEvent(false);
                }

                // The file cache is emptied before the fetch, so if the request fails nothing old
                // remains in it.
                _weedInformationCache.ClearCache();

                var request = new WeedInformationRequestV2
                {
                    WeedIds = null, // Get all weeds.
                    CountryCode = _settingsManager.CurrentLanguage.Name.ToCanonicalLanguageCode()
                };

                var response = await _weedInformationClient.GetInformationAsync(request);
                var allWeeds = response.Weeds;

                await
                    _weedInformationCache.LocalizeAllWeedsAsync(response.Weeds, _settingsManager,
                        skipWriteToCache: false);

                // The in-memory list and then the cache date are set only after fetch and
                // localization succeed; any earlier exception goes to the catch, which resets
                // both.
                _weedInformationCache.InMemoryWeeds = allWeeds;

                _settingsManager.FullWeedCatalogueCacheDate = DateTime.Now;
                await _settingsManager.SaveAsync();
            }
// ReSharper disable once CatchAllClause
            catch (Exception ex)
            {
                Trace.TraceInformation($"Timeout while updating weed catalog cache: {ex}");
                // A null list with a MinValue date makes IsUpdateRequired return true on the next
                // check, so a failed update is tried again.
                _weedInformationCache.InMemoryWeeds = null;
                _settingsManager.FullWeedCatalogueCacheDate = DateTime.MinValue;
            }
            finally
            {
                lock (_cacheUpdateLock)
                {
                    _isCacheUpdateInProgress = false;
                    AutoResetEvent.Set();
                }
            }
        }

        public bool IsUpdateRequired
        {
            get
            {
                lock (_cacheUpdateLock)
                {
                    if (_isCacheUpdateInProgress)
                    {
                        return false;
                    }
                }

                if (_weedInformationCache.InMemoryWeeds == null)
                {
                    return true;
                }

                // Example: a cache date of day 1 at 10:00 stays current through day 8 at 10:00 and
                // needs an update after that.
                return DateTime.Now > _settingsManager.FullWeedCatalogueCacheDate.AddDays(7);
            }
        }

        public bool IsCacheUpdateInProgress
        {
            get
            {
                lock (_cacheUpdateLock)
                {
                    return _isCacheUpdateInProgress;
                }
            }
        }
    }
}
