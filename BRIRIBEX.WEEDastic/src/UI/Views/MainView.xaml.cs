using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Views
{
    /// <summary>
    /// The start page: camera, gallery, map and more options.
    /// </summary>
    public partial class MainView : ContentPage
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
