/*
 * Four map view levels: Continent, Country, CountryOneMap and CountryInfo.
 */
namespace BRIRIBEX.WEEDastic.Map.UI.ViewModels
{
    public enum MapViewType
    {
        Continent,
        Country,
        CountryOneMap,
        CountryInfo
    }
}
