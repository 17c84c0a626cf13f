/*
 * Submits one captured image for weed recognition, then fetches information on the recognized
 * weeds, persists the results and refreshes the local weed cache. SendRequest drives the steps in
 * order: build the request, submit it, and either run the failure path (user prompt, possible
 * deletion) or fetch weed information and store everything. The steps share the
 * RecognitionRequest, RecognitionResponse, InformationResponse and _statusCode fields, and each
 * step reads what the earlier one set, so calls on one instance must not overlap. Helpers signal
 * failure by setting a status code and throwing; SendRequest catches the exception and returns
 * that code with a null parameter.
 */
namespace BRIRIBEX.WEEDastic.RequestSubmission
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Chance.MvvmCross.Plugins.UserInteraction;
	using Entities;
	using Environment;
	using Diagnostics;
	using ImageMgmt;
	using ImageMgmt.Messages;
	using LocalizationMgmt;
	using MvvmCross.Plugins.Messenger;
	using Persistence.Repositories;
	using SettingsMgmt;
	using WeedInformation.Dtos;
	using WeedInformation.Services.ServiceClient;
	using WeedRecognition.Dtos;
	using WeedRecognition.ServiceClient;
	using WeedRecognition.UI.ViewModels;

	public class CapturedImagesProcessing : ICapturedImagesProcessing
	{
		private readonly IUserInteraction _userInteraction;
		private readonly ILocalizationManager _localizationManager;
		private readonly IImageDataManager _imageDataManager;
		private readonly IDeviceService _deviceService;
		private readonly ISettingsManager _settingsManager;
		private readonly IDateTimeProvider _dateTimeProvider;
		private readonly IWeedRecognitionClient _weedRecognitionClient;
		private readonly IWeedInformationClient _weedInformationClient;
		private readonly IMvxMessenger _messenger;
		private readonly IJsonFileCache<global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation> _weedInformationCache;
		private readonly IConnectivityService _connectivityService;

		/// <summary>
		/// Per-request state, overwritten on every SendRequest call and read by the later steps of
		/// the same call.
		/// </summary>
		protected WeedRecognitionRequest RecognitionRequest;
		protected WeedRecognitionResponse RecognitionResponse;
		protected WeedInformationResponse InformationResponse;
		/// <summary>
		/// Helpers set a specific code before throwing, and the catch in SendRequest keeps it; only
		/// a still-Undefined code is turned into GeneralError.
		/// </summary>
		private WeedRecognitionResultStatusCodes _statusCode;
		private string _statusDescription;

		/// <summary>
		/// Supplied by the caller on each SendRequest call; its token cancels both the recognition
		/// call and the information call.
		/// </summary>
		protected CancellationTokenSource CancellationTokenSource;

		public CapturedImagesProcessing(
			IUserInteraction userInteraction,
			ILocalizationManager localizationManager,
			IImageDataManager imageDataManager,
			IDeviceService deviceService,
			ISettingsManager settingsManager,
			IDateTimeProvider dateTimeProvider,
			IWeedRecognitionClient weedRecognitionClient,
			IWeedInformationClient weedInformationClient,
			IMvxMessenger messenger,
			IJsonFileCache<global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation> weedInformationCache,
			IConnectivityService connectivityService)
		{
			_userInteraction = userInteraction;
			_localizationManager = localizationManager;
			_imageDataManager = imageDataManager;
			_deviceService = deviceService;
			_settingsManager = settingsManager;
			_dateTimeProvider = dateTimeProvider;
			_weedRecognitionClient = weedRecognitionClient;
			_weedInformationClient = weedInformationClient;
			_messenger = messenger;
			_weedInformationCache = weedInformationCache;
			_connectivityService = connectivityService;
		}

		/// <summary>
		/// Example: the service answers NotAWeed and the user picks Discard, so the image is
		/// deleted and the result is (NotAWeed, null). If the user picks SaveAnyway instead, the
		/// result is (NotAWeed, parameter with an empty information response).
		/// </summary>
		public async Task<Tuple<WeedRecognitionResultStatusCodes, WeedRecognitionParameter>> SendRequest(
			CapturedImage capturedImage,
			CancellationTokenSource cancellationTokenSource)
		{
			CancellationTokenSource = cancellationTokenSource;
			// Reset so that a code left over from a previous call cannot survive into this call's
			// catch handling.
			_statusCode = WeedRecognitionResultStatusCodes.Undefined;
			WeedRecognitionParameter result = null;

			try
			{
				CreateWeedRecognitionRequest(capturedImage);
				await CreateWeedRecognitionResponse(capturedImage);

				if (_statusCode != WeedRecognitionResultStatusCodes.Ok)
				{
					result = await OnRequestFailed(capturedImage);
					return new Tuple<WeedRecognitionResultStatusCodes, WeedRecognitionParameter>(_statusCode, result);
				}

				await CreateWeedInformationResponse();
				result = StoreRequestResults(capturedImage);
				_statusCode = WeedRecognitionResultStatusCodes.Ok;
			}
			catch (Exception ex)
			{
				// Failures while offline are expected, so they are logged as information rather
				// than as errors.
				if (_connectivityService.GetCurrentConnectivity().IsConnected)
				{
					Trace.TraceError($"Could not send and analyze photos. \r\nStatusCode: '{_statusCode}' \r\nStatusDescription: '{_statusDescription}' \r\nErrorDescription: {ex.Message}. " +
									 $"Details: {ex}");
				}
				else
				{
					Trace.TraceInformation($"Could not send and analyze photos. \r\nStatusCode: '{_statusCode}' \r\nStatusDescription: '{_statusDescription}' \r\nErrorDescription: {ex.Message}. " +
										   $"Details: {ex}");
				}
				// Keeps codes set by the helpers, such as ConnectionClosedOrTimedOut or
				// AccessToWeedDbFailed.
				if (_statusCode == WeedRecognitionResultStatusCodes.Undefined)
				{
					_statusCode = WeedRecognitionResultStatusCodes.GeneralError;
				}
			}

			return new Tuple<WeedRecognitionResultStatusCodes, WeedRecognitionParameter>(_statusCode, result);
		}

		private void CreateWeedRecognitionRequest(CapturedImage capturedImage)
		{
			// The timestamp passed below is converted to UTC before it goes into the request.
			var appVersion = ApplicationVersionProvider.ToCanonicalName(ApplicationVersionProvider.Version);
			var deviceInfo = $"{_deviceService.Model} - {_deviceService.OSVersion}";
			var userId = _settingsManager.UserId;
			var currentRegion = _settingsManager.CurrentRegion;
			var hiResImage = _imageDataManager.LoadHiResImageFromDatabase(capturedImage.HiResImageId);

			RecognitionRequest = capturedImage.ToWeedRecognitionRequest(appVersion, deviceInfo,
				_dateTimeProvider.Now.ToUniversalTime(), userId, hiResImage, currentRegion);
		}

		private async Task CreateWeedRecognitionResponse(CapturedImage capturedImage)
		{
			// Any exception here, including one from the database update or the message publish in
			// ProcessRecognitionResponse, is recorded as ConnectionClosedOrTimedOut and rethrown.
			try
			{
				RecognitionResponse = await _weedRecognitionClient
					.SubmitWeedRecognitionRequestAsync(RecognitionRequest, CancellationTokenSource.Token)
					.ConfigureAwait(true);

				ProcessRecognitionResponse(capturedImage);
			}
			catch
			{
				_statusCode = WeedRecognitionResultStatusCodes.ConnectionClosedOrTimedOut;
				throw;
			}

			// The service's integer status is cast to the enum only after processing succeeds, so
			// it overwrites nothing on the failure path.
			_statusCode = (WeedRecognitionResultStatusCodes)RecognitionResponse.StatusCode;
			_statusDescription = RecognitionResponse.StatusDescription;
		}
		private void ProcessRecognitionResponse(CapturedImage capturedImage)
		{
			if (RecognitionResponse.StatusCode != (int)WeedRecognitionResultStatusCodes.Ok)
			{
				capturedImage.State = CapturedImageStates.Unrecognized;
			}
			else
			{
				// Converted to UTC, as the request timestamp is.
				capturedImage.UploadedAtUtc = _dateTimeProvider.Now.ToUniversalTime();
				capturedImage.State = CapturedImageStates.Transmitted;
			}

			// The image state is persisted, then announced so that listeners can refresh that
			// image.
			_imageDataManager.UpdateCapturedImageInDatabase(capturedImage);

			var msg = new CapturedImageStateChangedMessage(this, capturedImage.Id);
			_messenger.Publish(msg);
		}

		private async Task<WeedRecognitionParameter> OnRequestFailed(CapturedImage capturedImage)
		{
			// Only these four codes lead to a user prompt; any other non-Ok code throws at once,
			// and SendRequest returns that code with a null parameter.
			if (_statusCode == WeedRecognitionResultStatusCodes.WeedNotRecognized ||
				_statusCode ==  WeedRecognitionResultStatusCodes.GeneralError ||
				_statusCode == WeedRecognitionResultStatusCodes.NotAWeed ||
				_statusCode == WeedRecognitionResultStatusCodes.MonocotDetected)
			{
				var deleteSample = await DisplayErrorAlert(_statusCode);
				if (!deleteSample)
				{
					// The sample is kept: the image stays in the database and the caller gets the
					// request and response with an empty information response.
					return new WeedRecognitionParameter(RecognitionRequest, RecognitionResponse, new WeedInformationResponse());
				}

				_imageDataManager.RemoveCapturedImageFromDatabase(
					capturedImage.Id, capturedImage.HiResImageId);

				// After the image is deleted, GeneralError still travels through the exception
				// path, so it is logged and returned as (GeneralError, null).
				if (_statusCode == WeedRecognitionResultStatusCodes.GeneralError)
				{
					throw new Exception("Weed recognition failed. See status code for details.");
				}
				else
				{
					return null;
				}
			}
			else
			{
				throw new Exception("Weed recognition failed. See status code for details.");
			}
		}

		private async Task CreateWeedInformationResponse()
		{
			// The service is tried first and the cache second; AccessToWeedDbFailed is set only
			// when both fail.
			try
			{
				InformationResponse =
					await SendWeedInformationRequestAsync(RecognitionResponse).ConfigureAwait(true);
			}
			catch
			{
				try
				{
					InformationResponse = await GetWeedInformationFromCache(RecognitionResponse);
					if (InformationResponse == null)
					{
						// This rethrows the original service exception, which the inner catch
						// below turns into AccessToWeedDbFailed.
						throw;
					}
				}
				catch
				{
					_statusCode = WeedRecognitionResultStatusCodes.AccessToWeedDbFailed;
					throw;
				}
			}

			// The check covers both the service result and the cached result.
			if (InformationResponse.Weeds == null || !InformationResponse.Weeds.Any())
			{
				_statusCode = WeedRecognitionResultStatusCodes.NoWeedInformationAvailable;
				throw new Exception("Reading weed information failed. See status code for details.");
			}
		}

		internal async Task<WeedInformationResponse> SendWeedInformationRequestAsync(WeedRecognitionResponse response)
		{
			// The language name is used both for the request's country code and for choosing each
			// weed's translation.
			var currentLanguage = _settingsManager.CurrentLanguage.Name;

			var request = new WeedInformationRequestV2
			{
				WeedIds = response.Results.Select(w => w.WeedId).ToArray(),
				CountryCode = currentLanguage.ToCanonicalLanguageCode()
			};

			WeedInformationResponse weedInformationResponse;
			try
			{
                weedInformationResponse = await _weedInformationClient.GetInformationAsync(request, CancellationTokenSource.Token)
                    .ConfigureAwait(true);


                if (weedInformationResponse.Weeds != null)
                {
                    foreach(var weed in weedInformationResponse.Weeds)
                        SetWeedData(currentLanguage, weed);
                }

			}
			catch (Exception ex)
			{
				Trace.TraceError($"Weed information retrieval failed. Reason: " + ex);
				// The original exception is wrapped, so CreateWeedInformationResponse sees a
				// failure and falls back to the cache.
				throw new Exception("Weed information retrieval failed.", ex);
			}

			return weedInformationResponse;
		}

        /// <summary>
        /// Copies the translation matching the current language over the weed's top-level fields;
        /// with no match, the fields stay as received. Any exception, such as Find on a null
        /// LocalizedData, is logged and swallowed, so one weed cannot fail the whole request.
        /// </summary>
        private static void SetWeedData(string currentLanguage, global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation weed)
        {
            try
            {
                global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation weedTranslation = weed.LocalizedData.Find(t => t.Language.IsSameLanguageAs(currentLanguage));

                if (weedTranslation != null)
                {
                    weed.EppoCode = weedTranslation.EppoCode;
                    weed.LatinName = weedTranslation.LatinName;
                    weed.Name = weedTranslation.Name;
                    weed.Description = weedTranslation.Description;
                }
            }

            catch (Exception)
            {
                Trace.TraceInformation("Localized info was not found for current language or localized info array not loaded for the given weed " + weed.EppoCode);
                
            }
        }

        /// <summary>
        /// All-or-nothing: one missing cache file returns null, so a partial set is never used. An
        /// empty Results list also ends in null.
        /// </summary>
        private async Task<WeedInformationResponse> GetWeedInformationFromCache(
			WeedRecognitionResponse recognitionResponse)
		{
			var cachedInformation = new List<global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation>();

			foreach (var weedId in recognitionResponse.Results.Select(w => w.WeedId).ToArray())
			{
				var fileExists = await _weedInformationCache.DoesFileExist(weedId.ToString())
					.ConfigureAwait(true);

				if (fileExists)
				{
					var cachedWeed = _weedInformationCache.ReadFromCacheById(weedId.ToString());
					cachedInformation.Add(cachedWeed);
				}
				else
				{
					return null;
				}
			}

			if (cachedInformation.Count == 0)
			{
				return null;
			}

			return new WeedInformationResponse {Weeds = cachedInformation.ToArray()};
		}

		private WeedRecognitionParameter StoreRequestResults(CapturedImage capturedImage)
		{
			// Old rows are deleted before new ones are stored, so resubmitting an image replaces
			// its earlier results instead of duplicating them.
			var imageId = capturedImage.Id;
			_imageDataManager.RemoveRecognitionResultDataFromDatabase(imageId);
			_imageDataManager.RemoveRecognitionRequestDataFromDatabase(imageId);
			_imageDataManager.StoreRecognitionResultDataInDatabase(RecognitionResponse.Results, imageId);
			_imageDataManager.StoreRecognitionRequestDataInDatabase(RecognitionRequest, imageId);
			WriteWeedsToCache(InformationResponse.Weeds);
			return new WeedRecognitionParameter(RecognitionRequest, RecognitionResponse, InformationResponse);
		}

		private void WriteWeedsToCache(global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation[] weeds)
		{
			foreach (var weed in weeds)
			{
				// Local time, unlike the UTC upload timestamp.
				weed.DateCached = DateTime.Now;
				_weedInformationCache.WriteToFile(weed.Id.ToString(), weed);
			}
		}

		/// <summary>
		/// Maps the four prompting codes to localization keys; any other code returns false without
		/// showing anything. The result is true when the user picks Discard, the confirm button.
		/// </summary>
		public Task<bool> DisplayErrorAlert(
			WeedRecognitionResultStatusCodes weedRecognitionResultStatusCode)
		{
			string statusCode;
			switch (weedRecognitionResultStatusCode)
			{
				case WeedRecognitionResultStatusCodes.GeneralError:
					statusCode = "GeneralError";
					break;
				case WeedRecognitionResultStatusCodes.MonocotDetected:
					statusCode = "MonocotDetected";
					break;
				case WeedRecognitionResultStatusCodes.WeedNotRecognized:
					statusCode = "WeedNotRecognized";
					break;
				case WeedRecognitionResultStatusCodes.NotAWeed:
					statusCode = "NotAWeed";
					break;
				default:
					return Task.FromResult(false);
			}
			return _userInteraction.ConfirmAsync(statusCode.TranslateUsing(_localizationManager),
				"Error".TranslateUsing(_localizationManager),
				"Discard".TranslateUsing(_localizationManager),
				"SaveAnyway".TranslateUsing(_localizationManager));
		}
	}
}
