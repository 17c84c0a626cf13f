/*
 * Draws an ImageButton's image as an Android compound drawable beside, above or below the button
 * text, and gives the button a pressed-state background. The image is loaded when the element is
 * attached with a source, and again whenever a source, enabled state or tint property changes.
 * Every load goes through SetImageSourceAsync, which picks the source, loads a bitmap with a
 * handler chosen by source type, scales it to the requested size in pixels and places it by
 * orientation. A semaphore lets only one such update run at a time.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using BRIRIBEX.WEEDastic.Droid;
using BRIRIBEX.WEEDastic.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;
using Color = Android.Graphics.Color;
using ImageButton = BRIRIBEX.WEEDastic.UI.Controls.ImageButton;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(ImageButton), typeof(BRIRIBEX.WEEDastic.UI.Renderers.Droid.ImageButtonRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class ImageButtonRenderer : ButtonRenderer
    {
        /// <summary>
        /// Allows one holder: the async void handlers can start overlapping updates, and this makes
        /// each wait so updates apply one after another instead of interleaving on the button.
        /// </summary>
        private readonly SemaphoreSlim _updateButtonSemaphore = new SemaphoreSlim(1, 1);

        private ImageButton ImageButton => (ImageButton)Element;

        protected override async void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            var button = Control;

            if (button == null || e.NewElement == null)
            {
                return;
            }

            if (Element.Font != Xamarin.Forms.Font.Default)
            {
                button.Typeface = e.NewElement.Font.ToExtendedTypeface(Context);
            }

            // With neither source set, no image work starts and the button keeps its default look.
            if (ImageButton.Source != null || ImageButton.DisabledSource != null)
            {
                await SetImageSourceAsync(button, e.NewElement as ImageButton);
            }
        }

        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ImageButton.SourceProperty.PropertyName ||
                e.PropertyName == ImageButton.DisabledSourceProperty.PropertyName ||
                e.PropertyName == ImageButton.IsEnabledProperty.PropertyName ||
                e.PropertyName == ImageButton.ImageTintColorProperty.PropertyName ||
                e.PropertyName == ImageButton.DisabledImageTintColorProperty.PropertyName)
            {
                await SetImageSourceAsync(Control, ImageButton);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && Control != null)
            {
                Control.Dispose();
            }
        }

        private async Task SetImageSourceAsync(Button targetButton, ImageButton model)
        {
            if (targetButton == null || model == null)
            {
                return;
            }

            // Awaited before the try, so the finally releases only a slot that was actually taken.
            await _updateButtonSemaphore.WaitAsync();

            try
            {
                // Enabled uses Source; disabled uses DisabledSource, falling back to Source when
                // it's null.
                var imageSource = model.IsEnabled ? model.Source : model.DisabledSource ?? model.Source;

                using (Bitmap bitmap = await GetBitmapAsync(imageSource))
                {
                    if (bitmap != null)
                    {
                        var drawable = new BitmapDrawable(bitmap);
                        // A width or height request of zero or less becomes 100, then
                        // RequestToPixels converts it, e.g. 100 at density 2.0 gives a 200-pixel
                        // side.
                        using (Drawable imageDrawable = GetScaleDrawable(
                                                                         drawable,
                                                                         (int)(model.ImageWidthRequest > 0 ? model.ImageWidthRequest : 100),
                                                                         (int)(model.ImageHeightRequest > 0 ? model.ImageHeightRequest : 100)))
                        {
                            Drawable left = null;
                            Drawable right = null;
                            Drawable top = null;
                            Drawable bottom = null;

                            // Space in pixels between the image and the text.
                            targetButton.CompoundDrawablePadding = 10;

                            // Side images also center the content; top and bottom leave gravity as
                            // it was. An orientation not listed sets no drawable, which clears any
                            // image already shown.
                            switch (model.Orientation)
                            {
                                case ImageOrientation.ImageToLeft:
                                    targetButton.Gravity = GravityFlags.Center;
                                    left = imageDrawable;
                                    break;
                                case ImageOrientation.ImageToRight:
                                    targetButton.Gravity = GravityFlags.Center;
                                    right = imageDrawable;
                                    break;
                                case ImageOrientation.ImageOnTop:
                                    top = imageDrawable;
                                    break;
                                case ImageOrientation.ImageOnBottom:
                                    bottom = imageDrawable;
                                    break;
                            }

                            targetButton.SetCompoundDrawables(left, top, right, bottom);

                            var stateListDrawable = new StateListDrawable();
                            // A StateListDrawable uses the first entry that matches, so the
                            // pressed color from resources wins over the element's BackgroundColor
                            // in the second entry.
                            stateListDrawable.AddState(new[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(Resources.GetColor(Resource.Color.colorSecondary)));
                            stateListDrawable.AddState(new[] { 16842921 }, new ColorDrawable(model.BackgroundColor.ToAndroid()));

                            targetButton.SetBackground(stateListDrawable);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Released on every path, including failures, so later updates aren't blocked.
                _updateButtonSemaphore.Release();
            }
        }

        private async Task<Bitmap> GetBitmapAsync(ImageSource source)
        {
            // A null source or one of a type with no handler loads nothing and returns null, which
            // the caller treats as nothing to draw.
            IImageSourceHandler handler = GetHandler(source);
            Bitmap bitmap = null;

            if (handler != null)
            {
                bitmap = await handler.LoadImageAsync(source, Context);
            }

            return bitmap;
        }

        private Drawable GetScaleDrawable(Drawable drawable, int width, int height)
        {
            // The ScaleDrawable's Drawable property gives back the wrapped drawable, so the size
            // comes from the bounds set next, which SetCompoundDrawables uses as the drawn size.
            Drawable drawableScaled = new ScaleDrawable(drawable, GravityFlags.NoGravity, RequestToPixels(width), RequestToPixels(height)).Drawable;
            drawableScaled.SetBounds(0, 0, RequestToPixels(width), RequestToPixels(height));
            return drawableScaled;
        }

        public int RequestToPixels(int sizeRequest)
        {
            // Converts density-independent units to pixels by the screen density, truncating, e.g.
            // 25 at density 1.5 gives 37.
            return (int)(sizeRequest * Resources.DisplayMetrics.Density);
        }

        private static IImageSourceHandler GetHandler(ImageSource source)
        {
            IImageSourceHandler returnValue = null;
            if (source is UriImageSource)
            {
                returnValue = new ImageLoaderSourceHandler();
            }
            else if (source is FileImageSource)
            {
                returnValue = new FileImageSourceHandler();
            }
            else if (source is StreamImageSource)
            {
                returnValue = new StreamImagesourceHandler();
            }

            return returnValue;
        }
    }
}
