using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.Security.PermissionMgmt;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.ViewModels
{
    /// <summary>
    /// View Model for the <see cref="Views.MainView"/>.
    /// </summary>
    public class MainViewModel : BaseViewModelWithPropertyChangedNotification<MvvmCross.Void>
    {
        /// <summary>
        /// The time after which a new button press is allowed. NEEDED to prevent accidentally pressing
        /// a button twice, e.g. when in lab, an error occurred, and the user tapped a button probably unintended. In
        /// this case the user will reach a page, and tapping on this page could probably trigger about the same process
        /// as the initialy pressed button. This option prevents that for the amount of time specified here.
        /// </summary>
        /// <remarks>
        /// In future, this might no longer be required when upcoming Xamarin Forms versions will provide
        /// such behaviour. See: https://bugzilla.xamarin.com/show_bug.cgi?id=31824
        /// and: https://forums.xamarin.com/discussion/10592/prevent-accidentally-double-click-on-button
        /// </remarks>
        private const double ButtonDelay = 2;

        /// <summary>
        /// The last time the <see cref="IsBusy" /> flag was set.
        /// </summary>
        private DateTime _lastBusyTime = DateTime.Now - TimeSpan.FromSeconds(ButtonDelay);

        /// <summary>
        /// Flags, if the page is currently busy, i.e. performing long running tasks.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// A cached command to navigate to the ImageCaptureView.
        /// </summary>
        private ICommand _navigateToImageCaptureCommand;

        /// <summary>
        /// A cached command to navigate to the captured image management view.
        /// </summary>
        private ICommand _navigateToTrainingInfoMgmtCommand;

        /// <summary>
        /// A cached command to navigate to the MoreOptionsMenuView.
        /// </summary>
        private ICommand _navigateToMoreOptionsMenuCommand;

        /// <summary>
        /// A cached command to navigate to the image management by location view.
        /// </summary>
        private ICommand _navigateToMapCommand;

        /// <summary>
        /// The settings manager.
        /// </summary>
        private readonly SettingsMgmt.ISettingsManager _settingsManager;

        /// <summary>
        /// The application analytics manager.
        /// </summary>
        private readonly AppAnalytics.IAppAnalyticsManager _appAnalyticsManager;

        /// <summary>
        /// The localization manager.
        /// </summary>
        private readonly LocalizationMgmt.ILocalizationManager _localizationManager;

        /// <summary>
        /// The TermsAndConditionsVersionChecker.
        /// </summary>
        private readonly ConditionsOfUse.ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;

        /// <summary>
        /// The culture update manager.
        /// </summary>
        private readonly SettingsMgmt.ICultureUpdateManager _cultureUpdateManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel"/> class.
        /// </summary>
        /// <param name="jsonConverter">The JSON converter to use. Must not be <c>NULL</c>.</param>
        /// <param name="settingsManager">The settings manager. Must not be <c>NULL</c>.</param>
        /// <param name="localizationManager">The localization manager. Must not be <c>NULL</c>.</param>
        /// <param name="navigationControllerRegistry">The navigation controller registry. Must not be <c>NULL</c>.</param>
        /// <param name="pushNotificationsManager">The push notifications manager. Must not be <c>NULL</c>.</param>
        /// <param name="weedCatalogCacheManager">The weed catalog cache manager. Must not be <c>NULL</c>.</param>
        /// <param name="cultureUpdateManager">The culture update manager. Must not be <c>NULL</c>.</param>
        /// <param name="appAnalyticsManager">The application analytics manager. Must not be <c>NULL</c>.</param>
        /// <param name="termsAndConditionsVersionChecker">TermsAndConditionsVersionChecker. Must not be <c>NULL</c>.</param>
        public MainViewModel(IMvxJsonConverter jsonConverter, [NotNull] SettingsMgmt.ISettingsManager settingsManager, [NotNull] LocalizationMgmt.ILocalizationManager localizationManager, [NotNull] UI.Navigation.INavigationControllerRegistry navigationControllerRegistry, [NotNull] PushNotifications.IPushNotificationsManager pushNotificationsManager, [NotNull] WeedInformation.IWeedCatalogCacheManager weedCatalogCacheManager, [NotNull] SettingsMgmt.ICultureUpdateManager cultureUpdateManager, [NotNull] AppAnalytics.IAppAnalyticsManager appAnalyticsManager, [NotNull] ConditionsOfUse.ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker)
            : base(jsonConverter, navigationControllerRegistry)
        {
            // Arguments marked NotNull are stored without checks, so a null dependency fails only
            // on first use.
            _settingsManager = settingsManager;
            _appAnalyticsManager = appAnalyticsManager;
            _localizationManager = localizationManager;
            _termsAndConditionsVersionChecker = termsAndConditionsVersionChecker;
            _cultureUpdateManager = cultureUpdateManager;

            // The catalog refresh runs in the background so construction is not blocked; any
            // exception from it is not observed here.
            if (weedCatalogCacheManager.IsUpdateRequired)
            {
                // Note: Intentionally not awaited.
                Task.Run(weedCatalogCacheManager.UpdateWeedCatalogCacheAsync);
            }

            // Push notifications are only initialized if both the T&Cs and the Data privacy have been accepted,
            // because this would present a native permittance dialog.
            if (!_termsAndConditionsVersionChecker.HasUserAcceptedDataPrivacy() || !_termsAndConditionsVersionChecker.HasUserAcceptedConditionsOfUse())
            {
                // Returning early skips push setup entirely until both terms are accepted; it is
                // attempted again on the next construction of this view model.
                return;
            }

            // While the tutorial is still to be shown, push setup is deferred so the native
            // permission dialog does not overlap it.
            if (!_settingsManager.ShowTutorial)
            {
                pushNotificationsManager.InitializePushNotifications();
            }
        }

        /// <summary>
        /// Overriden method to start performing tasks after the constructor has run.
        /// </summary>
        public override async void Start()
        {
            // The order here matters. ManageNavigation loads localized strings and may open the
            // terms page, and its result tells the delayed download whether to open that page
            // again.
            base.Start();
            // Because Start is async void, an exception in any awaited step is not returned to a
            // caller.
            DownloadLokaliseCoData(await ManageNavigation());
            PerformBackgroundUploads();
            await _cultureUpdateManager.UpdateApplicationLocalizedDataIfNeeded();
        }

        /// <summary>
        /// Start uploading things in the background that may have been changed in this session, but were not
        /// synced to the cloud yet.
        /// </summary>
        private void PerformBackgroundUploads()
        {
            // This repeats every minute for the rest of the session, since the callback returns
            // true.
            Device.StartTimer(
                TimeSpan.FromMinutes(1),
                () =>
                    {
                        // Sync T&Cs:
                        Task.Run(
                            () =>
                                {
                                    // Wait blocks a pool thread, not the UI thread; a failure
                                    // surfaces as an AggregateException inside the task and is not
                                    // observed.
                                    _termsAndConditionsVersionChecker.EnsureConditionsAcceptanceIsStoredInCloud().Wait();
                                });

                        return true;
                    });
        }

        /// <summary>
        /// Download the LokaliseCo data a short time after start.
        /// </summary>
        /// <param name="hasNavigatedToTandC">Whether we have navigated to Terms &amp; Conditions page.</param>
        private void DownloadLokaliseCoData(bool hasNavigatedToTandC)
        {
            // This Timer will start to ensure the latest Localization data (after short period of time)
            Device.StartTimer(
                TimeSpan.FromSeconds(10),
                () =>
                {
                    Task.Run(
                        () =>
                        {
                            // Passing false here, unlike the true used during start navigation,
                            // selects a different loading mode of the localization manager.
                            var localizedStrings = _localizationManager.GetLocalizedStringsAsync(false);
                            localizedStrings.Wait();
                            if (localizedStrings.Result != null)
                            {
                                // The date is only written when strings came back, so a failed
                                // download keeps the previous timestamp. Example: "05.03.2024
                                // 14:07", formatted with the current UI culture.
                                DependencyService
                                    .Get<Persistence.Repositories.ISaveToStorage>()
                                    .SaveToAppStorage("LokaliseLastDownloadDate", DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.CurrentUICulture));
                            }

                            // This covers the case where start navigation did not open the terms
                            // page, but the terms are still unaccepted ten seconds later.
                            if (hasNavigatedToTandC == false)
                            {
                                if (
                                    _termsAndConditionsVersionChecker.HasUserAcceptedDataPrivacy() == false
                                    || _termsAndConditionsVersionChecker.HasUserAcceptedConditionsOfUse() == false)
                                {
                                    // This is called from a pool thread inside Task.Run, not from
                                    // the UI thread.
                                    this.AsParameterizedViewModel().ShowViewModel<TermsToAccept.UI.ViewModels.TermsToAcceptViewModel, TermsToAccept.UI.ViewModels.TermsToAcceptParameter>(
                                        new TermsToAccept.UI.ViewModels.TermsToAcceptParameter { NavigateToRoot = true });
                                }
                            }

                        });

                    return false; // only do this only once
                });

            // This timer is set repeatedly to sync Lokalise data in the background
            Device.StartTimer(
                TimeSpan.FromMinutes(3),
                () =>
                {
                    Task.Run(
                        () =>
                        {
                            var localizedStrings = _localizationManager.GetLocalizedStringsAsync(false);
                            localizedStrings.Wait();
                            if (localizedStrings.Result != null)
                            {
                                // This is the same storage key as the one-shot timer, so the
                                // stored value always holds the latest successful download.
                                DependencyService.Get<Persistence.Repositories.ISaveToStorage>().SaveToAppStorage("LokaliseLastDownloadDate", DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.CurrentUICulture));
                            }
                        });

                    return true; // repeating
                });
        }

        /// <summary>
        /// Manages navigation out of this page at start.
        /// </summary>
        /// <returns>A <see cref="Task"/> with flag if a navigation has taken place or not.</returns>
        private async Task<bool> ManageNavigation()
        {
            // Strings are loaded first so the terms or tutorial page shown next has its localized
            // texts.
            await this._localizationManager.GetLocalizedStringsAsync(true);

            // Show T&C page at first:
            if (_termsAndConditionsVersionChecker.HasUserAcceptedDataPrivacy() == false || _termsAndConditionsVersionChecker.HasUserAcceptedConditionsOfUse() == false)
            {
                // NavigateToRoot is set on the parameter passed to the terms page.
                this.AsParameterizedViewModel().ShowViewModel<TermsToAccept.UI.ViewModels.TermsToAcceptViewModel, TermsToAccept.UI.ViewModels.TermsToAcceptParameter>(
                    new TermsToAccept.UI.ViewModels.TermsToAcceptParameter { NavigateToRoot = true });
                // Returning true stops the tutorial from opening on top of the terms page, and
                // stops the delayed download from opening the terms page again.
                return true;
            }

            if (this._settingsManager.ShowTutorial)
            {
                this.ShowViewModelModal<Tutorial.ViewModels.TutorialViewModel>();
                // Returns false even after showing the tutorial, so the delayed check may still
                // open the terms page if it finds them unaccepted.
                return false;
            }

            return false;
        }

        #region Properties

        /// <summary>
        /// Gets or sets a flag, if the page is currently busy, i.e. performing long running tasks.
        /// Is also <c>TRUE</c> if the last busy flag was set short before
        /// (as specified in <see cref="ButtonDelay"/>).
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                // The page counts as busy for ButtonDelay seconds after any set. Example: IsBusy
                // set to false at 12:00:00 still reads true until just after 12:00:02.
                return this._isBusy || !this.IsButtonTimeoutElapsed();
            }

            set
            {
                SetProperty(ref this._isBusy, value);
                // The timestamp is updated on both true and false, so releasing the flag in
                // finally also starts the delay window.
                this._lastBusyTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets whether required timeout since last <see cref="IsBusy"/> flag has elapsed
        /// or not.
        /// </summary>
        /// <returns>
        /// <c>TRUE</c> if last flag set is at least <see cref="ButtonDelay"/> seonds ago, otherwise <c>FALSE</c>.
        /// </returns>
        internal bool IsButtonTimeoutElapsed()
        {
            // The comparison is strict, so exactly 2.0 seconds still counts as not elapsed. The
            // field starts ButtonDelay in the past, so the first tap right after construction is
            // not blocked.
            return DateTime.Now - this._lastBusyTime > TimeSpan.FromSeconds(ButtonDelay);
        }

        /// <summary>
        /// Gets a command to navigate to the ImageCapturingView.
        /// </summary>
        /// <value>A command to navigate to the ImageCapturingView.</value>
        public ICommand NavigateToImageCaptureCommand
        {
            get
            {
                return this._navigateToImageCaptureCommand ?? (this._navigateToImageCaptureCommand = new MvxCommand(
                    () =>
                    {
                        // A second tap inside the delay window is ignored silently.
                        if (this.IsBusy) return;

                        try
                        {
                            this.IsBusy = true;

                            // This clears the app-wide image-captured busy flag before opening
                            // capture for a new image.
                            App.IsImageCapturedEventBusy = false;

                            // The continuation may run after finally has already cleared IsBusy,
                            // so the delay window is what guards against double taps here.
                            Security.PermissionMgmt.Permissions.CameraPermission.DemandAndContinueWith(
                                () =>
                                {
                                    var parameter = new ImageAcquisition.UI.ViewModels.ImageCapturingParameter(); // new parameter for new image
                                    this.AsParameterizedViewModel().ShowViewModel<ImageAcquisition.UI.ViewModels.ImageCapturingViewModel, ImageAcquisition.UI.ViewModels.ImageCapturingParameter>(parameter);
                                });
                        }
                        finally
                        {
                            this.IsBusy = false;
                        }
                    }));
            }
        }

        /// <summary>
        /// Gets a command to navigate to the captured image management view.
        /// </summary>
        /// <value>Command to navigate to the captured image management view.</value>
        public ICommand NavigateToTrainingInfoMgmtCommand
        {
            get
            {
                return this._navigateToTrainingInfoMgmtCommand ?? (this._navigateToTrainingInfoMgmtCommand = new MvxCommand(
                    () =>
                    {
                        if (this.IsBusy) return;
                        try
                        {
                            this.IsBusy = true;

                            _appAnalyticsManager.TrackEvent(AppAnalytics.TrackedByAdjustEvents.OpenGallery);

                             // Navigation is only requested here; the finally clears the flag
                             // right away and the delay window covers the transition.
                             this.ShowViewModel<ImageMgmt.UI.ViewModels.CapturedImageMgmtViewModel>();
                        }
                        finally
                        {
                            this.IsBusy = false;
                        }
                    }));
            }
        }

        /// <summary>
        /// Gets a command to navigate to the MoreOptionsMenu.
        /// </summary>
        /// <value>Command to navigate to the MoreOptionsMenu.</value>
        public ICommand NavigateToMoreOptionsMenuCommand
        {
            get
            {
                return this._navigateToMoreOptionsMenuCommand ?? (this._navigateToMoreOptionsMenuCommand = new MvxCommand(
                    () =>
                    {
                        if (this.IsBusy) return;
                        try
                        {
                            this.IsBusy = true;
                            this.ShowViewModel<MoreOptions.UI.ViewModels.MoreOptionsViewModel>();
                        }
                        finally
                        {
                            this.IsBusy = false;
                        }
                    }));
            }
        }

        /// <summary>
        /// Gets a command to navigate to the image management by location page.
        /// </summary>
        /// <value>Command to navigate to the image management by location page.</value>
        public ICommand NavigateToMapCommand
        {
            get
            {
                return this._navigateToMapCommand ?? (this._navigateToMapCommand = new MvxCommand(
                    () =>
                    {
                        if (this.IsBusy) return;

                        try
                        {
                            this.IsBusy = true;

                            _appAnalyticsManager.TrackEvent(AppAnalytics.TrackedByAdjustEvents.OpenMap);

                            //10.2017 force garbage collection before calling the map page (which was leaking memory with click listeners)
                            GC.Collect(0, GCCollectionMode.Forced, true);
                            // Generation 0 is collected first, then all generations, with blocking
                            // and compaction, before the map page is opened. This costs a pause on
                            // the UI thread.
                            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true);
                            this.ShowViewModel<ImageMgmt.UI.ViewModels.CapturedImageMgmtByLocationViewModel>();
                        }

                        catch (Exception e)
                        {
                            // Errors are only traced, so a failed map navigation leaves the user
                            // on this page with no message.
                            Diagnostics.Trace.TraceError("Could not call the map. Reason: " + e);
                        }

                        finally
                        {
                            // This runs after the catch too, so the delay window starts even when
                            // navigation failed.
                            IsBusy = false;
                        }
                    }));
            }
        }

        #endregion
    }
}
