/*
 * Code-behind for a cancelable page that shows image metadata. On iOS it hides the navigation back
 * button. Each time the page appears, it clears the bound view model's busy flag before the base
 * appearing logic runs.
 */
using BRIRIBEX.WEEDastic.ImageMetadata.UI.ViewModels;
using BRIRIBEX.WEEDastic.Testability;
using BRIRIBEX.WEEDastic.UI.Navigation.Controls;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ImageMetadata.UI.Views
{
    [ExcludeFromCodeCoverage]
    public partial class ImageMetadataView : CancelablePage
    {
        public ImageMetadataView()
        {
            InitializeComponent();

            if (Device.OS == TargetPlatform.iOS)
                NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            var vm = BindingContext as ImageMetadataViewModel;
            if (vm != null)
                vm.IsBusy = false;

            base.OnAppearing();
        }
    }
}
