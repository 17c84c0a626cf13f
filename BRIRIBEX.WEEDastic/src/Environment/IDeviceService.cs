using System.Collections.Generic;
using System.Globalization;

namespace BRIRIBEX.WEEDastic.Environment
{
    /// <summary>
    /// Defines the contract for device service.
    /// </summary>
    public interface IDeviceService
    {
        /// <summary>
        /// Gets the platform the app is running on.
        /// </summary>
        OsPlatforms OS { get; }

        /// <summary>
        /// Gets the device model.
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Gets the OS version.
        /// </summary>
        string OSVersion { get; }

        /// <summary>
        /// Gets the device ID.
        /// </summary>
        string DeviceID { get; }

        /// <summary>
        /// State, whether the GPS is available, disabled or enabled.
        /// </summary>
        GpsAvailabilityStates GpsAvailability { get; }

        /// <summary>
        /// Flag - returns whether the device supports showing GPS settings or not.
        /// </summary>
        bool CanShowGpsSystemSettings { get; }

        /// <summary>
        /// Shows GPS system settings.
        /// </summary>
        void ShowGpsSystemSettings();

        /// <summary>
        /// Gets current device culture.
        /// </summary>
        /// <returns>Current device culture.</returns>
        CultureInfo GetCurrentDeviceCulture();

        /// <summary>
        /// Gets the 2 characters filled with the country code. (-> DE, AU ...)
        /// </summary>
        string TwoLetterCountryCode { get; }

        /// <summary>
        /// Gets available culture suppored by device.
        /// </summary>
        /// <returns>Available culture suppored by device.</returns>
        IEnumerable<CultureInfo> GetAvailableCultures();

        /// <summary>
        /// Opens the given URI through the platform.
        /// </summary>
        void OpenUri(System.Uri uri);

        /// <summary>
        /// Get and count of the device available memory
        /// </summary>
        long GetTotalMemory { get; }

        /// <summary>
        /// Gets the device threshold memory.
        /// </summary>
        /// <value>The threshold memory.</value>
        long GetThresholdMemory { get; }

        /// <summary>
        /// Gets the device available memory.
        /// </summary>
        /// <value>The available memory.</value>
        long GetAvailableMemory { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is low memory.
        /// </summary>
        /// <value><c>true</c> if this instance is low memory; otherwise, <c>false</c>.</value>
        bool IsLowMemory { get; }
        /// <summary>
        /// Calls the low memory warning.
        /// </summary>
        void LowMemoryWarning();

        /// <summary>
        /// Gets the maximum number of images that can be kept in memory.
        /// </summary>
        /// <value>The maximum images in memory.</value>
        int MaximumImagesInMemory { get; }
    }
}
