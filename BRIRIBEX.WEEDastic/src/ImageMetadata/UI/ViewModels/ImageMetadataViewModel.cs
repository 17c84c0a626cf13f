using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIRIBEX.WEEDastic.ConditionsOfUse;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.ImageAcquisition.UI.ViewModels;
using BRIRIBEX.WEEDastic.ImageMgmt;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.RequestSubmission.UI.ViewModels;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.TermsToAccept.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using MvvmCross.Core.Views;
using Chance.MvvmCross.Plugins.UserInteraction;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ImageMetadata.UI.ViewModels
{
    /// <summary>
    ///     ViewModel for image metadata page
    /// </summary>
    public class ImageMetadataViewModel : BaseViewModelWithPropertyChangedNotification<ImageMetadataParameter>
    {
        #region Fields
        /// <summary>
        ///     The persistence context factory object
        /// </summary>
        private readonly IPersistenceContextFactory _persistenceContextFactory;
        /// <summary>
        ///     The settings manager object
        /// </summary>
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        ///     The userinteraction object
        /// </summary>
        private readonly IUserInteraction _userInteraction;
        /// <summary>
        ///     the localization manager object
        /// </summary>
        private readonly ILocalizationManager _localizationManager;
        /// <summary>
        ///     The device service object
        /// </summary>
        private readonly IDeviceService _deviceService;
        /// <summary>
        ///     The image data manager object
        /// </summary>
        private readonly IImageDataManager _imageDataManager;
        /// <summary>
        ///     The terms and conditions version checker object
        /// </summary>
        private readonly ITermsAndConditionsVersionChecker _termsAndConditionsVersionChecker;

        /// <summary>
        /// The submit photo command object
        /// </summary>
        private ICommand _submitPhotoCommand;
        /// <summary>
        /// The new photo command object
        /// </summary>
        private ICommand _newPhotoCommand;
        /// <summary>
        /// The delete command object
        /// </summary>
        private MvxCommand<GalleryItem> _deleteCommand;
        /// <summary>
        /// A boolean that indicates whether the current image can be submitted for evaluation
        /// </summary>
        private bool _canSubmitPhoto;
        /// <summary>
        /// A boolean that indicates whether a new photo can be added or not. 
        /// A new photo can be taken only if the limit of images in device memory has not been reached yet.
        /// </summary>
        private bool _canAddNewPhoto;
        /// <summary>
        /// The _captured image object for captured image
        /// </summary>
        private CapturedImage _capturedImage;
        /// <summary>
        /// Observable colectio of gallery images
        /// </summary>
        private ObservableCollection<GalleryItem> _galleryCollection;
        #endregion

        #region Properties
        /// <summary>
        ///     Gets or sets the image captured guid list.
        /// </summary>
        public List<ImageCapturedGuids> ImageCapturedGuidList { get; set; }
        /// <summary>
        ///     Gets or sets the gallery collection objects collection.
        /// </summary>
        public ObservableCollection<GalleryItem> GalleryCollection
        {
            get { return _galleryCollection; }
            set
            {
                if (Equals(value, _galleryCollection))
                {
                    return;
                }
                _galleryCollection = value;
                OnPropertyChanged(nameof(GalleryCollection));
            }
        }
        /// <summary>
        ///     Gets or sets the captured image.
        /// </summary>
        public CapturedImage CapturedImage
        {
            get { return _capturedImage; }
            set
            {
                if (Equals(value, _capturedImage))
                {
                    return;
                }
                _capturedImage = value;
                OnPropertyChanged(nameof(CapturedImage));
            }
        }
        /// <summary>
        ///     Gets or sets a value indicating whether this device can submit the current photo.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this object can submit an image; otherwise, <c>false</c>.
        /// </value>
        public bool CanSubmitPhoto
        {
            get { return _canSubmitPhoto; }
            set
            {
                if (Equals(value, _canSubmitPhoto))
                {
                    return;
                }
                _canSubmitPhoto = value;
                OnPropertyChanged(nameof(CanSubmitPhoto));
            }
        }
        /// <summary>
        ///     Gets or sets a value indicating whether this device can take new photo. 
        /// </summary>
        public bool CanAddNewPhoto
        {
            get { return _canAddNewPhoto; }
            set
            {
                if (Equals(value, _canAddNewPhoto))
                {
                    return;
                }
                _canAddNewPhoto = value;
                OnPropertyChanged(nameof(CanAddNewPhoto));
            }
        }
        /// <summary>
        /// Gets or sets a hi resolution image.
        /// </summary>
        /// <value>
        /// The hi resolution image.
        /// </value>
        public HiResImage HiResImage { get; set; }

        /// <summary>Gets the submit photo command. User can submit the photo to the server in order to get evaluation.</summary>
        /// <returns>The <see cref="T:System.Windows.Input.ICommand" />. Command instance for Xamarin.Forms, not for MVVMCross.</returns>
        public ICommand SubmitPhotoCommand
        {
            get
            {
                return _submitPhotoCommand ?? (_submitPhotoCommand = new Command(
                        () => SaveAndSubmitPhoto(),
                        () => CanSubmitPhoto));
            }
        }

        /// <summary>
        ///     User can take another photo
        ///     Gets the new photo command.
        /// </summary>
        /// <returns>The <see cref="ICommand" />. Command instance for Xamarin.Forms, not for MVVMCross.</returns>
        public ICommand NewPhotoCommand
        {
            get
            {
                return _newPhotoCommand ?? (_newPhotoCommand = new Command(
                        () => SaveAndTakeAnotherPhoto(),
                        () => CanAddNewPhoto));
            }
        }
        /// <summary>
        ///     User can delete the image from the gallery.
        /// </summary>
        /// <returns>The <see cref="MvxCommand{GalleryItem}" />. Command instance for MVVMCross.</returns>
        public MvxCommand<GalleryItem> DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new MvxCommand<GalleryItem>(RemoveImage));
            }
        }
        /// <summary>
        /// Check whether the latest image in gallery is already saved, otherwise delete it.
        /// </summary>
        public override bool CanNavigateBack
        {
            get
            {
                // Navigation is handled here, asking first when needed, so returning false always
                // stops the default back navigation.
                NavigateBackAndDeletePhotoIfNew();
                return false;
            }
        }

        #endregion Properties

        #region Constuctors
        /// <summary>
        ///     Initializes a new instance of the <see cref="ImageMetadataViewModel"/> class.
        /// </summary>
        /// <param name="jsonConverter">The JSON converter.</param>
        /// <param name="persistenceContextFactory">The persistence context factory object.</param> 
        /// <param name="settingsManager">The settings manager</param>
        /// <param name="viewDispatcher">The view dispatcher.</param>
        /// <param name="userInteraction">The userinteraction object</param>
        /// <param name="localizationManager">The localization manager</param>
        /// <param name="navigationControllerRegistry">The navigation controller registry.</param>
        /// <param name="deviceService">The device service.</param>
        /// <param name="imageDataManager">The image data manager object.</param>
        /// <param name="termsAndConditionsVersionChecker">The termsAndConditionsVersion checker object.</param>
        public ImageMetadataViewModel(IMvxJsonConverter jsonConverter,
                                    [NotNull] IPersistenceContextFactory persistenceContextFactory,
                                    [NotNull] ISettingsManager settingsManager,
                                    [NotNull] IMvxViewDispatcher viewDispatcher,
                                    [NotNull] IUserInteraction userInteraction,
                                    [NotNull] ILocalizationManager localizationManager,
                                    [NotNull] INavigationControllerRegistry navigationControllerRegistry,
                                    [NotNull] IDeviceService deviceService,
                                    [NotNull] IImageDataManager imageDataManager,
                                    [NotNull] ITermsAndConditionsVersionChecker termsAndConditionsVersionChecker)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (viewDispatcher == null)
            {
                throw new ArgumentNullException(nameof(viewDispatcher), "View dispatcher must not be NULL.");
            }
            if (navigationControllerRegistry == null)
            {
                throw new ArgumentNullException(nameof(navigationControllerRegistry), "NavigationControllerRegistry must not be NULL.");
            }
            // The view model registers itself with the registry so it takes part in navigation
            // handling, such as back navigation.
            navigationControllerRegistry.RegisterController(this);

            _persistenceContextFactory = persistenceContextFactory ?? throw new ArgumentNullException(nameof(persistenceContextFactory));
            _settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager), "Settings manager must not be NULL.");
            _userInteraction = userInteraction ?? throw new ArgumentNullException(nameof(userInteraction), "User interaction must not be NULL.");
            _localizationManager = localizationManager ?? throw new ArgumentNullException(nameof(localizationManager), "Localization manager must not be NULL.");
            _deviceService = deviceService ?? throw new ArgumentNullException(nameof(deviceService), "Device Service must not be NULL.");
            _imageDataManager = imageDataManager ?? throw new ArgumentNullException(nameof(imageDataManager), "Image Data Manager must not be NULL.");
            _termsAndConditionsVersionChecker = termsAndConditionsVersionChecker ?? throw new ArgumentNullException(nameof(termsAndConditionsVersionChecker), "ConditionsInUseChecker must not be NULL.");
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Invalidates the can submit command.
        /// </summary>
        private void InvalidateCanSubmitCommand()
        {
            // Submitting requires at least one image in the list.
            CanSubmitPhoto = ImageCapturedGuidList.Any();
            ((Command)SubmitPhotoCommand).ChangeCanExecute();
            OnPropertyChanged(nameof(CanSubmitPhoto));
        }
        /// <summary>
        /// Invalidates the new photo command.
        /// </summary>
        private void InvalidateNewPhotoCommand()
        {
            // Taking another photo is allowed only while the count is below the device limit; for
            // example, with a limit of 5, the fifth image disables it.
            CanAddNewPhoto = ImageCapturedGuidList.Count < _deviceService.MaximumImagesInMemory;
            ((Command)NewPhotoCommand).ChangeCanExecute();
            OnPropertyChanged(nameof(CanAddNewPhoto));
            // The limit alert shows whenever the limit is reached, also on page load and after a
            // removal that still leaves the list at the limit.
            if (!CanAddNewPhoto)
            {
                _userInteraction.Alert(string.Format(StringLocalizationExtensionMethods.TranslateUsing("LimitationMetadataMessage", _localizationManager), _deviceService.MaximumImagesInMemory), null, StringLocalizationExtensionMethods.TranslateUsing("UserInteraction_Information", _localizationManager), "OK");
            }
        }

        /// <summary>
        /// Saves the image to database and submits it to server.
        /// </summary>
        internal async void SaveAndSubmitPhoto()
        {
            // Localized strings are refreshed before the terms check, so that the terms page and
            // the following messages use current text.
            await _localizationManager.GetLocalizedStringsAsync(true);
            // Both data privacy and conditions of use must be accepted; otherwise the user is sent
            // to the terms page and nothing is saved or submitted.
            if (!_termsAndConditionsVersionChecker.HasUserAcceptedDataPrivacy() ||
                !_termsAndConditionsVersionChecker.HasUserAcceptedConditionsOfUse())
            {
                // NavigateToRoot = false keeps this page on the stack so the user can come back
                // and submit after accepting.
                this.AsParameterizedViewModel().ShowViewModel<TermsToAcceptViewModel, TermsToAcceptParameter>(new TermsToAcceptParameter {
                    NavigateToRoot = false
                }, false);
            }
            else
            {
                await SaveAndSubmitPhotoInternal();
            }
        }
        /// <summary>
        /// Saves the image to database and open ImageCapturing view to take another photo.
        /// </summary>
        internal async void SaveAndTakeAnotherPhoto()
        {
            await SaveAndTakeAnotherPhotoInternal();
        }
        /// <summary>
        /// Saves the and take another photo internal.
        /// </summary>
        internal async Task SaveAndTakeAnotherPhotoInternal()
        {
            // IsBusy guards against a second tap starting a second save and navigation. It is
            // reset only on failure, because on success this view model is left.
            if (IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;

                await Task.Run(() =>
                {
                    // The current capture is saved only if it has not been removed from the
                    // gallery, which drops its guid from ImageCapturedGuidList.
                    if (CapturedImage != null && ImageCapturedGuidList.Any(x => x.ImageGuid == CapturedImage.Id))
                    {
                        UpdateCapturedImageInDatabase();
                        _imageDataManager.StoreCapturedImageInDatabase(HiResImage, CapturedImage);
                    }
                    // On Android the current activity is destroyed when moving to capture, so that
                    // screen does not stay in the back stack.
                    var shouldDestroyCurrentActivity = (_deviceService.OS == OsPlatforms.Android);
                    var parameter = new ImageCapturingParameter
                    {
                        ImageCapturedGuidList = ImageCapturedGuidList,
                    };

                    this.AsParameterizedViewModel().ShowViewModel<ImageCapturingViewModel, ImageCapturingParameter>(parameter, shouldDestroyCurrentActivity);
                });
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                IsBusy = false;
            }
        }
        /// <summary>
        /// Saves the and submit photo internal.
        /// </summary>
        internal async Task SaveAndSubmitPhotoInternal()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;
                await Task.Run(() =>
                {
                    // As when taking another photo, a capture removed from the gallery is not saved.
                    if (CapturedImage != null && ImageCapturedGuidList.Any(x => x.ImageGuid == CapturedImage.Id))
                    {
                        UpdateCapturedImageInDatabase();
                        _imageDataManager.StoreCapturedImageInDatabase(HiResImage, CapturedImage);
                    }
                    // Images are loaded after the save so the just stored capture is part of the
                    // submitted set, ordered by capture time.
                    var capturedImageList = LoadCapturedImages();
                    var parameter = new RequestSubmissionParameter
                    {
                        CapturedImages = capturedImageList.ToArray()
                    };
                    // The true argument requests that the current view be destroyed while
                    // navigating to submission.
                    this.AsParameterizedViewModel().ShowViewModel<RequestSubmissionViewModel, RequestSubmissionParameter>(parameter, true);
                });
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                IsBusy = false;
            }
        }
        /// <summary>
        ///     Removes the image.
        ///     MvxCommand (Bound) just not applicable here in the combination with Xamarin ViewCell/Triggers.
        /// </summary>
        /// <param name="galleryItem">The gallery item.</param>
        private void RemoveImage(GalleryItem galleryItem)
        {
            if (!GalleryCollection.Contains(galleryItem))
            {
                return;
            }

            // The index must be read before Remove, since it is used afterwards to find the
            // matching guid entry.
            var elementIndex = GalleryCollection.IndexOf(galleryItem);

            GalleryCollection.Remove(galleryItem);

            if (_deviceService.OS == OsPlatforms.Android)
            {
                // Both ends are add/remove type, so there must be -1 since there's none at position 0
                var imageGuidsElement = ImageCapturedGuidList.ElementAtOrDefault(elementIndex - 1);
                _imageDataManager.RemoveCapturedImageFromDatabase(imageGuidsElement.ImageGuid, imageGuidsElement.HiResGuid);

                ImageCapturedGuidList.RemoveAt(elementIndex - 1);
            }
            else
            {
                // In iOS design no minus 1 is required because number between 0 and n

                var imageGuidsElement = ImageCapturedGuidList.ElementAtOrDefault(elementIndex);
                _imageDataManager.RemoveCapturedImageFromDatabase(imageGuidsElement.ImageGuid, imageGuidsElement.HiResGuid);

                ImageCapturedGuidList.RemoveAt(elementIndex);
            }
            InvalidateCanSubmitCommand();
            InvalidateNewPhotoCommand();
        }

        /// <summary>
        ///     Overide the real initialization method
        /// </summary>
        /// <param name="parameter">
        ///     The passed parameter
        /// </param>
        protected override void RealInit([NotNull]ImageMetadataParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), "parameter must not be NULL.");
            }
            try
            {
                IsBusy = true;
                SetFields(parameter);
                // Not awaited: the gallery loads in the background while the commands are
                // evaluated from ImageCapturedGuidList, which SetFields has already filled.
                LoadGalleryImagesAsync();
                InvalidateCanSubmitCommand();
                InvalidateNewPhotoCommand();

                // A one-off check after five seconds, since returning false stops the timer; it
                // only logs when the device is low on memory.
                Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    if (_deviceService.IsLowMemory)
                    {
                        Trace.TraceWarning(
                            $"Device {_deviceService.Model} run with low memory mode ({_deviceService.GetTotalMemory} total memory " +
                            $"/ {_deviceService.GetAvailableMemory} free memory / {_deviceService.GetThresholdMemory} threshold memory");
                    }
                    return false;
                });
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                IsBusy = false;
            }
            finally
            {
                // The flag is cleared even after a failure so further capture events are not
                // blocked.
                App.IsImageCapturedEventBusy = false;
            }
        }
        /// <summary>
        /// Sets the parameter properties to fields.
        /// </summary>
        /// <param name="parameter">The to be assigned parameter object.</param>
        private void SetFields(ImageMetadataParameter parameter)
        {
            if (parameter.CapturedImage != null)
            {
                CapturedImage = parameter.CapturedImage;
                HiResImage = parameter.HiResImage;
                ImageCapturedGuidList = parameter.ImageCapturedGuidList;
                // The new capture's guids are added to the list passed in by the caller, so that
                // list object is changed and shared from here on.
                ImageCapturedGuidList.Add(
                    new ImageCapturedGuids
                    {
                        ImageGuid = CapturedImage.Id,
                        HiResGuid = HiResImage.Id
                    });
            }
            else
            {
                // With no new capture, the page only shows images already stored, and nothing is
                // left unsaved on leaving.
                ImageCapturedGuidList = parameter.ImageCapturedGuidList;
                CapturedImage = null;
                HiResImage = null;
            }
        }
        /// <summary>
        ///     Loads the gallery images.
        /// </summary>
        internal async Task LoadGalleryImagesAsync()
        {
            Trace.TraceInformation("Loading gallery images...");
            IsBusy = true;

            List<CapturedImage> capturedImages = await Task.Run(() => LoadCapturedImages());

            if (CapturedImage != null)
            {
                // The current capture is appended after the loaded images, so it is always the
                // last real gallery item. It is also in ImageCapturedGuidList, so if it is already
                // stored it can appear twice.
                capturedImages.Add(CapturedImage);
            }
            var arrayOfItems = new GalleryItem[capturedImages.Count];
            for (var index = 0; index < capturedImages.Count; index++)
            {
                var galleryItem = new GalleryItem
                {
                    Image = capturedImages[index],
                    State = GalleryItem.GalleryItemState.Action,
                    Position = index + 1
                };
                arrayOfItems[index] = galleryItem;
            }
            //platform patch: The gallery has to be returned with 2 dummy items on front and tail on android platform to make it work in all devices
            if (_deviceService.OS == OsPlatforms.Android)
            {
                var dummyCollectionItem = new GalleryItem { Position = -1 };
                var newArray = new GalleryItem[capturedImages.Count + 2];
                arrayOfItems.CopyTo(newArray, 1);
                newArray[0] = dummyCollectionItem;
                newArray[arrayOfItems.Length + 1] = dummyCollectionItem;
                // GalleryCollection is bound to the view, so it is replaced on the main thread;
                // IsBusy is cleared only once the collection is in place.
                Device.BeginInvokeOnMainThread(() =>
                {
                    GalleryCollection = new ObservableCollection<GalleryItem>(newArray);
                    IsBusy = false;
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    GalleryCollection = new ObservableCollection<GalleryItem>(arrayOfItems);
                    IsBusy = false;
                });
            };
        }

        [TraceAspect]
        public void NavigateBackAndDeletePhotoIfNew()
        {
            if (CapturedImage == null)
            {
                ShowRootViewModel();
            }
            else if (GalleryCollection?.Any(item => item.Position != -1 && item.Image.Id == CapturedImage.Id) ?? false)
            {
                _userInteraction.Confirm(StringLocalizationExtensionMethods.TranslateUsing("LeavingUnsavedMessage", _localizationManager),
                    () =>
                    {
                        // Only an image still in state New is deleted; one that was already saved
                        // has moved on to Pending in UpdateCapturedImageInDatabase and is kept.
                        if (CapturedImage.State == CapturedImageStates.New)
                        {
                            _imageDataManager.RemoveCapturedImageFromDatabase(CapturedImage.Id, null);
                            Trace.TraceInformation("New training image has been deleted, because user has pressed back button.");
                        }
                        ShowRootViewModel();
                    },
                    StringLocalizationExtensionMethods.TranslateUsing("LeavingUnsavedTitle", _localizationManager), "OK", "Cancel");
            }
            else
            {
                ShowRootViewModel();
            }
        }
        /// <summary>
        /// Updates the captured image in database.
        /// </summary>
        private void UpdateCapturedImageInDatabase()
        {
            // Metadata is reset to fixed defaults before storing: no infestation or growth stage,
            // top view, and the current user.
            CapturedImage.Infestation = 0;
            CapturedImage.GrowthStage = 0;
            CapturedImage.Perspective = ImagePerspectives.TopView;
            CapturedImage.UserId = _settingsManager.UserId;

            // New becomes Pending on save; other states are left as they are.
            if (CapturedImage.State == CapturedImageStates.New)
            {
                CapturedImage.State = CapturedImageStates.Pending;
            }
        }
        /// <summary>
        /// Loads the captured images.
        /// </summary>
        /// <returns>List of captured images</returns>
        private List<CapturedImage> LoadCapturedImages()
        {
            using (IPersistenceContext context = _persistenceContextFactory.Create())
            {
                var imageGuidList = ImageCapturedGuidList.Select(o => o.ImageGuid).ToList();
                var repository = context.CreateRepositoryFor<CapturedImage>();
                // Only images whose ids are in ImageCapturedGuidList are loaded, oldest first; an
                // id with no stored row is left out.
                return repository.Load(image => imageGuidList.Contains(image.Id))
                    .OrderBy(x => x.CapturedAtUtc)
                    .ToList();
            }
        }
        #endregion
    }
}
