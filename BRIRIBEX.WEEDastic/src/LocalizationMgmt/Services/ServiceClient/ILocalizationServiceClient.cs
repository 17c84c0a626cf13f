/*
 * Gets localized strings for a culture string, asynchronously by download or synchronously from a
 * file.
 */
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt.Services.ServiceClient
{
    public interface ILocalizationServiceClient
    {
        Task<string> ExecuteLocalizedStringsDownloadRequestAsync(string cultureString, bool onlyTermsOfUse = false);
        string GetDynamicLocalisationsFromFile(string cultureString);
    }
}
