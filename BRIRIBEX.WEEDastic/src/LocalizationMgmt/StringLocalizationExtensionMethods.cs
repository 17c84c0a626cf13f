/*
 * Convenience wrappers that route translation through an ILocalizationManager, plus a helper that
 * maps enum values to translated names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRIRIBEX.WEEDastic.Properties;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt
{
    public static class StringLocalizationExtensionMethods
    {
        public static string TranslateUsing(this string text, ILocalizationManager localizationManager)
        {
            if (localizationManager == null)
            {
                throw new ArgumentNullException("localizationManager", "Localization manager must not be NULL.");
            }

            return localizationManager.GetLocalizedString(text);
        }

        /// <summary>
        /// Translates the text <paramref name="key"/> using this localization manager.
        /// </summary>
        public static string TranslateUsing(this ILocalizationManager localizationManager, string key)
        {
            return key.TranslateUsing(localizationManager);
        }

        /// <summary>
        /// Keys are the bare member names, e.g. Red, unlike GetLocalizedString(Enum), which uses
        /// "Color_Red". T must be an enum or Enum.GetValues throws, and members sharing one value
        /// produce duplicate keys that ToDictionary rejects.
        /// </summary>
        public static Dictionary<T, string> GetLocalizedNamesForEnum<T>(ILocalizationManager localizationManager, params T[] valuesToExclude)
        {
            return Enum.GetValues(typeof(T))
                .Cast<T>()
                .Where(p => !valuesToExclude.Contains(p))
                .ToDictionary(
                    k => k,
                    v => localizationManager.GetLocalizedString(v.ToString()));
        }
    }
}
