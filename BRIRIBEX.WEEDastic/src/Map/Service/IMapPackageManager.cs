/*
 * Map package contract that lists offline regions by language or local regions, downloads,
 * deletes, pauses or resumes a package by id, and reports through a settable callback taking a
 * status, a string and an int.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.Map.Service
{
    public interface IMapPackageManager
    {
        Task<List<MapRegion>> GetAllOfflineMaps(string language);
        Task<List<MapRegion>> GetLocalMaps();
        Task<bool> DownloadPackage(string packageId);
        Task DeletePackage(string packageId);
        Task PauseDownloadingPackage(string packageId);
        Task ContinueDownloadingPackage(string packageId);
        Action<DownloadPackageStatus, string, int> DownloadPackageStatus { get; set; }
    }
}
