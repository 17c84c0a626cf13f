using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.Views
{
    /// <summary>
    /// Shows a stored photo that was not recognized.
    /// </summary>
    public partial class CapturedUnrecognizedImageInformationView : ContentPage
    {
        public CapturedUnrecognizedImageInformationView()
        {
            InitializeComponent();
        }
    }
}
