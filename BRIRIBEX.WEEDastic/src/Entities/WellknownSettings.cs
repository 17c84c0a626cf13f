namespace BRIRIBEX.WEEDastic.Entities
{
    /// <summary>
    /// Enumerates possible settings.
    /// </summary>
    public enum WellknownSettings
    {
        /// <summary>
        /// Value 0, which Setting refuses. Each member's position becomes a stored entity id, so
        /// new members go at the end and existing ones must never move.
        /// </summary>
        Unknown,

        /// <summary>
        /// User id.
        /// </summary>
        UserId,

        /// <summary>
        /// Tutorial completed flag.
        /// </summary>
        Tutorial,

        /// <summary>
        /// Language.
        /// </summary>
        Language,

        /// <summary>
        /// Region.
        /// </summary>
        Region,

        /// <summary>
        /// Offline maps storage setting.
        /// </summary>
        OfflineMaps,

        /// <summary>
        /// Flag, is user authenticated?
        /// </summary>
        IsUserAuthenticated,

        /// <summary>
        /// Image Mgmt sort order.
        /// </summary>
        ImageMgmtSortOrder,
       /// <summary>
       /// The date we did the last catalogue download
       /// </summary>
        FullWeedCatalogueCacheDate,

        /// <summary>
        /// A flag to indicate if we need to do a full reload of app settings on next start.
        /// </summary>
        NeedToReloadAppSettings,

        /// <summary>
        /// Flag, is registered for push mobile notifications?
        /// </summary>
        RegisteredForPushNotifications,


        /// <summary>
        /// The last policy version accepted.
        /// </summary>
        LastPolicyVersionAccepted,

        /// <summary>
        /// The push notification registration Id returned from the PUSH notifications Rest Api.
        /// </summary>
        PushNotificationRegistrationID,

        /// <summary>
        /// The last conditions of use version accepted.
        /// </summary>
        LastConditionsOfUseVersionAccepted,

        /// <summary>
        /// Flash of the camera switched on.
        /// </summary>
        IsFlashEnabled,

        /// <summary>
        /// Last synchronization with the storage.
        /// </summary>
        LastSyncedWithStorageAt
    }
}
