/*
 * Shows the result of a weed lookup for one captured photo and offers the follow-up actions on it.
 * RealInit takes the navigation parameter, keeps the first weed of the response, and fills the
 * bound text properties, the recommended products and the image picked from the weed's thumbnails.
 * The commands then work from that stored state: the map command reads the parameter's
 * coordinates, the recognize path loads the captured image whose Id equals the weed Id and opens
 * the terms page or the request submission page, and the remove command publishes a delete message
 * and closes. IsBusy is the shared guard that stops actions from overlapping, so RealInit must run
 * before any command.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Chance.MvvmCross.Plugins.UserInteraction;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform.Platform;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.ConditionsOfUse;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.GeoLocation.Helper;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.RequestSubmission.UI.ViewModels;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.TermsToAccept.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;
using BRIRIBEX.WEEDastic.Imaging;
using BRIRIBEX.WEEDastic.ImageMgmt.Messages;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels
{
    ///<summary>
    ///Presentation/Application layer - ViewModel between WEEDastic view and logic.
    ///</summary>
    public class CapturedImageInformationViewModel : BaseViewModelWithPropertyChangedNotification<WeedInformationParameter>
    {
        /// <summary>
        /// Injected services, checked for null in the constructor (except the messenger) and kept
        /// for the lifetime of the view model.
        /// </summary>
        private readonly ILocalizationManager _localizationManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IConnectivityService _connectivityService;
        private readonly ISettingsManager _settingsManager;
        private readonly IPersistenceContextFactory _persistenceContextFactory;
        private readonly IMvxMessenger _messenger;
        private readonly ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;

        /// <summary>
        /// Backing fields for the commands; each getter creates its command on first access and
        /// returns the same instance afterwards.
        /// </summary>
        private ICommand _navigateBackCommand;
        private ICommand _gpsPositionCommand;
        private ICommand _urlTappedCommand;
        private ICommand _removeCommand;
        private ICommand _recognizeCommand;

#region Fields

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
	    /// Recognition probability copied from the parameter in RealInit; zero means the image has
	    /// not been recognized yet.
	    /// </summary>
	    private double _probability;
        private bool _isRecognizeAvailable;
        private ImageSource _weedImage;
        /// <summary>
        /// Set once in RealInit; while it is null, LocationVisible reports no location.
        /// </summary>
        private WeedInformationParameter _weedInformationParameter;
        /// <summary>
        /// Id of the first weed in the response, or Guid.Empty when the response has no weeds. It
        /// doubles as the key for loading the CapturedImage from the database and as the payload of
        /// the delete message.
        /// </summary>
        private Guid _weedId;
        /// <summary>
        /// Id of the thumbnail whose image was put into WeedImage.
        /// </summary>
        private Guid _hiResImageId;
        /// <summary>
        /// Kept in a field because an MvvmCross messenger subscription lasts only as long as its
        /// token is referenced.
        /// </summary>
        private MvxSubscriptionToken _capturedImageUpdatedToken;

    #endregion

        ///<summary>
        ///Input/Output property for WeedNameInfoText.
        ///</summary>
        public string WeedNameInfoText
        {
            get { return _weedNameInfoText; }
            set
            {
                // Setting the same value again returns early, so bindings are only notified about
                // real changes. The other text setters below follow the same pattern.
                if (value == _weedNameInfoText)
                {
                    return;
                }

                _weedNameInfoText = value;

                OnPropertyChanged(() => WeedNameInfoText);
            }
        }

        ///<summary>
        ///Input/Output property for WeedLatinNameInfoText.
        ///</summary>
        public string WeedLatinNameInfoText
        {
            get { return _weedLatinNameInfoText; }
            set
            {
                if (value == _weedLatinNameInfoText)
                {
                    return;
                }

                _weedLatinNameInfoText = value;

                OnPropertyChanged(() => WeedLatinNameInfoText);
            }
        }

        ///<summary>
        ///Input/Output property for Probability.
        ///</summary>
        public double Probability
        {
            get { return _probability; }
            set
            {
                // Unlike the text setters, there is no equality check here, so every assignment
                // raises both notifications.
                _probability = value;

                OnPropertyChanged(() => Probability);
                // ShowProbability is computed from Probability and has no setter of its own, so it
                // is announced here. For example, 0.0 hides the probability and 0.73 shows it.
                OnPropertyChanged(() => ShowProbability);
            }
        }

        ///<summary>
        ///Gets a value indicating when to display information on weed probability.
        ///</summary>
        public bool ShowProbability => Probability > 0.0;

        ///<summary>
        ///Input/Output property for InfestationInfoText.
        ///</summary>
        public string InfestationInfoText
        {
            get { return _infestationInfoText; }
            set
            {
                if (value == _infestationInfoText)
                {
                    return;
                }

                _infestationInfoText = value;

                OnPropertyChanged(() => InfestationInfoText);
            }
        }

        ///<summary>
        ///Input/Output property for GpsPositionLongitudeInfoText.
        ///</summary>
        public string GpsPositionLongitudeInfoText
        {
            get { return _gpsPositionLongitudeInfoText; }
            set
            {
                if (value == _gpsPositionLongitudeInfoText)
                {
                    return;
                }

                _gpsPositionLongitudeInfoText = value;

                OnPropertyChanged(() => GpsPositionLongitudeInfoText);
            }
        }

        ///<summary>
        ///Input/Output property for GpsPositionLatitudeInfoText.
        ///</summary>
        public string GpsPositionLatitudeInfoText
        {
            get { return _gpsPositionLatitudeInfoText; }
            set
            {
                if (value == _gpsPositionLatitudeInfoText)
                {
                    return;
                }

                _gpsPositionLatitudeInfoText = value;

                OnPropertyChanged(() => GpsPositionLatitudeInfoText);
            }
        }

        ///<summary>
        ///Input/Output property for DateInfoText.
        ///</summary>
        public string DateInfoText
        {
            get { return _dateInfoText; }
            set
            {
                if (value == _dateInfoText)
                {
                    return;
                }

                _dateInfoText = value;

                OnPropertyChanged(() => DateInfoText);
            }
        }

        ///<summary>
        ///Input/Output property for DescriptionInfoText.
        ///</summary>
        public string DescriptionInfoText
        {
            get { return _descriptionInfoText; }
            set
            {
                if (value == _descriptionInfoText)
                {
                    return;
                }

                _descriptionInfoText = value;

                OnPropertyChanged(() => DescriptionInfoText);
            }
        }

        ///<summary>
        ///Input/Output property for MeasuresInfoText.
        ///</summary>
        public string MeasuresInfoText
        {
            get { return _measuresInfoText; }
            set
            {
                if (value == _measuresInfoText)
                {
                    return;
                }

                _measuresInfoText = value;

                OnPropertyChanged(() => MeasuresInfoText);
            }
        }

        ///<summary>
        ///Gets a value indicating when to hide the measures label and its value.
        ///</summary>
        public bool MeasuresVisible => MeasuresInfoText != string.Empty;

        ///<summary>
        ///Input/Output property for AppearanceInfoText.
        ///</summary>
        public string AppearanceInfoText
        {
            get { return _appearanceInfoText; }
            set
            {
                if (value == _appearanceInfoText)
                {
                    return;
                }

                _appearanceInfoText = value;

                OnPropertyChanged(() => AppearanceInfoText);
            }
        }

        ///<summary>
        ///Gets a value indicating when to hide the appearance label and its value.
        ///</summary>
        public bool AppearanceVisible => AppearanceInfoText != string.Empty;

        ///<summary>
        ///Gets a value indicating whether the GPS location of a captured image is available and can be shown to the user.
        ///</summary>
        public bool LocationVisible => _weedInformationParameter != null &&
                                           _weedInformationParameter.WeedRecognitionRequest.LocationLatitude != null &&
                                           _weedInformationParameter.WeedRecognitionRequest.LocationLongitude != null;

        ///<summary>
        ///Input/Output property for WeedImage.
        ///</summary>
        public ImageSource WeedImage
        {
            get { return _weedImage; }
            set
            {
                // object.Equals handles null on either side, so clearing an already empty image
                // raises nothing.
                if (Equals(value, _weedImage))
                {
                    return;
                }

                _weedImage = value;

                OnPropertyChanged(() => WeedImage);
            }
        }

        ///<summary>
        ///Collection with products recommendations.
        ///</summary>
        public ObservableCollection<ProductRecommendationUrl> RecommendedProducts { get; set; }

        ///<summary>
        ///Get or sets a value indicating if user can do a weed recognition remotely.
        ///</summary>
        public bool IsRecognizeAvailable
        {
            get { return _isRecognizeAvailable; }
            set
            {
                // Same early-return rule as the other setters.
                if (_isRecognizeAvailable == value)
                    return;
                
                _isRecognizeAvailable = value;

                OnPropertyChanged(() => IsRecognizeAvailable);
            }
        }

        ///<summary>
        ///Initializes a new instance of the <see cref="CapturedImageInformationViewModel"/> class.
        ///</summary>
        public CapturedImageInformationViewModel([NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] ILocalizationManager localizationManager, [NotNull] IUserInteraction userInteraction,
            [NotNull] IConnectivityService connectivityService, [NotNull] ISettingsManager settingsManager,
            [NotNull] IPersistenceContextFactory persistenceContextFactory,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] IMvxMessenger messenger, 
            [NotNull] ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker)
            : base(jsonConverter, navigationControllerRegistry)
        {
            // Each service is checked before any field is assigned, so a half-built instance never
            // exists.
            if (localizationManager == null) throw new ArgumentNullException("localizationManager");
            if (userInteraction == null) throw new ArgumentNullException("userInteraction");
            if (connectivityService == null) throw new ArgumentNullException("connectivityService", "ConnectivityService must not be NULL.");
            if (settingsManager == null) throw new ArgumentNullException("settingsManager", "Settings manager must not be NULL.");
            if (persistenceContextFactory == null) throw new ArgumentNullException("persistenceContextFactory", "Persistence context factory must not be NULL.");
            if (termsAndConditionsVersionChecker == null) throw new ArgumentNullException("termsAndConditionsVersionChecker", "ConditionsInUseChecker must not be NULL.");
            _localizationManager = localizationManager;
            _userInteraction = userInteraction;
            _connectivityService = connectivityService;
            _settingsManager = settingsManager;
            _persistenceContextFactory = persistenceContextFactory;
            _messenger = messenger;
            _termsAndConditionsVersionChecker = termsAndConditionsVersionChecker;
            // Any CapturedImageStateChangedMessage, whatever its content, marks this page as not
            // to be kept in the navigation stack.
            _capturedImageUpdatedToken = messenger.Subscribe<CapturedImageStateChangedMessage>(m => { KeepInNavigationStack = false; });
        }

        ///<summary>
        ///Gets a <see cref="ICommand">command</see> for removing captured image.
        ///</summary>
        public ICommand RemoveCommand
        {
            // The command takes no canExecute, so removing is always allowed.
            get { return _removeCommand ?? (_removeCommand = new Command(this.RemoveCapturedImageAndClose)); }
        }

        ///<summary>
        ///Gets a <see cref="ICommand">command</see> for recognizing captured image.
        ///</summary>
        public ICommand RecognizeCommand
        {
            // The canExecute delegate reads IsRecognizeAvailable each time the command's
            // CanExecute is queried.
            get { return _recognizeCommand ?? (_recognizeCommand = new Command(GetCapturedImageAndSendToRecognize, () => IsRecognizeAvailable)); }
        }

        ///<summary>
        ///Gets a <see cref="ICommand">command</see> for navigating to previous view.
        ///</summary>
        public ICommand NavigateBackCommand
        {
            // Closes this view model through the base class navigation.
            get { return _navigateBackCommand ?? (_navigateBackCommand = new Command(() => { Close(this);})); }
        }

        ///<summary>
        ///Gets a <see cref="ICommand">command</see> for showing GPS map location from previous view or captured image.
        ///</summary>
        public ICommand GpsPositionCommand
        {
            get
            {
                return _gpsPositionCommand ??
                       (_gpsPositionCommand =
                           new Command(
                               async () => {
                                   // Reads _weedInformationParameter without a null check, so this
                                   // only works after RealInit. A photo without both coordinates
                                   // makes the tap do nothing.
                                   if ((_weedInformationParameter.WeedRecognitionRequest.LocationLatitude == null) ||
                                       (_weedInformationParameter.WeedRecognitionRequest.LocationLongitude == null))
                                   {
                                       return;
                                   }

                                   // Stops a second tap from opening another map while the first
                                   // one is still being handled.
                                   if (IsBusy)
                                   {
                                       return;
                                   }

                                   try
                                   {
                                       IsBusy = true;

                                       // A connection is only needed when offline maps are turned
                                       // off; with offline maps enabled the map opens even without
                                       // network.
                                       if (!_settingsManager.UseOfflineMaps &&
                                           !_connectivityService.GetCurrentConnectivity().IsConnected)
                                       {
                                           var mapMessageString = "ConnectionMapError".TranslateUsing(_localizationManager);
                                           var errorString = "Error".TranslateUsing(_localizationManager);
                                           var buttonText = "Ok".TranslateUsing(_localizationManager);

                                           // The user sees a localized error alert, and busy is
                                           // cleared afterwards so the page accepts input again.
                                           await _userInteraction.AlertAsync(mapMessageString, errorString, buttonText);
                                           IsBusy = false;
                                           return;
                                       }

                                       // The target view model gets the parameter through a static
                                       // property, which must be set before ShowViewModel is
                                       // called so the map page can read it.
                                       WeedLocationViewModel.Parameter = _weedInformationParameter;
                                       ShowViewModel<WeedLocationViewModel>();
                                   }
                                   catch (Exception ex)
                                   {
                                       // A failure while opening the map is traced and busy is
                                       // cleared; the user is not told.
                                       IsBusy = false;
                                       Trace.TraceError("Could not call map. Reason: " + ex);
                                   }
                               }));
            }
        }

        ///<summary>
        ///Gets a <see cref="ICommand">command</see> for showing a browser to a recommended product.
        ///</summary>
        public ICommand UrlTappedCommand
        {
            get
            {
                return _urlTappedCommand ?? (_urlTappedCommand = new Command<ProductRecommendationUrl>(item =>
                {
                    // item.Url has to be an absolute URI string, because the Uri constructor
                    // throws for null or malformed text.
                    Device.OpenUri(new Uri(item.Url));
                }));
            }
        }

        ///<summary>
        ///Function <c>real init</c> is executed on first ViewModel show,
        ///takes one generic parameter.
        ///</summary>
        protected override void RealInit(WeedInformationParameter parameter)
        {
            // Both the parameter and its Weeds array are required. WeedInformationResponse itself
            // is dereferenced without a check.
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter", "parameter has not to be NULL.");
            }

            if (parameter.WeedInformationResponse.Weeds == null)
            {
                throw new ArgumentNullException("Weeds", "parameter.WeedInformationResponse.Weeds has not to be NULL.");
            }
        
            // The double overload of Equals is used, so only an exact 0.0 makes remote recognition
            // available. For example, 0.0 enables it and 0.4 disables it.
            IsRecognizeAvailable = parameter.WeedRecognitionResult.Probability.Equals(0);
            // Only the first weed of the response is shown. An empty Weeds array gives an empty
            // weed, so the page still shows the photo's date and location.
            var weed = parameter.WeedInformationResponse.Weeds.FirstOrDefault() ?? new global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation();
            // Guid.Empty when the placeholder weed is used, which makes the later database lookup
            // and delete message refer to that value.
            _weedId = weed.Id;
            _weedInformationParameter = parameter;
            WeedNameInfoText = weed.Name;
            WeedLatinNameInfoText = weed.LatinName;
            // A new collection is built on every init and filled one item at a time; a null
            // ProductRecommendationUrls leaves it empty.
            RecommendedProducts = new ObservableCollection<ProductRecommendationUrl>();

            if (weed.ProductRecommendationUrls != null)
            {
                foreach (var productRecommendationUrl in weed.ProductRecommendationUrls)
                {
                    RecommendedProducts.Add(productRecommendationUrl);
                }
            }

            // Raises Probability and ShowProbability through the setter.
            Probability = parameter.WeedRecognitionResult.Probability;
            // Infestation text is always cleared here; nothing in RealInit fills it.
            InfestationInfoText = string.Empty;

            // The "n/a." placeholder stays when the request carries no longitude; the same applies
            // to latitude below.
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

            // A request without a capture time shows the current local time instead.
            var captureDateTime = DateTime.Now;
            if (parameter.WeedRecognitionRequest.CaptureDateTime != null)
            {
                captureDateTime = parameter.WeedRecognitionRequest.CaptureDateTime.Value;
            }
            // Formatted with the localization manager's culture and its full date-and-time
            // pattern, so the text follows the app language rather than the device culture.
            DateInfoText = string.Format(captureDateTime.ToString(_localizationManager.LocalizationCulture.DateTimeFormat.FullDateTimePattern, _localizationManager.LocalizationCulture));

            // The lazy pattern removes each HTML tag on its own, even across line breaks, so for
            // example "<p>Dock &amp; sorrel</p>" becomes "Dock & sorrel". Decoding happens after
            // the tags are stripped, so encoded angle brackets in the text end up as literal
            // characters and are not removed.
            DescriptionInfoText = weed.Description != null ? WebUtility.HtmlDecode(Regex.Replace(weed.Description.Trim(), @"<(.|\n)*?>", string.Empty)) : string.Empty;

            // Trim turns whitespace-only measures into an empty string, so MeasuresVisible treats
            // them like missing measures.
            MeasuresInfoText = weed.Measures != null ? weed.Measures.Trim() : string.Empty;

            // Both Appearance and its Description must be present; otherwise the text is empty and
            // AppearanceVisible is false.
            AppearanceInfoText = weed.Appearance != null && weed.Appearance.Description != null ? weed.Appearance.Description.Trim() : string.Empty;

            // A missing image is only traced as a warning; the page still shows the text
            // information without a picture.
            if (!TrySetCapturedImage(weed.Thumbnails))
            {
                Trace.TraceWarning("Missing captured image in captured image information page.");
            }

            // LocationVisible is computed from _weedInformationParameter, which raises no
            // notification of its own, so it is announced once after the parameter is stored.
            OnPropertyChanged(() => LocationVisible);
        }

        /// <summary>
        /// Picks the HiRes thumbnail, otherwise the first entry. For example, [Thumb, HiRes] gives
        /// HiRes and [Thumb] gives Thumb. It returns false for a null or empty array, or when the
        /// chosen entry has no Image. A HiRes entry with a null Image returns false without trying
        /// the other entries.
        /// </summary>
        private bool TrySetCapturedImage(WeedImage[] thumbnailsImages)
        {
            if (thumbnailsImages == null)
            {
                return false;
            }

            // Get HiRes captured image.
            var imageOfWeed = thumbnailsImages.FirstOrDefault(thumbnail => thumbnail.SizeCategory.Equals(WeedImageSizeCategories.HiRes));

            // If HiRes captured image not exist, get the first one of list.
            if (imageOfWeed == null)
            {
                // An empty array gives null here, which the next check turns into false.
                imageOfWeed = thumbnailsImages.FirstOrDefault();
            }
            
            // The null-conditional operator covers both a missing entry and an entry without image
            // data.
            if (imageOfWeed?.Image == null)
            {
                return false;
            }

            // WeedImage and _hiResImageId are only updated together, on the success path.
            WeedImage = imageOfWeed.Image.ToImageSource();
            _hiResImageId = imageOfWeed.Id;
            return true;
        }

        /// <summary>
        /// Loads the CapturedImage whose Id equals _weedId. If no image matches, First throws, the
        /// exception is traced, and the method returns false with capturedImage null. The using
        /// block disposes the persistence context before the result is returned.
        /// </summary>
        private bool TryGetCapturedImageFromDatabase(out CapturedImage capturedImage)
        {
            capturedImage = null;
            try
            {
                using (IPersistenceContext persistenceContext = _persistenceContextFactory.Create())
                {
                    IRepository<CapturedImage> capturedImageRepository = persistenceContext.CreateRepositoryFor<CapturedImage>();
                    // The lookup relies on the weed Id matching the stored captured image's Id.
                    capturedImage = capturedImageRepository.Load(image => image.Id.Equals(_weedId)).First();
                }
                
                return true;
            }
            catch (Exception ex)
            {
                // Any database failure ends in this warning and a false result; it is not
                // rethrown.
                Trace.TraceWarning("Could not get image from database. Reason: ", ex);
            }
            
            return false;
        }

        /// <summary>
        /// Get captured image from Database and send it to recognition, asking for the terms to be accepted first if needed.
        /// </summary>
        public void GetCapturedImageAndSendToRecognize()
        {
	        // The returned task is not awaited; the async method catches its own failures and
	        // keeps its own busy state.
	        GetCapturedImageAndSendToRecognizeAsync();
        }

	    /// <summary>
	    /// Returns true when a previous call is still running, so a repeated tap counts as no
	    /// failure. Otherwise it sets busy, loads the stored image, and on success awaits the
	    /// localized texts before navigating. Navigation goes to the terms page while data privacy
	    /// or the conditions of use are not accepted, and to request submission otherwise. Every
	    /// path clears busy before returning.
	    /// </summary>
	    public async Task<bool> GetCapturedImageAndSendToRecognizeAsync()
	    {
		    if (IsBusy)
			    return true;

		    IsBusy = true;

		    // The database is read before anything else, so a missing image never reaches the
		    // terms or submission pages.
		    if (TryGetCapturedImageFromDatabase(out var capturedImage))
			{
				try
				{
					// The localized texts are loaded before either target page is shown; an
					// exception here ends in the catch below.
					await _localizationManager.GetLocalizedStringsAsync(true);

					// Failing either check sends the user to the terms page, with NavigateToRoot
					// false, instead of submitting. The loaded image is not passed there.
					if (!_termsAndConditionsVersionChecker.HasUserAcceptedDataPrivacy() ||
						!_termsAndConditionsVersionChecker.HasUserAcceptedConditionsOfUse())
					{
						// Navigation is started through Task.Run and awaited, so busy stays set
						// until ShowViewModel has returned.
						await Task.Run(
							() => this.AsParameterizedViewModel()
													.ShowViewModel<TermsToAcceptViewModel, TermsToAcceptParameter>(new TermsToAcceptParameter { NavigateToRoot = false }));
					}
					else

						await Task.Run(
							() => this.AsParameterizedViewModel()
								.ShowViewModel<RequestSubmissionViewModel, RequestSubmissionParameter>(
									new RequestSubmissionParameter { CapturedImages = new[] { capturedImage } }));
				}
				catch (Exception ex)
				{
					// A failure to load the texts or to navigate is traced, and the page is no
					// longer left busy.
					Trace.TraceError("Could not send photos. Reason: " + ex);
					// Busy is cleared and false is returned so callers can tell a failed send from
					// a started one.
					IsBusy = false;
					return false;
				}

			}
		    else
		    {
			    // The alert's callback closes the page once it is dismissed, so the user goes back
			    // instead of staying on a page whose photo no longer exists.
			    Trace.TraceError("Could not send photos. Image not found in database.");
			    _userInteraction.Alert(
				    _localizationManager.GetLocalizedString("CouldNotSendPhotos"),
				    () => { Close(this); }, _localizationManager.GetLocalizedString("SendFailed"), "OK");

			    // Busy is cleared right after the alert is requested, without waiting for it to be
			    // dismissed.
			    IsBusy = false;
			    return false;
		    }

			// The success path, including the terms detour, ends here with busy cleared.
			IsBusy = false;
			return true;
        }

        /// <summary>
        /// Busy is set and never cleared here because the page closes right away. The deletion
        /// itself is left to whoever handles DeletePhotoMessage.
        /// </summary>
        internal void RemoveCapturedImageAndClose()
        {
            // Prevents user from interating with the page.
            IsBusy = true;

            // The message carries the sender and _weedId, the same Id used to load the captured
            // image from the database.
            _messenger.Publish(new DeletePhotoMessage(this, _weedId));

            // Closing right after publishing means the page never shows an image that may already
            // be deleted.
            Close(this);
        }
    }
}
