/*
 * Builds one localized text per TutorialViewType value and keeps the page on show in Position,
 * which ignores indexes outside the pages. Closing stores ShowTutorial as false and saves the
 * settings. It starts push notifications only when both the data privacy and the conditions of use
 * are accepted, then closes.
 */
using System;
using System.Linq;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.ConditionsOfUse;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.PushNotifications;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using Void = BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross.Void;

namespace BRIRIBEX.WEEDastic.Tutorial.ViewModels
{
    /// <summary>
    /// The tutorial, shown once; finishing it starts the push notifications that the main view
    /// model defers until then.
    /// </summary>
    public class TutorialViewModel : BaseViewModelWithPropertyChangedNotification<Void>
    {
        private readonly ISettingsManager _settingsManager;
        private readonly IPushNotificationsManager _pushNotificationsManager;
        private readonly ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;
        /// <summary>
        /// Index into Pages, starting at 0.
        /// </summary>
        private int _position;

        public TutorialViewModel(
            [NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] ISettingsManager settingsManager,
            [NotNull] IPushNotificationsManager pushNotificationsManager,
            [NotNull] ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker,
            [NotNull] ILocalizationManager localizationManager)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (settingsManager == null) throw new ArgumentNullException(nameof(settingsManager));
            if (pushNotificationsManager == null) throw new ArgumentNullException(nameof(pushNotificationsManager));
            if (termsAndConditionsVersionChecker == null) throw new ArgumentNullException(nameof(termsAndConditionsVersionChecker));

            _settingsManager = settingsManager;
            _pushNotificationsManager = pushNotificationsManager;
            _termsAndConditionsVersionChecker = termsAndConditionsVersionChecker;
            // Enum.GetValues returns the values sorted by their numbers, so the page order follows
            // the enum's values.
            Pages = ((TutorialViewType[])Enum.GetValues(typeof(TutorialViewType)))
                .Select(page => localizationManager.GetLocalizedString(page))
                .ToArray();
        }

        /// <summary>
        /// The text of each page, in the order of <see cref="TutorialViewType"/>.
        /// </summary>
        public string[] Pages { get; }

        public int Position
        {
            get { return _position; }
            set
            {
                // Out-of-range values are dropped without a change notification; with three pages,
                // setting 3 or -1 keeps the current page.
                if (value < 0 || value >= Pages.Length) return;

                _position = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ends the tutorial: it is not shown again.
        /// </summary>
        public MvxCommand CloseCommand => new MvxCommand(async () =>
        {
            // Saved before anything else, so the tutorial is not shown on the next start;
            // SaveAsync writes every setting, not only this flag.
            _settingsManager.ShowTutorial = false;
            await _settingsManager.SaveAsync();

            // Push notifications start only with both terms accepted; otherwise they are left for
            // later.
            if (_termsAndConditionsVersionChecker.HasUserAcceptedDataPrivacy() && _termsAndConditionsVersionChecker.HasUserAcceptedConditionsOfUse())
            {
                _pushNotificationsManager.InitializePushNotifications();
            }

            // Runs whether or not push notifications started.
            Close(this);
        });
    }
}
