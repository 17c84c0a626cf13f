// Stand-in for the phone's devices (part of the Android stand-in): the inputs the host sets from its options.
using System;
using System.Collections.Generic;

namespace Stubs.Android
{
    public static class DeviceSettings
    {
        private static string _dataDirectory;

        /// <summary>
        /// App storage root: as on Android, Environment.SpecialFolder.Personal is the app's files
        /// folder (on Linux .NET reads it from XDG_DOCUMENTS_DIR), and PCLStorage's local storage too.
        /// </summary>
        public static string DataDirectory
        {
            get { return _dataDirectory; }
            set
            {
                _dataDirectory = value;
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", value);
                Environment.SetEnvironmentVariable("WEEDASTIC_DATA", value);
            }
        }

        /// <summary>Image file the camera shows (preview frames and photos); null = no camera.</summary>
        public static string CameraImagePath;

        /// <summary>GPS fix; null = no fix.</summary>
        public static double? GpsLatitude, GpsLongitude;

        /// <summary>GPS switched on while it has no fix yet.</summary>
        public static bool GpsOnWithoutFix;

        /// <summary>Resting accelerometer reading (m/s^2).</summary>
        public static double AccelerationX, AccelerationY, AccelerationZ = 9.81;

        /// <summary>Permission names the user denies, e.g. "Camera", "Location".</summary>
        public static ISet<string> DeniedPermissions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static string PackageName = "com.briribex.weedastic";

        /// <summary>The app's Android resources folder (layout/, values/, drawable/); null = "Resources" beside the program.</summary>
        public static string ResourcesDirectory;

        public static int ScreenWidthPixels = 1080, ScreenHeightPixels = 1920;
        public static float Density = 3f;

        public static bool IsDenied(string permission) =>
            DeniedPermissions != null && DeniedPermissions.Contains(permission);
    }
}
