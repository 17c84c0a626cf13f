/*
 * Shows a LabelWithLink as a multi-line TextView whose text carries one clickable, colored span.
 * The element receives OnTextToFormatChanged as its text-changing callback, and any text already
 * present is formatted at once; each formatting builds the span and reapplies the view settings.
 * The line count is recomputed from the measured text width whenever the element's size changes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Widget;
using BRIRIBEX.WEEDastic.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Rect = Android.Graphics.Rect;

[assembly: ExportRenderer(typeof(LabelWithLink), typeof(BRIRIBEX.WEEDastic.UI.Renderers.Droid.LabelWithLinkRenderer))]

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class LabelWithLinkRenderer : ViewRenderer<LabelWithLink, TextView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<LabelWithLink> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                SetNativeControl(new TextView(Xamarin.Forms.Forms.Context));
            }

            if (e?.OldElement != null)
            {
                e.OldElement.SizeChanged -= OnSizeChanged;
            }

            if (e?.NewElement is LabelWithLink newElement && Control != null)
            {
                newElement.SizeChanged += OnSizeChanged;
                // Assigned, not added, so this renderer's callback replaces any earlier one on the
                // element.
                newElement.OnTextChanging = OnTextToFormatChanged;
                if (!string.IsNullOrEmpty(newElement.TextToFormat))
                {
                    OnTextToFormatChanged(newElement.TextToFormat);
                }
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            if (sender is LabelWithLink labelWithLink)
            {
                double width = CalculateWidth(Control.Text);
                // Line count is text width over label width, rounded up, e.g. 450-wide text in a
                // 200-wide label gives ceil(2.25) = 3 lines.
                Control.SetLines((int)Math.Ceiling(width / labelWithLink.Width));
            }
        }

        private void OnTextToFormatChanged(string unformattedText)
        {
            SpannableString spannableString = CreateSpan(unformattedText);
            Control.TextFormatted = spannableString;
            SetControlSettings();
        }

        private void SetControlSettings()
        {
            Control.Focusable = false;
            Control.VerticalScrollBarEnabled = false;
            Control.SetSingleLine(false);
            // Without LinkMovementMethod the TextView doesn't deliver taps to the ClickableSpan.
            Control.MovementMethod = new LinkMovementMethod();
        }

        public static double CalculateWidth(string text)
        {
            // Measures with a fresh TextView's default paint, so the element's own font and size
            // don't affect the result; the width is the tight width of the drawn glyphs.
            var bounds = new Rect();
            var textView = new TextView(Xamarin.Forms.Forms.Context);
            var textPaint = textView.Paint;
            textPaint.GetTextBounds(text, 0, text.Length, bounds);
            return bounds.Width();
        }

        private SpannableString CreateSpan(string unformattedText)
        {
            // The span indices must fall within the shown text, since SetSpan rejects ranges
            // outside it.
            var textSpan = new SpannableString(LabelWithLink.GetTextToShow(unformattedText));
            var clickableSpan = new CustomClickableSpan
            {
                ParentLabelWithLink = Element
            };
            int beginIndex = LabelWithLink.GetBeginSpanFromText(unformattedText);
            int endIndex = LabelWithLink.GetEndSpanFromText(unformattedText);
            // ExclusiveExclusive keeps text later inserted at either edge out of both the link and
            // the color span.
            textSpan.SetSpan(clickableSpan, beginIndex, endIndex, SpanTypes.ExclusiveExclusive);
            textSpan.SetSpan(
                             new ForegroundColorSpan(new Color(90, 186, 70)),
                             beginIndex,
                             endIndex,
                             SpanTypes.ExclusiveExclusive);
            return textSpan;
        }
    }
}
