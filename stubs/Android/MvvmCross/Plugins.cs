// Stand-in for the Android adaptions of the MvvmCross Location and Accelerometer plug-ins and of Chance's
// UserInteraction plug-in: GPS and sensor read DeviceSettings; dialogs are Android AlertDialogs.
using System;
using System.Threading.Tasks;
using Android.App;
using Chance.MvvmCross.Plugins.UserInteraction;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Accelerometer;
using MvvmCross.Plugins.Location;
using Stubs.Android;

namespace MvvmCross.Plugins.Location.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.RegisterSingleton<IMvxLocationWatcher>(new MvxAndroidLocationWatcher());
    }

    /// <summary>
    /// The fix is DeviceSettings.GpsLatitude/GpsLongitude, checked on the MainLooper every second while started:
    /// a new fix is reported when it changes; no fix gives PositionUnavailable, a denied "Location" PermissionDenied.
    /// </summary>
    public class MvxAndroidLocationWatcher : MvxLocationWatcher
    {
        private int _generation;
        private (double, double)? _lastSent;
        private MvxLocationErrorCode? _lastError;

        public override MvxGeoLocation CurrentLocation => Started ? Read() : null;

        /// <summary>
        /// The options are not used: the check always repeats once a second and reports any change
        /// in the fix, whereas the real Android watcher passes the options' update interval and
        /// movement threshold to the platform's location service.
        /// </summary>
        protected override void PlatformSpecificStart(MvxLocationOptions options)
        {
            var generation = ++_generation;
            _lastSent = null;
            _lastError = null;
            void Check()
            {
                if (generation != _generation)
                    return;
                Poll();
                MainLooper.Instance.PostDelayed(Check, TimeSpan.FromSeconds(1));
            }

            MainLooper.Instance.Post(Check);
        }

        protected override void PlatformSpecificStop() => _generation++;

        private void Poll()
        {
            MvxLocationErrorCode? error = DeviceSettings.IsDenied("Location") ? MvxLocationErrorCode.PermissionDenied
                : DeviceSettings.GpsLatitude == null || DeviceSettings.GpsLongitude == null ? MvxLocationErrorCode.PositionUnavailable
                : (MvxLocationErrorCode?)null;
            if (error != null)
            {
                if (_lastError != error)
                    SendError(error.Value);
                _lastError = error;
                _lastSent = null;
                return;
            }

            _lastError = null;
            var fix = (DeviceSettings.GpsLatitude.Value, DeviceSettings.GpsLongitude.Value);
            if (_lastSent == fix)
                return;
            _lastSent = fix;
            SendLocation(Read());
        }

        private static MvxGeoLocation Read()
        {
            if (DeviceSettings.IsDenied("Location") || DeviceSettings.GpsLatitude == null || DeviceSettings.GpsLongitude == null)
                return null;
            // Accuracy is always 5 and Timestamp is the moment of reading, whereas the real
            // watcher takes both from the Android location fix.
            return new MvxGeoLocation
            {
                Coordinates = new MvxCoordinates
                {
                    Latitude = DeviceSettings.GpsLatitude.Value,
                    Longitude = DeviceSettings.GpsLongitude.Value,
                    Accuracy = 5
                },
                Timestamp = DateTimeOffset.Now
            };
        }
    }
}

namespace MvvmCross.Plugins.Accelerometer.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.RegisterSingleton<IMvxAccelerometer>(new MvxAndroidAccelerometer());
    }

    /// <summary>Reads DeviceSettings.AccelerationX/Y/Z (at rest: 0, 0, 9.81) while started.</summary>
    public class MvxAndroidAccelerometer : IMvxAccelerometer
    {
        public bool Started { get; private set; }

        /// <summary>
        /// A reading is built from DeviceSettings each time this is read, instead of being kept
        /// from the last sensor event as the real plug-in does.
        /// </summary>
        public MvxAccelerometerReading LastReading => Started
            ? new MvxAccelerometerReading { X = DeviceSettings.AccelerationX, Y = DeviceSettings.AccelerationY, Z = DeviceSettings.AccelerationZ }
            : null;

        public void Start() => Started = true;

        public void Stop() => Started = false;
    }
}

namespace Chance.MvvmCross.Plugins.UserInteraction.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.RegisterSingleton<IUserInteraction>(new UserInteraction());
    }

    /// <summary>AlertDialogs on the current activity, shown from the MainLooper; callbacks run when answered.</summary>
    public class UserInteraction : IUserInteraction
    {
        public void Alert(string message, Action done = null, string title = "", string okButton = "OK") =>
            MainLooper.Instance.Post(() =>
                new AlertDialog.Builder(Context)
                    .SetMessage(message)
                    .SetTitle(title)
                    .SetPositiveButton(okButton, (s, e) => done?.Invoke())
                    .SetOnCancelListener((s, e) => done?.Invoke())
                    .Show());

        public Task AlertAsync(string message, string title = "", string okButton = "OK")
        {
            var answered = new TaskCompletionSource<bool>();
            Alert(message, () => answered.TrySetResult(true), title, okButton);
            return answered.Task;
        }

        public void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel") =>
            Confirm(message, ok =>
            {
                if (ok)
                    okClicked?.Invoke();
            }, title, okButton, cancelButton);

        public Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel")
        {
            var answered = new TaskCompletionSource<bool>();
            Confirm(message, ok => answered.TrySetResult(ok), title, okButton, cancelButton);
            return answered.Task;
        }

        private static Android.Content.Context Context =>
            (Android.Content.Context)ActivityManager.Current ?? Xamarin.Forms.Forms.Context ?? ActivityManager.Application;

        private static void Confirm(string message, Action<bool> answer, string title, string okButton, string cancelButton) =>
            MainLooper.Instance.Post(() =>
                new AlertDialog.Builder(Context)
                    .SetMessage(message)
                    .SetTitle(title)
                    .SetPositiveButton(okButton, (s, e) => answer(true))
                    .SetNegativeButton(cancelButton, (s, e) => answer(false))
                    .SetOnCancelListener((s, e) => answer(false))
                    .Show());
    }
}
