// Stand-in for the device facts the app reads: Android.OS.Build, Android.Provider.Settings, Android.Locations'
// LocationManager, Java.Util.Locale and Java.Lang.Runtime.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Stubs.Android;

namespace Android.OS
{
    public static class Build
    {
        public static string Model => "Phone stand-in";

        public static class VERSION
        {
            public static string Release => "12";
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>android_id: 16 hex digits, the same for the same package and data folder.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(DeviceSettings.PackageName + "|" + DeviceSettings.DataDirectory));
                    return string.Concat(hash.Take(8).Select(b => b.ToString("x2")));
                }
            }
        }
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        /// <summary>Location is on when the host gave the phone a GPS fix or switched GPS on without one.</summary>
        public bool IsProviderEnabled(string provider) =>
            (provider == GpsProvider || provider == NetworkProvider)
            && (DeviceSettings.GpsOnWithoutFix || DeviceSettings.GpsLatitude != null && DeviceSettings.GpsLongitude != null);
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        private Locale(CultureInfo culture)
        {
            try
            {
                Country = culture.IsNeutralCulture || culture.Name.Length == 0 ? "" : new RegionInfo(culture.Name).TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                Country = "";
            }
        }

        public static Locale Default => new Locale(CultureInfo.CurrentCulture);

        public string Country { get; }
    }
}

namespace Java.Lang
{
    /// <summary>The app's heap: the limit of a typical phone, the use of this process's managed heap.</summary>
    public class Runtime : Object
    {
        private const long HeapLimit = 256L * 1024 * 1024;

        private Runtime()
        {
        }

        public static Runtime GetRuntime() => new Runtime();

        public long MaxMemory() => HeapLimit;

        public long TotalMemory() => System.Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false));

        public long FreeMemory() => System.Math.Max(0L, TotalMemory() - GC.GetTotalMemory(false));
    }
}
