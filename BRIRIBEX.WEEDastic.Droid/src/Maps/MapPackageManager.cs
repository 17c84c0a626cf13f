/*
 * Wraps a package manager for offline map regions stored under the app's maps path. It turns
 * server and local package lists into MapRegion lists and starts downloads, removals, pauses and
 * resumes by package id. Every public operation first runs InitializePackageManager, which
 * refreshes a stale server list and starts the manager once. A shared PackageMapListener carries
 * list-download results back into a task that GetAllOfflineMaps awaits, and forwards per-package
 * status to the DownloadPackageStatus action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenbeto.PackageManager;
using BRIRIBEX.WEEDastic.Map.Service;
using BRIRIBEX.WEEDastic.IO;

namespace BRIRIBEX.WEEDastic.Maps
{
    public class MapPackageManager : IMapPackageManager
    {
        #region Fields

        private readonly IFileManager _fileManager;
        /// <summary>
        /// Name of the ZENBETO package source that offline regions are downloaded from.
        /// </summary>
        private static string OFFLINE_MAPS_PACKAGEMANAGER_SOURCE = "nutiteq.osm";
        private bool _isPackageManagerInitialized;
        private ZenbetoPackageManager _packageManager;
        private readonly PackageMapListener _packageManagerListener;
        /// <summary>
        /// Filled by the first GetAllOfflineMaps call whose server list is not null, then returned
        /// for any language argument.
        /// </summary>
        private List<MapRegion> _mapRegions;
        /// <summary>
        /// Completes with true or false when the list download succeeds or fails. It stays null
        /// when no refresh was started.
        /// </summary>
        private Task<bool> _packageListDownload;

        #endregion
        #region Properties

        public ZenbetoPackageManager PackageManager => _packageManager;
        public Action<DownloadPackageStatus, string, int> DownloadPackageStatus
        {
            get
            {
                return _downloadPackageStatus;
            }
            set
            {
                _downloadPackageStatus = value;
                // Pushed to the listener on every set, because the listener is what the package
                // manager calls with status changes.
                _packageManagerListener.DownloadPackageStatus = DownloadPackageStatus;
            }
        }

        private Action<DownloadPackageStatus, string, int> _downloadPackageStatus;
        #endregion


        public MapPackageManager(IFileManager fileManager)
        {
            _fileManager = fileManager;

            var pathToMaps = _fileManager.GetPathToMaps();
            _packageManager = new ZenbetoPackageManager(OFFLINE_MAPS_PACKAGEMANAGER_SOURCE, pathToMaps);
            // Attached here, before InitializePackageManager can start a list download, so the
            // listener receives the list result.
            _packageManager.PackageManagerListener = _packageManagerListener = new PackageMapListener();
        }

        #region Methods
        public async Task<List<MapRegion>> GetAllOfflineMaps(string language)
        {
            //Caching if offline maps was loaded.
            if (_mapRegions != null)
                return _mapRegions;

            if (!_isPackageManagerInitialized)
            {
                await InitializePackageManager();
            }

            // Set only when a refresh began. Waiting here keeps ServerPackages from being read
            // mid-download, and a failed download still completes the task with false, so this
            // does not hang.
            if (_packageListDownload != null)
            {
                await _packageListDownload;
            }

            var list = _packageManager.ServerPackages;
            
            if (list != null)
            {
                // One language is chosen for all packages. GetNames may yield nothing, which
                // leaves Name null.
                var mapLanguage = GetSupportedLanguage(language);
                var mapRegions = new List<MapRegion>();
                foreach (var item in list)
                {
                    if (item.Name != null)
                    {
                        var name = item.GetNames(mapLanguage).FirstOrDefault();
                        // Size / 1000000 truncates, so a size of 45,600,000 gives 45.
                        mapRegions.Add(new MapRegion
                        {
                            Id = item.PackageId
                            ,Name = name
                            ,Version = item.Version
                            ,Size = (int)(item.Size/ 1000000)
                        });
                    }
                }
                _mapRegions = mapRegions;
                return mapRegions;
            }
            // A null server list returns null and leaves the cache empty, so the next call tries
            // again.
            return null;
        }

        public async Task<PackageInfoVector> GetLocalPackages()
        {
            if (!_isPackageManagerInitialized)
            {
                await InitializePackageManager();
            }

            return _packageManager.LocalPackages;
        }

        public async Task<List<MapRegion>> GetLocalMaps()
        {
            if (!_isPackageManagerInitialized)
            {
                await InitializePackageManager();
            }

            var list = _packageManager.LocalPackages;
            if (list != null)
            {
                var mapRegions = new List<MapRegion>();
                foreach (var item in list)
                {
                    if (item.Name != null)
                    {
                        // Unlike GetAllOfflineMaps, names here come from item.Name with no
                        // language choice, and the result is not cached.
                        mapRegions.Add(new MapRegion { Id = item.PackageId, Name = item.Name, Version = item.Version, Size = (int)(item.Size / 1000000) });
                    }
                }
                return mapRegions;
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the package is already local in the listed version; false means a
        /// download (or refresh) was just started.
        /// </summary>
        public async Task<bool> DownloadPackage(string packageId)
        {
            if (!_isPackageManagerInitialized)
            {
                await InitializePackageManager();
            }

            // Check if there is already downloaded package, in the listed version
            var alreadyDownloadedPackage = _packageManager.GetLocalPackage(packageId);
            // A download starts when nothing is local, or when the server lists this id with
            // another version. For example, local version 3 against server version 4 starts a
            // download and returns false. With no server entry for the id, the local package
            // counts as current.
            if (alreadyDownloadedPackage == null
                || _packageManager.ServerPackages.Any(p => p.PackageId == packageId && p.Version != alreadyDownloadedPackage.Version))
            {
                // Start the package download
                _packageManager.StartPackageDownload(packageId);
                return false;
            }

            return true;
        }

        public async Task DeletePackage(string packageId)
        {
            if (!_isPackageManagerInitialized)
            {
                await InitializePackageManager();
            }
            _packageManager.StartPackageRemove(packageId);
        }

        public async Task PauseDownloadingPackage(string packageId)
        {
            if (!_isPackageManagerInitialized)
            {
                await InitializePackageManager();
            }

            // Pausing and resuming both go through priority: -1 here and 0 in
            // ContinueDownloadingPackage.
            _packageManager.SetPackagePriority(packageId, -1);
        }

        public async Task ContinueDownloadingPackage(string packageId)
        {
            if (!_isPackageManagerInitialized)
            {
                await InitializePackageManager();
            }

            _packageManager.SetPackagePriority(packageId, 0);
        }

        /// <summary>
        /// It contains no await, so it runs to completion before returning, and awaiting callers
        /// continue at once.
        /// </summary>
        public async Task InitializePackageManager()
        {
            if (_isPackageManagerInitialized)
            {
                return;
            }
            
            // The list is refreshed only when its age exceeds 24 * 3600 = 86400. A younger list is
            // used as is.
            if (_packageManager.ServerPackageListAge > 24 * 3600 )
            {
                // GetAllOfflineMaps waits for this download, so the first list it gives is not empty.
                var downloaded = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                // RunContinuationsAsynchronously keeps GetAllOfflineMaps' continuation off the
                // listener's callback thread.
                _packageListDownload = downloaded.Task;
                // TrySetResult is used because the listener keeps these actions and may call them
                // again on later list updates, after the task has finished.
                _packageManagerListener.StartPackageListDownloadListener(() => downloaded.TrySetResult(true), () => downloaded.TrySetResult(false));
                _packageManager.StartPackageListDownload();

                //Start package manager. This is reguired to do package operations
                _packageManager.Start();
            }

            if (!_isPackageManagerInitialized)
            {
                _packageManager.Start();
                _isPackageManagerInitialized = true;
            }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Get search locale from application language.
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        private string GetSupportedLanguage(string language)
        {
            if (language == null || language.Length < 2)
            {   return "en";}

            // Only the first two letters count, lowercased. "de-AT" gives "de", and "pt-BR" falls
            // to the default "en".
            switch (language.Substring(0, 2).ToLower())
            {
                case "en":
                    return "en";
                case "de":
                    return "de";
                case "fr":
                    return "fr";
                case "et":
                    return "et";
                case "es":
                    return "es";
                case "ru":
                    return "ru";
                case "it":
                    return "it";
                case "zh":
                    return "zh";
                default:
                    return "en";
            }
        }
        #endregion
    }
}
