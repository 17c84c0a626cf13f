/*
 * Caches weed information records as one JSON file each in a local storage folder named
 * WeedInformationCache, with the weed id string as the file name. Thumbnail bytes are stored
 * separately through the platform ISaveToStorage service under each thumbnail id. They are
 * stripped from the JSON on write and loaded back on read. LocalizeAllWeedsAsync rewrites weeds
 * into the current settings language from their localized data and, unless told to skip, stores
 * them through WriteToFile. Each method that touches files opens or creates the folder itself, so
 * no setup call is needed first, and ClearCache empties the cache by recreating that folder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using Newtonsoft.Json;
using PCLStorage;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Persistence.Repositories.JsonFileCache
{
    public class WeedInformationFileCache : IJsonFileCache<WeedInformation.Dtos.WeedInformation>
    {
        private JsonSerializer _jsonSerializer = new JsonSerializer();

        public WeedInformation.Dtos.WeedInformation[] InMemoryWeeds { get; set; }

        public async Task<bool> DoesFileExist(string filename)
        {
            // OpenIfExists creates the folder on first use and otherwise reuses it, so a missing
            // folder is created rather than reported.
            var folder = await FileSystem.Current.LocalStorage.CreateFolderAsync("WeedInformationCache", CreationCollisionOption.OpenIfExists).ConfigureAwait(false); ;
            var result = await folder.CheckExistsAsync(filename).ConfigureAwait(false);
            Trace.TraceInformation("result is "+result.ToString());
            // Only an existing file counts; a folder of that name or no entry at all yields false.
            if (result.Equals(ExistenceCheckResult.FileExists)) { return true; }
            return false;
        }

        /// <summary>
        /// ReplaceExisting overwrites any earlier file with the same name, so writing a weed again
        /// replaces its cached record.
        /// </summary>
        public async Task<bool> WriteToFile(string filename, WeedInformation.Dtos.WeedInformation item)
        {
          var folder = await FileSystem.Current.LocalStorage.CreateFolderAsync("WeedInformationCache", CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
          var file = await folder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting).ConfigureAwait(false);

          var clonedWeed = item.Clone();
          // Product recommendation URLs are cleared on the clone before serialising, so they are
          // never written to the JSON file.
          clonedWeed.ProductRecommendationUrls = null;

          // Store images in application storage and clear from Image byte[] within thumbnails to save data.
          if (clonedWeed.Thumbnails != null)
          {
            foreach (var thumbnail in clonedWeed.Thumbnails)
            {
              // Each thumbnail's bytes are saved under its id string, the same key both read
              // methods use to load them back, and the JSON keeps the thumbnail with Image null.
              DependencyService.Get<ISaveToStorage>().SaveToAppStorage(thumbnail.Id.ToString(), thumbnail.Image);
              thumbnail.Image = null;
            }
          }

          await file.WriteAllTextAsync(JsonConvert.SerializeObject(clonedWeed)).ConfigureAwait(false);

          // Returns true on completion; failures surface as exceptions from the awaited calls, not
          // as false.
          return true;
        }

        /// <summary>
        /// Deserialises every file in the folder, whatever its name, and restores thumbnail bytes;
        /// any error is traced and rethrown, so one unreadable file fails the whole read.
        /// </summary>
        public async Task<List<WeedInformation.Dtos.WeedInformation>> ReadAllFromCache()
        {
            var result = new List<WeedInformation.Dtos.WeedInformation>();

            try
            {
                var folder = await FileSystem.Current.LocalStorage.CreateFolderAsync("WeedInformationCache", CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
                var files = await folder.GetFilesAsync().ConfigureAwait(false);
                foreach (var file in files)
                {
                    var weed = JsonConvert.DeserializeObject<WeedInformation.Dtos.WeedInformation>(file.ReadAllTextAsync().Result);
                    // Retrieve thumbnails from app storage.
                    if (weed.Thumbnails != null)
                    {
                        // The index follows the foreach position so the loaded bytes go through
                        // the list indexer to the same thumbnail, looked up by the id key
                        // WriteToFile used.
                        var i = 0;
                        foreach (WeedImage thumb in weed.Thumbnails)
                        {
                            Trace.TraceInformation("img SizeCategory is " + thumb.SizeCategory);
                            var img = DependencyService.Get<ISaveToStorage>().LoadFromAppStorage(thumb.Id.ToString());
                            weed.Thumbnails[i].Image = img;
                            i++;
                        }
                    }
                    result.Add(weed);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to retrieve file from cache: " + e.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Synchronous lookup of the file named weedId; any exception is traced and the method
        /// returns what result held then, which is null unless deserialising had already succeeded.
        /// </summary>
        public WeedInformation.Dtos.WeedInformation ReadFromCacheById(string weedId)
        {
            WeedInformation.Dtos.WeedInformation result = null;
            try
            {
                // Blocks the calling thread until the folder has been created or opened.
                var folder = FileSystem.Current.LocalStorage.CreateFolderAsync("WeedInformationCache", CreationCollisionOption.OpenIfExists).GetAwaiter().GetResult();
                var file = folder.GetFileAsync(weedId).Result;
                result =  JsonConvert.DeserializeObject<WeedInformation.Dtos.WeedInformation>(file.ReadAllTextAsync().Result);
                // Retrieve thumbnails from app storage.
                if (result.Thumbnails != null)
                {
                    var i = 0;
                    foreach (WeedImage thumb in result.Thumbnails)
                    {
                        Trace.TraceInformation("img SizeCategory is " + thumb.SizeCategory);
                        var img = DependencyService.Get<ISaveToStorage>().LoadFromAppStorage(thumb.Id.ToString());
                        result.Thumbnails[i].Image = img;
                        i++;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to retrieve file from cache: " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// ReplaceExisting removes the folder with all cached JSON files and creates an empty one;
        /// thumbnail bytes in app storage are not touched here. Errors are traced and rethrown, so
        /// the method either returns true or throws.
        /// </summary>
        public bool ClearCache()
        {
            var result = true;
            try
            {
                FileSystem.Current.LocalStorage.CreateFolderAsync("WeedInformationCache", CreationCollisionOption.ReplaceExisting).Wait();
            }
            catch (Exception e)
            {
                result = false;
                Trace.TraceError("Failed to clear the cache: " + e.Message);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Looks each id up in order; because ReadFromCacheById returns null instead of throwing,
        /// an id without a readable file adds a null entry, so the list keeps the length of guids.
        /// A null guids argument is traced and rethrown.
        /// </summary>
        public List<WeedInformation.Dtos.WeedInformation> ReadFromCacheByIds(IEnumerable<Guid> guids)
        {
            var result = new List<WeedInformation.Dtos.WeedInformation>();
            try
            {
                foreach (var guid in guids)
                {
                    result.Add(ReadFromCacheById(guid.ToString()));
                }
                return result;
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to retrieve file from cache: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Changes each weed in place to the settings language and always returns true; an
        /// exception for one weed is traced and that weed is left as it is.
        /// </summary>
        public async Task<bool> LocalizeAllWeedsAsync(WeedInformation.Dtos.WeedInformation[] allWeeds, ISettingsManager settingsManager, bool skipWriteToCache)
        {
            var currentRegionLanguage = settingsManager.CurrentLanguage.Name;

            foreach (var weed in allWeeds)
            {
                try
                {
                    if (string.IsNullOrEmpty(weed.Language))
                    {
                        // A weed without a language is treated as being in this default before the
                        // comparison.
                        weed.Language = "DE";
                    }

                    // is the translation missing for the required language?
                    if (string.IsNullOrEmpty(currentRegionLanguage) || currentRegionLanguage.IsSameLanguageAs(weed.Language))
                    {
                        // The weed is already in the wanted language, or no language is set: when
                        // writing, only DateCached is refreshed before the file is rewritten; when
                        // skipping, the weed stays unchanged.
                        if (!skipWriteToCache)
                        {
                            weed.DateCached = DateTime.Now;
                            await WriteToFile(weed.Id.ToString(), weed);
                        }
                    }
                    else
                    {
                        // Takes the first localized entry matching the current language; a null
                        // LocalizedData throws here, lands in the catch and leaves the weed
                        // untranslated.
                        var localizedWeedInformation = weed.LocalizedData.Find(t => t.Language.IsSameLanguageAs(currentRegionLanguage));
                        // If we don't find the according translation, we write an empty
                        // language field into the weed
                        if (localizedWeedInformation == null)
                        {
                            // Leaves the weed with an empty language and moves on without writing,
                            // so its cached file keeps the earlier content.
                            weed.Language = string.Empty;
                            continue;
                        }
                        // Then we update the weed information with the new values
                        weed.EppoCode = localizedWeedInformation.EppoCode;
                        // Example: for a settings language other than the weed's with a matching
                        // entry, EPPO code, names, description, product URLs and Language come
                        // from that entry, and DateCached is set even when skipWriteToCache is
                        // true.
                        weed.LatinName = localizedWeedInformation.LatinName;
                        weed.Name = localizedWeedInformation.Name;
                        weed.Description = localizedWeedInformation.Description;
                        weed.Language = localizedWeedInformation.Language;
                        weed.ProductRecommendationUrls = localizedWeedInformation.ProductRecommendationUrls;
                        weed.DateCached = DateTime.Now;

                        if (!skipWriteToCache)
                        {
                            await WriteToFile(weed.Id.ToString(), weed);
                        }
                    }
                }
                catch (Exception)
                {
                    // Translation information missing or for the current culture, then don't translate
                    Trace.TraceInformation("Localized info was not found for current language or localized info array not loaded for the given weed " + weed.EppoCode);
                }
            }
            return true;
        }
    }
}
