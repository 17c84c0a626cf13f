/*
 * Code-behind of the map configuration page; it only loads its XAML layout.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Map.UI.Views
{
    public partial class MapConfigurationView : ContentPage
    {
        public MapConfigurationView()
        {
            InitializeComponent();
        }
    }
}
