/*
 * Code-behind for the recognition screen. Tapping the resize gesture shows the zoom overlay and
 * fades it in over one second. Tapping the close gesture fades it out over half a second, then
 * hides it and resets its opacity. A change of the carousel's Position takes focus away from the
 * search box. On Android the search box height is set to 40.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.Views
{
    public partial class WeedRecognitionView
    {

        internal Aspect? ZoomImageAspect
        {
            get
            {
                // Returns null while ZoomImage is not yet created.
                return ZoomImage?.Aspect;
            }
        }

        public WeedRecognitionView()
        {
            InitializeComponent();

            ResizeImageGesture.Tapped += async (sender, args) =>
            {
                // Made visible before the fade starts, so that the fade-in can be seen.
                ZoomImageBackground.IsVisible = true;
                ZoomImage.IsVisible = true;
                await Task.WhenAll(ZoomImage.FadeTo(1, 1000, Easing.CubicInOut), ZoomImageBackground.FadeTo(1, 1000, Easing.CubicInOut));
            };

            CloseImageGesture.Tapped += async (sender, args) =>
            {
                await Task.WhenAll(ZoomImageBackground.FadeTo(0, 500), ZoomImage.FadeTo(0, 500));
                ZoomImage.IsVisible = false;
                ZoomImageBackground.IsVisible = false;
                // Opacity is set back to 0 even if a fade ended early, so the next fade-in starts
                // from transparent.
                ZoomImage.Opacity = 0;
                ZoomImageBackground.Opacity = 0;

            };

            ImageCarousel.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
            {
                // Swiping to another image removes focus from the search box, which hides its
                // keyboard.
                if (args.PropertyName == "Position")
                {
                    Search.Unfocus();
                }
            };

            // Checked once when the view is built; other platforms keep their default height.
            if (Device.RuntimePlatform == Device.Android)
            {
                Search.HeightRequest = 40;
            }
        }
    }
}
