/*
 * Hands the map library a fixed license key string through ILicenseManager.
 */
namespace BRIRIBEX.WEEDastic.License
{
    public class LicenseManager : ILicenseManager
    {
        public string GetMapLicense()
        {
            return "YOUR_ZENBETO_LICENSE_KEY";
        }
    }
}
