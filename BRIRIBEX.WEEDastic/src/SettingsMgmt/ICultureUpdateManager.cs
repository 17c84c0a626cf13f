/*
 * Updates the language from a culture and sets the region, and asynchronously refreshes localized
 * app data when needed.
 */
using System.Globalization;
using System.Threading.Tasks;
using BRIRIBEX.App.Common.Entities;

namespace BRIRIBEX.WEEDastic.SettingsMgmt
{
    public interface ICultureUpdateManager
    {
        void UpdateLanguageBasedOnCulture(CultureInfo language);

        void UpdateRegion(Regions region);

        Task UpdateApplicationLocalizedDataIfNeeded();
    }
}
