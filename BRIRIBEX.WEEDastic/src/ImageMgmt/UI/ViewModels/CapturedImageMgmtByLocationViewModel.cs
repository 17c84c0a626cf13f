/*
 * Shows the user's captured plant images for a map view. It loads every stored CapturedImage on a
 * background thread, wraps each one in a CapturedImageViewModel and publishes the list on the main
 * thread, and the CapturedImages setter then decides whether the center-map control is shown.
 * Tapping an image opens one of two pages: the recognition result page, rebuilt from stored
 * request and result data, for transmitted images, or a weed details page for all others. The
 * commands share the IsBusy flag, so only one navigation starts at a time. A messenger
 * subscription sets MapReinitializationNeeded when the offline-map choice differs from the value
 * saved when the map settings were opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.AppAnalytics;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Map.Service;
using BRIRIBEX.WEEDastic.Map.UI.ViewModels;
using BRIRIBEX.WEEDastic.MoreOptions.UI.ViewModels;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using BRIRIBEX.WEEDastic.WeedInformation;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedInformation.Services;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels;
using Chance.MvvmCross.Plugins.UserInteraction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels
{
    /// <summary>
    ///   ViewModel of 'Captured Image Management' per Location.
    /// </summary>
    public class CapturedImageMgmtByLocationViewModel : BaseViewModelWithPropertyChangedNotification<BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross.Void>
    {
        private readonly IPersistenceContextFactory _persistenceContextFactory;
        private readonly IMvxViewDispatcher _viewDispatcher;
        private readonly ISettingsManager _settingsManager;
        private readonly IMapPackageManager _packageManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IConnectivityService _connectivityService;
        private readonly ILocalizationManager _localizationManager;
        private SortableObservableCollection<CapturedImageViewModel> _capturedImages;
        private ICommand _centerMapCommand;
        private ICommand _capturedImageTappedCommand;
        private ICommand _navigateHomeCommand;
        private ICommand _navigateToGalleryCommand;
        private ICommand _navigateToMoreOptionsMenuCommand;
        private MapLocation _centerMapLocation;
        private ICommand _settingsCommand;
        private bool _isSettingsEnabled;
        /// <summary>
        /// Holds the offline-map setting as read just before MapConfigurationViewModel is shown;
        /// the MapConfigurationChangedMessage handler compares the new configuration against this
        /// value.
        /// </summary>
        private bool _useOfflineMap;
        /// <summary>
        /// Only the setter acts on this value: assigning false raises an alert to the user.
        /// </summary>
        private bool _areAllMapsDownloadedForItems;
        private bool _showCenterMap;
        private readonly IJsonFileCache<WeedInformation.Dtos.WeedInformation> _weedInformationCache;
        private readonly ISupportLoadingResultPage _supportLoadingResultPage;
        private readonly IWeedCatalogCacheManager _weedCatalogCacheManager;
        private readonly IAppAnalyticsManager _appAnalyticsManager;
        /// <summary>
        /// Set by the MapConfigurationChangedMessage handler, so the map view can tell whether it
        /// must rebuild the map after the settings page closes.
        /// </summary>
        public bool MapReinitializationNeeded { get; set; }
        /// <summary>
        /// Static, so it is shared by all instances; each new instance replaces the subscription
        /// made by the previous one.
        /// </summary>
        private static MvxSubscriptionToken _mapConfigurationChangedSubscriptionToken;

        public CapturedImageMgmtByLocationViewModel([NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] IPersistenceContextFactory persistenceContextFactory, [NotNull] IMvxViewDispatcher viewDispatcher,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] ISettingsManager settingsManager, [NotNull] IMapPackageManager packageManager,
            [NotNull] IUserInteraction userInteraction, [NotNull] IConnectivityService connectivityService,
            [NotNull] ILocalizationManager localizationManager, [NotNull] IMvxMessenger messenger,
            [NotNull] IJsonFileCache<WeedInformation.Dtos.WeedInformation> weedInformationCache,
            [NotNull] ISupportLoadingResultPage supportLoadingResultPage,
            [NotNull] IWeedCatalogCacheManager weedCatalogCacheManager,
            [NotNull] IAppAnalyticsManager appAnalyticsManager)
            : base(jsonConverter, navigationControllerRegistry)
        {
            // Every dependency except jsonConverter and navigationControllerRegistry, which go to
            // the base class, is checked here, so a missing dependency fails at construction and
            // not later inside a command.
            if (persistenceContextFactory == null)
            {
                throw new ArgumentNullException(nameof(persistenceContextFactory));
            }

            if (viewDispatcher == null)
            {
                throw new ArgumentNullException(nameof(viewDispatcher), "View dispatcher must not be NULL.");
            }

            if (settingsManager == null)
            {
                throw new ArgumentNullException(nameof(settingsManager), "Settings manager must not be NULL.");
            }

            if (packageManager == null)
            {
                throw new ArgumentNullException(nameof(packageManager), "Package manager must not be NULL.");
            }

            if (userInteraction == null)
            {
                throw new ArgumentNullException(nameof(userInteraction), "User interaction must not be NULL.");
            }
            
            if (connectivityService == null)
            {
                throw new ArgumentNullException(nameof(connectivityService), "ConnectivityService must not be NULL.");
            }

            if (localizationManager == null)
            {
                throw new ArgumentNullException(nameof(localizationManager), "Localization manager must not be NULL.");
            }

            if (messenger == null)
            {
                throw new ArgumentNullException(nameof(messenger), "Messenger must not be NULL.");
            }

            if (weedInformationCache == null)
            {
                throw new ArgumentNullException(nameof(weedInformationCache), "Weed info cache must not be NULL.");
            }

            if (supportLoadingResultPage == null)
            {
                throw new ArgumentNullException(nameof(supportLoadingResultPage), "supportLoadingresultPage must not be NULL.");
            }

            if (weedCatalogCacheManager == null)
            {
                throw new ArgumentNullException(nameof(weedCatalogCacheManager));
            }

            if (appAnalyticsManager == null)
            {
                throw new ArgumentNullException(nameof(appAnalyticsManager), "appAnalyticsManager must not be NULL.");
            }

            _persistenceContextFactory = persistenceContextFactory;
            _viewDispatcher = viewDispatcher;
            _settingsManager = settingsManager;
            _packageManager = packageManager;
            _userInteraction = userInteraction;
            _connectivityService = connectivityService;
            _localizationManager = localizationManager;
            _appAnalyticsManager = appAnalyticsManager;

            // Starts with an empty collection so that bindings see a non-null list before loading
            // finishes; the setter also sets ShowCenterMap to false here.
            CapturedImages = new SortableObservableCollection<CapturedImageViewModel>(new List<CapturedImageViewModel>());

            IsSettingsEnabled = true;

            // Assigning true skips the alert that the setter raises for false.
            AreAllMapsDownloadedForItems = true;

            _weedInformationCache = weedInformationCache;
            _supportLoadingResultPage = supportLoadingResultPage;
            _weedCatalogCacheManager = weedCatalogCacheManager;

            // Started without being awaited, so the constructor returns at once. It must stay
            // after the field assignments, because loading uses the persistence factory, the
            // localization manager and the view dispatcher.
            LoadCapturedImagesAsync();

            // Drops the handler left by an earlier instance, so that only this instance reacts to
            // configuration changes.
            if (_mapConfigurationChangedSubscriptionToken != null)
            {
                messenger.Unsubscribe<MapConfigurationChangedMessage>(_mapConfigurationChangedSubscriptionToken);
            }

            // Example: if _useOfflineMap was false when the settings opened and the message says
            // IsOfflineMap is true, MapReinitializationNeeded becomes true; when both values match
            // it becomes false.
            _mapConfigurationChangedSubscriptionToken = messenger.SubscribeOnMainThread<MapConfigurationChangedMessage>(
                conf => { MapReinitializationNeeded = !(_useOfflineMap == conf.IsOfflineMap); });
        }

        /// <summary>
        /// Indicates whether the settings command is enabled.
        /// </summary>
        public bool IsSettingsEnabled
        {
            get { return _isSettingsEnabled; }
            set
            {
                _isSettingsEnabled = value;
                OnPropertyChanged(nameof(IsSettingsEnabled));
            }
        }

        public SortableObservableCollection<CapturedImageViewModel> CapturedImages
        {
            get { return _capturedImages; }
            set
            {
                // A reference check, so assigning the same collection instance raises no
                // notification and leaves ShowCenterMap unchanged.
                if (_capturedImages == value) return;
                _capturedImages = value;
                OnPropertyChanged(nameof(CapturedImages));

                // The center-map control is offered only when at least one image has both a
                // latitude and a longitude; one coordinate on its own does not count.
                ShowCenterMap = _capturedImages != null && _capturedImages.Any(x =>
                                    x.LocationLatitude.HasValue && x.LocationLongitude.HasValue);
            }
        }

        public MapLocation CenterMapLocation
        {
            get { return _centerMapLocation; }
            set
            {
                _centerMapLocation = value;
                OnPropertyChanged(nameof(CenterMapLocation));
            }
        }

        public bool ShowCenterMap
        {
            get { return _showCenterMap; }
            set
            {
                _showCenterMap = value;
                OnPropertyChanged(nameof(ShowCenterMap));
            }
        }

        public bool AreAllMapsDownloadedForItems
        {
            get { return _areAllMapsDownloadedForItems; }
            set
            {
                _areAllMapsDownloadedForItems = value;
                // The alert is shown on every assignment of false, even if the value was already
                // false, and no property change is raised.
                if (!_areAllMapsDownloadedForItems)
                {
                    _userInteraction.Alert(_localizationManager.GetLocalizedString("NotAllPictureshaveAMapDownloaded"));
                }
            }
        }

        /// <summary>
        /// Centers the map on the location of the first geo-tagged captured image.
        /// </summary>
        public ICommand CenterMapCommand => _centerMapCommand ?? (_centerMapCommand = new Command(_ =>
        {
            // Does nothing when the list is empty or no image has both coordinates, so
            // CenterMapLocation keeps its last value.
            if (CapturedImages == null || CapturedImages.Count == 0) return;
            var firstGeoTaggedPictureInGallery =
                CapturedImages.FirstOrDefault(x => x.LocationLatitude.HasValue && x.LocationLongitude.HasValue);
            if (firstGeoTaggedPictureInGallery != null)
            {
                CenterMapLocation = new MapLocation
                {
                    Longitude = firstGeoTaggedPictureInGallery.LocationLongitude.Value,
                    Latitude = firstGeoTaggedPictureInGallery.LocationLatitude.Value
                };
            }
        }));

        /// <summary>
        /// Ignores taps while another navigation is busy, and ignores null items.
        /// </summary>
        public ICommand CapturedImageTappedCommand => _capturedImageTappedCommand ??
            (_capturedImageTappedCommand = new Command<CapturedImageViewModel>(item =>
            {
                if (IsBusy || item == null)
                {
                    return;
                }

                // Transmitted images have stored recognition data, so they reopen the result page;
                // every other state goes to the details page built from the image's own fields.
                if (item.Image.State == CapturedImageStates.Transmitted)
                {
                    OpenRecognitionResultPage(item);
                }
                else
                {
                    OpenDetailsPage(item);
                }
            }));

        public ICommand NavigateToMoreOptionsMenuCommand =>
            _navigateToMoreOptionsMenuCommand ?? (_navigateToMoreOptionsMenuCommand = new Command(() =>
            {
                // The IsBusy check and the finally block stop a second tap from starting a
                // parallel navigation while this one is in progress.
                if (IsBusy)
                {
                    return;
                }

                try
                {
                    IsBusy = true;

                    ShowViewModel<MoreOptionsViewModel>(true);
                }
                finally
                {
                    IsBusy = false;
                }
            }));

        /// <summary>
        /// Page navigation to CapturedImageMgmt
        /// </summary>
        public ICommand NavigateToGalleryCommand =>
            _navigateToGalleryCommand ?? (_navigateToGalleryCommand = new MvxCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }

                try
                {
                    IsBusy = true;
                    _appAnalyticsManager.TrackEvent(TrackedByAdjustEvents.OpenGallery);
                    ShowViewModel<CapturedImageMgmtViewModel>(true);
                }
                finally
                {
                    IsBusy = false;
                }
            }));

        /// <summary>
        /// Page navigation to Home
        /// </summary>
        public ICommand NavigateHomeCommand => _navigateHomeCommand ?? (_navigateHomeCommand = new Command(() =>
        {
            if (IsBusy)
            {
                return;
            }

            // Returns to the root view model without setting IsBusy.
            ShowRootViewModel();
        }));

        /// <summary>
        /// Command for the settings.
        /// </summary>
        public ICommand SettingsCommand => _settingsCommand ?? (_settingsCommand = new Command(async () =>
        {
            // Leaves without action while busy or when settings are disabled.
            if (IsBusy || !IsSettingsEnabled)
            {
                return;
            }

            try
            {
                IsBusy = true;

                // The null-conditional passes a null language name when no current language is
                // set.
                var offlineMaps =
                    await _packageManager.GetAllOfflineMaps(_settingsManager.CurrentLanguage?.Name);

                // A null result is treated as the map server being unreachable, and the
                // configuration page is not opened.
                if (offlineMaps == null)
                {
                    await _userInteraction.AlertAsync("MapServerConnectionError".TranslateUsing(_localizationManager),
                        "Error".TranslateUsing(_localizationManager), "Ok".TranslateUsing(_localizationManager));
                }
                else
                {
                    // Saves the current setting before navigation so that the message handler can
                    // detect a change made on the configuration page.
                    _useOfflineMap = _settingsManager.UseOfflineMaps;
                    ShowViewModel<MapConfigurationViewModel>();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }));

        /// <summary>
        /// Load DataBase in the background and create CapturedImageViewModel from image data.
        /// </summary>
        /// <returns>Tasks are used to avoid async void things.</returns>
        internal async Task LoadCapturedImagesAsync()
        {
            Trace.TraceInformation("Loading captured images...");
            // IsBusy is cleared only in the main-thread callback below, after the new list has
            // been assigned.
            IsBusy = true;
            // The database read runs on a pool thread, so the UI thread is not blocked.
            IList<CapturedImageViewModel> allCapturedImages = await Task.Run(() => LoadCapturedImages());

            // The collection is replaced on the main thread because its setter raises
            // property-changed notifications that the bound view observes.
            _viewDispatcher.RequestMainThreadAction(() =>
            {
                CapturedImages = new SortableObservableCollection<CapturedImageViewModel>(allCapturedImages);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Changes the loaded entities in memory: a transmitted image shows a localized 'not
        /// validated' name and blank Latin name and description until it is wrapped in a view
        /// model.
        /// </summary>
        private void UpdateData(List<CapturedImage> allCapturedImages)
        {
            foreach (var capturedImage in allCapturedImages)
            {
                if (capturedImage.State == CapturedImageStates.Transmitted)
                {
                    capturedImage.PlantLocalName = _localizationManager.GetLocalizedString("StateNotValidated");
                    capturedImage.PlantLatinName = string.Empty;
                    capturedImage.PlantDescription = string.Empty;
                }
            }
        }

        private IList<CapturedImageViewModel> LoadCapturedImages()
        {
            try
            {
                using (IPersistenceContext persistenceContext = _persistenceContextFactory.Create())
                {
                    // The predicate always returns true, so every stored captured image is loaded.
                    var allCapturedImages = persistenceContext.CreateRepositoryFor<CapturedImage>().Load(ti => true)
                        .ToList();

                    if (allCapturedImages == null || allCapturedImages.Count == 0)
                    {
                        return new List<CapturedImageViewModel>();
                    }

                    // Runs before wrapping, so each CapturedImageViewModel is created from the
                    // adjusted names.
                    UpdateData(allCapturedImages);

                    return allCapturedImages.Select(ti => new CapturedImageViewModel(ti)).ToList();
                }
            }
            catch (Exception ex)
            {
                // Any load failure is logged and turned into an empty list, so the page shows an
                // empty gallery and does not fail.
                Trace.TraceWarning("Could not load captured images. Reason: ", ex);
                return new List<CapturedImageViewModel>();
            }
        }

        private byte[] LoadHiResImage(Guid imageId)
        {
            using (IPersistenceContext persistenceContext = _persistenceContextFactory.Create())
            {
                // Single throws when no image, or more than one image, matches the id; the raw
                // bytes are returned before the context is disposed.
                var image = persistenceContext.CreateRepositoryFor<HiResImage>().Load(x => x.Id.Equals(imageId))
                        .Single();
                return image.RawData;
            }
        }

        /// <summary>
        /// Declared async void because the tap command calls it; its exceptions are handled inside
        /// the method.
        /// </summary>
        private async void OpenRecognitionResultPage(CapturedImageViewModel item)
        {
            try
            {
                IsBusy = true;

                // The return still passes through the finally block, so IsBusy is cleared.
                if (item.Image == null)
                {
                    return;
                }

                var recognitionRequestData =
                    _supportLoadingResultPage.LoadRecognitionRequestDataFromDatabase(item.Image.Id);
                var hiResImage =
                    _supportLoadingResultPage.LoadHiResImageFromDatabase(item.Image.HiResImageId);

                // Rebuilds the original request from stored fields: the upload time is converted
                // to UTC and the stored region number is cast to Regions.
                var recognitionRequest = item.Image.ToWeedRecognitionRequest(recognitionRequestData.AppVersion,
                    recognitionRequestData.Device, recognitionRequestData.UploadedAtUtc.ToUniversalTime(),
                    recognitionRequestData.UserId, hiResImage, (Regions)recognitionRequestData.CurrentRegion);

                var recognitionResponse = new WeedRecognitionResponse();
                var recognitionResultData =
                    _supportLoadingResultPage.LoadRecognitionResultDataFromDatabase(item.Image.Id);
                // Each stored result row becomes one WeedRecognitionResult with the same EPPO
                // code, probability and weed id.
                recognitionResponse.Results = recognitionResultData.Select(res => new WeedRecognitionResult
                {
                    EppoCode = res.EppoCode,
                    Probability = res.Probability,
                    WeedId = res.WeedId
                }).ToArray();

                var weedInformationResponse = new WeedInformationResponse();
                weedInformationResponse.Weeds = recognitionResultData.Select(res =>
                        _weedInformationCache.ReadFromCacheById(res.WeedId.ToString()))
                    .ToArray();

                // While the weed catalog cache is updating, waits up to 120 seconds for its reset
                // event; the wait runs on a pool thread, so the UI thread stays free.
                if (_weedCatalogCacheManager.IsCacheUpdateInProgress)
                {
                    await Task.Run(() => _weedCatalogCacheManager.AutoResetEvent.WaitOne(
                        TimeSpan.FromSeconds(120)));
                }

                var param = new WeedRecognitionParameter(recognitionRequest, recognitionResponse,
                    new WeedInformationResponse());

                // Navigation is sent to the main thread because the code after the await may be
                // running on a pool thread.
                _viewDispatcher.RequestMainThreadAction(() =>
                {
                    this.AsParameterizedViewModel().ShowViewModel<WeedRecognitionViewModel, List<WeedRecognitionParameter>>(
                        new List<WeedRecognitionParameter> {param}, true);
                });
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Trace.TraceError("Could not call weed information. Reason: " + ex);
            }
            finally
            {
                // Clears IsBusy on success, on failure and on early return, so taps are accepted
                // again.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds a details page from the image's own fields alone; no cached weed information is
        /// read.
        /// </summary>
        private void OpenDetailsPage(CapturedImageViewModel item)
        {
            try
            {
                IsBusy = true;

                var weedInformation = new WeedInformation.Dtos.WeedInformation
                {
                    Name = item.PlantLocalName,
                    LatinName = item.PlantLatinName,
                    Description = item.PlantDescription,
                    Measures = "Measures",
                    Thumbnails = new[]
                    {
                        new WeedImage
                        {
                            // The hi-res image is loaded synchronously here, so a missing or
                            // duplicate image id throws and lands in the catch below.
                            Image = LoadHiResImage(item.Image.HiResImageId),
                            Perspective = item.Image.Perspective,
                            SizeCategory = WeedImageSizeCategories.HiRes
                        }
                    }
                };
                var weedInformationResponse = new WeedInformationResponse {Weeds = new[] { weedInformation } };

                var weedRecognitionRequest = new WeedRecognitionRequest
                {
                    LocationLatitude = item.Image.LocationLatitude,
                    LocationLongitude = item.Image.LocationLongitude,
                    CaptureDateTime = item.CapturedAt
                };

                // The probability is 1 for a recognized image and 0 otherwise, for example an
                // unrecognized image shows 0.
                var weedRecognitionResult = new WeedRecognitionResult
                {
                    Probability = item.IsRecognized ? 1 : 0
                };

                var capturedImageParameter = new WeedInformationParameter(weedInformationResponse,
                    weedRecognitionRequest, weedRecognitionResult, MatchResultDef.NoMatch);
                // Set before navigating, so that this page is not kept in the navigation stack
                // once the details page is shown.
                KeepInNavigationStack = false;

                // Navigation starts on a pool thread and is not awaited, so any failure inside it
                // does not reach the catch below.
                Task.Run(() =>
                    this.AsParameterizedViewModel().ShowViewModel<WeedInformationViewModel, WeedInformationParameter>(
                        capturedImageParameter, false));
            }
            catch (Exception ex)
            {
                // Only failures while the parameters are built reach this block; IsBusy is reset
                // here, and on success it stays set.
                IsBusy = false;
                Trace.TraceError("Could not call the map. Reason: " + ex);
            }
        }
    }
}
