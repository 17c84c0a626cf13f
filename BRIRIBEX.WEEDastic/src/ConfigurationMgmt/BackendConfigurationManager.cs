using System;
using System.IO;
using System.Reflection;
using Amazon;
using BRIRIBEX.App.Common.Entities;
using Newtonsoft.Json.Linq;

namespace BRIRIBEX.WEEDastic.ConfigurationMgmt
{
    /// <summary>
    /// Reads the backend endpoints and keys from the settings file BackendConfiguration.json,
    /// which holds a "Production" and a "Development" set.
    /// </summary>
    public class BackendConfigurationManager : IBackendConfigurationManager
    {
        /// <summary>
        /// An embedded resource name is the default namespace plus folder path plus file name, so
        /// moving or renaming the file changes it.
        /// </summary>
        private const string SettingsResourceName = "BRIRIBEX.WEEDastic.ConfigurationMgmt.BackendConfiguration.json";

        /// <summary>
        /// The server the settings file names; the environment variable WEEDASTIC_BACKEND_URL, when
        /// set, points the endpoints at another one.
        /// </summary>
        private const string SettingsBackendUrl = "http://127.0.0.1:5080";

        /// <summary>
        /// Only the section for the chosen environment is kept; the other one is dropped after
        /// parsing.
        /// </summary>
        private readonly JObject _settings;

        public BackendConfigurationManager(bool useDevelopmentServices)
        {
            UseDevelopmentServices = useDevelopmentServices;
            // A missing section gives null here, and every getter then throws
            // NullReferenceException. A section that is not an object throws InvalidCastException.
            _settings = (JObject)JObject.Parse(ReadSettingsFile())[useDevelopmentServices ? "Development" : "Production"];
        }

        /// <summary>
        /// The content of the settings file shipped with the app.
        /// </summary>
        private static string ReadSettingsFile()
        {
            // GetManifestResourceStream returns null when the name does not match, and the
            // StreamReader then throws ArgumentNullException.
            using (var stream = typeof(BackendConfigurationManager).GetTypeInfo().Assembly.GetManifestResourceStream(SettingsResourceName))
            using (var reader = new StreamReader(stream))
            {
                // Read on every construction, so the override applies to each new manager.
                var backendUrl = System.Environment.GetEnvironmentVariable("WEEDASTIC_BACKEND_URL");
                var settings = reader.ReadToEnd();
                // Plain, case-sensitive text replacement before parsing. Trailing slashes are
                // trimmed because an override ending in '/' would turn '.../api' into '...//api'.
                return string.IsNullOrEmpty(backendUrl) ? settings : settings.Replace(SettingsBackendUrl, backendUrl.TrimEnd('/'));
            }
        }

        private string Get(string name)
        {
            // A missing key gives null rather than throwing.
            return (string)_settings[name];
        }

        public string RaygunApiKey => Get(nameof(RaygunApiKey));

        /// <summary>
        /// Settable, but the section was chosen in the constructor, so changing this does not
        /// switch endpoints.
        /// </summary>
        public bool UseDevelopmentServices { get; set; }

        public string WeedRecognitionEndpointUrl => Get(nameof(WeedRecognitionEndpointUrl));

        public string WeedRecognitionEndpointBasicAuthUser => Get(nameof(WeedRecognitionEndpointBasicAuthUser));

        public string WeedRecognitionEndpointBasicAuthPassword => Get(nameof(WeedRecognitionEndpointBasicAuthPassword));

        public string DeviceEndpointUrl => Get(nameof(DeviceEndpointUrl));

        /// <summary>
        /// Not read from the settings file; it keeps its default until set.
        /// </summary>
        public Regions CurrentRegion { get; set; }

        public string DeviceEndpointInsertUrl => Get(nameof(DeviceEndpointInsertUrl));

        public string DeviceEndpointBasicAuthUser => Get(nameof(DeviceEndpointBasicAuthUser));

        public string DeviceEndpointBasicAuthPassword => Get(nameof(DeviceEndpointBasicAuthPassword));

        public string WeedInformationEndpointUrl => Get(nameof(WeedInformationEndpointUrl));

        public string WeedImagesEndpointUrl => Get(nameof(WeedImagesEndpointUrl));

        public string WeedInformationEndpointBasicAuthUser => Get(nameof(WeedInformationEndpointBasicAuthUser));

        public string WeedInformationEndpointBasicAuthPassword => Get(nameof(WeedInformationEndpointBasicAuthPassword));

        public string WeedRecognitionFeedbackEndpointUrl => Get(nameof(WeedRecognitionFeedbackEndpointUrl));

        public string WeedRecognitionFeedbackEndpointBasicAuthUser => Get(nameof(WeedRecognitionFeedbackEndpointBasicAuthUser));

        public string WeedRecognitionFeedbackEndpointBasicAuthPassword => Get(nameof(WeedRecognitionFeedbackEndpointBasicAuthPassword));

        public string UserAuthenticationServiceUrl => Get(nameof(UserAuthenticationServiceUrl));

        public string UserAuthenticationServiceSecret => Get(nameof(UserAuthenticationServiceSecret));

        /// <summary>
        /// The bool cast throws when the key is missing, unlike the string getters, which return
        /// null.
        /// </summary>
        public bool UserAuthenticationTokenVerificationRequired => (bool)_settings[nameof(UserAuthenticationTokenVerificationRequired)];

        public string AmazonSecretKey => Get(nameof(AmazonSecretKey));

        public string AmazonAccessKey => Get(nameof(AmazonAccessKey));

        public string AppiOSARN => Get(nameof(AppiOSARN));

        public string AppDroidARN => Get(nameof(AppDroidARN));

        public string DroidSenderID => Get(nameof(DroidSenderID));

        public RegionEndpoint PushNotificationsRegionEndpoint => RegionEndpoint.GetBySystemName(Get(nameof(PushNotificationsRegionEndpoint)));

        public string PushNotificationsTopicPrefix => Get(nameof(PushNotificationsTopicPrefix));

        public string LokaliseCoApiKey => Get(nameof(LokaliseCoApiKey));

        public string LokaliseCoProjectId => Get(nameof(LokaliseCoProjectId));

        public string LokaliseCoUrl => Get(nameof(LokaliseCoUrl));

        public string ConditionsOfUseAcceptanceEndpointURL => Get(nameof(ConditionsOfUseAcceptanceEndpointURL));

        public string ConditionsOfUseAcceptanceEndpointHeaderAuth => Get(nameof(ConditionsOfUseAcceptanceEndpointHeaderAuth));

        public string ConditionsOfUseAcceptanceBasicAuthUser => Get(nameof(ConditionsOfUseAcceptanceBasicAuthUser));

        public string ConditionsOfUseAcceptanceBasicAuthPassword => Get(nameof(ConditionsOfUseAcceptanceBasicAuthPassword));
    }
}
