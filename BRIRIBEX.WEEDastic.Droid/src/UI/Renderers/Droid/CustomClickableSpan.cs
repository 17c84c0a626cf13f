/*
 * A clickable text span that, when tapped, runs the owning LabelWithLink's ClickableTextCommand
 * with a null parameter.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using BRIRIBEX.WEEDastic.UI.Controls;
using Xamarin.Forms;
using Color = Android.Graphics.Color;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class CustomClickableSpan : ClickableSpan
    {
        public LabelWithLink ParentLabelWithLink { get; set; }

        public override void OnClick(Android.Views.View widget)
        {
            // With no parent label set, a tap does nothing.
            ParentLabelWithLink?.ClickableTextCommand.Execute(null);
        }
    }
}
