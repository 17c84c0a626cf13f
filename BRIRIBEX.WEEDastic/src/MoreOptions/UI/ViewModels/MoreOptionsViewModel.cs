/*
 * Backs the menu page. Each navigation command opens its page through the base class, and the
 * language and region commands show a single-choice dialog whose pick goes to the culture update
 * manager. After a pick, ApplyCultureChange waits for the localized data to reload and then raises
 * change notifications for the two display texts, so the page shows the new names. The services
 * are held for the life of the view model and are read anew on every command run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.About.ViewModels;
using BRIRIBEX.WEEDastic.ConditionsOfUse.UI.ViewModels;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.FeedbackMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.Legal.UI.ViewModel;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Map.UI.ViewModels;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.Tutorial.ViewModels;
using BRIRIBEX.WEEDastic.UI.Dialogs;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using Void = BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross.Void;

namespace BRIRIBEX.WEEDastic.MoreOptions.UI.ViewModels
{
    /// <summary>
    /// The menu of further pages: about, legal texts, feedback, offline maps, the tutorial, and
    /// the choice of language and region.
    /// </summary>
    public class MoreOptionsViewModel : BaseViewModelWithPropertyChangedNotification<Void>
    {
        private readonly ILocalizationManager _localizationManager;
        private readonly ISettingsManager _settingsManager;
        private readonly ICultureUpdateManager _cultureUpdateManager;
        private readonly IDeviceService _deviceService;
        private readonly IUserDialog _userDialog;

        /// <summary>
        /// All five services of this class are required. jsonConverter and
        /// navigationControllerRegistry are passed on to the base class without being checked here.
        /// </summary>
        public MoreOptionsViewModel(
            [NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] ILocalizationManager localizationManager,
            [NotNull] ISettingsManager settingsManager,
            [NotNull] ICultureUpdateManager cultureUpdateManager,
            [NotNull] IDeviceService deviceService,
            [NotNull] IUserDialog userDialog)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (localizationManager == null) throw new ArgumentNullException(nameof(localizationManager));
            if (settingsManager == null) throw new ArgumentNullException(nameof(settingsManager));
            if (cultureUpdateManager == null) throw new ArgumentNullException(nameof(cultureUpdateManager));
            if (deviceService == null) throw new ArgumentNullException(nameof(deviceService));
            if (userDialog == null) throw new ArgumentNullException(nameof(userDialog));

            _localizationManager = localizationManager;
            _settingsManager = settingsManager;
            _cultureUpdateManager = cultureUpdateManager;
            _deviceService = deviceService;
            _userDialog = userDialog;
        }

        /// <summary>
        /// Each command property builds a new MvxCommand on every read.
        /// </summary>
        public MvxCommand AboutCommand => new MvxCommand(() => ShowViewModel<AboutViewModel>());

        public MvxCommand ConditionsOfUseCommand => new MvxCommand(() => ShowViewModel<ConditionsOfUseViewModel>());

        public MvxCommand DataPrivacyCommand => new MvxCommand(() => ShowViewModel<LegalViewModel>());

        public MvxCommand FeedbackCommand => new MvxCommand(() => ShowViewModel<FeedbackViewModel>());

        public MvxCommand OfflineMapsCommand => new MvxCommand(() => ShowViewModel<MapConfigurationViewModel>());

        /// <summary>
        /// Unlike the other pages, the tutorial is opened modally.
        /// </summary>
        public MvxCommand TutorialCommand => new MvxCommand(() => ShowViewModelModal<TutorialViewModel>());

        /// <summary>
        /// This is null while no language is set, because of the null-conditional access.
        /// </summary>
        public string CurrentLanguageText => _settingsManager.CurrentLanguage?.NativeName;

        /// <summary>
        /// The region's enum name serves as the localization key, so each Regions value needs a
        /// matching entry.
        /// </summary>
        public string CurrentRegionText => _localizationManager.GetLocalizedString(_settingsManager.CurrentRegion.ToString());

        /// <summary>
        /// Lets the user pick one of the device's languages.
        /// </summary>
        public MvxCommand LanguageCommand => new MvxCommand(() =>
        {
            // The cultures are kept as a list so that a dialog row index maps straight back to a
            // culture: the names are built from the same list, in the same order.
            var cultures = _deviceService.GetAvailableCultures().ToList();
            var current = _settingsManager.CurrentLanguage;
            // The preselected row is the culture with the current language's name. FindIndex gives
            // -1 when no language is set or when that language is not among the device's cultures.
            _userDialog.ShowSingleChoice(
                cultures.Select(c => c.NativeName).ToList(),
                _localizationManager.GetLocalizedString("Cancel"),
                cultures.FindIndex(c => current != null && c.Name == current.Name),
                (sender, index) =>
                {
                    // The change is stored first; ApplyCultureChange then reloads the data and
                    // refreshes the shown texts.
                    _cultureUpdateManager.UpdateLanguageBasedOnCulture(cultures[index]);
                    ApplyCultureChange();
                },
                _localizationManager.GetLocalizedString("Language"));
        });

        /// <summary>
        /// Lets the user pick a region.
        /// </summary>
        public MvxCommand RegionCommand => new MvxCommand(() =>
        {
            // Builds pairs of a Regions value and its localized name. The list order fixes both
            // the dialog rows and the index used in the callback.
            var regions = StringLocalizationExtensionMethods.GetLocalizedNamesForEnum(_localizationManager, Regions.Undefined).ToList();
            _userDialog.ShowSingleChoice(
                regions.Select(r => r.Value).ToList(),
                _localizationManager.GetLocalizedString("Cancel"),
                regions.FindIndex(r => r.Key == _settingsManager.CurrentRegion),
                (sender, index) =>
                {
                    // Same flow as the language pick: store the region, then reload and refresh.
                    _cultureUpdateManager.UpdateRegion(regions[index].Key);
                    ApplyCultureChange();
                },
                _localizationManager.GetLocalizedString("Region"));
        });

        /// <summary>
        /// Called from the dialog callbacks without awaiting. The reload returns at once when no
        /// change was flagged.
        /// </summary>
        private async void ApplyCultureChange()
        {
            await _cultureUpdateManager.UpdateApplicationLocalizedDataIfNeeded();
            // Raised only after the reload, so the region text is looked up with the newly loaded
            // strings.
            OnPropertyChanged(nameof(CurrentLanguageText));
            OnPropertyChanged(nameof(CurrentRegionText));
        }
    }
}
