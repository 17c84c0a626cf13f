/*
 * Answers the shared code's questions about the Android device by querying Android services and
 * the Java runtime on each access, so GPS state and free memory are current at every read. Memory
 * figures come from the runtime's heap limit. The culture and the country code fall back to the
 * languages the app supports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Environment.Droid
{
    /// <summary>
    /// Information about the Android device.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        /// <summary>
        /// The languages the app has texts for; the first is the fallback.
        /// </summary>
        private static readonly CultureInfo[] AvailableCultures = { new CultureInfo("en-US"), new CultureInfo("de-DE") };

        /// <summary>
        /// Each photo is budgeted 32 MiB. With a 256 MiB heap limit MaximumImagesInMemory gives 8;
        /// with 512 MiB it is capped at 10; below 32 MiB it stays at 1.
        /// </summary>
        private const long MemoryPerImageInMemory = 32 * 1024 * 1024;

        public OsPlatforms OS => OsPlatforms.Android;

        public string Model => Build.Model;

        public string OSVersion => "Android " + Build.VERSION.Release;

        public string DeviceID => Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);

        public GpsAvailabilityStates GpsAvailability
        {
            get
            {
                var locationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
                return locationManager.IsProviderEnabled(LocationManager.GpsProvider) ? GpsAvailabilityStates.Enabled : GpsAvailabilityStates.Disabled;
            }
        }

        public bool CanShowGpsSystemSettings => true;

        public void ShowGpsSystemSettings()
        {
            var intent = new Intent(Settings.ActionLocationSourceSettings);
            // Starting an activity from the application context rather than from an activity
            // requires the new-task flag.
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }

        /// <summary>
        /// The device's language when the app has texts for it, else the fallback language.
        /// </summary>
        public CultureInfo GetCurrentDeviceCulture()
        {
            var deviceCulture = CultureInfo.CurrentUICulture;
            // An exact name match wins first, then the same language: de-AT yields de-DE, and
            // fr-FR yields the en-US fallback.
            return AvailableCultures.FirstOrDefault(c => c.Name == deviceCulture.Name)
                   ?? AvailableCultures.FirstOrDefault(c => c.TwoLetterISOLanguageName == deviceCulture.TwoLetterISOLanguageName)
                   ?? AvailableCultures[0];
        }

        public string TwoLetterCountryCode
        {
            get
            {
                var country = Java.Util.Locale.Default.Country;
                // Every available culture name is a language-country pair such as de-DE, so
                // Substring(3) yields DE.
                return string.IsNullOrEmpty(country) ? GetCurrentDeviceCulture().Name.Substring(3) : country;
            }
        }

        public IEnumerable<CultureInfo> GetAvailableCultures()
        {
            return AvailableCultures;
        }

        public void OpenUri(Uri uri)
        {
            Device.OpenUri(uri);
        }

        public long GetTotalMemory => Java.Lang.Runtime.GetRuntime().MaxMemory();

        public long GetThresholdMemory => GetTotalMemory / 8;

        public long GetAvailableMemory
        {
            get
            {
                var runtime = Java.Lang.Runtime.GetRuntime();
                // Heap limit minus used heap, where used is allocated minus free: a 256 MiB limit
                // with 100 MiB allocated and 20 MiB free leaves 176 MiB.
                return runtime.MaxMemory() - (runtime.TotalMemory() - runtime.FreeMemory());
            }
        }

        /// <summary>
        /// Memory counts as low below an eighth of the heap limit, for example 32 MiB of a 256 MiB
        /// limit.
        /// </summary>
        public bool IsLowMemory => GetAvailableMemory < GetThresholdMemory;

        public void LowMemoryWarning()
        {
            BRIRIBEX.WEEDastic.Diagnostics.Trace.TraceWarning("Low memory: " + GetAvailableMemory + " bytes available.");
        }

        /// <summary>
        /// How many photos a session may hold, from the memory the app may use.
        /// </summary>
        public int MaximumImagesInMemory => (int)Math.Max(1, Math.Min(10, GetTotalMemory / MemoryPerImageInMemory));
    }
}
