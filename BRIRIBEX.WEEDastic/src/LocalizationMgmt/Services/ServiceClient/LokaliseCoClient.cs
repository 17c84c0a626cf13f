/*
 * Talks to the remote localisation service and keeps its strings in local storage. A download
 * posts the API token, project id and culture as form fields and checks the reply for a success
 * code. Full downloads are saved as raw JSON in Localisations_<culture>.json, with the hyphen
 * turned into an underscore. GetDynamicLocalisationsFromFile reads that file when no strings are
 * cached in the application properties, first seeding it from an embedded JSON resource if it does
 * not exist yet.
 */
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using PCLStorage;
using Xamarin.Forms;
using System.IO;
using System.Linq;

namespace BRIRIBEX.WEEDastic.LocalizationMgmt.Services.ServiceClient
{
    public class LokaliseCoClient : ILocalizationServiceClient
    {
        private IBackendConfigurationManager _configurationManager;
        private readonly object _syncLock = new object();

        public LokaliseCoClient([NotNull] IBackendConfigurationManager configurationManager)
        {            
            if (configurationManager == null)
            {
                throw new ArgumentNullException("configurationManager", "Configuration manager must not be NULL.");
            }

            _configurationManager = configurationManager;
        }
  
        [TraceAspect(ApplyToStateMachine = false)]
        public async Task<string> ExecuteLocalizedStringsDownloadRequestAsync(string cultureString, bool onlyTermsOfUse = false)
        {
            // The langs field wraps one culture in a bracketed, quoted list, so "de-AT" is sent as
            // ['de_AT'].
            var values = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("api_token", _configurationManager.LokaliseCoApiKey),
                new KeyValuePair<string, string>("id", _configurationManager.LokaliseCoProjectId),
                new KeyValuePair<string, string>("langs", "['" + cultureString.Replace("-","_") + "']")
            });

            // Terms-of-use requests repeat the same fields and restrict the reply to the two
            // terms-of-use keys.
            if (onlyTermsOfUse)
            {
                values = new FormUrlEncodedContent(new[]
                {
                new KeyValuePair<string, string>("api_token", _configurationManager.LokaliseCoApiKey),
                new KeyValuePair<string, string>("id", _configurationManager.LokaliseCoProjectId),
                new KeyValuePair<string, string>("langs", "['" + cultureString.Replace("-","_") + "']"),
                new KeyValuePair<string, string>("keys", "['TermsOfUse_Text1','TermsOfUse_Text2']")
            });
            }
            

            try
            {
                var client = new HttpClient();

                var response = await client.PostAsync(_configurationManager.LokaliseCoUrl.ToString(), values);
                var stringContent = await response.Content.ReadAsStringAsync();

                //done okay ?
                if (!stringContent.Contains("\"code\":\"200\"") || stringContent.IndexOf("\"strings\":{\"" + cultureString.Replace("-", "_") + "\":[]") > 0)
                {
                    // A reply without "code":"200", or with an empty string list for the culture,
                    // counts as a failure. It is logged and rethrown like a network error.
                    throw new Exception("Download of lokalise.co data failed");
                }

                //write into file
                if (!onlyTermsOfUse)
                {
                    // Only full downloads replace the stored file, so a terms-of-use reply never
                    // overwrites the complete set with two keys.
                    await FileExtensions.WriteAllTextAsync(
                        await FileSystem.Current.LocalStorage.CreateFileAsync("Localisations_" + cultureString.Replace("-", "_") + ".json", CreationCollisionOption.ReplaceExisting),
                        stringContent);
                }
                

                return stringContent;
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to donwnload and store localizations: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the stored JSON text, or an empty string when strings are already cached or the
        /// file could not be read, or null when the cache check itself throws. Each storage call is
        /// blocked on through Task.Run and Result, so failures arrive as AggregateException and are
        /// caught below.
        /// </summary>
        public string GetDynamicLocalisationsFromFile(string cultureString)
        {
            try
            {

                if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("DynamicLocalisations"))
                {
                    try
                    {
                        var rootFolder = FileSystem.Current.LocalStorage;
                        var exists = Task.Run(async () => await rootFolder.CheckExistsAsync("Localisations_" + cultureString.Replace("-", "_") + ".json")).Result;


                        string returnCultureString = cultureString;
                        if (exists != ExistenceCheckResult.FileExists)
                        {
                            // The copy may fall back to the language-only resource and returns the
                            // culture it actually wrote, so the read below opens that file, e.g.
                            // Localisations_de.json for "de-AT".
                            returnCultureString = Task.Run(async () => await CopyEmbeddedResourceContentToFile(cultureString)).Result;
                            
                        }

                        var localisationsFileTask = Task.Run(async () => await rootFolder.GetFileAsync("Localisations_" + returnCultureString.Replace("-", "_") + ".json"));
                        var localisationsFile = localisationsFileTask.Result;

                        return Task.Run(async () => await localisationsFile.ReadAllTextAsync()).Result;

                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("Error reading file " + e.Message);
                    }
                }

                return string.Empty;
            }
            catch (Exception e)
            {
                Trace.TraceInformation("Error retrieving locally stored localisations: " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// For "de-AT" it looks for CurrentLocalizations_de_AT.json, then
        /// CurrentLocalizations_de.json, and returns the code used in the written file name. If
        /// neither resource exists, the StreamReader constructor throws on the null stream, which
        /// is logged and rethrown.
        /// </summary>
        private async Task<string> CopyEmbeddedResourceContentToFile(string cultureString)
        {
            try
            {
                var rootFolder = FileSystem.Current.LocalStorage;
                var assembly = typeof(LokaliseCoClient).GetTypeInfo().Assembly;
                var stream = assembly.GetManifestResourceStream("BRIRIBEX.WEEDastic.LocalizationMgmt.CurrentLocalizations_" + cultureString.Replace("-", "_") + ".json");

                if (stream == null && cultureString.IndexOf('-') >= 0)
                {
                    cultureString = cultureString.Substring(0, Math.Max(cultureString.IndexOf('-'), 0));
                    stream = assembly.GetManifestResourceStream("BRIRIBEX.WEEDastic.LocalizationMgmt.CurrentLocalizations_" + cultureString.Replace("-", "_") + ".json");
                }

                string preloadedTranslations = "";
                using (StreamReader reader = new StreamReader(stream))
                {
                    preloadedTranslations = reader.ReadToEnd();
                }
                

                await FileExtensions.WriteAllTextAsync(
                        await rootFolder.CreateFileAsync("Localisations_" + cultureString.Replace("-", "_") + ".json", CreationCollisionOption.ReplaceExisting),
                        preloadedTranslations);
            }
            catch (Exception e)
            {
                Trace.TraceError("Error copying embedded resource containing intial localisations: " + e.Message);
                throw;
            }

            return cultureString;
        }

    }
}
