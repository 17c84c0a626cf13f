/*
 * Registers a renderer for LongLabel that removes the native TextView's line limit, so the label's
 * text can wrap over any number of lines.
 */
using System.ComponentModel;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;
using Label = Xamarin.Forms.Label;
using AndroidLabel = Android.Widget.TextView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BRIRIBEX.WEEDastic.UI.Controls.LongLabel), typeof(BRIRIBEX.WEEDastic.UI.Renderers.Droid.AndroidLongLabelRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class AndroidLongLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // Control is null-checked because there may be no native TextView yet.
            this.Control?.SetMaxLines(int.MaxValue);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // This runs after the base handler on every property change, so the unlimited line
            // count overrides whatever the base sets for that change.
            this.Control?.SetMaxLines(int.MaxValue);
        }
    }
}
