/*
 * Runs once its page starts. Start walks the photos given by RealInit in order, awaiting one
 * recognition request at a time and updating ProgressText before each one. Each answer is sorted
 * into one of three cases: a result to show, an accepted answer without a result, or a failure.
 * After the loop, a single alert reports any failure; the collected results then open the
 * recognition page, and with none the page closes itself. A shared token source lets CancelCommand
 * stop the walk, and IsBusy blocks back navigation meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BRIRIBEX.WEEDastic.AppAnalytics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels;
using Chance.MvvmCross.Plugins.UserInteraction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;

namespace BRIRIBEX.WEEDastic.RequestSubmission.UI.ViewModels
{
    /// <summary>
    /// Sends the given photos one by one for recognition, shows the progress, and then opens the
    /// results.
    /// </summary>
    public class RequestSubmissionViewModel : BaseViewModelWithPropertyChangedNotification<RequestSubmissionParameter>
    {
        private readonly ICapturedImagesProcessing _capturedImagesProcessing;
        private readonly ILocalizationManager _localizationManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IAppAnalyticsManager _appAnalyticsManager;
        /// <summary>
        /// One source serves the whole run. Cancelling it ends the loop before the next photo, and
        /// it is also handed to each request.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Starts empty, so Start runs through with nothing to send if RealInit never supplied
        /// photos.
        /// </summary>
        private CapturedImage[] _capturedImages = new CapturedImage[0];
        private string _progressText;

        public RequestSubmissionViewModel(
            [NotNull] IMvxJsonConverter jsonConverter,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] ICapturedImagesProcessing capturedImagesProcessing,
            [NotNull] ILocalizationManager localizationManager,
            [NotNull] IUserInteraction userInteraction,
            [NotNull] IAppAnalyticsManager appAnalyticsManager)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (capturedImagesProcessing == null) throw new ArgumentNullException(nameof(capturedImagesProcessing));
            if (localizationManager == null) throw new ArgumentNullException(nameof(localizationManager));
            if (userInteraction == null) throw new ArgumentNullException(nameof(userInteraction));
            if (appAnalyticsManager == null) throw new ArgumentNullException(nameof(appAnalyticsManager));

            _capturedImagesProcessing = capturedImagesProcessing;
            _localizationManager = localizationManager;
            _userInteraction = userInteraction;
            _appAnalyticsManager = appAnalyticsManager;
            KeepInNavigationStack = false;
        }

        protected override void RealInit(RequestSubmissionParameter parameter)
        {
            // A null parameter and a null array both become an empty array; Start then sends
            // nothing and closes the page.
            _capturedImages = parameter?.CapturedImages ?? new CapturedImage[0];
        }

        public string ProgressText
        {
            get { return _progressText; }
            private set
            {
                _progressText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stops sending the remaining photos.
        /// </summary>
        public MvxCommand CancelCommand => new MvxCommand(() => _cancellationTokenSource.Cancel());

        public override async void Start()
        {
            base.Start();

            IsBusy = true;
            var results = new List<WeedRecognitionParameter>();
            var failed = false;
            // Cancellation is tested before each photo, so photos after a cancel are not sent.
            for (var i = 0; i < _capturedImages.Length && !_cancellationTokenSource.IsCancellationRequested; i++)
            {
                // For example, the third of five photos shows "3 / 5".
                ProgressText = string.Format("{0} / {1}", i + 1, _capturedImages.Length);
                // Tracked for every attempted upload, whatever its outcome.
                _appAnalyticsManager.TrackEvent(TrackedByAdjustEvents.PhotoUpload);

                var result = await _capturedImagesProcessing.SendRequest(_capturedImages[i], _cancellationTokenSource);
                // Item2 holds a result to show; when it is null, Item1 tells why.
                if (result.Item2 != null)
                {
                    results.Add(result.Item2);
                }
                else if (result.Item1 != WeedRecognitionResultStatusCodes.WeedNotRecognized
                         && result.Item1 != WeedRecognitionResultStatusCodes.NotAWeed
                         && result.Item1 != WeedRecognitionResultStatusCodes.MonocotDetected)
                {
                    // Only statuses other than the three listed count as a failed send.
                    failed = true;
                }
            }

            // Cleared before the alert, so back navigation is allowed again once sending is over.
            IsBusy = false;

            if (failed)
            {
                // One alert is shown no matter how many photos failed.
                await _userInteraction.AlertAsync(_localizationManager.GetLocalizedString("CouldNotSendPhotos"),
                    _localizationManager.GetLocalizedString("SendFailed"), _localizationManager.GetLocalizedString("Ok"));
            }

            // Results are shown even after a failure. For example, three photos with one failure
            // and two results show the alert, then the two results.
            if (results.Count > 0)
            {
                this.AsParameterizedViewModel().ShowViewModel<WeedRecognitionViewModel, List<WeedRecognitionParameter>>(results, true);
            }
            else
            {
                // With nothing to show, for example after a cancel before the first result, the
                // page closes.
                Close(this);
            }
        }

        /// <summary>
        /// Back is refused while the photos are being sent.
        /// </summary>
        public override bool CanNavigateBack => !IsBusy;
    }
}
