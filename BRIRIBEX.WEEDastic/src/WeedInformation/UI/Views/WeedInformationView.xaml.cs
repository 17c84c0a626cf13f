/*
 * Code-behind for a Xamarin.Forms page that builds its XAML content and, whenever the page
 * appears, clears the busy flag of its bound view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRIRIBEX.WEEDastic.WeedInformation.UI.Views;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;

namespace BRIRIBEX.WEEDastic.WeedInformation.UI.Views
{
    public partial class WeedInformationView : ContentPage
    {
        public WeedInformationView()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // If BindingContext is missing or of another type, this yields null and the flag is
            // left alone.
            var viewModel = BindingContext as WeedInformationViewModel;

            if(viewModel != null)
            {
                viewModel.IsBusy = false;
            }

            base.OnAppearing();
        }
    }
}
