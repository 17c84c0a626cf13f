/*
 * View model for the page showing a captured image that was not recognized. RealInit takes the
 * first weed from the navigation parameter, keeps its Id and shows its high-resolution thumbnail
 * if present. From there the user can report the image as a missing weed by email, delete it by
 * publishing DeletePhotoMessage with the stored Id, or go back. Feedback sending follows the same
 * busy-guard and alert pattern as FeedbackViewModel, but the page stays open after success.
 */
using System;
using System.Linq;
using System.Windows.Input;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.FeedbackMgmt;
using BRIRIBEX.WEEDastic.ImageMgmt.Messages;
using BRIRIBEX.WEEDastic.Imaging;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;
using Chance.MvvmCross.Plugins.UserInteraction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels
{
    public class CapturedUnrecognizedImageInformationViewModel : BaseViewModelWithPropertyChangedNotification<WeedInformationParameter>
    {
        private readonly IFeedbackManager _feedbackManager;
        private readonly IMvxMessenger _messenger;
        private readonly ILocalizationManager _localizationManager;
        private readonly IUserInteraction _userInteraction;
        private ICommand _navigateBackCommand;
        private ICommand _removeCommand;
        private ICommand _feedbackCommand;
        /// <summary>
        /// Id of the weed shown; it is used both as the image Id in the feedback email and in the
        /// delete message.
        /// </summary>
        private Guid _weedId;

        public CapturedUnrecognizedImageInformationViewModel([NotNull] IMvxJsonConverter jsonConverter,
                                                             [NotNull] IMvxMessenger messenger,
                                                             [NotNull] IFeedbackManager feedbackManager,
                                                             [NotNull] ILocalizationManager localizationManager,
                                                             [NotNull] IUserInteraction userInteraction,
                                                             [NotNull] INavigationControllerRegistry navigationControllerRegistry)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (feedbackManager == null)
            {
                throw new ArgumentNullException(nameof(feedbackManager), "Feedback manager must not be NULL.");
            }

            if (localizationManager == null)
            {
                throw new ArgumentNullException(nameof(localizationManager), "Localization manager must not be NULL.");
            }

            if (userInteraction == null)
            {
                throw new ArgumentNullException(nameof(userInteraction), "User interaction must not be NULL.");
            }

            _messenger = messenger;
            _feedbackManager = feedbackManager;
            _localizationManager = localizationManager;
            _userInteraction = userInteraction;
        }

        private ImageSource _weedImage;

        public ImageSource WeedImage
        {
            get
            {
                return _weedImage;
            }
            set
            {
                // Equals avoids a change notification when the same image source is assigned
                // again.
                if (Equals(value, _weedImage))
                {
                    return;
                }

                _weedImage = value;
                OnPropertyChanged(nameof(WeedImage));
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                // Commands are created once on first read and cached in their backing fields, so
                // bindings always get the same instance.
                return _removeCommand ?? (_removeCommand = new Command(RemoveCapturedImageAndClose));
            }
        }

        public ICommand FeedbackCommand
        {
            get
            {
                return _feedbackCommand ?? (_feedbackCommand = new Command(SendFeedback));
            }
        }

        public ICommand NavigateBackCommand
        {
            get
            {
                return _navigateBackCommand ?? (_navigateBackCommand =
                           new Command(() => Close(this)));
            }
        }

        /// <summary>
        /// Called with the navigation parameter. A null parameter throws, and an empty weed list
        /// yields a freshly constructed WeedInformation, whose Id is then used as _weedId.
        /// </summary>
        protected override void RealInit(WeedInformationParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter), "parameter has not to be NULL.");
            }

            var weed = parameter.WeedInformationResponse.Weeds.FirstOrDefault() ?? new global::BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation();
            System.Diagnostics.Debug.Assert(weed != null, "weedInformation != null");
            _weedId = weed.Id;

            // A missing image is only logged; the page still opens without a picture.
            if (!TrySetCapturedImage(weed.Thumbnails))
            {
                Trace.TraceWarning("Missing captured image in captured image information page.");
            }

            OnPropertyChanged("LocationVisible");
        }

        private void SendFeedback()
        {
            try
            {
                // Guards against a second send while the base view model reports busy.
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;

                // The weed Id goes as text into the email body, where it becomes the "Image Id"
                // line.
                _feedbackManager.SendEmailWithMissingWeed(
                    _weedId.ToString(),
                    hasSend =>
                {
                    if (!hasSend)
                    {
                        throw new FeedbackException();
                    }

                    string message = _localizationManager.GetLocalizedString("FeedbackSuccessfullySent");
                    // The success alert's dismiss callback is empty, so the page stays open after
                    // a report, unlike the general feedback page.
                    _userInteraction.Alert(message, () =>
                    {
                    }, "Feedback", "OK");
                });
            }
            catch (FeedbackException)
            {
                string message = _localizationManager.GetLocalizedString("CouldNotSendFeedback");
                _userInteraction.Alert(message, null, "Feedback", "OK");
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed. Could not send feedback. Reason: " + ex);
                string message = _localizationManager.GetLocalizedString("CouldNotSendFeedback");
                _userInteraction.Alert(message, null, "Feedback", "OK");
            }
            finally
            {
                // Cleared on every path, including the early return when already busy.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns false for a null array or for a chosen thumbnail without image data; otherwise
        /// it sets WeedImage.
        /// </summary>
        private bool TrySetCapturedImage([CanBeNull] Entities.WeedImage[] thumbnailsImages)
        {
            if (thumbnailsImages == null)
            {
                return false;
            }

            // Prefers the first HiRes thumbnail and otherwise takes the first thumbnail of any
            // size.
            var thumbnail = thumbnailsImages.FirstOrDefault(thumb => thumb.SizeCategory == Entities.WeedImageSizeCategories.HiRes) ??
                            thumbnailsImages.FirstOrDefault();
            System.Diagnostics.Debug.Assert(thumbnail != null, "thumbnail != null");

            if (thumbnail.Image == null)
            {
                return false;
            }

            // WeedImage raises a change notification, so the bound view picks up the converted
            // image.
            WeedImage = thumbnail.Image.ToImageSource();
            return true;
        }

        /// <summary>
        /// Sets IsBusy and does not clear it, since the page closes right after.
        /// </summary>
        internal void RemoveCapturedImageAndClose()
        {
            IsBusy = true;
            // The message is published before closing, so a subscriber receives the weed Id while
            // this view model is still live.
            _messenger.Publish(new DeletePhotoMessage(this, _weedId));
            Close(this);
        }
    }
}
