/*
 * Tutorial page that, each time it appears on iOS while any page is on the modal stack, adds 20
 * units of top padding and sets the bar text of the app's main NavigationPage to black.
 */
using System.Linq;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Tutorial.Views
{
    public partial class TutorialView : ContentPage
    {
        public TutorialView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform != Device.iOS || !Navigation.ModalStack.Any())
                return;

            Padding = new Thickness(0, 20, 0, 0);
            var navigationPage = Application.Current.MainPage as NavigationPage;
            if (navigationPage != null)
                navigationPage.BarTextColor = Color.Black;
        }
    }
}
