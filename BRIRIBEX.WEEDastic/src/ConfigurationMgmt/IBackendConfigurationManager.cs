/*
 * Contract for backend configuration. It holds endpoint URLs and credentials for weed recognition,
 * the device registry, weed information, recognition feedback, user authentication, push
 * notifications, localization and conditions of use. Service clients read a URL plus a basic-auth
 * user and password for each backend. Only UseDevelopmentServices and CurrentRegion are settable;
 * every other member is read-only.
 */
using Amazon;
using BRIRIBEX.App.Common.Entities;

namespace BRIRIBEX.WEEDastic.ConfigurationMgmt
{
    /// <summary>
    /// Interface for the backend configuration manager.
    /// </summary>
    public interface IBackendConfigurationManager
    {
        #region from Weed Base

        string RaygunApiKey { get; }

        bool UseDevelopmentServices { get; set; }

        // Weed recognition
        string WeedRecognitionEndpointUrl { get; }

        string WeedRecognitionEndpointBasicAuthUser { get; }

        string WeedRecognitionEndpointBasicAuthPassword { get; }

        // Device registry
        string DeviceEndpointUrl { get; }

        // current region at app start
        Regions CurrentRegion { get; set; }

        /// <summary>
        /// The device registry has two URLs, this one and DeviceEndpointUrl, which share the single
        /// credential pair below.
        /// </summary>
        string DeviceEndpointInsertUrl { get; }

        string DeviceEndpointBasicAuthUser { get; }

        string DeviceEndpointBasicAuthPassword { get; }

        // Weed information
        string WeedInformationEndpointUrl { get; }

        /// <summary>
        /// Weed images have their own URL but share the weed-information credentials below.
        /// </summary>
        string WeedImagesEndpointUrl { get; }

        string WeedInformationEndpointBasicAuthUser { get; }

        string WeedInformationEndpointBasicAuthPassword { get; }

        // Recognition feedback
        string WeedRecognitionFeedbackEndpointUrl { get; }

        string WeedRecognitionFeedbackEndpointBasicAuthUser { get; }

        string WeedRecognitionFeedbackEndpointBasicAuthPassword { get; }
        #endregion

        #region from Users

        string UserAuthenticationServiceUrl { get; }

        string UserAuthenticationServiceSecret { get; }

        /// <summary>
        /// Flag telling callers whether authentication tokens must be verified.
        /// </summary>
        bool UserAuthenticationTokenVerificationRequired { get; }

        #endregion

        #region from PushNotifications

        string AmazonSecretKey { get; }
        string AmazonAccessKey { get; }
        string AppiOSARN { get; }
        string AppDroidARN { get; }
        string DroidSenderID { get; }
        /// <summary>
        /// An AWS SDK region object, unlike the plain string values elsewhere in this contract.
        /// </summary>
        RegionEndpoint PushNotificationsRegionEndpoint { get; }

        string PushNotificationsTopicPrefix { get; }
        #endregion

        #region from Localization

        string LokaliseCoApiKey { get; }
        string LokaliseCoProjectId { get; }
        string LokaliseCoUrl { get; }
        #endregion

        #region From ConditionsOfUse

        string ConditionsOfUseAcceptanceEndpointURL { get;  }
        /// <summary>
        /// Conditions-of-use acceptance exposes a header-auth value alongside the basic-auth pair.
        /// </summary>
        string ConditionsOfUseAcceptanceEndpointHeaderAuth { get; }
        string ConditionsOfUseAcceptanceBasicAuthUser { get; }
        string ConditionsOfUseAcceptanceBasicAuthPassword { get; }
        #endregion
    }
}
