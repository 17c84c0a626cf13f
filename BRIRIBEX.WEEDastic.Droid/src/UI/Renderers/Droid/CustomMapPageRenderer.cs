/*
 * Registered as the renderer for every Xamarin.Forms Page; a visibility change is passed straight
 * to the base PageRenderer, so pages behave as with the default renderer.
 */
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomMapPageRenderer = BRIRIBEX.WEEDastic.UI.Renderers.Droid.CustomMapPageRenderer;

[assembly: ExportRenderer(typeof(Page), typeof(CustomMapPageRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class CustomMapPageRenderer : PageRenderer
    {
        protected override void OnVisibilityChanged(Android.Views.View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
        }
    }
}
