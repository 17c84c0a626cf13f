/*
 * Identifies one version of a localized legal text by its language code and a SHA-1 hash of the
 * text, so that stored and current acceptances can be compared.
 */
using System;
using System.Globalization;
using BRIRIBEX.WEEDastic.Security.Cryptography;

namespace BRIRIBEX.WEEDastic.ConditionsOfUse
{
    public class ResourceVersionInfo
    {
        public ResourceVersionInfo() {}

        public ResourceVersionInfo(string currentMessage, CultureInfo currentLanguage, ISha1HashProvider hashProvider)
        {
            // A null culture leaves LanguageCode null rather than failing.
            LanguageCode = currentLanguage?.ToString();
            HashCode = hashProvider.CalculateSha1Hash(currentMessage);
        }


        public string LanguageCode { get; set; }
        public string HashCode { get; set; }
    }
}
