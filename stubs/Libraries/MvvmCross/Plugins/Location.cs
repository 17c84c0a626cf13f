// Stand-in for MvvmCross 5 Location plugin (MvvmCross.Plugins.Location): the watcher contract, its data types and a base for platform watchers.
using System;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Location
{
    /// <summary>
    /// This stub has only latitude, longitude and accuracy; the MvvmCross class also carries
    /// altitude, heading and speed, each with its accuracy.
    /// </summary>
    public class MvxCoordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Accuracy { get; set; }
    }

    public class MvxGeoLocation
    {
        public MvxGeoLocation()
        {
            Coordinates = new MvxCoordinates();
        }

        public MvxCoordinates Coordinates { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    /// <summary>
    /// This stub has only two codes; MvvmCross also defines ServiceUnavailable and Timeout.
    /// </summary>
    public enum MvxLocationErrorCode
    {
        PermissionDenied,
        PositionUnavailable
    }

    public class MvxLocationError
    {
        public MvxLocationError(MvxLocationErrorCode code)
        {
            Code = code;
        }

        public MvxLocationErrorCode Code { get; }
    }

    /// <summary>
    /// This stub has only the movement threshold; the MvvmCross options also set accuracy, the time
    /// between updates and a tracking mode.
    /// </summary>
    public class MvxLocationOptions
    {
        public int MovementThresholdInM { get; set; }
    }

    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);
        void Stop();
        bool Started { get; }
        MvxGeoLocation CurrentLocation { get; }
        MvxGeoLocation LastSeenLocation { get; }
    }

    /// <summary>
    /// Keeps the callbacks and the last fix; a platform watcher implements CurrentLocation and the
    /// two PlatformSpecific methods and reports through SendLocation / SendError.
    /// </summary>
    public abstract class MvxLocationWatcher : IMvxLocationWatcher
    {
        private readonly object _lock = new object();
        private Action<MvxGeoLocation> _locationCallback;
        private Action<MvxLocationError> _errorCallback;

        public bool Started { get; private set; }

        public abstract MvxGeoLocation CurrentLocation { get; }

        public MvxGeoLocation LastSeenLocation { get; private set; }

        public void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            lock (_lock)
            {
                if (Started)
                    throw new MvxException("The location watcher is already started");
                _locationCallback = success;
                _errorCallback = error;
                PlatformSpecificStart(options ?? new MvxLocationOptions());
                Started = true;
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (!Started)
                    return;
                PlatformSpecificStop();
                Started = false;
                _locationCallback = null;
                _errorCallback = null;
            }
        }

        protected abstract void PlatformSpecificStart(MvxLocationOptions options);

        protected abstract void PlatformSpecificStop();

        protected void SendLocation(MvxGeoLocation location)
        {
            LastSeenLocation = location;
            _locationCallback?.Invoke(location);
        }

        protected void SendError(MvxLocationErrorCode code)
        {
            _errorCallback?.Invoke(new MvxLocationError(code));
        }
    }

    /// <summary>Loads the platform adaption MvvmCross.Plugins.Location.{Platform}.Plugin, which registers the watcher.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
