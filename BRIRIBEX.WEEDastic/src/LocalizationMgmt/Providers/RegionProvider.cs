/*
 * Derives the app's region from the device's two-letter country code using GetRegionByString. The
 * device service is required and checked at construction.
 */
using System;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.Properties;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt.Providers
{
    public class RegionProvider : IRegionProvider
    {
        private readonly IDeviceService _deviceService;

        public RegionProvider(IDeviceService deviceService)
        {
            if (deviceService == null)
            {
                throw new ArgumentNullException("deviceService", "Device service must not be NULL.");
            }

            _deviceService = deviceService;
        }
        public Regions RegionBasedOnCulture()
        {
            return _deviceService.TwoLetterCountryCode.GetRegionByString();
        }

    }
}
