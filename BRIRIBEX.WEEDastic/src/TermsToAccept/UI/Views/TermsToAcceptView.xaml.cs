/*
 * Shows a page with no way back: the back button is hidden and a hardware back press is swallowed.
 * Android also hides the navigation bar, and on iOS each appearance sets the main navigation bar
 * text to white.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.TermsToAccept.UI.Views	{
	public partial class TermsToAcceptView : ContentPage	{
    	
		public TermsToAcceptView()
		{
			InitializeComponent();

			NavigationPage.SetHasBackButton(this, false);

			if (Device.RuntimePlatform == Device.Android)
			{
				NavigationPage.SetHasNavigationBar(this, false);
			}
			
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (Device.RuntimePlatform != Device.iOS) return;
			if (Application.Current?.MainPage is NavigationPage page) page.BarTextColor = Color.White;
		}

		protected override bool OnBackButtonPressed()
		{
			return true;
		}
	}
}
