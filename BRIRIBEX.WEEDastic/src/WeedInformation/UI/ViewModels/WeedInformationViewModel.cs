/*
 * Fills a weed details screen from a WeedInformationParameter. RealInit finds the recognized weed
 * in the response, loads its images and then sets the bound text properties. It completes a
 * TaskCompletionSource that IsRealInitReady exposes to callers. Two image candidates are kept: a
 * web image (a thumbnail, replaced by a downloaded high-resolution image when needed) and a
 * database image stored for the request's ImageId. IsDatabaseImageLoaded selects which one
 * WeedImage shows, and ChangeImageSourceCommand toggles it. The commands open the location view,
 * open product links, or publish a RecognitionResultsMessage and close the screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.Imaging;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.GeoLocation.Helper;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedInformation.Services.ServiceClient;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;
using BRIRIBEX.WEEDastic.WeedRecognition.Messages;
using Chance.MvvmCross.Plugins.UserInteraction;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.Diagnostics;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels
{
    public class WeedInformationViewModel : BaseViewModelWithPropertyChangedNotification<WeedInformationParameter>
    {
        /// <summary>
        /// Passed to the base class and also used by PositiveFeedbackCommand to serialize the
        /// product recommendations into the published message.
        /// </summary>
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly ILocalizationManager _localizationManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IMvxMessenger _messenger;
        private readonly IWeedImagesClient _weedImagesClient;
        private readonly IConnectivityService _connectivityService;
        private readonly ISettingsManager _settingsManager;
        private readonly IPersistenceContextFactory _persistenceContextFactory;

        /// <summary>
        /// Each command is created on first access and cached, so every binding receives the same
        /// instance.
        /// </summary>
        private ICommand _navigateBackCommand;
        private ICommand _gpsPositionCommand;
        private ICommand _urlTappedCommand;
        private ICommand _positiveFeedbackCommand;
        private ICommand _changeImageSourceCommand;

        private string _gpsPositionLongitudeInfoText;
        private string _gpsPositionLatitudeInfoText;
        private string _dateInfoText;
        private string _descriptionInfoText;
        private string _measuresInfoText;

        private string _appearanceInfoText;
        private string _weedNameInfoText;
        private string _weedLatinNameInfoText;
        private string _infestationInfoText;
        /// <summary>
        /// Zero hides the probability display through ShowProbability.
        /// </summary>
        private double _probability;

        private ImageSource _weedImage;
        private ImageSource _appearanceImage;

        /// <summary>
        /// The two candidates for WeedImage; InvalidateImageSource and ChangeImageSourceCommand
        /// choose between them.
        /// </summary>
        private ImageSource _databaseImageSource;
        private ImageSource _webImageSource;

        /// <summary>
        /// Set only by RealInit, once the recognized weed is found in the response. The commands
        /// read it without a null check, so they rely on RealInit having reached that point.
        /// </summary>
        private WeedInformationParameter _weedInformationParameter;

        private MatchResultDef _isResultToMatch;

        /// <summary>
        /// Image stored locally for the request's ImageId, loaded by InitImageSources; null when no
        /// stored image exists.
        /// </summary>
        public ImageSource DatabaseImageSource
        {
            get { return _databaseImageSource; }
            set
            {
                if (Equals(value, _databaseImageSource)) return;
                _databaseImageSource = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as the chosen thumbnail and is replaced by the downloaded high-resolution image
        /// when the thumbnail was not already HiRes.
        /// </summary>
        public ImageSource WebImageSource
        {
            get { return _webImageSource; }
            set
            {
                if (Equals(value, _webImageSource)) return;
                _webImageSource = value;
                OnPropertyChanged();
            }
        }

        public string WeedNameInfoText
        {
            get { return _weedNameInfoText; }
            set
            {
                if (value == _weedNameInfoText) return;
                _weedNameInfoText = value;
                OnPropertyChanged();
            }
        }

        public string WeedLatinNameInfoText
        {
            get { return _weedLatinNameInfoText; }
            set
            {
                if (value == _weedLatinNameInfoText) return;
                _weedLatinNameInfoText = value;
                OnPropertyChanged();
            }
        }

        public double Probability
        {
            get { return _probability; }
            set
            {
                // No equality check here, so every assignment raises both notifications and
                // ShowProbability is re-read by the view.
                _probability = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ShowProbability));
            }
        }

        /// <summary>
        /// For example, 0.87 shows the probability; 0 or a negative value hides it.
        /// </summary>
        public bool ShowProbability => Probability > 0;

        public string InfestationInfoText
        {
            get { return _infestationInfoText; }
            set
            {
                if (value == _infestationInfoText) return;
                _infestationInfoText = value;
                OnPropertyChanged();
            }
        }

        public string GpsPositionLongitudeInfoText
        {
            get { return _gpsPositionLongitudeInfoText; }
            set
            {
                if (value == _gpsPositionLongitudeInfoText) return;
                _gpsPositionLongitudeInfoText = value;
                OnPropertyChanged();
            }
        }

        public string GpsPositionLatitudeInfoText
        {
            get { return _gpsPositionLatitudeInfoText; }
            set
            {
                if (value == _gpsPositionLatitudeInfoText) return;
                _gpsPositionLatitudeInfoText = value;
                OnPropertyChanged();
            }
        }

        public string DateInfoText
        {
            get { return _dateInfoText; }
            set
            {
                if (value == _dateInfoText) return;
                _dateInfoText = value;
                OnPropertyChanged();
            }
        }

        public string DescriptionInfoText
        {
            get { return _descriptionInfoText; }
            set
            {
                if (value == _descriptionInfoText) return;
                _descriptionInfoText = value;
                OnPropertyChanged();
            }
        }

        public string MeasuresInfoText
        {
            get { return _measuresInfoText; }
            set
            {
                if (value == _measuresInfoText) return;
                _measuresInfoText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// RealInit assigns either trimmed text or string.Empty, so a null or whitespace-only
        /// Measures hides the section.
        /// </summary>
        public bool MeasuresVisible => _measuresInfoText != string.Empty;

        public string AppearanceInfoText
        {
            get { return _appearanceInfoText; }
            set
            {
                if (value == _appearanceInfoText) return;
                _appearanceInfoText = value;
                OnPropertyChanged();
            }
        }

        public bool AppearanceVisible => _appearanceInfoText != string.Empty;

        /// <summary>
        /// True only when both coordinates are present. Its inputs are not notifying properties, so
        /// RealInit raises this change explicitly at its end.
        /// </summary>
        public bool LocationVisible
            => _weedInformationParameter != null && _weedInformationParameter.WeedRecognitionRequest.LocationLatitude.HasValue &&
               _weedInformationParameter.WeedRecognitionRequest.LocationLongitude.HasValue;

        /// <summary>
        /// Copied from the parameter in RealInit; PositiveFeedbackCommand uses it to choose between
        /// the two message shapes.
        /// </summary>
        public MatchResultDef IsResultToMatch
        {
            get { return _isResultToMatch; }
            set
            {
                _isResultToMatch = value;
                OnPropertyChanged();
            }
        }

        public ImageSource WeedImage
        {
            get { return _weedImage; }
            set
            {
                if (Equals(value, _weedImage)) return;
                _weedImage = value;
                OnPropertyChanged();
            }
        }

        public ImageSource AppearanceImage
        {
            get { return _appearanceImage; }
            set
            {
                if (Equals(value, _appearanceImage)) return;
                _appearanceImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null until RealInit replaces it with a new collection. Because it is an auto-property,
        /// RealInit raises its change notification by hand.
        /// </summary>
        public ObservableCollection<ProductRecommendationUrl> RecommendedProducts { get; set; }

        /// <summary>
        /// Starts false, so the web image is preferred when the screen first fills.
        /// </summary>
        public bool IsDatabaseImageLoaded { get; set; }

        /// <summary>
        /// jsonConverter and navigationControllerRegistry are not null-checked here; they go
        /// straight to the base constructor.
        /// </summary>
        public WeedInformationViewModel([NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] ILocalizationManager localizationManager, [NotNull] IUserInteraction userInteraction,
            [NotNull] IMvxMessenger messenger, [NotNull] IWeedImagesClient weedImagesClient,
            [NotNull] IConnectivityService connectivityService, [NotNull] ISettingsManager settingsManager,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry, [NotNull] IPersistenceContextFactory persistenceContextFactory) : base(jsonConverter, navigationControllerRegistry)
        {
            if (localizationManager == null)
                throw new ArgumentNullException(nameof(localizationManager));
            if (userInteraction == null)
                throw new ArgumentNullException(nameof(userInteraction));
            if (messenger == null)
                throw new ArgumentNullException(nameof(messenger), "Messenger must not be NULL.");
            if (weedImagesClient == null)
                throw new ArgumentNullException(nameof(weedImagesClient), "Weed images client must not be NULL.");
            if (connectivityService == null)
                throw new ArgumentNullException(nameof(connectivityService), "ConnectivityService must not be NULL.");
            if (settingsManager == null)
                throw new ArgumentNullException(nameof(settingsManager), "Settings manager must not be NULL.");
            if (persistenceContextFactory == null)
                throw new ArgumentNullException(nameof(persistenceContextFactory), "Persistence context factory must not be NULL.");
            _jsonConverter = jsonConverter;
            _localizationManager = localizationManager;
            _userInteraction = userInteraction;
            _messenger = messenger;
            _weedImagesClient = weedImagesClient;
            _connectivityService = connectivityService;
            _settingsManager = settingsManager;
            _persistenceContextFactory = persistenceContextFactory;
        }

        public ICommand ChangeImageSourceCommand
        {
            get
            {
                return _changeImageSourceCommand ?? (_changeImageSourceCommand = new Command(() =>
                {
                    // Swaps to the other source without a null check. For example, with the flag
                    // false WeedImage becomes DatabaseImageSource and the flag becomes true. A
                    // missing source therefore blanks the image, whereas InvalidateImageSource
                    // would leave the old one in place.
                    WeedImage = IsDatabaseImageLoaded ? WebImageSource : DatabaseImageSource;
                    IsDatabaseImageLoaded = !IsDatabaseImageLoaded;
                }));
            }
        }

        /// <summary>
        /// Created anew at the start of each RealInit call.
        /// </summary>
        private TaskCompletionSource<bool> _tcsRealInit;

		public ICommand NavigateBackCommand
		{
			get
			{
				return _navigateBackCommand ?? (_navigateBackCommand = new Command(() => Close(this)));
			}
		}

        public ICommand GpsPositionCommand
        {
            get
            {
                // The async lambda runs as a fire-and-forget handler, so failures are caught and
                // traced inside it rather than reaching the caller.
                return _gpsPositionCommand ?? (_gpsPositionCommand = new Command(async () =>
                {
                    // Returns silently when either coordinate is missing. The busy check ignores
                    // repeated taps while a navigation is in progress.
                    if (!_weedInformationParameter.WeedRecognitionRequest.LocationLatitude.HasValue || !_weedInformationParameter.WeedRecognitionRequest.LocationLongitude.HasValue ||
                        IsBusy)
                        return;

                    try
                    {
                        // On the success path IsBusy is not reset here; only the offline alert and
                        // the exception handler reset it.
                        IsBusy = true;

                        // The connectivity check applies only when offline maps are turned off.
                        // Without a connection the user gets an alert and no navigation happens.
                        if (!_settingsManager.UseOfflineMaps)
                        {
                            if (!_connectivityService.GetCurrentConnectivity().IsConnected)
                            {
                                await _userInteraction.AlertAsync("ConnectionMapError".TranslateUsing(_localizationManager),
                                    "Error".TranslateUsing(_localizationManager), "Ok".TranslateUsing(_localizationManager));
                                IsBusy = false;
                                return;
                            }
                        }

                        // The parameter is handed over through a static property on
                        // WeedLocationViewModel, so it must be assigned before ShowViewModel is
                        // called.
                        WeedLocationViewModel.Parameter = _weedInformationParameter;
                        ShowViewModel<WeedLocationViewModel>();
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Diagnostics.Trace.TraceError("Could not call map. Reason: " + ex);
                    }
                }));
            }
        }

        public ICommand UrlTappedCommand
        {
            get
            {
                return _urlTappedCommand ?? (_urlTappedCommand = new Command<ProductRecommendationUrl>(item =>
                       {
                           // A malformed or relative Url string makes the Uri constructor throw,
                           // and nothing in this handler catches it.
                           Device.OpenUri(new Uri(item.Url));
                       }));
            }
        }

        public ICommand PositiveFeedbackCommand
        {
            get
            {
                return _positiveFeedbackCommand ?? (_positiveFeedbackCommand = new Command(() =>
                {
                    // Guards against a second tap in addition to the CanExecute delegate below,
                    // which only reflects IsBusy when the command re-queries it.
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    // For an unknown item, the message carries only the displayed names and the
                    // captured ImageId.
                    if (IsResultToMatch == MatchResultDef.MatchUnknownItem)
                    {
                        // Not selection from lists, therefor we need the id from the current selected image
                        var message = new RecognitionResultsMessage(this, WeedLatinNameInfoText, WeedNameInfoText, _weedInformationParameter.WeedRecognitionRequest.ImageId);
                        _messenger.Publish(message);
                        Close(this);
                        return;
                    }

                    // Selection from lists, therefor we have to add the ProductRecommendations to the equation
                    var productRecommendations = new ProductRecommendations
                        {
                            ProductRecommendationUrl = RecommendedProducts.ToList()
                    };
                    // The recommendations are wrapped in ProductRecommendations and sent as a JSON
                    // string. The message also carries the weed id, the ImageId, a true flag, the
                    // description and the probability.
                    string serializedProducts = _jsonConverter.SerializeObject(productRecommendations);
                    var msg = new RecognitionResultsMessage(this, WeedLatinNameInfoText, WeedNameInfoText, _weedInformationParameter.WeedRecognitionResult.WeedId,
                        _weedInformationParameter.WeedRecognitionRequest.ImageId, true, serializedProducts, DescriptionInfoText, Probability);
                    _messenger.Publish(msg);

                    // IsBusy stays true because the screen is closing.
                    Close(this);
                },
            () => !IsBusy));
            }
        }

        /// <summary>
        /// The order matters: validate the input, find the weed, store the parameter, load the
        /// images, then fill the texts and complete the task with true. Every early exit completes
        /// the task with false before it throws or returns.
        /// </summary>
        protected override async void RealInit(WeedInformationParameter parameter)
        {
            // Created before any check, so the failure paths below can complete it.
            _tcsRealInit = new TaskCompletionSource<bool>();
            if (parameter == null)
            {
                _tcsRealInit.SetResult(false);
                throw new ArgumentNullException(nameof(parameter), "parameter has not to be NULL.");
            }

            if (parameter.WeedInformationResponse.Weeds == null)
            {
                _tcsRealInit.SetResult(false);
                throw new ArgumentNullException(nameof(parameter.WeedInformationResponse.Weeds), "parameter.WeedInformationResponse.Weeds has not to be NULL.");
            }

            // Matches on the recognized WeedId; if several entries share that Id, the first one
            // wins.
            var weed = parameter.WeedInformationResponse.Weeds.FirstOrDefault(x => x.Id == parameter.WeedRecognitionResult.WeedId);

            // When the recognized weed is not in the response, an alert closes the screen. The
            // completion source is set to false on this path, so anyone awaiting IsRealInitReady
            // is released.
            if (weed == null)
            {
                _tcsRealInit.SetResult(false);
                _userInteraction.Alert(_localizationManager.GetLocalizedString("WeedDownloadError"), () => Close(this),
                 _localizationManager.GetLocalizedString("Error"), "OK");
                return;
            }

            // Must be stored before InitImageSources, which reads the ImageId from this field for
            // the database lookup.
            _weedInformationParameter = parameter;

            // Loading the images can include a network call for the high-resolution image. The
            // text properties below are filled only after it finishes, so a slow download delays
            // the whole screen. A failed download or image load is only traced; the screen is
            // filled with the images loaded so far.
            try
            {
                await InitImageSources(weed.Thumbnails, weed.Id);
            }
            catch (Exception ex)
            {
                Diagnostics.Trace.TraceError("Could not load the weed images. Reason: " + ex);
            }
            // Applies the loaded sources to WeedImage. With the flag still false, the web image is
            // shown if it exists; if only the database image loaded, WeedImage stays null until
            // the user toggles.
            InvalidateImageSource();

            IsResultToMatch = parameter.IsResultToMatch;
			WeedNameInfoText = weed.Name;
			WeedLatinNameInfoText = weed.LatinName;

			// A fresh collection on each init, so products from an earlier call do not accumulate.
			RecommendedProducts = new ObservableCollection<ProductRecommendationUrl>();

			if (weed.ProductRecommendationUrls != null)
			{
				foreach (var item in weed.ProductRecommendationUrls)
				{
					RecommendedProducts.Add(item);
				}
			}
			OnPropertyChanged(nameof(RecommendedProducts));

			Probability = parameter.WeedRecognitionResult.Probability;
			// Always empty here; nothing in this view model fills it later.
			InfestationInfoText = String.Empty;
			// "n/a." is the default for each coordinate and is replaced only when that coordinate
			// has a value.
			GpsPositionLongitudeInfoText = "n/a.";
			if (parameter.WeedRecognitionRequest.LocationLongitude != null)
			{
				GpsPositionLongitudeInfoText = FormatCoordinatesHelper.LongitudeToString(parameter.WeedRecognitionRequest.LocationLongitude.Value);
			}
			GpsPositionLatitudeInfoText = "n/a.";
			if (parameter.WeedRecognitionRequest.LocationLatitude != null)
			{
				GpsPositionLatitudeInfoText = FormatCoordinatesHelper.LatitudeToString(parameter.WeedRecognitionRequest.LocationLatitude.Value);
			}

			// Falls back to the current time when the request has no capture time.
			var captureDateTime = DateTime.Now;
			if (parameter.WeedRecognitionRequest.CaptureDateTime.HasValue)
			{
				captureDateTime = parameter.WeedRecognitionRequest.CaptureDateTime.Value;
			}

			// Formatted with the full date-time pattern and culture of the localization manager,
			// not the device culture.
			DateInfoText = string.Format(captureDateTime.ToString(_localizationManager.LocalizationCulture.DateTimeFormat.FullDateTimePattern,
                _localizationManager.LocalizationCulture));

			// Strips tags with a non-greedy pattern that also matches across line breaks, then
			// decodes HTML entities. For example, "<p>A &amp; B</p>" becomes "A & B".
			DescriptionInfoText = weed.Description != null ? WebUtility.HtmlDecode(Regex.Replace(weed.Description.Trim(), @"<(.|\n)*?>", string.Empty)) : string.Empty;
			// A null value becomes string.Empty here, which MeasuresVisible and AppearanceVisible
			// rely on to hide their sections.
			MeasuresInfoText = weed.Measures != null ? weed.Measures.Trim() : string.Empty;
			AppearanceInfoText = weed.Appearance != null && weed.Appearance.Description != null ? weed.Appearance.Description.Trim() : string.Empty;
			// Null when the weed has no appearance or no appearance image.
			AppearanceImage = weed.Appearance != null && weed.Appearance.Image != null ? weed.Appearance.Image.ToImageSource() : null;

			OnPropertyChanged(nameof(LocationVisible));
			// Reached only on the full success path; the early exits complete the task with false.
			_tcsRealInit.SetResult(true);
		}

		/// <summary>
		/// Yields true after a complete init and false when the weed list is null or the weed is
		/// missing. The completion source is created inside RealInit, so call this only after
		/// RealInit has started.
		/// </summary>
		public Task<bool> IsRealInitReady()
		{
		    return _tcsRealInit.Task;
		}

        /// <summary>
        /// Requests images for this one weed in the HiRes size only. It returns without change when
        /// the response, its image list or the list contents are missing. Otherwise it takes the
        /// first image and calls InvalidateImageSource, so a displayed web image switches to the
        /// download.
        /// </summary>
        private async Task LoadHiresImageByWeedIdAsync(Guid weedId)
        {
            var imageRequest = new WeedImagesRequest
            {
                WeedIds = new[] { weedId },
                ExpectedSizes = new[] { WeedImageSizeCategories.HiRes },
            };
            var images = await _weedImagesClient.GetImagesAsync(imageRequest);

            if (images == null)
                return;

            if (images.Images == null)
                return;

            if (!images.Images.Any())
                return;

            WebImageSource = images.Images.First().Image.ToImageSource();
            InvalidateImageSource();
        }

        private void InvalidateImageSource()
        {
            // Shows the source that the flag selects, but only when that source is not null;
            // otherwise WeedImage keeps its previous value.
            if (IsDatabaseImageLoaded && DatabaseImageSource != null)
                WeedImage = DatabaseImageSource;
            if (!IsDatabaseImageLoaded && WebImageSource != null)
                WeedImage = WebImageSource;
        }

        /// <summary>
        /// Runs the thumbnail step first and awaits any high-resolution download before the
        /// database lookup. The database image therefore appears only after the network call ends.
        /// </summary>
        private async Task InitImageSources(WeedImage[] thumbnailsImages, Guid weedId)
        {
            // Thumbnail
            {
                ImageSource imageSource;
                bool isImageInHiRes;
                if (TryGetThumbnail(thumbnailsImages, out imageSource, out isImageInHiRes))
                {
                    WebImageSource = imageSource;
                    if (!isImageInHiRes)
                    {
                        // Runs only when the chosen thumbnail was not already HiRes.
                        await LoadHiresImageByWeedIdAsync(weedId);
                    }
                }
                else
                {
                    Trace.TraceWarning("Missing thumbnails in details page.");
                }
            }

            // Database image
            using (var persistenceContext = _persistenceContextFactory.Create())
            {
                var weedImageRepo = persistenceContext.CreateRepositoryFor<HiResImage>();
                // SingleOrDefault returns null when no image matches and throws when more than one
                // stored image has the same Id.
                var image = weedImageRepo.Load(
                    img => img.Id == _weedInformationParameter.WeedRecognitionRequest.ImageId).SingleOrDefault();
                DatabaseImageSource = image != null
                    ? image.ToImageSource()
                    : null;
            }

            if (DatabaseImageSource == null)
            {
                Trace.TraceWarning("Missing database image in details page.");
            }
        }

        /// <summary>
        /// Prefers a HiRes entry and otherwise takes the first entry. It returns false only for a
        /// null or empty array. For example, [non-HiRes, HiRes] picks the second entry with
        /// isImageInHiRes true, so no download follows. A single non-HiRes entry is picked with
        /// false, which triggers the download.
        /// </summary>
        private bool TryGetThumbnail(WeedImage[] thumbnailsImages, out ImageSource imageSource, out bool isImageInHiRes)
        {
            imageSource = null;
            isImageInHiRes = false;

            if (thumbnailsImages == null)
                return false;

            var chosenThumbnail = thumbnailsImages.FirstOrDefault(thumbnail => thumbnail.SizeCategory == WeedImageSizeCategories.HiRes);

            if (chosenThumbnail == null && thumbnailsImages.Any())
            {
                chosenThumbnail = thumbnailsImages.FirstOrDefault();
            }

            if (chosenThumbnail == null)
                return false;

            // A chosen entry with a null Image still returns true but yields a null imageSource.
            imageSource = chosenThumbnail.Image?.ToImageSource();
            isImageInHiRes = chosenThumbnail.SizeCategory == WeedImageSizeCategories.HiRes;
            return true;
        }
    }
}
