/*
 * Builds the Emgu CV camera view and turns its frames and photos into app data.
 * InitializeNativeControl stacks an EmguCameraPreview under a ProcessedCameraPreview overlay and
 * subscribes to the overlay's events. Each preview frame arrives as NV21 data, is converted to BGR
 * and is run through a WeedDetectionFilter into the frame's result image. Each taken picture is
 * raised as a JPEG HiResImage. A renderer must be assigned through either Renderer property before
 * InitializeNativeControl, and StopPreviewAsync tears down what that method built.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.ImageAcquisition;
using BRIRIBEX.WEEDastic.IoC;
using BRIRIBEX.WEEDastic.UI.Renderers.Emgu;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Trace = BRIRIBEX.WEEDastic.Diagnostics.Trace;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    /// <summary>
    /// This class handles a preview and image acquisition for the camera.
    /// </summary>
    public class EmguCameraBasedPreviewAndPhotoProvider : IPreviewProvider<RelativeLayout>, IPhotoProvider<RelativeLayout>, ICamera
    {
        public EmguCameraBasedPreviewAndPhotoProvider() : this(IoCUtil.TryResolve<ICameraRegistry>())
        {
        }

        /// <summary>
        /// Registers this instance as a camera when a registry is given; a null registry, which the
        /// parameterless constructor may pass on from TryResolve, is skipped.
        /// </summary>
        public EmguCameraBasedPreviewAndPhotoProvider(ICameraRegistry cameraRegistry)
        {
            cameraRegistry?.RegisterCamera(this);
        }

        /// <summary>
        /// Hands out BGR working Mats by size: 8-bit with three channels, rows from the height and
        /// columns from the width, so a 640x480 request gives a 480-row, 640-column Mat.
        /// </summary>
        ImageBufferFactory<Mat> _bgrBuffers;

        ImageFilter _imageFilter;

        ImageBufferFactory<Bitmap> _previewBitmapBuffers;
        EmguCameraPreview _preview;
        ProcessedCameraPreview _overlay;        

        public Action CapturingAction { get; private set; }

        ICameraViewRenderer<RelativeLayout> _renderer;

	    /// <summary>
	    /// Both interfaces' Renderer setters write the same field, so the one set last is what
	    /// EmguRenderer and ContextProvider cast.
	    /// </summary>
	    ICameraViewRenderer<RelativeLayout> IPhotoProvider<RelativeLayout>.Renderer
        {
            set { _renderer = value; }
        }
        ICameraViewRenderer<RelativeLayout> IPreviewProvider<RelativeLayout>.Renderer
        {
            set { _renderer = value; }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the assigned renderer lacks this interface, and
        /// yields null if none is assigned.
        /// </summary>
        IEmguCameraViewRenderer<RelativeLayout, global::Emgu.CV.Image<Bgr, byte>, Mat> EmguRenderer => (IEmguCameraViewRenderer<RelativeLayout, global::Emgu.CV.Image<Bgr, byte>, Mat>)_renderer;
        IContextProvider ContextProvider => (IContextProvider)_renderer;

        /// <summary>
        /// Creates the filter and buffers first, then the overlay with its handlers, then the
        /// preview, which gets the overlay in three roles. The preview is added to the layout
        /// first, so the overlay is drawn over it.
        /// </summary>
        public RelativeLayout InitializeNativeControl()
        {
            return Trace.ExecutionOf(() =>
            {
                _imageFilter =  new WeedDetectionFilter(EmguRenderer);
                _bgrBuffers =
                    new ImageBufferFactory<Mat>(size => new Mat(size.Height, size.Width, DepthType.Cv8U, 3));
                _previewBitmapBuffers =
                    new ImageBufferFactory<Bitmap>(
                        s => Bitmap.CreateBitmap(s.Width, s.Height, Bitmap.Config.Rgb565));                

                _overlay = new ProcessedCameraPreview(ContextProvider.Context, true);
                _overlay.ImagePreview += HandleImagePreviewAvailableEvent;
                _overlay.PictureTaken += HandlePictureTakenEvent;
                _overlay.FocusFailed += HandleFocusFailedEvent;
                _overlay.HardwareCapturingDone += HandleHardwareCapturingDone;

                _preview = new EmguCameraPreview(ContextProvider.Context, _overlay, true, _overlay, _overlay);
                // Applies a flash setting that was made before the preview existed.
                InvalidateFlash();

                var result = new RelativeLayout(ContextProvider.Context);
                result.AddView(_preview, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                result.AddView(_overlay, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                return result;
            }, nameof(InitializeNativeControl));    
        }

        public async Task StartPreviewAsync()
        {
            Trace.TraceInformation("Starting preview (doing nothing)...");
        }

        /// <summary>
        /// Detaches the handlers before disposing the overlay and stops the camera before disposing
        /// the preview. Nulling the fields turns CaptureImage and InvalidateFlash into no-ops. The
        /// buffer factories are disposed without a null check, so InitializeNativeControl must have
        /// run first.
        /// </summary>
        public async Task StopPreviewAsync()
        {
            Trace.ExecutionOf(() =>
            {
                if (_overlay != null)
                {
                    _overlay.PictureTaken -= HandlePictureTakenEvent;
                    _overlay.ImagePreview -= HandleImagePreviewAvailableEvent;
                    _overlay.Dispose();
                    _overlay = null;
                }
                if (_preview != null)
                {
                    _preview.StopCamera();
                    _preview.Dispose();
                    _preview = null;
                }
                _previewBitmapBuffers.Dispose();
                _previewBitmapBuffers = null;
                _bgrBuffers.Dispose();
                _bgrBuffers = null;
            }, nameof(StopPreviewAsync));
        }

        /// <summary>
        /// Without a filter, the frame is converted straight into the result. With a filter, it is
        /// converted into a pooled BGR Mat the size of the result, and the filter writes into
        /// result.Mat.
        /// </summary>
        void HandleImagePreviewAvailableEvent(object sender, ImagePreviewEventArgs e)
        {
            var yuvFrame = e.Yuv420sp;
            var result = e.Result;
            if (_imageFilter == null)
            {
                CvInvoke.CvtColor(yuvFrame, result, ColorConversion.Yuv2BgrNv21);
            }
            else
            {
                var bgr = _bgrBuffers.GetBuffer(result.Size);
                CvInvoke.CvtColor(yuvFrame, bgr , ColorConversion.Yuv2BgrNv21);
                // Locking on the ImageFilter type serializes ProcessData across every instance of
                // this class in the process.
                lock (typeof(ImageFilter))
                {
                    _imageFilter.ProcessData(bgr, result.Mat);
                }
            }
        }

        /// <summary>
        /// The value is kept even when no preview exists; InitializeNativeControl later pushes it
        /// to the preview it creates.
        /// </summary>
        public bool IsFlashEnabled
        {
            get { return _isFlashEnabled; }
            set
            {
                _isFlashEnabled = value;
                InvalidateFlash();
            }
        }

        public event EventHandler<HiResImage> ImageCaptured;

        void InvalidateFlash()
        {
            if (_preview == null)
                return;
            _preview.IsFlashEnabled = IsFlashEnabled;
        }

        bool _isFlashEnabled;

        public event EventHandler FocusFailed;

        public event EventHandler HardwareCapturingDone;

        /// <summary>
        /// Re-raises the overlay's event with this object as sender and empty arguments;
        /// HandleHardwareCapturingDone does the same for its event.
        /// </summary>
        void HandleFocusFailedEvent(object sender, EventArgs eventArgs)
        {
            if(FocusFailed != null)
                FocusFailed(this, EventArgs.Empty);
        }

        void HandleHardwareCapturingDone(object sender, EventArgs eventArgs)
        {
            if(HardwareCapturingDone != null)
                HardwareCapturingDone(this, EventArgs.Empty);
        }

        protected virtual void OnImageCaptured(HiResImage e)
        {
            ImageCaptured?.Invoke(this, e);
        }

        /// <summary>
        /// Does nothing before InitializeNativeControl or after StopPreviewAsync, since both leave
        /// _preview null.
        /// </summary>
        public void CaptureImage()
        {
            Trace.ExecutionOf(() =>
            {
                if (_preview == null)
                    return;
                _preview.CaptureImage();
            }, nameof(CaptureImage));
        }

        public void Stop()
        {
            // IsStopped makes Stop take effect only once per instance. The renderer is cut when it
            // is disposed, after it has stopped the preview itself.
            if(IsStopped)
                return;
            _renderer?.StopPreview();
            IsStopped = true;
        }
        protected bool IsStopped { get; set; }
        
        /// <summary>
        /// Null arguments and missing bitmaps are ignored. The bitmap is compressed to JPEG at
        /// quality 100 before Recycle frees its pixels, so the bytes passed on no longer depend on
        /// the bitmap.
        /// </summary>
        void HandlePictureTakenEvent(object sender, PictureTakenEventArgs eventArgs)
        {
            if (eventArgs == null)
                return;
            if (eventArgs.Bitmap == null)
                return;
            var bitmap = eventArgs.Bitmap;
            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                bytes = stream.ToArray();
            }
            bitmap.Recycle();
            var img = new HiResImage(bytes);
            OnImageCaptured(img);
        }
    }
}
