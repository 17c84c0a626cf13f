/*
 * Builds a display row for one weed recognition request and response. The constructor turns the
 * image into a thumbnail source and formats the capture time once. The source object stays
 * reachable through OriginalRequestResponse. Only the thumbnail raises PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Imaging;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    public class WeedRecognitionResultItem : INotifyPropertyChanged
    {
        private ImageSource _thumbnailImageSource;

        public WeedRecognitionResultItem(WeedRecognitionParameter weedRecognitionParameter, ILocalizationManager localizationManager, HiResImage image)
        {
            OriginalRequestResponse = weedRecognitionParameter;
            this.ThumbnailImageSource = image.ToImageSource();
            // "g" is the general short date and short time pattern in the manager's culture; if
            // CaptureDateTime is null, CapturedAt stays null.
            CapturedAt = weedRecognitionParameter.WeedRecognitionRequest.CaptureDateTime?.ToString("g", localizationManager.LocalizationCulture);
        }

        public ImageSource ThumbnailImageSource
        {
            get => _thumbnailImageSource;
            private set
            {
                // Skips the assignment and the notification when the same source is assigned
                // again.
                if (Equals(value, _thumbnailImageSource)) return;
                _thumbnailImageSource = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Set once in the constructor; a later assignment raises no PropertyChanged.
        /// </summary>
        public string CapturedAt { get; set; }
        public WeedRecognitionParameter OriginalRequestResponse { get; private set; }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
