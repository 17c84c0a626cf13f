/*
 * Renders LabelButton as an Android label whose text color follows the element's CurrentTextColor.
 * The color is set when the element is attached and set again whenever IsEnabled changes.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using BRIRIBEX.WEEDastic.UI.Controls;
using BRIRIBEX.WEEDastic.UI.Renderers.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(LabelButton), typeof(BRIRIBEX.WEEDastic.UI.Renderers.Droid.LabelButtonRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class LabelButtonRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            var textview = Control;
            var labelButton = Element as LabelButton;
            // Elements that are not a LabelButton keep the color LabelRenderer gives them.
            if (labelButton != null)
                textview.SetTextColor(labelButton.CurrentTextColor.ToAndroid());
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // OnElementChanged deals with the initial state

            if (!e.PropertyName.Equals(VisualElement.IsEnabledProperty.PropertyName))
                return;

            // Only an IsEnabled change reaches this point; all other properties are handled by the
            // base renderer alone.
            var textview = Control;
            var labelButton = Element as LabelButton;
            if (labelButton != null)
                textview.SetTextColor(labelButton.CurrentTextColor.ToAndroid());
        }
    }
}
