/*
 * Application settings exposing INotifyPropertyChanged, covering language, region, user identity,
 * feature toggles, sync and cache dates, push registration and accepted terms versions, loaded
 * synchronously and saved asynchronously.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;

namespace BRIRIBEX.WEEDastic.SettingsMgmt
{
    public interface ISettingsManager : INotifyPropertyChanged
    {
        CultureInfo CurrentLanguage { get; set; }

        BRIRIBEX.App.Common.Entities.Regions CurrentRegion { get; set; }

        /// <summary>
        /// Nullable, so it can hold no value when no sync time is set.
        /// </summary>
        DateTime? LastSyncedWithStorageAt { get; set; }

        string UserId { get; set; }

        bool IsFlashEnabled { get; set; }
        bool ShowTutorial { get; set; }
        bool UseOfflineMaps { get; set; }
        /// <summary>
        /// Kept as a plain int, not as SortDirection.
        /// </summary>
        int ImageMgmtSortOrder { get; set; }

        void Load();

        Task SaveAsync();

        bool IsUserAuthenticated { get; set; }

        /// <summary>
        /// Unlike LastSyncedWithStorageAt, this date is not nullable.
        /// </summary>
        DateTime FullWeedCatalogueCacheDate { get; set; }

        bool NeedUpdateCulture { get; set; }

        bool RegisteredForPushNotifications { get; set; }

        string PushNotificationRegistrationID { get; set; }

        string LastPolicyVersionAccepted { get; set; }

        string LastConditionsOfUseVersionAccepted { get; set; }
    }
}
