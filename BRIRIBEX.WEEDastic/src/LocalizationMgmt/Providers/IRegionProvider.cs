/*
 * Returns a Regions value chosen by culture through one method.
 */
using BRIRIBEX.App.Common.Entities;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt.Providers
{
    public interface IRegionProvider
    {
        Regions RegionBasedOnCulture();
    }
}
