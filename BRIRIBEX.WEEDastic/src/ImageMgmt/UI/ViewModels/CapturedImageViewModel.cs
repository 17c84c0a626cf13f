/*
 * Wraps a CapturedImage for data binding, reading plant names, capture time, location and
 * probability straight from the entity, with "n/a" substituted for missing names. The constructor
 * starts a background thumbnail conversion whose result arrives later through
 * ThumbnailImageSource. Several display flags are derived from the image's State on every read.
 * Only ThumbnailImageSource and IsSelected raise PropertyChanged, so bindings to the state-derived
 * flags or OverlayInformation are not refreshed by this class if those values change.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Imaging;
using BRIRIBEX.WEEDastic.Properties;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels
{
    public class CapturedImageViewModel : INotifyPropertyChanged
    {
        private readonly CapturedImage _image;

        private ImageSource _thumbnailImageSource;

        private bool _isSelected;

        public CapturedImageViewModel([NotNull] CapturedImage capturedImage)
        {
            if (capturedImage == null)
            {
                throw new ArgumentNullException("capturedImage", "Captured image must not be NULL.");
            }

            _image = capturedImage;

            #pragma warning disable 4014
            // The thumbnail is not awaited, so that creating this view model
            // does not block; the thumbnail arrives asynchronously when it is ready.
            LoadThumbnailAsync();
            #pragma warning restore 4014
        }

        /// <summary>
        /// Loads the thumbnail in a non-blocking way at runtime.
        /// </summary>
        private async Task LoadThumbnailAsync()
        {
            // Task.Run moves the byte conversion off the calling thread, and the assignment runs
            // only after the conversion completes, so the setter raises PropertyChanged at that
            // point.
            ThumbnailImageSource = await Task.Run(() => 
            {
                // With no raw thumbnail data the result is null, which equals the initial field
                // value, so the setter raises no notification.
                if (_image.ThumbnailRawData == null)
                {
                    return null;
                }

                return ImageConversionUtils.ToImageSource(_image.ThumbnailRawData);
            });
        }

        public ImageSource ThumbnailImageSource
        {
            get
            {
                return _thumbnailImageSource;
            }
            set
            {
                // Assigning the value already held returns early. For example, a null thumbnail
                // assigned when the field is still null produces no event.
                if (_thumbnailImageSource == value)
                {
                    return;
                }

                _thumbnailImageSource = value;
                OnPropertyChanged();
            }
        }

        public string PlantLocalName
        {
            get
            {
                // A null name from the entity becomes "n/a", so bound text never receives null.
                // The next two properties follow the same pattern.
                return _image.PlantLocalName ?? "n/a";
            }
        }

        public string PlantLatinName
        {
            get
            {
                return _image.PlantLatinName ?? "n/a";
            }
        }

        public string PlantDescription
        {
            get
            {
                return _image.PlantDescription ?? "n/a";
            }
        }

        public CapturedImage Image
        {
            get
            {
                return _image;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public bool IsRecognized
        {
            get
            {
                // This value is computed from the current State on each read rather than stored.
                return Image.State == CapturedImageStates.Recognized;
            }
        }

        public bool CanSynchronize
        {
            get
            {
                // This is true for every state except Recognized and Unrecognized, so a
                // Transmitted image reports true here.
                return Image.State != CapturedImageStates.Recognized && Image.State != CapturedImageStates.Unrecognized;
            }
        }

        public bool DisplayOverlayInformation
        {
            get
            {
                // The overlay applies to Unrecognized and Transmitted images, while a Recognized
                // image shows no overlay.
                return Image.State == CapturedImageStates.Unrecognized || Image.State == CapturedImageStates.Transmitted;
            }
        }

        /// <summary>
        /// This auto-property raises no change event, so it must be set before a binding reads it
        /// in order to appear.
        /// </summary>
        public string OverlayInformation { get; set; }

        public bool ShowImageState
        {
            get
            {
                // This is true for exactly Recognized, Transmitted and Unrecognized, which are the
                // three states that appear in the other flags.
                return Image.State == CapturedImageStates.Recognized || Image.State == CapturedImageStates.Transmitted || Image.State == CapturedImageStates.Unrecognized;
            }
        }

        public DateTime CapturedAt
        {
            get
            {
                return _image.CapturedAt;
            }
        }

        public double? LocationLongitude
        {
            get
            {
                return _image.LocationLongitude;
            }
        }

        public double? LocationLatitude
        {
            get
            {
                return _image.LocationLatitude;
            }
        }

        public double Probability
        {
            get
            {
                return _image.Probability;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the event to a local ensures that a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
