/*
 * Hides both scrollbars of the scroll view's first native child once the element reports a change
 * to its property named Renderer. The handler is moved from the old element to the new one on each
 * element change, so only the current element drives it.
 */
using System.ComponentModel;
using Android.Content;
using BRIRIBEX.WEEDastic.UI.Controls;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GalleryScrollView), typeof(BRIRIBEX.WEEDastic.UI.Renderers.Droid.GalleryScrollViewRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class GalleryScrollViewRenderer : ScrollViewRenderer
    {
        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;

            if (Element == null || e.NewElement == null)
                return;

            e.NewElement.PropertyChanged += OnElementPropertyChanged;
        }

        protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Does nothing until a child exists.
            if (ChildCount > 0 && e.PropertyName == "Renderer")
            {
                GetChildAt(0).HorizontalScrollBarEnabled = false;
                GetChildAt(0).VerticalScrollBarEnabled = false;
            }
        }
    }
}
