/*
 * Runs the camera screen. It lets the shutter release only when the preview quality, a location
 * fix, a camera and an idle state all allow it, then captures a photo, post-processes it and hands
 * it to the metadata screen. The constructor starts GPS watching and the accelerometer and
 * subscribes to preview, location and take-photo messages. Each update re-checks CanReleaseShutter
 * and refreshes the shutter command's CanExecute on the main thread. While a capture is running,
 * its camera event handlers stay attached; the image, focus-failure and hardware-done callbacks
 * remove them and clear busy state. PrepareForClosing stops the sensors and drops the
 * subscriptions before the screen is left after a capture or through the home command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Chance.MvvmCross.Plugins.UserInteraction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Accelerometer;
using MvvmCross.Plugins.Messenger;
using Xamarin.Forms;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.AppAnalytics;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.GeoLocation.Messages;
using BRIRIBEX.WEEDastic.GeoLocation.Services;
using BRIRIBEX.WEEDastic.ImageAcquisition.Messages;
using BRIRIBEX.WEEDastic.ImageMetadata.UI.ViewModels;
using BRIRIBEX.WEEDastic.Imaging;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.Security.PermissionMgmt;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.Testability;
using BRIRIBEX.WEEDastic.Threading.MvvmCross.Views;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.UI.ViewModels
{
    public class ImageCapturingViewModel : BaseViewModelWithPropertyChangedNotification<ImageCapturingParameter>,
        INavigationController
    {
        /// <summary>
        /// Holds the latest fix, or the fallback chosen by StartAcquireLocation. Null means there
        /// is no location yet, which blocks the shutter while CheckLocation is on. It is written
        /// under SyncLock.
        /// </summary>
        internal GpsLocation _currentLocation = null;
        private readonly IDeviceService _deviceService;
        private MvxSubscriptionToken _previewAvailableSubscriptionToken;
        private MvxSubscriptionToken _locationChangedSubscriptionToken;
        private MvxSubscriptionToken _takePhotoSubscriptionToken;
        private MvxSubscriptionToken _lifeCycleChangesSubscriptionToken;
        private IMvxMessenger _messenger;
        private readonly ICameraRegistry _cameraRegistry;
        /// <summary>
        /// Refreshed from the registry on every read of CanReleaseShutter and in CaptureImage; the
        /// dummy and simulate commands stop it.
        /// </summary>
        private ICamera _camera;
        private readonly IUserInteraction _userInteraction;
        private readonly IPersistenceContextFactory _persistenceContextFactory;
        private readonly IImageResizer _imageResizer;
        private readonly ILocalizationManager _localizationManager;
        private readonly ILocationService _locationService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly IAppAnalyticsManager _appAnalyticsManager;
        private ICommand _navigateBackCommand;
        private ICommand _shutterCommand;
        private bool _showDummyImageButton = default(bool);
        private bool _showMockImage;
        /// <summary>
        /// Last quality reported by a PreviewAvailableMessage. Until the first message arrives it
        /// holds the enum's default value; only WeedOk lets the shutter release while CheckQuality
        /// is on.
        /// </summary>
        private PreviewImageQualityLevels _previewImageQuality;
        private IMvxAccelerometer _accelerometer;
        private readonly ISettingsManager _settingsManager;
        private readonly IWeedImagePostProcessing _weedImagePostProcessing;
        private readonly IMockWeedImagePostProcessing _mockWeedImagePostProcessing;
        /// <summary>
        /// Starts as true, so the constructor's assignment from settings raises a change
        /// notification and writes back only when the stored setting is false.
        /// </summary>
        private bool _isFlashEnabled = true;
        /// <summary>
        /// Non-null exactly while a capture is running: CaptureImage sets it and
        /// UnregisterCameraHandlers clears it. CaptureImage and CanReleaseShutter both refuse to
        /// start another capture while it is set.
        /// </summary>
        private EventHandler<HiResImage> _cameraImageCapturedEventHandler;
        private ImageSource _capturedImageSource;

        private ICommand _flashCommand;
        private Color _capturedImageBackgroundColor;
        private bool _showInfoLabel;
        private bool _locationReady = false;
        private DateTime _startGpsWatching;
        /// <summary>
        /// The grace period StartAcquireLocation waits for a real fix before falling back to a
        /// last-seen or regional location.
        /// </summary>
        private readonly TimeSpan _startGpsWatchingDelay = TimeSpan.FromSeconds(5.0);
        /// <summary>
        /// Raised from CaptureImage before the camera is looked up, so subscribers see every
        /// accepted shutter press, including one that then finds a capture already running or no
        /// camera.
        /// </summary>
        public EventHandler ShutterReleased;

        /// <summary>
        /// Every dependency is null-checked before any is stored. jsonConverter and the navigation
        /// controller registry go straight to the base class.
        /// </summary>
        [TraceAspect]
        public ImageCapturingViewModel(
            IMvxMessenger messenger,
            ICameraRegistry cameraRegistry,
            IUserInteraction userInteraction,
            IPersistenceContextFactory persistenceContextFactory,
            IImageResizer imageResizer,
            IMvxJsonConverter jsonConverter,
            [NotNull] ILocalizationManager localizationManager,
            [NotNull] ILocationService locationService,
            [NotNull] IDateTimeProvider dateTimeProvider,
            [NotNull] IDeviceService deviceService,
            [NotNull] IMvxAccelerometer accelerometer,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] ISettingsManager settingsManager,
            [NotNull] IWeedImagePostProcessing weedImagePostProcessing,
            [NotNull] IMockWeedImagePostProcessing mockWeedImagePostProcessing,
            [NotNull] IAppAnalyticsManager appAnalyticsManager)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (messenger == null)
            {
                throw new ArgumentNullException(nameof(messenger), "Messenger must not be NULL.");
            }


            if (cameraRegistry == null)
            {
                throw new ArgumentNullException(nameof(cameraRegistry), "Camera registry must not be NULL.");
            }

            if (userInteraction == null)
            {
                throw new ArgumentNullException(nameof(userInteraction), "User interaction service must not be NULL.");
            }

            if (persistenceContextFactory == null)
            {
                throw new ArgumentNullException(nameof(persistenceContextFactory),
                    "Persistence context factory must not be NULL.");
            }

            if (imageResizer == null)
            {
                throw new ArgumentNullException(nameof(imageResizer), "Image resizer must not be NULL.");
            }

            if (localizationManager == null)
            {
                throw new ArgumentNullException(nameof(localizationManager));
            }

            if (locationService == null)
            {
                throw new ArgumentNullException(nameof(locationService));
            }

            if (dateTimeProvider == null)
            {
                throw new ArgumentNullException(nameof(dateTimeProvider), "Date time provider must not be NULL.");
            }

            if (deviceService == null)
            {
                throw new ArgumentNullException(nameof(deviceService), "Device service must not be NULL.");
            }

            if (accelerometer == null)
            {
                throw new ArgumentNullException(nameof(accelerometer), "Accelerometer must not be NULL.");
            }

            if (settingsManager == null)
            {
                throw new ArgumentNullException(nameof(settingsManager), "SettingsManager must not be NULL.");
            }

            if (weedImagePostProcessing == null)
            {
                throw new ArgumentNullException(nameof(weedImagePostProcessing),
                    "Weed image post processing must not be NULL.");
            }

            if (mockWeedImagePostProcessing == null)
            {
                throw new ArgumentNullException(nameof(mockWeedImagePostProcessing),
                    "Weed image post processing must not be NULL.");
            }

            if (appAnalyticsManager == null)
            {
                throw new ArgumentNullException(nameof(appAnalyticsManager),
                    "IAppAnalyticsManager must not be NULL.");
            }

            _messenger = messenger;
            _cameraRegistry = cameraRegistry;
            _userInteraction = userInteraction;
            _persistenceContextFactory = persistenceContextFactory;
            _imageResizer = imageResizer;
            _localizationManager = localizationManager;
            _locationService = locationService;
            _dateTimeProvider = dateTimeProvider;
            _deviceService = deviceService;
            _accelerometer = accelerometer;
            _settingsManager = settingsManager;
            _weedImagePostProcessing = weedImagePostProcessing;
            _mockWeedImagePostProcessing = mockWeedImagePostProcessing;
            _appAnalyticsManager = appAnalyticsManager;

            // Starts the permission and GPS flow. If GPS is off, the user is alerted and the
            // screen may close.
            CheckGpsAndStartWatching();

            // An accelerometer that is already running is left as is. PrepareForClosing stops it
            // either way, and CreateCapturedImageAsync reads its last reading.
            if (!_accelerometer.Started)
            {
                _accelerometer.Start();
            }

            BusyTimeInSeconds = 2;
            KeepInNavigationStack = false;
            ShowInfoLabel = false;
            IsFlashEnabled = _settingsManager.IsFlashEnabled;
            // Both gates start out on. Their setters are internal, so only code in this assembly
            // can relax them.
            CheckQuality = true;
            CheckLocation = true;
            ShowDummyImageButton = false;

            // Each preview assessment replaces the stored quality and re-checks the shutter on the
            // main thread. The cast-and-call does nothing if ShutterCommand has not been read yet,
            // because _shutterCommand is still null.
            _previewAvailableSubscriptionToken = _messenger.Subscribe<PreviewAvailableMessage>(m =>
            {
                _previewImageQuality = m.Quality;
                ViewDispatcher.RequestMainThreadActionIfRequired(() =>
                {
                    OnPropertyChanged(nameof(CanReleaseShutter));
                    OnPropertyChanged(nameof(ShutterCommand));
                    (_shutterCommand as Command)?.ChangeCanExecute();
                });
            });

            // A real fix overwrites any fallback set by StartAcquireLocation, so later shots carry
            // the true position. This lock pairs with the one in StartAcquireLocation, so the
            // fallback's check-and-set cannot interleave with this write.
            _locationChangedSubscriptionToken = _messenger.Subscribe<LocationChangedMessage>(m =>
            {
                lock (SyncLock)
                {
                    _currentLocation = new GpsLocation()
                    {
                        Latitude = m.Lat,
                        Longitude = m.Lng
                    };
                    LocationReady = true;
                }
                ViewDispatcher.RequestMainThreadActionIfRequired(() =>
                {
                    OnPropertyChanged(nameof(CanReleaseShutter));
                    OnPropertyChanged(nameof(ShutterCommand));
                    (_shutterCommand as Command)?.ChangeCanExecute();
                });
            });
            // Delivered on the main thread. It repeats the shutter gate, so a shot requested by
            // message follows the same rules as the on-screen button.
            _takePhotoSubscriptionToken = _messenger.SubscribeOnMainThread<TakePhotoMessage>(m =>
            {
                if (!CanReleaseShutter)
                {
                    return;
                }

                // We skip this check, if the execution is really broken, we terminate the application anyway,
                // if it is not broken, we better take the shot otherwise at least the camera can be released
                // and the app would not look blocked.
                if (BreakExecution() && !SkipBreakExecutionCheck)
                {
                    return;
                }

                // CaptureImageAction checks BreakExecution again before it marks the screen busy.
                CaptureImageAction();
            });
        }

        /// <summary>
        /// Static, so every instance of this view model shares one lock. It guards _currentLocation
        /// and LocationReady between the location message handler and the delayed fallback.
        /// </summary>
        private static readonly object SyncLock = new object();

        /// <summary>
        /// ImageCapturedGuidList is assigned only here and is null until this runs. This must
        /// therefore run before ImageCapturingFailed or CanNavigateBack, both of which call Any()
        /// on the list.
        /// </summary>
        protected override void RealInit([NotNull] ImageCapturingParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), @"parameter must not be NULL.");
            }

            ImageCapturedGuidList = parameter.ImageCapturedGuidList;
        }

        /// <summary>
        /// Called once GPS is confirmed enabled. The continuation moves to the main thread if
        /// needed before it touches state or raises change notifications.
        /// </summary>
        private void StartAcquireLocation()
        {
            // After the delay, a location is filled in only if no real fix arrived. The last-seen
            // location is used when one exists; otherwise the current region's
            // default coordinates are used, so the shutter never waits forever for a fix.
            Task.Delay(_startGpsWatchingDelay).ContinueWith(task =>
            {
                ViewDispatcher.RequestMainThreadActionIfRequired(() =>
                {
                    lock (SyncLock)
                    {
                        if (_currentLocation == null)
                        {
                            if (_locationService.LastSeenLocation != null &&
                                _locationService.LastSeenLocation.Coordinates != null)
                            {
                                _currentLocation = new GpsLocation()
                                {
                                    Latitude = _locationService.LastSeenLocation.Coordinates.Latitude,
                                    Longitude = _locationService.LastSeenLocation.Coordinates.Longitude
                                };
                            }
                            else
                            {
                                // Example: after 5 s there is no fix and no last-seen coordinates,
                                // so the region's default coordinates are stored. That lets the
                                // shutter release, and the photo is tagged with them unless a real
                                // fix arrives first.
                                var regionalGpsCoordinates = _settingsManager.CurrentRegion.ToDefaultGpsCoordinates();

                                _currentLocation = new GpsLocation()
                                {
                                    Latitude = regionalGpsCoordinates.Latitude,
                                    Longitude = regionalGpsCoordinates.Longitude
                                };
                            }
                            LocationReady = true;
                        }
                    }

                    // Raised even when a location already existed, so the shutter state is
                    // re-checked either way.
                    OnPropertyChanged(nameof(CanReleaseShutter));
                    OnPropertyChanged(nameof(ShutterCommand));
                    (_shutterCommand as Command)?.ChangeCanExecute();
                });
            });
        }

        /// <summary>
        /// Stops the location watch and the accelerometer only if they are running, and
        /// unsubscribes each token that is non-null. The tokens are not cleared afterwards.
        /// </summary>
        public void PrepareForClosing()
        {
            if (_locationService.IsWatchingLocation)
                _locationService.StopWatchingLocation();
            if (_accelerometer.Started)
            {
                _accelerometer.Stop();
            }

            if (_previewAvailableSubscriptionToken != null)
            {
                _messenger.Unsubscribe<PreviewAvailableMessage>(_previewAvailableSubscriptionToken);
            }

            if (_locationChangedSubscriptionToken != null)
            {
                _messenger.Unsubscribe<LocationChangedMessage>(_locationChangedSubscriptionToken);
            }

            if (_takePhotoSubscriptionToken != null)
            {
                _messenger.Unsubscribe<TakePhotoMessage>(_takePhotoSubscriptionToken);
            }
        }

        /// <summary>
        /// Resets LocationReady, then hands the rest to the location-permission demand. With GPS
        /// enabled, it starts watching (at most once) and the delayed fallback. Otherwise it alerts
        /// the user, offering the system GPS settings when the device can show them and a plain OK
        /// when it cannot.
        /// </summary>
        internal void CheckGpsAndStartWatching()
        {
            LocationReady = false;
            _startGpsWatching = DateTime.Now;
            Permissions.LocationPermission.DemandAndContinueWith(() =>
            {
                if (_deviceService.GpsAvailability == GpsAvailabilityStates.Enabled)
                {
                    if (!_locationService.IsWatchingLocation)
                        _locationService.StartWatchingLocation();
                    StartAcquireLocation();
                }
                else
                {
                    // The caption and the handler are chosen from the same flag, so the button
                    // text always matches what tapping it does.
                    bool canShowSettings = _deviceService.CanShowGpsSystemSettings;
                    string buttonCaption = canShowSettings
                        ? _localizationManager.GetLocalizedString("ShowGpsSystemSettings")
                        : _localizationManager.GetLocalizedString("Ok");
                    Action settingsOrOkHandler = canShowSettings
                            ? (Action)(() =>
                            {
                                // GPS may have been switched on while the alert was open; in that
                                // case the screen stays, location watching starts and nothing is opened.
                                if (_deviceService.GpsAvailability == GpsAvailabilityStates.Enabled)
                                {
                                    if (!_locationService.IsWatchingLocation)
                                        _locationService.StartWatchingLocation();
                                    StartAcquireLocation();
                                    return;
                                }

                                // Settings are opened and this screen is closed; this instance
                                // does not check GPS again afterwards.
                                _deviceService.ShowGpsSystemSettings();
                                Close(this);
                            })
                            : () =>
                            {
                                // Without a settings screen, the only way out of the alert closes
                                // this screen.
                                Close(this);
                            };

                    _userInteraction.Alert(_localizationManager.GetLocalizedString("NeedToEnableGps"),
                        settingsOrOkHandler, _localizationManager.GetLocalizedString("GpsDeactivated"),
                        buttonCaption);
                }
            });
        }

        /// <summary>
        /// Shared entry point for ShutterCommand and TakePhotoMessage. Busy is set before
        /// capturing, so CanReleaseShutter turns false at once; the camera callbacks clear it
        /// again.
        /// </summary>
        [TraceAspect]
        private void CaptureImageAction()
        {
            // We skip this check, if the execution is really broken, we terminate the application anyway,
            // if it is not broken, we better take the shot otherwise at least the camera can be released
            // and the app would not look blocked.
            if (BreakExecution() && !SkipBreakExecutionCheck)
            {
                return;
            }

            SetBusyWithShutterInvalidation(true);
            CaptureImage();
        }

        private void OnShutterReleased()
        {
            ShutterReleased?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Two guards prevent overlapping captures: the app-wide IsImageCapturedEventBusy flag, set
        /// before anything else, and a still-attached ImageCaptured handler. Handlers are attached
        /// before _camera.CaptureImage is called so that no callback can be missed, and the flash
        /// setting is pushed to the camera on every shot.
        /// </summary>
        [ExcludeFromCodeCoverage] // We need to wait for improved functions from the camera service
        [TraceAspect]
        public void CaptureImage()
        {
            if (App.IsImageCapturedEventBusy)
            {
                return;
            }

            App.IsImageCapturedEventBusy = true;

            OnShutterReleased();

            if (_cameraImageCapturedEventHandler != null)
                return;

            // The out argument overwrites _camera even when no camera is found.
            if (!_cameraRegistry.TryGetCamera(out _camera))
                throw new InvalidOperationException($"Cannot capture an image without camera.");

            _cameraImageCapturedEventHandler = HandleCameraImageCaptured;
            _camera.ImageCaptured += _cameraImageCapturedEventHandler;
            _camera.FocusFailed += CameraOnFocusFailed;
            _camera.HardwareCapturingDone += CameraOnHardwareCapturingDone;

            _camera.IsFlashEnabled = _isFlashEnabled;
            
            Trace.TraceInformation("Calling _camera.CaptureImage()...");
            _camera.CaptureImage();
        }

        /// <summary>
        /// Fires when the sensor has finished, before the image is delivered. Busy is cleared and
        /// the info label shown, but the shutter stays locked because the ImageCaptured handler is
        /// still attached. Only this handler is removed here.
        /// </summary>
        private void CameraOnHardwareCapturingDone(object sender, EventArgs eventArgs)
        {
            ICamera camera = sender as ICamera;
            if (camera != null)
                camera.HardwareCapturingDone -= CameraOnHardwareCapturingDone;
            ShowInfoLabel = true;
            SetBusyWithShutterInvalidation(false);
        }

        /// <summary>
        /// A focus failure aborts the capture. All handlers are removed, which clears the
        /// running-capture marker, and both busy flags are cleared so the shutter can be pressed
        /// again. A sender that is not an ICamera is ignored, leaving everything attached.
        /// </summary>
        private void CameraOnFocusFailed(object sender, EventArgs eventArgs)
        {
            ICamera camera = sender as ICamera;
            if (camera == null)
            {
                return;
            }

            UnregisterCameraHandlers(camera);
            SetBusyWithShutterInvalidation(false);
            App.IsImageCapturedEventBusy = false;
        }

        /// <summary>
        /// Pairs IsBusy with a CanReleaseShutter notification, because that getter depends on
        /// IsBusy.
        /// </summary>
        private void SetBusyWithShutterInvalidation(bool isBusy = false)
        {
            IsBusy = isBusy;
            RaisePropertyChanged(() => CanReleaseShutter);
        }

        /// <summary>
        /// Removes ImageCaptured using the stored delegate before nulling the field; removing after
        /// nulling would remove null and leave the handler attached. Clearing the field is what
        /// lets CanReleaseShutter and CaptureImage proceed again.
        /// </summary>
        private void UnregisterCameraHandlers(ICamera camera)
        {
            camera.ImageCaptured -= _cameraImageCapturedEventHandler;
            _cameraImageCapturedEventHandler = null;
            camera.FocusFailed -= CameraOnFocusFailed;
            camera.HardwareCapturingDone -= CameraOnHardwareCapturingDone;
        }

        /// <summary>
        /// Removes the handlers, stops the camera and post-processes the image. A null result goes
        /// to the failure path. Otherwise the photo is tracked, a metadata record is built, and the
        /// metadata screen is shown with the high-res image, the record and the carried-over guid
        /// list.
        /// </summary>
        private async void HandleCameraImageCaptured(object sender, HiResImage hiResImage)
        {
            ICamera camera = sender as ICamera;
            // Returns before removing the handlers, so in these cases the capture stays marked as
            // running.
            if (camera == null || hiResImage == null)
            {
                return;
            }

            UnregisterCameraHandlers(camera);
            camera.Stop();

            // Post-processing replaces RawData on the same HiResImage object that is later passed
            // to the metadata screen.
            hiResImage.RawData = _weedImagePostProcessing.PostProcessImage(hiResImage.RawData);

            if (hiResImage.RawData == null) // FAB-1885
            {
                PrepareForClosing();
                // Started without awaiting, so busy is cleared below while its alert may still be
                // showing.
                ImageCapturingFailed();
                SetBusyWithShutterInvalidation(false);
                return;
            }

            // Tracked only after post-processing has produced data.
            _appAnalyticsManager.TrackEvent(TrackedByAdjustEvents.PhotoTaken);

            CapturedImage capturedImage = await CreateCapturedImageAsync(hiResImage);

            // Released before navigating, so this screen no longer handles messages or holds the
            // sensors while the metadata screen is shown.
            PrepareForClosing();
            this.AsParameterizedViewModel().ShowViewModel<ImageMetadataViewModel, ImageMetadataParameter>(new ImageMetadataParameter() { HiResImage = hiResImage, CapturedImage = capturedImage, ImageCapturedGuidList = ImageCapturedGuidList }, true);

            SetBusyWithShutterInvalidation(false);
        }

        /// <summary>
        /// Waits for the user to dismiss the alert and forces a garbage collection. It then returns
        /// to the metadata screen, with both images null, when ImageCapturedGuidList has entries,
        /// and to the root screen otherwise.
        /// </summary>
        private async void ImageCapturingFailed()
        {
            Trace.TraceWarning("User couldn't take image.");
            await _userInteraction.AlertAsync(_localizationManager.GetLocalizedString("ProcessingFailedMsg"),
                _localizationManager.GetLocalizedString("LeavingUnsavedTitle"),
                "OK");

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            if (ImageCapturedGuidList.Any())
            {
                this.AsParameterizedViewModel().ShowViewModel<ImageMetadataViewModel, ImageMetadataParameter>(new ImageMetadataParameter() { HiResImage = null, CapturedImage = null, ImageCapturedGuidList = ImageCapturedGuidList }, true);
            }
            else
            {
                ShowRootViewModel();
            }
        }

        /// <summary>
        /// When false, CanReleaseShutter ignores preview quality.
        /// </summary>
        public bool CheckQuality { get; internal set; }
        /// <summary>
        /// When false, CanReleaseShutter no longer requires a location.
        /// </summary>
        public bool CheckLocation { get; internal set; }

        [Obsolete(
             "This method was used for storing dummy pictured in database, which was wrong. Removed with #6591.")]
        private void StoreImages(HiResImage hiResImage, CapturedImage capturedImage)
        {
            using (var unitOfWork = _persistenceContextFactory.Create())
            {
                var hiResImagesRepository = unitOfWork.CreateRepositoryFor<HiResImage>();
                var capturedImagesRepository = unitOfWork.CreateRepositoryFor<CapturedImage>();

                hiResImagesRepository.Add(hiResImage);
                capturedImagesRepository.Add(capturedImage);
            }
        }

        /// <summary>
        /// Builds the metadata record for a new photo: a 200x200 JPEG thumbnail of the raw data,
        /// one clock reading stored in both UTC and local form, the current location and the last
        /// accelerometer reading.
        /// </summary>
        internal async Task<CapturedImage> CreateCapturedImageAsync(HiResImage image)
        {
            byte[] thumbnailRawData =
                await _imageResizer.ResizeRawImageAsync(image.RawData, width: 200,
                    height: 200, compressionToJpeg: true);

            // One reading feeds both fields, so they describe the same instant. Example: a local
            // reading of 14:00 at UTC+2 gives CapturedAtUtc 12:00 and CapturedAt 14:00.
            var now = _dateTimeProvider.Now;

            var imageModel = new CapturedImage
            {
                HiResImageId = image.Id,
                ThumbnailRawData = thumbnailRawData,
                CapturedAtUtc = now.ToUniversalTime(),
                CapturedAt = now.ToLocalTime()
            };

            // Read without SyncLock. A missing location or reading is only logged, and those
            // fields are left unset.
            if (_currentLocation == null)
            {
                Trace.TraceWarning("Cannot set location. Current location is NULL.");
            }
            else
            {
                imageModel.LocationLatitude = _currentLocation.Latitude;
                imageModel.LocationLongitude = _currentLocation.Longitude;
            }

            if (_accelerometer.LastReading == null)
            {
                Trace.TraceWarning("Cannot set acceleration. Current reading is NULL.");
            }
            else
            {
                var reading = _accelerometer.LastReading;
                imageModel.AccelerationX = reading.X;
                imageModel.AccelerationY = reading.Y;
                imageModel.AccelerationZ = reading.Z;
            }

            return imageModel;
        }

        /// <summary>
        /// Builds a photo from the embedded sample image and overrides its coordinates with the
        /// location service's test coordinates. The cast requires the concrete LocationService and
        /// throws InvalidCastException for any other implementation.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [TraceAspect(true, true, ApplyToStateMachine = false)]
        private async Task CreateDummyImage()
        {
            var dummyImage = LoadDummyImage();
            HiResImage hiResImg = new HiResImage(dummyImage);

            CapturedImage imageModel = await CreateCapturedImageAsync(hiResImg);

            var coords = ((LocationService)_locationService).TestCoordinates;

            imageModel.LocationLatitude = coords.Latitude;
            imageModel.LocationLongitude = coords.Longitude;

            this.AsParameterizedViewModel().ShowViewModel<ImageMetadataViewModel, ImageMetadataParameter>(new ImageMetadataParameter() { HiResImage = hiResImg, CapturedImage = imageModel, ImageCapturedGuidList = ImageCapturedGuidList }, true);

        }

        /// <summary>
        /// Shows the mock-processed sample image in place of a camera frame: the dummy button is
        /// hidden, the mock flag set, and the image source assigned on the main thread.
        /// </summary>
        private void SimulatePreviewImage()
        {
            ShowDummyImageButton = false;

            ShowMockImage = true;

            var dummyImage = LoadDummyImage();

            HiResImage hiResMockImg = new HiResImage(_mockWeedImagePostProcessing.ProcessImageForMock(dummyImage));

            Device.BeginInvokeOnMainThread(() => CapturedImageSource = hiResMockImg.ToImageSource());
        }

        /// <summary>
        /// Reads the embedded sample JPEG into an array sized to the resource stream's length.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private byte[] LoadDummyImage()
        {
            Assembly assembly = GetType().GetTypeInfo().Assembly;
            const string resourceName = "BRIRIBEX.WEEDastic.Images.recognizable_weed.jpg";

            byte[] dummyImage;
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                long imageLength = stream.Length;
                dummyImage = new byte[imageLength];
                stream.Read(dummyImage, 0, (int)imageLength);
            }
            return dummyImage;
        }

        /// <summary>
        /// Created once and reused; it releases the sensors and subscriptions before closing.
        /// </summary>
        public ICommand NavigateHomeCommand
        {
            get
            {
                return _navigateBackCommand ?? (_navigateBackCommand = new MvxCommand(() =>
                {
                    PrepareForClosing();
                    Close(this);
                }));
            }
        }

        /// <summary>
        /// Must stay a Xamarin.Forms Command: the message handlers cast _shutterCommand to Command
        /// to call ChangeCanExecute. It is created lazily, so before the first read those handlers
        /// have nothing to refresh.
        /// </summary>
        public ICommand ShutterCommand
        {
            get { return _shutterCommand ?? (_shutterCommand = new Command(CaptureImageAction, () => CanReleaseShutter)); }
        }

        /// <summary>
        /// Creates a new command on every read. It stops the camera first, and the task from
        /// CreateDummyImage is not awaited.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public ICommand DummyImageCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (_camera != null)
                        _camera.Stop();
                    CreateDummyImage();
                });
            }
        }

        /// <summary>
        /// Creates a new command on every read; it stops the camera before showing the simulated
        /// preview.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public ICommand SimulatePreviewCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (_camera != null)
                        _camera.Stop();
                    SimulatePreviewImage();
                });
            }
        }

        /// <summary>
        /// Created once. Toggling goes through IsFlashEnabled, which also saves the choice, and the
        /// camera receives it on the next CaptureImage.
        /// </summary>
        public ICommand FlashCommand
        {
            get
            {
                return _flashCommand ?? (_flashCommand = new MvxCommand(() =>
                {
                    IsFlashEnabled = !IsFlashEnabled;
                }));
            }
        }

        [ExcludeFromCodeCoverage]
        public bool ShowMockImage
        {
            get { return _showMockImage; }
            set
            {
                if (_showMockImage == value)
                {
                    return;
                }
                _showMockImage = value;
                OnPropertyChanged(nameof(ShowMockImage));
            }
        }
        [ExcludeFromCodeCoverage]
        public bool ShowDummyImageButton
        {
            get { return _showDummyImageButton; }
            set
            {
                if (_showDummyImageButton == value)
                {
                    return;
                }
                _showDummyImageButton = value;
                OnPropertyChanged(nameof(ShowDummyImageButton));
            }
        }
        public Color CapturedImageBackgroundColor
        {
            get { return _capturedImageBackgroundColor; }
            set
            {
                if (_capturedImageBackgroundColor == value)
                {
                    return;
                }
                _capturedImageBackgroundColor = value;
                OnPropertyChanged(nameof(CapturedImageBackgroundColor));
            }
        }

        /// <summary>
        /// In this class it is filled only by SimulatePreviewImage.
        /// </summary>
        public ImageSource CapturedImageSource
        {
            get { return _capturedImageSource; }
            set
            {
                if (Equals(value, _capturedImageSource))
                {
                    return;
                }
                _capturedImageSource = value;
                OnPropertyChanged(nameof(CapturedImageSource));
            }
        }

        /// <summary>
        /// Comes from ImageCapturingParameter and is passed on to every metadata navigation, so
        /// earlier captures are kept.
        /// </summary>
        private List<ImageCapturedGuids> ImageCapturedGuidList { get; set; }
        /// <summary>
        /// When true, BreakExecution is still evaluated, but its result no longer blocks a capture.
        /// </summary>
        internal bool SkipBreakExecutionCheck { get; set; }

        /// <summary>
        /// Every read re-queries the registry into _camera. The checks run in order: preview
        /// quality (if CheckQuality), no capture running, a location (if CheckLocation), then a
        /// camera present, the app-wide capture flag clear and not busy. Example: quality WeedOk, a
        /// fallback location, a camera found and nothing busy give true; any one failing gives
        /// false.
        /// </summary>
        public bool CanReleaseShutter
        {
            get
            {
                _cameraRegistry.TryGetCamera(out _camera);

                if (CheckQuality && _previewImageQuality != PreviewImageQualityLevels.WeedOk)
                    return false;
                if (_cameraImageCapturedEventHandler != null)
                    return false;
                if (CheckLocation && _currentLocation == null)
                    return false;
                return (_camera != null) && !App.IsImageCapturedEventBusy && !IsBusy;
            }
        }

        /// <summary>
        /// Notifies on every assignment, even of an unchanged value. CheckGpsAndStartWatching
        /// resets it to false, and either a fix or the fallback sets it to true.
        /// </summary>
        public bool LocationReady
        {
            get { return _locationReady; }
            set
            {
                _locationReady = value;
                OnPropertyChanged(nameof(LocationReady));
            }
        }

        /// <summary>
        /// Every real change is written to the settings manager, and a new instance reads that
        /// value in its constructor.
        /// </summary>
        public bool IsFlashEnabled
        {
            get { return _isFlashEnabled; }
            set
            {
                if (_isFlashEnabled == value)
                {
                    return;
                }
                _isFlashEnabled = value;
                OnPropertyChanged(nameof(IsFlashEnabled));

                _settingsManager.IsFlashEnabled = _isFlashEnabled;
            }
        }

        /// <summary>
        /// This getter navigates and always returns false, so the platform's own back step never
        /// happens. When the screen is not busy and BreakExecution is false, it goes to the
        /// metadata screen if ImageCapturedGuidList has entries and closes this screen otherwise.
        /// Each read can navigate again.
        /// </summary>
        public override bool CanNavigateBack
        {
            get
            {
                if (!IsBusy && !BreakExecution())
                {
                    if (ImageCapturedGuidList.Any())
                    {
                        this.AsParameterizedViewModel().ShowViewModel<ImageMetadataViewModel, ImageMetadataParameter>(new ImageMetadataParameter() { HiResImage = null, CapturedImage = null, ImageCapturedGuidList = ImageCapturedGuidList }, true);
                    }
                    else
                    {
                        Close(this);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Set to true once the hardware has finished a capture; only the constructor sets it to
        /// false.
        /// </summary>
        public bool ShowInfoLabel
        {
            get { return _showInfoLabel; }
            set
            {
                if (_showInfoLabel == value)
                {
                    return;
                }
                _showInfoLabel = value;
                OnPropertyChanged(nameof(ShowInfoLabel));
            }
        }


    }

}
