/*
 * Page that hides the info label except on Android and, once a view model is bound, binds the
 * dummy-image buttons' visibility to ShowDummyImageButton. When the page disappears, the view
 * model prepares for closing, and only then does the camera view stop.
 */
using System;
using BRIRIBEX.WEEDastic.ImageAcquisition.UI.ViewModels;
using BRIRIBEX.WEEDastic.Testability;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRIRIBEX.WEEDastic.ImageAcquisition.UI.Views
{
	public partial class ImageCapturingView : ContentPage
	{
        [ExcludeFromCodeCoverage]
        public ImageCapturingView ()
		{
            InitializeComponent ();

            if (Device.OS != TargetPlatform.Android)
		                infoLabel.IsVisible = false;

            BindingContextChanged += (object sender, EventArgs args) =>
            {
                if (BindingContext != null){
                    DummyImageButtonsContainer.SetBinding(IsVisibleProperty, "ShowDummyImageButton");

                    (BindingContext as ImageCapturingViewModel).ShutterReleased += (object o, EventArgs e) => 
                    {
                        // After the view model raises ShutterReleased, the navigation bar stops
                        // showing a back button for this page.
                        NavigationPage.SetHasBackButton(this , false);
                    };
                }
            };
		}

        [ExcludeFromCodeCoverage]
        protected override void OnDisappearing()
        {
            (BindingContext as ImageCapturingViewModel)?.PrepareForClosing();
            cameraView.StopCamera();
            base.OnDisappearing();
        }
    }
}
