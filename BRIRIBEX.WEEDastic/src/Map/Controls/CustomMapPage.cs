using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Map.Controls
{
    /// <summary>
    /// Base of the pages that hold a <see cref="CustomMapView"/>.
    /// </summary>
    public class CustomMapPage : ContentPage
    {
    }
}
