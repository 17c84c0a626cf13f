/*
 * Code-behind for a map page that, on appearing, checks whether the bound view model needs the map
 * rebuilt and, if so, pulses the map view's reinitialize flag.
 */
using Xamarin.Forms.Xaml;
using MvvmCross.Core.Platform;
using BRIRIBEX.WEEDastic.Map.Controls;
using BRIRIBEX.WEEDastic.WeedInformation.UI.Views;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;

namespace BRIRIBEX.WEEDastic.WeedInformation.UI.Views
{
    public partial class WeedLocationView : CustomMapPage
    {
        public WeedLocationView()
        {
            this.InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = BindingContext as WeedLocationViewModel;

            if(viewModel != null && viewModel.MapReinitializationNeeded)
            {
                // Setting true and then false at once sends a single change and leaves the flag
                // reset, so a later appearance can set it to true again.
                MapView.ReinitializeMap = true;
                MapView.ReinitializeMap = false;
            }
        }
    }
}
