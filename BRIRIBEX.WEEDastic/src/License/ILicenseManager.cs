/*
 * Supplies the map license as a string through one call.
 */
namespace BRIRIBEX.WEEDastic.License
{
    public interface ILicenseManager
    {
        string GetMapLicense();
    }
}
