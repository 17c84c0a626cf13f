/*
 * Renders ImageStateButton by drawing its image sources as a state-list drawable above the Android
 * button's text. When the element changes, or a source or IsEnabled changes, SetImageSourceAsync
 * loads the bitmaps through the Xamarin.Forms image handlers. It then fits them to the button
 * keeping their aspect ratio and sets pressed, enabled and fallback states. A button has no size
 * before layout, so a one-shot global layout listener retries the update once the control is laid
 * out. A semaphore lets one update run at a time, and the bitmap fields keep loaded images between
 * updates.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using BRIRIBEX.WEEDastic.UI.Controls;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Math = Java.Lang.Math;
using Trace = BRIRIBEX.WEEDastic.Diagnostics.Trace;
using SResource = Android.Resource;
using AColor = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(ImageStateButton), typeof(BRIRIBEX.WEEDastic.UI.Renderers.Droid.ImageStateButtonRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class ImageStateButtonRenderer : ButtonRenderer
    {
        /// <summary>
        /// Held by SetImageSourceAsync for its whole load-and-apply step. This keeps updates from
        /// the layout listener, element change and property changes, all async void, from
        /// interleaving.
        /// </summary>
        readonly System.Threading.SemaphoreSlim _updateButtonSemaphore = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// _sourceBitmap is reloaded only after it has been cleared; the pressed and disabled
        /// bitmaps are loaded again on each update that has those sources.
        /// </summary>
        Bitmap _sourceBitmap;
        Bitmap _pressedSourceBitmap;
        Bitmap _disabledSourceBitmap;

        /// <summary>
        /// The layout listener of the current element, removed when the element changes.
        /// </summary>
        OnGlobalLayoutListener _globalLayoutListener;

        ImageStateButton ImageStateButton => (ImageStateButton)Element;

        /// <summary>
        /// Swaps in a new layout listener, which updates the button at the first layout where the
        /// new element has a Source and removes itself before loading. An immediate update is tried
        /// too; it returns early while the button has no size, leaving the work to the listener.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            // The listener added for an earlier element is removed, so listeners do not pile up.
            if (_globalLayoutListener != null)
                Control?.ViewTreeObserver.RemoveOnGlobalLayoutListener(_globalLayoutListener);
            var glayout = new OnGlobalLayoutListener();
            _globalLayoutListener = glayout;
            glayout.OnGlobalLayoutEvent += async () =>
            {                
                // e is captured, so the listener works with the element it was created for.
                var nElement = e.NewElement as ImageStateButton;
                if (nElement == null)
                    return;
                if ((nElement.Source == null) || (Control == null))
                    return;
                
                Control.ViewTreeObserver.RemoveOnGlobalLayoutListener(glayout);
                await SetImageSourceAsync(Control, e.NewElement as ImageStateButton);
            };
            Control.ViewTreeObserver.AddOnGlobalLayoutListener(glayout);
            var control = Control;
            if (control == null)
                return;
            if (e.NewElement == null)
                return;
            if (ImageStateButton.Source != null || ImageStateButton.DisabledSource != null)
                await SetImageSourceAsync(control, e.NewElement as ImageStateButton);
        }

        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ImageStateButton.SourceProperty.PropertyName ||
                e.PropertyName == ImageStateButton.DisabledSourceProperty.PropertyName ||
                e.PropertyName == ImageStateButton.PressedSourceProperty.PropertyName ||
                e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                // Clearing a cached bitmap makes SetImageSourceAsync reload it. A new Source also
                // clears the pressed bitmap, because the pressed image falls back to Source. An
                // IsEnabled change rebuilds the drawable without clearing anything.
                if(e.PropertyName == ImageStateButton.SourceProperty.PropertyName)
                {
                    _sourceBitmap = null;
                    _pressedSourceBitmap = null;
                }
                if (e.PropertyName == ImageStateButton.DisabledSourceProperty.PropertyName)
                    _disabledSourceBitmap = null;
                if (e.PropertyName == ImageStateButton.PressedSourceProperty.PropertyName)
                    _pressedSourceBitmap = null;
                await SetImageSourceAsync(Control, ImageStateButton);
            }
        }

        /// <summary>
        /// When disposing explicitly, the native control is disposed after the base renderer's own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && Control != null)
                Control.Dispose();
        }

        /// <summary>
        /// Returns before taking the semaphore when the button has no width or height yet or there
        /// is no model. Only Java.Lang.Exception is caught and traced, and finally releases the
        /// semaphore in every case.
        /// </summary>
        async Task SetImageSourceAsync(Android.Widget.Button targetButton, ImageStateButton model)
        {
            if (targetButton == null || targetButton.Width <= 0 || targetButton.Height <= 0)
                return;

            if (model == null)
                return;
            
            await _updateButtonSemaphore.WaitAsync();
            try
            {
                // get needed-resources
                var source = model.Source;
                // With no PressedSource, the pressed state shows the normal image.
                var sourcePressed = model.PressedSource ?? model.Source;
                var disabledSource = model.DisabledSource;
                if (source == null)
                    throw new Java.Lang.Exception("ImageSource missing");
                if(_sourceBitmap == null)
                    _sourceBitmap = await GetBitmapAsync(source);// Load Resources from ImageSource
                if(sourcePressed != null)
                    _pressedSourceBitmap = await GetBitmapAsync(sourcePressed);// Load Resources from PressedImageSource
                if(disabledSource != null)
                    _disabledSourceBitmap = await GetBitmapAsync(disabledSource);// Load Resources from DisabledImageSource
                // An unsupported source type or a failed load gives no bitmap; that is traced below
                // like a missing source.
                if (_sourceBitmap == null)
                    throw new Java.Lang.Exception("ImageSource could not be loaded");


                var imageSize = new Size(_sourceBitmap.Width, _sourceBitmap.Height);
                var targetDimensions = new Size(targetButton.Width, targetButton.Height);
                // scale the image to the size of the button (conserve the aspect ratio of the image)
                var scaleWidth = targetDimensions.Width / imageSize.Width;
                var scaleHeight = targetDimensions.Height / imageSize.Height;
                var destScale = Math.Min(scaleWidth, scaleHeight);
                // Inform user that a scaling will don up the image - that may leads to weired grafics
                if(destScale > 1)
                    Trace.TraceInformation("Image-Resource is to small! Image will be scaled up!");
                // Apply scaling
                targetDimensions = new Size((int) (imageSize.Width * destScale), (int) (imageSize.Height * destScale));
                var scaleDrawable =
                    GetScaleDrawable(new BitmapDrawable(_sourceBitmap), (int) targetDimensions.Width, (int) targetDimensions.Height);
                Drawable scalePressedDrawable = null;
                if (_pressedSourceBitmap != null)
                    scalePressedDrawable = GetScaleDrawable(new BitmapDrawable(_pressedSourceBitmap), (int) targetDimensions.Width,
                        (int) targetDimensions.Height);
                Drawable scaleDisabledDrawable = null;
                if (_disabledSourceBitmap != null)
                    scaleDisabledDrawable = GetScaleDrawable(new BitmapDrawable(_disabledSourceBitmap), (int) targetDimensions.Width,
                        (int) targetDimensions.Height);
                // create a state-list drawable
                var stateListDrawable = new StateListDrawable();
                if (scalePressedDrawable != null)
                    stateListDrawable.AddState(new[] { SResource.Attribute.StatePressed }, scalePressedDrawable);

                stateListDrawable.AddState(new[] { SResource.Attribute.StateEnabled }, scaleDrawable);

                if (scaleDisabledDrawable != null)
                    stateListDrawable.AddState(new int[0], scaleDisabledDrawable);
                // SetCompoundDrawables draws with each drawable's own bounds, so the bounds are
                // set to the fitted size first.
                stateListDrawable.SetBounds(0, 0, (int) targetDimensions.Width, (int) targetDimensions.Height);

                targetButton.SetPadding(0, 0, 0, 0);
                targetButton.CompoundDrawablePadding = 0;
                // Puts the image in the top compound drawable slot, with padding removed so it
                // sits flush.
                targetButton.SetCompoundDrawables(null, stateListDrawable, null, null);

                targetButton.SetBackgroundColor(model.BackgroundColor.ToAndroid());
            }
            catch (Java.Lang.Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
            finally
            {
                _updateButtonSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns null when no handler matches the source type.
        /// </summary>
        async Task<Bitmap> GetBitmapAsync(ImageSource source)
        {
            var handler = GetHandler(source);

            Bitmap returnValue = null;

            if (handler != null)
                returnValue = await handler.LoadImageAsync(source, Context);

            return returnValue;
        }

        /// <summary>
        /// Wraps the drawable in a ScaleDrawable but returns the wrapped drawable itself, with its
        /// bounds set to width by height.
        /// </summary>
        Drawable GetScaleDrawable(Drawable drawable, int width, int height)
        {
            var drawableScale = new ScaleDrawable(drawable, Android.Views.GravityFlags.NoGravity, RequestToPixels(width), RequestToPixels(height));
            var scaledDrawable = drawableScale.Drawable;
            scaledDrawable.SetBounds(0, 0, width, height);
            return scaledDrawable;
        }

        /// <summary>
        /// Multiplies by display density, truncating fractions: 100 at density 2.0 gives 200.
        /// </summary>
        public int RequestToPixels(int sizeRequest)
        {
            return (int)(sizeRequest * Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Maps Uri, file and stream sources to their Xamarin.Forms loaders; any other source type
        /// gives null.
        /// </summary>
        static IImageSourceHandler GetHandler(ImageSource source)
        {
            IImageSourceHandler returnValue = null;
            if (source is UriImageSource)
                returnValue = new ImageLoaderSourceHandler();
            else if (source is FileImageSource)
                returnValue = new FileImageSourceHandler();
            else if (source is StreamImageSource)
                returnValue = new StreamImagesourceHandler();
            return returnValue;
        }
    }
}
