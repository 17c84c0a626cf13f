using Android.Views;
using BRIRIBEX.WEEDastic.Map.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomMapPageRenderer = BRIRIBEX.WEEDastic.UI.Renderers.Droid.CustomMapPageRenderer;

[assembly: ExportRenderer(typeof(CustomMapPage), typeof(CustomMapPageRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    /// <summary>
    /// The renderer of the map pages; it only forwards visibility changes.
    /// </summary>
    public class CustomMapPageRenderer : PageRenderer
    {
        protected override void OnVisibilityChanged(Android.Views.View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
        }
    }
}
