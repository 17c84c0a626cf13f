using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.Views
{
    /// <summary>
    /// Details of one stored photo and its recognition result.
    /// </summary>
    public partial class CapturedImageInformationView : ContentPage
    {
        public CapturedImageInformationView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Clears a busy state left over from a page opened from here.
            if (BindingContext is CapturedImageInformationViewModel vm)
                vm.IsBusy = false;
            base.OnAppearing();
        }
    }
}
