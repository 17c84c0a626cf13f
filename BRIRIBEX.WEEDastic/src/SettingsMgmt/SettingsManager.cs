/*
 * Keeps each setting as text in an in-memory dictionary keyed by WellknownSettings. The dictionary
 * is filled from the stored Setting rows when the manager is built, and written back only when
 * SaveAsync is called. The typed properties convert on the way in and out: ticks and integers as
 * invariant digits, booleans as "True"/"False", the region as its enum name and the language as
 * its culture name. Every setter goes through Set, which updates the dictionary under a lock and
 * raises PropertyChanged with the calling property's name. Changes stay in memory until saved, and
 * Load replaces them with the stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.LocalizationMgmt.Providers;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Properties;

namespace BRIRIBEX.WEEDastic.SettingsMgmt
{
    /// <summary>
    /// Keeps the app's settings; each one is stored as a <see cref="Setting"/> row whose id comes
    /// from its <see cref="WellknownSettings"/> key.
    /// </summary>
    public class SettingsManager : ISettingsManager
    {
        private readonly IPersistenceContextFactory _persistenceContextFactory;
        private readonly IRegionProvider _regionProvider;
        /// <summary>
        /// A missing key means the setting has no value, so its property falls back to its default;
        /// every read and write locks this dictionary.
        /// </summary>
        private readonly Dictionary<WellknownSettings, string> _values = new Dictionary<WellknownSettings, string>();

        /// <summary>
        /// Raised by every setter even when the value is unchanged; Load raises nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public SettingsManager([NotNull] IPersistenceContextFactory persistenceContextFactory, [NotNull] IRegionProvider regionProvider)
        {
            if (persistenceContextFactory == null) throw new ArgumentNullException(nameof(persistenceContextFactory));
            if (regionProvider == null) throw new ArgumentNullException(nameof(regionProvider));

            _persistenceContextFactory = persistenceContextFactory;
            _regionProvider = regionProvider;
            // Loaded here so the first read of any property already sees the stored values.
            Load();
        }

        public CultureInfo CurrentLanguage
        {
            get
            {
                var name = Get(WellknownSettings.Language);
                // A missing name gives null rather than a default culture.
                return name == null ? null : new CultureInfo(name);
            }
            set { Set(WellknownSettings.Language, value?.Name); }
        }

        public Regions CurrentRegion
        {
            get
            {
                var region = Get(WellknownSettings.Region);
                // Without a stored value the region comes from the region provider and is not
                // stored; a stored name that is not a Regions member makes Enum.Parse throw.
                return region == null ? _regionProvider.RegionBasedOnCulture() : (Regions)Enum.Parse(typeof(Regions), region);
            }
            set { Set(WellknownSettings.Region, value.ToString()); }
        }

        public DateTime? LastSyncedWithStorageAt
        {
            get
            {
                var ticks = Get(WellknownSettings.LastSyncedWithStorageAt);
                // Stored as the count of 100-nanosecond ticks in invariant digits, so "10000000"
                // reads back as one second after DateTime.MinValue; the DateTimeKind is not kept,
                // so the result is Unspecified.
                return ticks == null ? (DateTime?)null : new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture));
            }
            set { Set(WellknownSettings.LastSyncedWithStorageAt, value?.Ticks.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// The user's id; a new one is made the first time it is read.
        /// </summary>
        public string UserId
        {
            get
            {
                var userId = Get(WellknownSettings.UserId);
                if (userId == null)
                {
                    userId = Guid.NewGuid().ToString();
                    // The new id goes only into memory, so later reads return the same id, but it
                    // survives a restart only once SaveAsync has run; Set raises PropertyChanged
                    // for UserId from inside this getter.
                    Set(WellknownSettings.UserId, userId);
                }

                return userId;
            }
            set { Set(WellknownSettings.UserId, value); }
        }

        public bool IsFlashEnabled
        {
            get { return GetBool(WellknownSettings.IsFlashEnabled, false); }
            set { SetBool(WellknownSettings.IsFlashEnabled, value); }
        }

        /// <summary>
        /// Stored as the "tutorial completed" flag, i.e. the opposite.
        /// </summary>
        public bool ShowTutorial
        {
            // The stored flag defaults to false, so ShowTutorial is true until it is set to false.
            get { return !GetBool(WellknownSettings.Tutorial, false); }
            set { SetBool(WellknownSettings.Tutorial, !value); }
        }

        public bool UseOfflineMaps
        {
            get { return GetBool(WellknownSettings.OfflineMaps, false); }
            set { SetBool(WellknownSettings.OfflineMaps, value); }
        }

        public int ImageMgmtSortOrder
        {
            get
            {
                var sortOrder = Get(WellknownSettings.ImageMgmtSortOrder);
                // A missing value means 0; for example, 2 is stored as "2".
                return sortOrder == null ? 0 : int.Parse(sortOrder, CultureInfo.InvariantCulture);
            }
            set { Set(WellknownSettings.ImageMgmtSortOrder, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool IsUserAuthenticated
        {
            get { return GetBool(WellknownSettings.IsUserAuthenticated, false); }
            set { SetBool(WellknownSettings.IsUserAuthenticated, value); }
        }

        public DateTime FullWeedCatalogueCacheDate
        {
            get
            {
                var ticks = Get(WellknownSettings.FullWeedCatalogueCacheDate);
                // A missing value gives DateTime.MinValue rather than null, unlike
                // LastSyncedWithStorageAt.
                return ticks == null ? DateTime.MinValue : new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture));
            }
            set { Set(WellknownSettings.FullWeedCatalogueCacheDate, value.Ticks.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool NeedUpdateCulture
        {
            get { return GetBool(WellknownSettings.NeedToReloadAppSettings, false); }
            set { SetBool(WellknownSettings.NeedToReloadAppSettings, value); }
        }

        public bool RegisteredForPushNotifications
        {
            get { return GetBool(WellknownSettings.RegisteredForPushNotifications, false); }
            set { SetBool(WellknownSettings.RegisteredForPushNotifications, value); }
        }

        public string PushNotificationRegistrationID
        {
            get { return Get(WellknownSettings.PushNotificationRegistrationID); }
            set { Set(WellknownSettings.PushNotificationRegistrationID, value); }
        }

        public string LastPolicyVersionAccepted
        {
            get { return Get(WellknownSettings.LastPolicyVersionAccepted); }
            set { Set(WellknownSettings.LastPolicyVersionAccepted, value); }
        }

        public string LastConditionsOfUseVersionAccepted
        {
            get { return Get(WellknownSettings.LastConditionsOfUseVersionAccepted); }
            set { Set(WellknownSettings.LastConditionsOfUseVersionAccepted, value); }
        }

        /// <summary>
        /// Reads all stored settings.
        /// </summary>
        public void Load()
        {
            using (var context = _persistenceContextFactory.Create())
            {
                // All rows are read at once and matched to keys in memory; rows whose id matches
                // no key are ignored.
                var settings = context.CreateRepositoryFor<Setting>().Load(s => true).ToList();
                lock (_values)
                {
                    // Clearing first drops values set since the last save, so only the stored
                    // values remain afterwards.
                    _values.Clear();
                    foreach (WellknownSettings key in Enum.GetValues(typeof(WellknownSettings)))
                    {
                        // Unknown never gets a value from storage.
                        if (key == WellknownSettings.Unknown) continue;

                        var id = key.ToEntityId();
                        var setting = settings.FirstOrDefault(s => s.Id == id);
                        // A row with a null value counts as absent, so the property keeps its
                        // default.
                        if (setting != null && setting.Value != null)
                        {
                            _values[key] = setting.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores all settings.
        /// </summary>
        public Task SaveAsync()
        {
            List<Setting> settings;
            lock (_values)
            {
                // The rows are built under the lock so Set cannot change the dictionary while it
                // is enumerated; changes made after this point are not part of this save.
                settings = _values.Select(v => new Setting(v.Key, v.Value)).ToList();
            }

            // The write runs on a thread-pool thread with its own context, disposed once the loop
            // ends; each row is added or updated, and none is deleted.
            return Task.Run(() =>
            {
                using (var context = _persistenceContextFactory.Create())
                {
                    var repository = context.CreateRepositoryFor<Setting>();
                    foreach (var setting in settings)
                    {
                        repository.AddOrUpdate(setting);
                    }
                }
            });
        }

        private string Get(WellknownSettings key)
        {
            lock (_values)
            {
                string value;
                return _values.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// propertyName takes the caller's member name, so a call from a property setter names that
        /// property; SetBool passes its own caller's name on.
        /// </summary>
        private void Set(WellknownSettings key, string value, [CallerMemberName] string propertyName = null)
        {
            lock (_values)
            {
                if (value == null)
                {
                    // Null removes the key instead of storing null, so the getters treat the
                    // setting as absent.
                    _values.Remove(key);
                }
                else
                {
                    _values[key] = value;
                }
            }

            // Raised after the lock is released, so handlers run without it held.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool GetBool(WellknownSettings key, bool defaultValue)
        {
            var value = Get(key);
            // bool.Parse ignores case and accepts the "True" and "False" that SetBool writes; any
            // other text throws FormatException.
            return value == null ? defaultValue : bool.Parse(value);
        }

        private void SetBool(WellknownSettings key, bool value, [CallerMemberName] string propertyName = null)
        {
            Set(key, value.ToString(), propertyName);
        }
    }
}
