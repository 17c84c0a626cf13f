/*
 * A map page of the stored photos that can ask its map view to rebuild itself each time it
 * appears, when its view model reports that a rebuild is needed.
 */
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.Map.Controls;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.Views
{
    public partial class CapturedImageMgmtByLocationView : CustomMapPage
    {
        public CapturedImageMgmtByLocationView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Back from the map configuration with another map mode: the map is rebuilt.
            if (BindingContext is CapturedImageMgmtByLocationViewModel viewModel && viewModel.MapReinitializationNeeded)
            {
                // Setting true and then false is a pulse: the true is a change the map reacts to,
                // and the reset lets the next pulse change the value again.
                MapView.ReinitializeMap = true;
                MapView.ReinitializeMap = false;
            }
        }
    }
}
