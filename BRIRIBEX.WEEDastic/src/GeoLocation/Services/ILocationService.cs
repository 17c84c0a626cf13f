/*
 * Contract for starting and stopping location watching and for reading the current and last seen
 * MvvmCross geolocations.
 */
using MvvmCross.Plugins.Location;

namespace BRIRIBEX.WEEDastic.GeoLocation.Services
{
    public interface ILocationService
    {
        void StartWatchingLocation();
        void StopWatchingLocation();
        bool IsWatchingLocation { get; }
        MvxGeoLocation CurrentLocation { get; }
        MvxGeoLocation LastSeenLocation { get; }
    }
}
