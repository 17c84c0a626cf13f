/*
 * Turns the JSON answer of the translation service into a flat lookup and keeps it in the
 * application properties, so the result outlives the call.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt
{
    public abstract partial class LocalizationManagerBase
    {
        /// <summary>
        /// Parses a translation service answer, <c>{"strings":{"de_DE":[{"key":"k","translation":"t"}]}}</c>,
        /// into a dictionary whose keys are "language:key", e.g. "de_DE:k", and buffers it in the
        /// application properties under <paramref name="dictionaryName"/>.
        /// </summary>
        public Dictionary<string, string> ParseLocalisationsToDictionary(string localisationsString, string dictionaryName)
        {
            // Checked before the empty-input case, so a missing name throws even when there is
            // nothing to parse.
            if (string.IsNullOrEmpty(dictionaryName)) throw new ArgumentNullException(nameof(dictionaryName));

            var localisations = new Dictionary<string, string>();
            // Null or empty input returns an empty dictionary and leaves the application
            // properties untouched.
            if (string.IsNullOrEmpty(localisationsString))
            {
                return localisations;
            }

            // A missing or non-object "strings" member still stores an empty dictionary; text that
            // is not valid JSON makes JObject.Parse throw.
            var strings = JObject.Parse(localisationsString)["strings"] as JObject;
            if (strings != null)
            {
                foreach (var language in strings.Properties())
                {
                    // Only object elements are read; other array elements are skipped.
                    foreach (var entry in language.Value.Children<JObject>())
                    {
                        var key = (string)entry["key"];
                        // Entries without a key are skipped.
                        if (string.IsNullOrEmpty(key)) continue;

                        // A repeated language and key pair keeps the last translation, and a
                        // missing translation is stored as null.
                        localisations[language.Name + ":" + key] = (string)entry["translation"];
                    }
                }
            }

            Application.Current.Properties[dictionaryName] = localisations;
            return localisations;
        }
    }
}
