/*
 * Localization contract with a settable culture, a resource manager, string lookup by key or enum
 * value, and asynchronous retrieval of string dictionaries.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt
{
    public interface ILocalizationManager
    {
        CultureInfo LocalizationCulture { get; set; }
        ResourceManager ResourceManager { get; }
        string GetLocalizedString(string key);
        string GetLocalizedString(System.Enum enumValue);
        /// <summary>
        /// onlyTermsOfUse defaults to false when omitted.
        /// </summary>
        Task<Dictionary<string, string>> GetLocalizedStringsAsync(bool onlyTermsOfUse = false);
        Dictionary<string, string> ParseLocalisationsToDictionary(string localisationsString, string dictionaryName);
    }
}
