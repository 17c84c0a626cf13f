/*
 * Backs the screen that lists the captured plant images stored in the local database and lets the
 * user sort, open, delete and submit them for recognition. The constructor subscribes to messenger
 * messages and starts a load that reads every image on a background task, then sorts the result on
 * the main thread into CapturedImages. Which images are in CapturedImages decides whether the
 * Recognize-all command is enabled. Tapping an image picks a detail view by the image's state,
 * built either from the image's own fields or from saved request and result rows. IsBusy is a
 * guard shared by the commands: most handlers return early while it is set, and each assignment
 * stamps _lastBusyTime, which the tap, remove and send paths use to ignore input within
 * ButtonDelay seconds of the last change.
 */
namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using BRIRIBEX.App.Common.Entities;
    using BRIRIBEX.WEEDastic.AppAnalytics;
    using BRIRIBEX.WEEDastic.ConditionsOfUse;
    using BRIRIBEX.WEEDastic.Diagnostics;
    using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
    using BRIRIBEX.WEEDastic.Entities;
    using BRIRIBEX.WEEDastic.Environment;
    using BRIRIBEX.WEEDastic.ImageMgmt.Messages;
    using BRIRIBEX.WEEDastic.LocalizationMgmt;
    using BRIRIBEX.WEEDastic.Properties;
    using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
    using BRIRIBEX.WEEDastic.Persistence.Repositories;
    using BRIRIBEX.WEEDastic.RequestSubmission.UI.ViewModels;
    using BRIRIBEX.WEEDastic.MoreOptions.UI.ViewModels;
    using BRIRIBEX.WEEDastic.SettingsMgmt;
    using BRIRIBEX.WEEDastic.TermsToAccept.UI.ViewModels;
    using BRIRIBEX.WEEDastic.Threading.MvvmCross.Views;
    using BRIRIBEX.WEEDastic.UI.Dialogs;
    using BRIRIBEX.WEEDastic.UI.Navigation;
    using BRIRIBEX.WEEDastic.UI.ViewModels;
    using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
    using BRIRIBEX.WEEDastic.WeedInformation;
    using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
    using BRIRIBEX.WEEDastic.WeedInformation.Services;
    using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;
    using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
    using BRIRIBEX.WEEDastic.WeedRecognition.Messages;
    using BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels;
    using Chance.MvvmCross.Plugins.UserInteraction;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Core.Views;
    using MvvmCross.Platform.Core;
    using MvvmCross.Platform.Platform;
    using MvvmCross.Plugins.Messenger;
    using Newtonsoft.Json;
    using Xamarin.Forms;

    using Void = BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross.Void;

    /// <summary>
    /// The captured image management view model.
    /// </summary>
    public class CapturedImageMgmtViewModel : BaseViewModelWithPropertyChangedNotification<Void>, INavigationController
    {
        /// <summary>
        /// Backing field for CapturedImages. SortItems never reorders it in place; it assigns a
        /// newly built collection, so bindings always receive a new instance after a sort.
        /// </summary>
        private ObservableCollection<CapturedImageViewModel> _capturedImages;
        private readonly ILocalizationManager _localizationManager;
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly IMvxViewDispatcher _viewDispatcher;
        private readonly IPersistenceContextFactory _persistenceContextFactory;
        private readonly ISettingsManager _settingsManager;
        private readonly IUserDialog _userDialog;
        private readonly IUserInteraction _userInteraction;
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Weed information cache, keyed by the weed id as a string. OpenRecognitionResultPage
        /// reads one entry for each stored result row.
        /// </summary>
        private readonly IJsonFileCache<global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation> _weedInformationCache;
        /// <summary>
        /// Reads stored recognition request data, result rows and hi-res images by image id, and
        /// deletes the request and result rows when an image is removed.
        /// </summary>
        private readonly ISupportLoadingResultPage _supportLoadingResultPage;
        private readonly IWeedCatalogCacheManager _weedCatalogCacheManager;
        private readonly IAppAnalyticsManager _appAnalyticsManager;
        private readonly ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;
        private ICommand _capturedImageTappedCommand;
        private ICommand _navigateHomeCommand;
        private ICommand _navigateToMapCommand;
        private ICommand _navigateToMoreOptionsMenuCommand;
        private ICommand _recognizeAllCommand;
        private ICommand _removeItemCommand;
        private ICommand _sendItemCommand;
        private ICommand _sortingCommand;
        /// <summary>
        /// The tokens are held for the lifetime of the view model. With the MvvmCross messenger, a
        /// subscription ends when its token is disposed.
        /// </summary>
        private MvxSubscriptionToken _recognitionResultsSubscriptionToken;
        private MvxSubscriptionToken _recognitionSelectionSubscriptionToken;
        private MvxSubscriptionToken _deletePhotoSubscriptionToken;
        private MvxSubscriptionToken _imageStateChangedSubscriptionToken;
        /// <summary>
        /// Index into the four options shown by DisplayChangeSort: 0 is name ascending, 1 name
        /// descending, 2 date ascending, 3 date descending. It starts at -1, the constructor
        /// overwrites it from settings, and any value other than 1 to 3 sorts by name ascending in
        /// SortItems.
        /// </summary>
        private int _sortSelectedIndex = -1;
        private bool _isRecognizeAllOn;
        /// <summary>
        /// Starts one ButtonDelay before construction. The constructor's load sets IsBusy right
        /// away, and that assignment overwrites this field with the current time.
        /// </summary>
        internal DateTime _lastBusyTime = DateTime.Now - TimeSpan.FromSeconds(ButtonDelay);
        private bool _isBusy;
        /// <summary>
        /// Seconds that must pass after the last IsBusy assignment before a tap, remove or send is
        /// accepted.
        /// </summary>
        private const double ButtonDelay = 1;

        public ObservableCollection<CapturedImageViewModel> CapturedImages
        {
            get
            {
                return this._capturedImages;
            }
            set
            {
                // This is a reference comparison. Assigning the same instance raises no
                // notification, but a new collection holding the same items does.
                if (this._capturedImages == value)
                {
                    return;
                }
                this._capturedImages = value;
                this.OnPropertyChanged(nameof(this.CapturedImages));
            }
        }
        public bool IsRecognizeAllOn
        {
            get
            {
                return this._isRecognizeAllOn;
            }
            set
            {
                if (this._isRecognizeAllOn == value)
                {
                    return;
                }
                this._isRecognizeAllOn = value;
                this.OnPropertyChanged(nameof(this.IsRecognizeAllOn));
            }
        }

        /// <summary>
        /// Set after a tap handler has shown a detail view, and reset every time IsBusy becomes
        /// false. It lets back and home navigation proceed while IsBusy is still set.
        /// </summary>
        private bool CalledNewViewModel { get; set; }

        /// <summary>
        /// Back navigation is allowed when nothing is in progress, or when the busy state comes
        /// from a child view opened from here.
        /// </summary>
        public override bool CanNavigateBack => !this.IsBusy || this.CalledNewViewModel;

        /// <summary>
        /// A Xamarin.Forms Command whose CanExecute reads IsRecognizeAllOn. The value is only
        /// re-queried when UpdateRecognizeAllButtonState calls ChangeCanExecute, and that call
        /// needs the cast to Command.
        /// </summary>
        public ICommand RecognizeAllCommand => this._recognizeAllCommand ?? (this._recognizeAllCommand = new Command(
            this.RecognizeAll,
            () => (this.IsRecognizeAllOn)));

        public ICommand SortingCommand => this._sortingCommand ?? (this._sortingCommand = new MvxCommand(this.DisplayChangeSort));

        /// <summary>
        /// messenger and connectivityService are only null-checked and not stored; the other
        /// dependencies are kept in fields. The initial load at the end is not awaited, so the
        /// constructor returns while images are still loading, and IsBusy stays true until the
        /// main-thread part of the load finishes.
        /// </summary>
        [TraceAspect]
        public CapturedImageMgmtViewModel(
            [NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] IUserInteraction userInteraction,
            [NotNull] ILocalizationManager localizationManager,
            [NotNull] IPersistenceContextFactory persistenceContextFactory,
            [NotNull] IMvxViewDispatcher viewDispatcher,
            [NotNull] IMvxMessenger messenger,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] IConnectivityService connectivityService,
            [NotNull] ISettingsManager settingsManager,
            [NotNull] IUserDialog userDialog,
            [NotNull] IDeviceService deviceService,
            [NotNull] IJsonFileCache<global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation> weedInformationCache,
            [NotNull] ISupportLoadingResultPage supportLoadingResultPage,
            [NotNull] IWeedCatalogCacheManager weedCatalogCacheManager,
            [NotNull] IAppAnalyticsManager appAnalyticsManager,
            [NotNull] ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (messenger == null)
            {
                throw new ArgumentNullException(nameof(messenger), "Messenger must not be NULL.");
            }
            if (connectivityService == null)
            {
                throw new ArgumentNullException(nameof(connectivityService), "ConnectivityService must not be NULL.");
            }

            this._jsonConverter = jsonConverter ?? throw new ArgumentNullException(nameof(jsonConverter), "JSON converter must not be NULL.");
            this._userInteraction = userInteraction ?? throw new ArgumentNullException(nameof(userInteraction), "User interaction must not be NULL.");
            this._localizationManager = localizationManager ?? throw new ArgumentNullException(nameof(localizationManager), "Localization manager must not be NULL.");
            this._persistenceContextFactory = persistenceContextFactory ?? throw new ArgumentNullException(nameof(persistenceContextFactory), "Persistence context factory must not be NULL.");
            this._viewDispatcher = viewDispatcher ?? throw new ArgumentNullException(nameof(viewDispatcher), "View dispatcher must not be NULL.");
            this._settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager), "Settings manager must not be NULL.");
            this._userDialog = userDialog ?? throw new ArgumentNullException(nameof(userDialog), "user dialog must not be NULL.");
            this._deviceService = deviceService ?? throw new ArgumentNullException(nameof(deviceService), "Device Service must not be NULL.");
            this._weedInformationCache = weedInformationCache ?? throw new ArgumentNullException(nameof(weedInformationCache), "Weed info cache must not be NULL.");
            this._supportLoadingResultPage = supportLoadingResultPage ?? throw new ArgumentNullException(nameof(supportLoadingResultPage), "supportLoadingresultPage must not be NULL.");
            this._weedCatalogCacheManager = weedCatalogCacheManager ?? throw new ArgumentNullException(nameof(weedCatalogCacheManager));
            this._appAnalyticsManager = appAnalyticsManager ?? throw new ArgumentNullException(nameof(appAnalyticsManager), "appAnalyticsManager must not be NULL.");
            this._termsAndConditionsVersionChecker = termsAndConditionsVersionChecker ?? throw new ArgumentNullException(nameof(termsAndConditionsVersionChecker), "ConditionsInUseChecker must not be NULL.");

            this.CapturedImages = new ObservableCollection<CapturedImageViewModel>();

            // Both recognition messages have the same effect: this view model no longer has to
            // stay on the navigation stack.
            this._recognitionResultsSubscriptionToken = messenger.Subscribe<RecognitionResultsMessage>(
                (RecognitionResultsMessage recognitionResults) =>
                {
                    // The user has been informed about waiting for the recognition of images. Therefore, this view-model can be removed from the navigation stack.
                    this.KeepInNavigationStack = false;
                });

            this._recognitionSelectionSubscriptionToken = messenger.Subscribe<RecognitionSelectionMessage>(
                (RecognitionSelectionMessage selectionMessage) =>
                {
                    // The user can be informed about waiting for the recognition of images on the second time. Therefore, this view-model can be removed from the navigation stack.
                    this.KeepInNavigationStack = false;
                });
            // A deletion request for one image id. IsBusy is cleared first because RemoveItem does
            // nothing while IsBusy is set. If no listed image has that id, the message is ignored.
            // The handler is an async lambda, so the removal runs fire-and-forget.
            this._deletePhotoSubscriptionToken = messenger
                .Subscribe<DeletePhotoMessage>(
                    async (DeletePhotoMessage m) =>
                        {
                            var item = this.CapturedImages.FirstOrDefault(model => model.Image.Id == m.ImageId);
                            if (item != null)
                            {
                                IsBusy = false;
                                await this.RemoveItem(item);
                            }
                        });

            // Any state change of a captured image triggers a full reload from the database. The
            // returned task is not awaited.
            this._imageStateChangedSubscriptionToken = messenger
                .Subscribe<CapturedImageStateChangedMessage>(
                    m => this.LoadCapturedImagesAsync());

            // The saved sort order is restored before the first load, so the initial list already
            // uses the user's last choice.
            this._sortSelectedIndex = this._settingsManager.ImageMgmtSortOrder;
            this.LoadCapturedImagesAsync();
        }

        /// <summary>
        /// True when at least one listed image has CanSynchronize set.
        /// </summary>
        private bool AnyImagesToSynchronization() => this.FindImagesToSynchronization()
                                                         .Any();

        /// <summary>
        /// Called after each load and each removal, so the Recognize-all flag and the command's
        /// enabled state follow the current list.
        /// </summary>
        private void UpdateRecognizeAllButtonState()
        {
            this.IsRecognizeAllOn = this.AnyImagesToSynchronization();
            ((Command)this.RecognizeAllCommand).ChangeCanExecute();
        }

        /// <summary>
        /// The finally block clears IsBusy as soon as ShowSingleChoice returns. The selection
        /// callback is covered by the busy guard only if it runs within that call.
        /// </summary>
        private void DisplayChangeSort()
        {
            if (this.IsBusy)
            {
                return;
            }

            try
            {
                this.IsBusy = true;
                // The order of this array defines the indexes that SortItems switches on, so
                // reordering it changes what each saved sort order means.
                var sortOptions = new[]
                                      {
                                          this._localizationManager.TranslateUsing("SortByNameAsc"),
                                          this._localizationManager.TranslateUsing("SortByNameDesc"),
                                          this._localizationManager.TranslateUsing("SortByDateAsc"),
                                          this._localizationManager.TranslateUsing("SortByDateDesc")
                                      };
                // The current index is preselected in the dialog. The callback receives the index
                // the user picked.
                this._userDialog.ShowSingleChoice(
                    sortOptions.ToList(),
                    this._localizationManager.TranslateUsing("Cancel"),
                    this._sortSelectedIndex,
                    (sender, newSortIndex) =>
                        {
                            // The field is written before SortItems runs because SortItems reads
                            // the field, not a parameter. The choice is then persisted, and
                            // SaveAsync is not awaited.
                            this._sortSelectedIndex = newSortIndex;
                            this.SortItems(this.CapturedImages);
                            this._settingsManager.ImageMgmtSortOrder = newSortIndex;
                            this._settingsManager.SaveAsync();
                        },
                    this._localizationManager.TranslateUsing("SortBy"));
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Builds a new collection from the given one, ordered by _sortSelectedIndex, and assigns
        /// it to CapturedImages on the main thread. The source may be CapturedImages itself,
        /// because the new collection's constructor enumerates the ordered source completely before
        /// the assignment. Example: with index 2, images captured at 10:00 and 09:00 come out as
        /// 09:00 first.
        /// </summary>
        private void SortItems(IList<CapturedImageViewModel> collection)
        {
            this._viewDispatcher.RequestMainThreadActionIfRequired(
                () =>
                    {
                        switch(this._sortSelectedIndex)
                        {
                            case 1:
                                this.CapturedImages = new ObservableCollection<CapturedImageViewModel>(collection.OrderByDescending(ti => ti.PlantLocalName));
                                break;
                            case 2:
                                this.CapturedImages = new ObservableCollection<CapturedImageViewModel>(collection.OrderBy(ti => ti.Image.CapturedAt));
                                break;
                            case 3:
                                this.CapturedImages = new ObservableCollection<CapturedImageViewModel>(collection.OrderByDescending(ti => ti.Image.CapturedAt));
                                break;
                            // Covers index 0, the initial -1, and any unexpected value.
                            default:
                                this.CapturedImages = new ObservableCollection<CapturedImageViewModel>(collection.OrderBy(ti => ti.PlantLocalName));
                                break;
                        }

                        // On Windows the sorted result is copied, in its order, into a
                        // SortableObservableCollection.
                        if (this._deviceService.OS == OsPlatforms.Windows)
                        {
                            // This second assignment is another new instance, so PropertyChanged
                            // for CapturedImages is raised a second time.
                            this.CapturedImages = new SortableObservableCollection<CapturedImageViewModel>(this.CapturedImages);
                        }
                    });
        }

        /// <summary>
        /// This is async void, so callers cannot await it. IsBusy is cleared in the finally block
        /// on every path, including the early return when no image can be synchronized.
        /// </summary>
        private async void RecognizeAll()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                this.IsBusy = true;
                var imagesToSynchronization = FindImagesToSynchronization();

                if (!imagesToSynchronization.Any())
                {
                    return;
                }

                var maximumImagesInMemory = this._deviceService.MaximumImagesInMemory;

                // Example: with a limit of 10 and 14 eligible images, the user sees the alert and
                // then only the first 10 are sent, in the current display order.
                if (imagesToSynchronization.Count() > maximumImagesInMemory)
                {
                    // The localized message is a format string whose placeholder receives the
                    // limit.
                    await this._userInteraction.AlertAsync(
                        string.Format(this._localizationManager.TranslateUsing("LimitationGalleryMessage"), maximumImagesInMemory),
                        this._localizationManager.TranslateUsing("UserInteraction_Information"),
                        "OK");
                }

                await SendItems(imagesToSynchronization.Take(maximumImagesInMemory)); // O altes Gerät -> im Speicher könnten womöglichkeit dann zuwenig ressourcen da sein
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Always returns a new list, and an empty one when nothing is listed or nothing can be
        /// synchronized. RecognizeAll and the button state both depend on it.
        /// </summary>
        internal List<CapturedImageViewModel> FindImagesToSynchronization()
        {
            if (!this.CapturedImages.Any())
            {
                return new List<CapturedImageViewModel>();
            }

            return this.CapturedImages.Where(item => item.CanSynchronize)
                       .ToList();
        }

        /// <summary>
        /// Taps are ignored while busy or within ButtonDelay seconds of the last IsBusy assignment.
        /// Any state not listed below does nothing.
        /// </summary>
        private void OnItemTapped(CapturedImageViewModel item)
        {
            if (this.IsBusy || !IsButtonTimeoutElapsed())
            {
                return;
            }

            // New, Pending, Sending and Recognized images open the detail view built from the
            // image's own fields. Unrecognized images open the unrecognized variant. Transmitted
            // images rebuild the stored recognition result.
            switch(item.Image.State)
            {
                case CapturedImageStates.New:
                case CapturedImageStates.Pending:
                case CapturedImageStates.Sending:
                case CapturedImageStates.Recognized:
                    this.OnRecognizedItemTapped(item);
                    break;
                case CapturedImageStates.Unrecognized:
                    this.OnUnrecognizedImageTapped(item);
                    break;
                case CapturedImageStates.Transmitted:
                    this.OpenRecognitionResultPage(item);
                    break;
            }
        }

        /// <summary>
        /// This is async void. It loads the saved request and result rows for the image, rebuilds
        /// the request and response, and waits for any running catalog cache update. It then asks
        /// the main thread to show WeedRecognitionViewModel with a one-element parameter list.
        /// Exceptions are traced, and IsBusy is cleared in the finally block whatever happens.
        /// </summary>
        private async void OpenRecognitionResultPage(CapturedImageViewModel item)
        {
            try
            {
                this.IsBusy = true;
                if (item.Image == null)
                {
                    return;
                }

                var recognitionData = this._supportLoadingResultPage.LoadRecognitionRequestDataFromDatabase(item.Image.Id);
                var hiResImage = this._supportLoadingResultPage.LoadHiResImageFromDatabase(item.Image.HiResImageId);

                // The stored upload time goes through ToUniversalTime, and the stored region value
                // is cast to the Regions enum.
                var recognitionRequest = item.Image.ToWeedRecognitionRequest(
                    recognitionData.AppVersion,
                    recognitionData.Device,
                    recognitionData.UploadedAtUtc.ToUniversalTime(),
                    recognitionData.UserId,
                    hiResImage,
                    (Regions)recognitionData.CurrentRegion);

                var recognitionResponse = new WeedRecognitionResponse();
                var resultData = this._supportLoadingResultPage.LoadRecognitionResultDataFromDatabase(item.Image.Id);
                // Each stored result row becomes one WeedRecognitionResult with the same EPPO
                // code, probability and weed id, in the same order.
                recognitionResponse.Results = resultData.Select(res => new WeedRecognitionResult
                                                                           {
                                                                               EppoCode = res.EppoCode,
                                                                               Probability = res.Probability,
                                                                               WeedId = res.WeedId
                                                                           }).ToArray();

                var weedInfoResponse = new WeedInformationResponse();
                // One cache lookup per result row, keyed by the weed id converted to a string.
                weedInfoResponse.Weeds = resultData.Select(res => this._weedInformationCache.ReadFromCacheById(res.WeedId.ToString())).ToArray();
                
                if (this._weedCatalogCacheManager.IsCacheUpdateInProgress)
                {
                    // The wait runs on a pool thread so the UI thread is not blocked. WaitOne
                    // returns when the event is signalled or after 120 seconds, whichever comes
                    // first. Its result is not checked, so the page opens in both cases.
                    await Task.Run(() => this._weedCatalogCacheManager.AutoResetEvent.WaitOne(TimeSpan.FromSeconds(120)));
                }

                var param = new WeedRecognitionParameter(recognitionRequest, recognitionResponse, new WeedInformationResponse());
                this._viewDispatcher.RequestMainThreadAction(
                    () =>
                        {
                            this.AsParameterizedViewModel().ShowViewModel<WeedRecognitionViewModel, List<WeedRecognitionParameter>>(new List<WeedRecognitionParameter> { param }, true);
                        },
                    true);
            }
            catch(Exception e)
            {
                // IsBusy is cleared here and again by the finally block.
                this.IsBusy = false;
                Diagnostics.Trace.TraceError("Could not call weed information. Reason: " + e);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Builds a weed information object from the image's stored fields and its hi-res image,
        /// with empty request and result objects. This method does not set IsBusy itself. The catch
        /// block covers building the parameter, including the database read. An exception thrown
        /// inside the Task.Run body only faults the returned task, which is not observed here.
        /// </summary>
        private void OnUnrecognizedImageTapped(CapturedImageViewModel item)
        {
            try
            {
                // The image id is used as the weed id, because this object describes the captured
                // image, not a catalog entry.
                var weed = new global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation
                {
                    Id = item.Image.Id,
                    Name = item.PlantLocalName,
                    LatinName = item.PlantLatinName,
                    Description = item.PlantDescription,
                    ProductRecommendationUrls = this.GetProductRecommendationUrls(item.Image?.SerializedProductRecommendationUrls),
                    Measures = "Measures",
                    Thumbnails = new[]
                                 {
                                     new WeedImage
                                         {
                                             // LoadHiResImage uses Single, so a missing or
                                             // duplicated hi-res row throws, and the catch block
                                             // below handles it.
                                             Id = item.Image.HiResImageId,
                                             Image = this.LoadHiResImage(item.Image.HiResImageId),
                                             Perspective = item.Image.Perspective,
                                             SizeCategory = WeedImageSizeCategories.HiRes
                                         }
                                 }
                };

                var weedInformationResponse = new WeedInformationResponse
                {
                    Weeds = new[] { weed }
                };

                WeedInformationParameter capturedImageParameter = new WeedInformationParameter(
                    weedInformationResponse,
                    new WeedRecognitionRequest(),
                    new WeedRecognitionResult(),
                    MatchResultDef.NoMatch);
                
                // CalledNewViewModel is set on the pool thread after ShowViewModel returns.
                Task.Run(() =>
                                 {
                                     this.AsParameterizedViewModel().ShowViewModel<CapturedUnrecognizedImageInformationViewModel, WeedInformationParameter>(
                                         capturedImageParameter,
                                         false);
                                     this.CalledNewViewModel = true;
                                 });
            }
            catch(Exception e)
            {
                this.IsBusy = false;
                Diagnostics.Trace.TraceError("Could not call weed information. Reason: " + e);
            }
        }

        /// <summary>
        /// Like the unrecognized path, but it fills the request with the image's location and field
        /// data and passes the recognition probability. Unlike OpenRecognitionResultPage, this
        /// method has no finally block, so IsBusy is only cleared here when an exception is caught.
        /// </summary>
        private void OnRecognizedItemTapped(CapturedImageViewModel item)
        {
            try
            {
                this.IsBusy = true;
                if (item.Image == null)
                {
                    return;
                }

                var weed = new global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation
                {
                    Id = item.Image.Id,
                    Name = item.PlantLocalName,
                    LatinName = item.PlantLatinName,
                    Description = item.PlantDescription,
                    ProductRecommendationUrls = this.GetProductRecommendationUrls(item.Image?.SerializedProductRecommendationUrls),
                    Measures = "Measures",
                    Thumbnails = new[]
                                 {
                                     new WeedImage
                                         {
                                             Id = item.Image.HiResImageId,
                                             Image = this.LoadHiResImage(item.Image.HiResImageId),
                                             Perspective = item.Image.Perspective,
                                             SizeCategory = WeedImageSizeCategories.HiRes
                                         }
                                 }
                };

                var weedInformationResponse = new WeedInformationResponse
                {
                    Weeds = new[] { weed }
                };

                // Location, capture time, growth stage and infestation are copied from the image
                // so the detail view can show them.
                var weedRecognitionRequestParam = new WeedRecognitionRequest
                {
                    LocationLatitude = item.Image.LocationLatitude,
                    LocationLongitude = item.Image.LocationLongitude,
                    CaptureDateTime = item.CapturedAt,
                    GrowthStage = item.Image.GrowthStage,
                    Infestation = item.Image.Infestation
                };
                // Example: a recognized item with probability 0.87 passes 0.87, and an item that
                // is not recognized passes 0.
                var weedRecognitionResultParam = new WeedRecognitionResult { Probability = item.IsRecognized ? item.Probability : 0 };

                // NoMatch is passed on this path, the same as for unrecognized images.
                WeedInformationParameter capturedImageParameter = new WeedInformationParameter(weedInformationResponse, weedRecognitionRequestParam, weedRecognitionResultParam, MatchResultDef.NoMatch);
                // show CapturedImageInformationView and fill the needed classes
                Task.Run(() =>
                                 {
                                     // Shown from a pool thread. CalledNewViewModel is set
                                     // afterwards, which lets back and home navigation pass while
                                     // IsBusy is still true.
                                     this.AsParameterizedViewModel().ShowViewModel<CapturedImageInformationViewModel, WeedInformationParameter>(capturedImageParameter, false);
                                     this.CalledNewViewModel = true;
                                 });
            }
            catch(Exception e)
            {
                this.IsBusy = false;
                Diagnostics.Trace.TraceError("Could not call weed information. Reason: " + e);
            }
        }

        #region image handling methods

        /// <summary>
        /// There are three outcomes. A null or empty input gives an empty list. Valid JSON gives
        /// the parsed list, for example "[]" gives an empty list. Any parse failure is traced and
        /// returns null. The literal JSON null deserializes to null, so the following ToList
        /// throws, and that case also returns null. This uses JsonConvert directly, not the
        /// injected converter.
        /// </summary>
        public List<ProductRecommendationUrl> GetProductRecommendationUrls(string serializedProductRecommendationUrls)
        {
            var result = new List<ProductRecommendationUrl>();

            if (string.IsNullOrEmpty(serializedProductRecommendationUrls))
            {
                return result;
            }

            try
            {
                result = JsonConvert.DeserializeObject<ProductRecommendationUrl[]>(serializedProductRecommendationUrls)
                                    .ToList();
            }
            catch(Exception e)
            {
                Diagnostics.Trace.TraceError($"Cannot deserialize product recommendations. Reason: {e.Message}");
                return null;
            }

            return result;
        }

        /// <summary>
        /// Opens its own persistence context, which is disposed before the method returns. Single
        /// throws if no hi-res row, or more than one, has the id.
        /// </summary>
        private byte[] LoadHiResImage(Guid imageId)
        {
            using(var persistenceContext = this._persistenceContextFactory.Create())
            {
                return persistenceContext
                       .CreateRepositoryFor<HiResImage>()
                       .Load(image => image.Id.Equals(imageId))
                       .Single().RawData;
            }
        }

        #endregion

        #region captured images methods

        /// <summary>
        /// IsBusy is set before the read and cleared only at the end of the main-thread action. The
        /// database read runs on a pool thread. Callers in this class start it without awaiting.
        /// </summary>
        internal async Task LoadCapturedImagesAsync()
        {
            Diagnostics.Trace.TraceInformation("Loading captured images...");
            this.IsBusy = true;

            var allCapturedImages = await Task.Run(() => this.LoadCapturedImages());

            // Overlay texts are set before the items reach CapturedImages, so the first display
            // already shows them.
            this.UpdateStatesOverlay(allCapturedImages);
            // Inside this action, SortItems' own dispatch request finds it is already on the main
            // thread.
            this._viewDispatcher.RequestMainThreadAction(
                () =>
                    {
                        try
                        {
                            this.SortItems(allCapturedImages);
                            // Runs after the sorted list has replaced CapturedImages, so the
                            // button state is computed from the new list.
                            this.UpdateRecognizeAllButtonState();
                        }
                        finally
                        {
                            this.IsBusy = false;
                        }
                    },
                true);
        }

        /// <summary>
        /// Deletes each captured image and its hi-res row through one persistence context on a pool
        /// thread. An image without an Image entity throws and stops the loop. The returned task is
        /// the ContinueWith continuation, which clears IsBusy and completes normally even if the
        /// deletion faulted, so an awaiting caller does not see that exception.
        /// </summary>
        internal Task RemoveCapturedImageAsync(IEnumerable<CapturedImageViewModel> capturedImageViewModelsToDelete)
        {
            return Task.Run(() =>
                                {
                                    using(var persistenceContext = this._persistenceContextFactory.Create())
                                    {
                                        var capturedImageRepository = persistenceContext.CreateRepositoryFor<CapturedImage>();
                                        var hiResImageRepository = persistenceContext.CreateRepositoryFor<HiResImage>();
                                        foreach(var capturedImageViewModel in capturedImageViewModelsToDelete)
                                        {
                                            var capturedImage = capturedImageViewModel.Image;
                                            if(capturedImage == null)
                                            {
                                                throw new NullReferenceException("image has not to be NULL.");
                                            }
                                            capturedImageRepository.Remove(capturedImage);
                                            hiResImageRepository.RemoveById(capturedImage.HiResImageId);
                                        }
                                        this.IsBusy = false;
                                    }
                                }).ContinueWith(
                p =>
                    {
                        this.IsBusy = false;
                    });
        }

        /// <summary>
        /// Loads every CapturedImage row, because the predicate is always true, and wraps each one
        /// in a view model. Any failure is traced and gives an empty list, so the screen shows no
        /// images instead of failing.
        /// </summary>
        private IList<CapturedImageViewModel> LoadCapturedImages()
        {
            try
            {
                using(var persistenceContext = this._persistenceContextFactory.Create())
                {
                    // this call loads the entities and access the raw-date blob, this could block the heavy !
                    return
                        persistenceContext
                            .CreateRepositoryFor<CapturedImage>()
                            .Load(ti => true)
                            .Select(ti => new CapturedImageViewModel(ti))
                            .ToList();
                }
            }
            catch(Exception e)
            {
                Diagnostics.Trace.TraceWarning("Could not load captured images. Reason: ", e);
                return new List<CapturedImageViewModel>();
            }
        }

        /// <summary>
        /// Only items with DisplayOverlayInformation get text. Unrecognized images get the "not
        /// recognized" string, and every other state gets the "not validated" string.
        /// </summary>
        public void UpdateStatesOverlay(IList<CapturedImageViewModel> capturedImages)
        {
            foreach (var capturedImage in capturedImages.Where(capturedImage => capturedImage.DisplayOverlayInformation))
            {
                capturedImage.OverlayInformation = 
                    capturedImage.Image.State == CapturedImageStates.Unrecognized 
                    ? this._localizationManager.GetLocalizedString("StateNotRecognized") 
                    : this._localizationManager.GetLocalizedString("StateNotValidated");
            }
        }

        /// <summary>
        /// The send photos.
        /// </summary>
        /// <param name="capturedImages">Items to send</param>
        /// <returns>A task containing a boolean value indicating whether the send operation was successful.</returns>
        [TraceAspect]
        public async Task<bool> SendItems(IEnumerable<CapturedImageViewModel> capturedImages)
        {
            try
            {
                // Localized strings are fetched first. A failure here lands in the catch block and
                // reports the send as failed.
                await this._localizationManager.GetLocalizedStringsAsync(true);
                // If either acceptance is missing, the terms screen is shown with NavigateToRoot
                // false, and the method returns true without submitting anything.
                if (!this._termsAndConditionsVersionChecker.HasUserAcceptedDataPrivacy() || !this._termsAndConditionsVersionChecker.HasUserAcceptedConditionsOfUse())
                {
                    await Task.Run(() => this.AsParameterizedViewModel().ShowViewModel<TermsToAcceptViewModel, TermsToAcceptParameter>(new TermsToAcceptParameter { NavigateToRoot = false }, false));
                    return true;
                }

                // Only the CapturedImage entities are handed to the submission screen; the view
                // models are unwrapped here.
                var requestSubmissionParameter = new RequestSubmissionParameter { CapturedImages = capturedImages.Select(x => x.Image).ToArray() };

                // submit all items to the server...
                await Task.Run(() => this.AsParameterizedViewModel().ShowViewModel<RequestSubmissionViewModel, RequestSubmissionParameter>(requestSubmissionParameter, false));
                // True means the submission screen was shown, not that the server accepted the
                // images.
                return true;
            }
            catch(Exception e)
            {
                Diagnostics.Trace.TraceError("Could not send photos. Reason: " + e);
                // The alert is not awaited. Dismissing it closes this view model, and the method
                // reports false.
                this._userInteraction.Alert(
                    this._localizationManager.GetLocalizedString("CouldNotSendPhotos"),
                    () => base.Close(this),
                    this._localizationManager.GetLocalizedString("SendFailed"),
                    "OK");
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Ignored while busy. The item leaves the visible list before the database work, then its
        /// captured and hi-res rows are deleted. The stored request and result rows are removed
        /// after that, and finally the list is re-sorted and the button state refreshed.
        /// </summary>
        private async Task RemoveItem(CapturedImageViewModel item)
        {
            if(IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            this.CapturedImages.Remove(item);
            await this.RemoveCapturedImageAsync(new[] { item });
            // By this point the continuation in RemoveCapturedImageAsync has already set IsBusy to
            // false. The remaining steps therefore run unguarded until the final assignment below.
            this._supportLoadingResultPage.RemoveRecognitionResultDataFromDatabase(item.Image.Id);
            this._supportLoadingResultPage.RemoveRecognitionRequestDataFromDatabase(item.Image.Id);

            // Re-sorting replaces CapturedImages with a new collection that no longer contains the
            // removed item.
            this.SortItems(this.CapturedImages);

            this.UpdateRecognizeAllButtonState();

            this.IsBusy = false;
        }

        /// <summary>
        /// The setter has no equality check. Every assignment raises PropertyChanged and restamps
        /// _lastBusyTime, and setting it to false also resets CalledNewViewModel. Example: with
        /// IsBusy set to false at 12:00:00.0, a tap at 12:00:00.8 is ignored and one at 12:00:01.2
        /// is accepted.
        /// </summary>
        public bool IsBusy
        {
            get { return this._isBusy; }
            set
            {
                this._isBusy = value;
                this.OnPropertyChanged(nameof(IsBusy));
                this._lastBusyTime = DateTime.Now;

                if(this.IsBusy == false)
                {
                    this.CalledNewViewModel = false;
                }
            }
        }

        /// <summary>
        /// The comparison is strictly greater-than, so exactly ButtonDelay seconds after the stamp
        /// still counts as not elapsed.
        /// </summary>
        private bool IsButtonTimeoutElapsed() => DateTime.Now - this._lastBusyTime > TimeSpan.FromSeconds(ButtonDelay);

        /// <summary>
        /// MinValue makes the next IsButtonTimeoutElapsed check pass at once, until IsBusy is
        /// assigned again.
        /// </summary>
        public void ClearElapsedTime()
        {
            this._lastBusyTime = DateTime.MinValue;
        }

        /// <summary>
        /// This command has no CanExecute; OnItemTapped applies the busy and timeout checks itself.
        /// </summary>
        public ICommand CapturedImageTappedCommand => this._capturedImageTappedCommand ?? (this._capturedImageTappedCommand = new MvxCommand<CapturedImageViewModel>(this.OnItemTapped));

        /// <summary>
        /// RemoveItem also checks IsBusy itself, so a call that passed CanExecute can still be
        /// ignored if another action started in between.
        /// </summary>
        public ICommand RemoveItemCommand => this._removeItemCommand ?? (this._removeItemCommand = new Command<CapturedImageViewModel>(
                                                                             async model => { await this.RemoveItem(model); },
                                                                             p => !IsBusy && IsButtonTimeoutElapsed() && !IsNavigating));

        /// <summary>
        /// Sends a single item. The task from SendItems is not awaited and its result is discarded.
        /// Unlike RecognizeAll, this path does not set IsBusy or apply the device image limit.
        /// </summary>
        public ICommand SendItemCommand => this._sendItemCommand ?? (this._sendItemCommand = new Command<CapturedImageViewModel>((item) => this.SendItems(new[] { item }.ToList()), item => { return !this.IsBusy && this.IsButtonTimeoutElapsed() && !this.IsNavigating; }));

        /// <summary>
        /// IsBusy only covers the ShowViewModel call and is cleared as soon as it returns.
        /// </summary>
        public ICommand NavigateToMoreOptionsMenuCommand => this._navigateToMoreOptionsMenuCommand ?? (this._navigateToMoreOptionsMenuCommand = new MvxCommand(
                                                                                                           () =>
                                                                                                               {
                                                                                                                   if(IsBusy)
                                                                                                                   {
                                                                                                                       return;
                                                                                                                   }

                                                                                                                   try
                                                                                                                   {
                                                                                                                       IsBusy = true;
                                                                                                                       this.ShowViewModel<MoreOptionsViewModel>(true);
                                                                                                                   }
                                                                                                                   finally
                                                                                                                   {
                                                                                                                       IsBusy = false;
                                                                                                                   }
                                                                                                               }));

        /// <summary>
        /// Home is allowed when not busy, or when the busy state comes from a child view opened by
        /// a tap handler.
        /// </summary>
        public ICommand NavigateHomeCommand => this._navigateHomeCommand ?? (this._navigateHomeCommand = new MvxCommand(
                                                                                 () =>
                                                                                     {
                                                                                         if (IsBusy && !this.CalledNewViewModel)
                                                                                         {
                                                                                             return;
                                                                                         }

                                                                                         ShowRootViewModel();
                                                                                     }));

        /// <summary>
        /// Records the analytics event, then runs two forced, blocking collections, first
        /// generation 0 and then all generations, before opening the location view. Exceptions are
        /// traced, and the finally block clears IsBusy.
        /// </summary>
        public ICommand NavigateToMapCommand => this._navigateToMapCommand ?? (this._navigateToMapCommand = new MvxCommand(
                                                                                   () =>
                                                                                       {
                                                                                           if (IsBusy)
                                                                                           {
                                                                                               return;
                                                                                           }

                                                                                           try
                                                                                           {
                                                                                               IsBusy = true;
                                                                                               this._appAnalyticsManager.TrackEvent(TrackedByAdjustEvents.OpenMap);
                                                                                               GC.Collect(0, GCCollectionMode.Forced, true);
                                                                                               GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true);
                                                                                               this.ShowViewModel<CapturedImageMgmtByLocationViewModel>(true);
                                                                                           }
                                                                                           catch(Exception e)
                                                                                           {
                                                                                               Trace.TraceError("Could not call the map. Reason: " + e);
                                                                                           }
                                                                                           finally
                                                                                           {
                                                                                               IsBusy = false;
                                                                                           }
                                                                                       }));
    }
}
