/*
 * Wraps an MvvmCross location watcher and republishes its fixes and errors as messenger messages.
 * The constructor checks its dependencies and starts watching at once, so any later
 * StartWatchingLocation call throws unless the watcher was stopped first. Start and stop are
 * queued to the UI thread on Android. On Windows the watcher starts directly with a 1 m movement
 * threshold, and on other platforms the start runs inline. OnLocation and OnError are the watcher
 * callbacks and publish only when the messenger has a subscriber. The position properties read
 * straight from the watcher, and TestCoordinates produces random points close to a fixed base
 * point.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.GeoLocation.Messages;
using MvvmCross.Plugins.Location;
using MvvmCross.Plugins.Messenger;
using Xamarin.Forms;
using System;

namespace BRIRIBEX.WEEDastic.GeoLocation.Services
{
    public class LocationService : ILocationService
    {
        private readonly IMvxLocationWatcher _watcher;
        private readonly IMvxMessenger _messenger;
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Used only by TestCoordinates and created once, so each read draws further values from
        /// the same sequence.
        /// </summary>
        private Random _randomCoordinate;

        [TraceAspect]
        public LocationService(IMvxLocationWatcher watcher, IMvxMessenger messenger, IDeviceService deviceService)
        {
            if (watcher == null)
                throw new ArgumentNullException("watcher", "Location watcher must not be NULL.");
            if (messenger == null)
                throw new ArgumentNullException("messenger", "Messenger must not be NULL.");
            if (deviceService == null)
                throw new ArgumentNullException("deviceService", "Device service must not be NULL.");

            this._watcher = watcher;
            this._messenger = messenger;
            this._deviceService = deviceService;
            _randomCoordinate = new Random();

            // Watching starts during construction, so a caller that also calls
            // StartWatchingLocation hits the double-start guard.
            StartWatchingLocation();
        }

        [TraceAspect]
        public virtual void StartWatchingLocation()
        {
            // This is checked synchronously. On Android the real start happens later, so two quick
            // calls can both pass this check; the inner check in startGPS then stops the second
            // one.
            if (_watcher.Started)
                throw new InvalidOperationException("Already watching location. Cannot start twice.");

            var startGPS = new Action(() =>
            {
                // This check is repeated because the action may run later on the main thread, when
                // the watcher might already have been started.
                if (!_watcher.Started)
                {
                    _watcher.Start(new MvxLocationOptions(), OnLocation, OnError);
                }
            });

            switch (_deviceService.OS)
            {
                case OsPlatforms.Android:
                    // BeginInvokeOnMainThread only queues the start, so IsWatchingLocation can
                    // still read false when this method returns.
                    Device.BeginInvokeOnMainThread(startGPS);
                    break;
                case OsPlatforms.Windows:
                    // The Windows branch starts directly with a 1 m movement threshold and skips
                    // the inner Started check that startGPS does.
                    var options = new MvxLocationOptions()
                    {
                        MovementThresholdInM = 1
                    };
                    _watcher.Start(options, OnLocation, OnError);
                    break;
                default:
                    startGPS();
                    break;
            }
        }

        [TraceAspect]
        public void StopWatchingLocation()
        {
            // This mirrors the start logic: on Android the stop is queued, and on every other
            // platform it runs inline.
            var stopGPS = new Action(() => _watcher.Stop());

            switch (_deviceService.OS)
            {
                case OsPlatforms.Android:
                    Device.BeginInvokeOnMainThread(stopGPS);
                    break;
                default:
                    stopGPS();
                    break;
            }
        }

        public bool IsWatchingLocation
        {
            get { return _watcher.Started; }
        }

        public MvxGeoLocation CurrentLocation
        {
            get { return _watcher.CurrentLocation; }
        }

        public MvxGeoLocation LastSeenLocation
        {
            get { return _watcher.LastSeenLocation; }
        }

        /// <summary>
        /// Reads location.Coordinates without a null check, so the watcher must pass a fix with
        /// coordinates.
        /// </summary>
        internal void OnLocation(MvxGeoLocation location)
        {
            var message = new LocationChangedMessage(this,
                location.Coordinates.Latitude,
                location.Coordinates.Longitude
                );
            // When no one subscribes, the fix is dropped rather than stored. The message above is
            // built either way.
            if (_messenger.HasSubscriptionsFor<LocationChangedMessage>())
            {
                _messenger.Publish<LocationChangedMessage>(message);
            }
        }

        internal void OnError(MvxLocationError error)
        {
            // Errors with no subscriber are dropped silently.
            if (_messenger.HasSubscriptionsFor<LocationErrorMessage>())
                _messenger.Publish(new LocationErrorMessage(this, error.Code.ToString()));
        }

        public MvxCoordinates TestCoordinates
        {
            get
            {
                // Each axis gets its own random sign, where a draw above 0.5 gives +1 and anything
                // else gives -1, and its own magnitude in [0, 1), divided by 1000. Offsets stay
                // strictly between -0.001 and 0.001 degrees. For example, draws of 0.4 and 0.25
                // give -0.00025.
                int sign = _randomCoordinate.NextDouble() > 0.5 ? 1 : -1;
                var latitudeOffset = ((_randomCoordinate.NextDouble() * sign)) / 1000;
                sign = _randomCoordinate.NextDouble() > 0.5 ? 1 : -1;
                var longitudeOffset = ((_randomCoordinate.NextDouble() * sign)) / 1000;
                return new MvxCoordinates()
                {
                    Latitude = 50.774655 + latitudeOffset,
                    Longitude = 7.276626 + longitudeOffset
                };
            }
        }

    }
}
