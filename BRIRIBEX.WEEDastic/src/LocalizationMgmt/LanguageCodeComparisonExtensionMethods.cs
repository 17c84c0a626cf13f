/*
 * Helpers that compare language codes case-insensitively, ignoring trailing spaces.
 */
using System;
using BRIRIBEX.WEEDastic.Properties;
using Newtonsoft.Json.Linq;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt
{
    public static class LanguageCodeComparisonExtensionMethods
    {
        public static string ToCanonicalLanguageCode(this string languageCode)
        {
            return languageCode.ToUpperInvariant().TrimEnd(' ');
        }

        /// <summary>
        /// Prefix match on canonical forms: "de-AT" matches "de", but "de" does not match "de-AT".
        /// </summary>
        public static bool IsSameLanguageAs(this string languageCode1, string languageCode2)
        {
            return languageCode1.ToCanonicalLanguageCode().StartsWith(languageCode2.ToCanonicalLanguageCode());
        }
    }
}
