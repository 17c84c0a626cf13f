/*
 * Shows one recognized weed on a map page: its name, the formatted capture coordinates and a
 * single captured-image item. The constructor reads the static Parameter and runs RealInit at
 * once, so Parameter must be assigned first. SettingsCommand checks that offline maps can be
 * listed, records the offline-map setting and opens map configuration. The messenger subscription
 * later compares that recorded value with the configuration message. CenterMapCommand moves the
 * map to the first image that has coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.GeoLocation.Helper;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Map.Service;
using BRIRIBEX.WEEDastic.Map.UI.ViewModels;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using Chance.MvvmCross.Plugins.UserInteraction;

namespace BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels
{
	public class WeedLocationViewModel : BaseViewModelWithPropertyChangedNotification<BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross.Void>
	{
		#region member variables

		private readonly ILocalizationManager _localizationManager;
		private readonly ISettingsManager _settingsManager;
		private readonly IMapPackageManager _packageManager;
		private readonly IUserInteraction _userInteraction;
		private readonly IConnectivityService _connectivityService;

		private string _weedNameText;
		private string _latitude;
		private string _longitude;
		private SortableObservableCollection<CapturedImageViewModel> _capturedImages;
		private bool _isSettingsEnabled;
		private ICommand _settingsCommand;

		private MapLocation _centerMapLocation;
		private ICommand _centerMapCommand;
		private bool _useOfflineMap;
		private bool _areAllMapsDownloadedForItems;
		/// <summary>
		/// Static, so all instances share one slot, and each construction replaces the token stored
		/// by the previous instance.
		/// </summary>
		private static MvxSubscriptionToken _mapConfigurationChangedSubscriptionToken;
		private bool _isInitialized;

		#endregion

		/// <summary>
		/// Read only by the constructor; a null value makes construction throw
		/// ArgumentNullException from RealInit.
		/// </summary>
		public static WeedInformationParameter Parameter { get; set; }

		#region interfaces
		public WeedLocationViewModel(
			[NotNull] IMvxJsonConverter jsonConverter,
			[NotNull] ILocalizationManager localizationManager,
			[NotNull] INavigationControllerRegistry navigationControllerRegistry,
			[NotNull] ISettingsManager settingsManager,
			[NotNull] IMapPackageManager packageManager,
			[NotNull] IUserInteraction userInteraction,
			[NotNull] IConnectivityService connectivityService,
			[NotNull] IMvxMessenger messenger)
			: base(jsonConverter, navigationControllerRegistry)
		{
			if (localizationManager == null)
				throw new ArgumentNullException(nameof(localizationManager));

			_localizationManager = localizationManager;
			_settingsManager = settingsManager;
			_packageManager = packageManager;
			_userInteraction = userInteraction;
			_connectivityService = connectivityService;

			// The collection must exist before RealInit, which adds the captured-image item to it.
			CapturedImages = new SortableObservableCollection<CapturedImageViewModel>(new List<CapturedImageViewModel>());
			IsSettingsEnabled = true;
			AreAllMapsDownloadedForItems = true;

			RealInit(Parameter);

			// Sets the flag when the message's offline flag differs from the recorded value.
			// Example: recorded false and a message with true gives true, and a later message with
			// false resets it. Until SettingsCommand runs, the recorded value is false.
			_mapConfigurationChangedSubscriptionToken = messenger.SubscribeOnMainThread<MapConfigurationChangedMessage>(
                conf => MapReinitializationNeeded = _useOfflineMap != conf.IsOfflineMap);
		}

		/// <summary>
		/// Raises no PropertyChanged, so consumers must read it to see a change.
		/// </summary>
		public bool MapReinitializationNeeded { get; set; }

		#endregion
		#region properties

		#region bindable

		public string WeedNameText
		{
			get
			{
				return _weedNameText;
			}
			set
			{
				_weedNameText = value;
				OnPropertyChanged(nameof(WeedNameText));
			}
		}

		public string Latitude
		{
			get
			{
				return _latitude;
			}
			set
			{
				_latitude = value;
				OnPropertyChanged(nameof(Latitude));
			}
		}

		public string Longitude
		{
			get
			{
				return _longitude;
			}
			set
			{
				_longitude = value;
				OnPropertyChanged(nameof(Longitude));
			}
		}

		public SortableObservableCollection<CapturedImageViewModel> CapturedImages
		{
			get
			{
				return _capturedImages;
			}
			set
			{
				_capturedImages = value;
				OnPropertyChanged(nameof(CapturedImages));
			}
		}

		public bool IsSettingsEnabled
		{
			get
			{
				return _isSettingsEnabled;
			}
			set
			{
				_isSettingsEnabled = value;
				OnPropertyChanged(nameof(IsSettingsEnabled));
			}
		}

		public ICommand SettingsCommand
		{
			get
			{
				// Created once and then cached. The guard on IsBusy stops a second tap from
				// starting another run while the first one is still awaiting.
				return _settingsCommand ?? (_settingsCommand = new Command(async () =>
				{
					if (IsBusy || !IsSettingsEnabled)
						return;

					try
					{
						IsBusy = true;

						// With no current language, null is passed as the language name. A null
						// result is treated as a map server connection failure: an alert is shown
						// and the run ends without navigating, while finally still clears IsBusy.
						var result = await _packageManager.GetAllOfflineMaps(_settingsManager.CurrentLanguage?.Name);
						if (result == null)
						{
							await _userInteraction.AlertAsync(
                                "MapServerConnectionError".TranslateUsing(_localizationManager),
                                "Error".TranslateUsing(_localizationManager),
                                "Ok".TranslateUsing(_localizationManager));
							return;
						}

						_useOfflineMap = _settingsManager.UseOfflineMaps;
						ShowViewModel<MapConfigurationViewModel>();
					}
					finally
					{
						IsBusy = false;
					}
				}));
			}
		}

		public MapLocation CenterMapLocation
		{
			get
			{
				return _centerMapLocation;
			}
			set
			{
				_centerMapLocation = value;
				OnPropertyChanged(nameof(CenterMapLocation));
			}
		}

		public ICommand CenterMapCommand
		{
			get
			{
				// The command parameter is ignored. If no item has both coordinates,
				// CenterMapLocation keeps its previous value.
				return _centerMapCommand ?? (_centerMapCommand = new Command(_ =>
				{
					if (CapturedImages == null || CapturedImages.Count == 0)
						return;

					var locatedImage = CapturedImages.FirstOrDefault(x => x.LocationLatitude.HasValue && x.LocationLongitude.HasValue);
					if (locatedImage != null)
					{
						CenterMapLocation = new MapLocation
						{
							Longitude = locatedImage.LocationLongitude.Value,
							Latitude = locatedImage.LocationLatitude.Value
						};
					}
				}));
			}
		}

		public bool AreAllMapsDownloadedForItems
		{
			get
			{
				return _areAllMapsDownloadedForItems;
			}
			set
			{
				// Raises no PropertyChanged; every assignment of false shows the localized alert,
				// even when the value was already false.
				_areAllMapsDownloadedForItems = value;
				if (!_areAllMapsDownloadedForItems)
				{
					_userInteraction.Alert(_localizationManager.GetLocalizedString("NotAllPictureshaveAMapDownloaded"));
				}
			}
		}
		#endregion
		#region not bindable

		/// <summary>
		/// Idempotent after the first success. A call that closes the view leaves _isInitialized
		/// false, so a later call runs again.
		/// </summary>
		protected void RealInit(WeedInformationParameter parameter)
		{
			if (_isInitialized)
				return;

			if (parameter == null)
				throw new ArgumentNullException(nameof(parameter), $"{nameof(parameter)} has not to be NULL.");
			if (parameter.WeedInformationResponse.Weeds == null)
				throw new ArgumentNullException(nameof(parameter), $"{nameof(parameter)}.{nameof(parameter.WeedInformationResponse)}.{nameof(parameter.WeedInformationResponse.Weeds)} has not to be NULL.");

			// When WeedId is Guid.Empty the predicate is true for every element, so the first weed
			// is taken; otherwise it is the first weed whose Id matches. Example: Weeds [A, B]
			// with WeedId = B.Id gives B, and an empty Weeds array gives null.
			var weed = parameter.WeedInformationResponse.Weeds.FirstOrDefault(x => parameter.WeedRecognitionResult.WeedId == Guid.Empty || x.Id == parameter.WeedRecognitionResult.WeedId);
			// A single missing coordinate is enough to close the view.
			if (weed == null || !(parameter.WeedRecognitionRequest.LocationLatitude != null && parameter.WeedRecognitionRequest.LocationLongitude != null))
			{
				Close(this); // do not show the view
				return;
			}
			WeedNameText = weed.Name;
            // The check above guarantees both coordinates are non-null, so the conversion to
            // double does not throw.
            Latitude = FormatCoordinatesHelper.LatitudeToString((double)parameter.WeedRecognitionRequest.LocationLatitude);
			Longitude = FormatCoordinatesHelper.LongitudeToString((double)parameter.WeedRecognitionRequest.LocationLongitude);

			// Thumbnails must not be null; an empty array leaves ThumbnailRawData null through the
			// null-conditional access.
			var firstThumb = weed.Thumbnails.FirstOrDefault();

            // A missing capture time becomes DateTime.MinValue. Only a probability of exactly zero
            // marks the item Unrecognized; any other value, however small, marks it Recognized.
            CapturedImages.Add(
                new CapturedImageViewModel(new CapturedImage
                {
                    ThumbnailRawData = firstThumb?.Image,
                    PlantLocalName = weed.Name,
                    PlantLatinName = weed.LatinName,
                    LocationLatitude = parameter.WeedRecognitionRequest.LocationLatitude,
                    LocationLongitude = parameter.WeedRecognitionRequest.LocationLongitude,
                    CapturedAt = parameter.WeedRecognitionRequest.CaptureDateTime ?? DateTime.MinValue,
                    State = parameter.WeedRecognitionResult.Probability.Equals(0) ? CapturedImageStates.Unrecognized : CapturedImageStates.Recognized
                }));

			_isInitialized = true;
		}
		#endregion
		#endregion
	}
}
