using System;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Views;
using Emgu.CV;
using Emgu.CV.Structure;
using Trace = BRIRIBEX.WEEDastic.Diagnostics.Trace;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    /// <summary>
    /// The view over the camera image. It takes the camera's callbacks and turns them into events: every
    /// FrameInterval a preview frame (NV21) is handed to ImagePreview on a worker thread, together with a BGR
    /// image of the frame's size for the handlers to fill; a frame arriving while the last one is still
    /// processed is dropped. The view itself draws nothing. The shutter raises HardwareCapturingDone, the JPEG
    /// of the picture PictureTaken (with the decoded bitmap), a failed focus FocusFailed.
    /// </summary>
    public class ProcessedCameraPreview : View, Camera.IPreviewCallback, Camera.IPictureCallback, Camera.IShutterCallback,
        ICameraHardwareCallback, IFocusFailedCallback
    {
        private static readonly TimeSpan FrameInterval = TimeSpan.FromMilliseconds(250);

        private readonly ManualResetEventSlim _idle = new ManualResetEventSlim(true);
        private readonly ImageBufferFactory<Image<Gray, byte>> _yuvBuffers =
            new ImageBufferFactory<Image<Gray, byte>>(size => new Image<Gray, byte>(size));
        private readonly ImageBufferFactory<Image<Bgr, byte>> _resultBuffers =
            new ImageBufferFactory<Image<Bgr, byte>>(size => new Image<Bgr, byte>(size));
        private DateTime _lastFrameAt = DateTime.MinValue;
        private bool _disposed;

        /// <param name="showProcessedFrame">Not used: the view draws no frames.</param>
        public ProcessedCameraPreview(Context context, bool showProcessedFrame) : base(context)
        {
        }

        public event EventHandler<ImagePreviewEventArgs> ImagePreview;

        public event EventHandler<PictureTakenEventArgs> PictureTaken;

        public event EventHandler FocusFailed;

        public event EventHandler HardwareCapturingDone;

        public void OnPreviewFrame(byte[] data, Camera camera)
        {
            if (_disposed || data == null || ImagePreview == null || !_idle.IsSet
                || DateTime.UtcNow - _lastFrameAt < FrameInterval)
            {
                return;
            }

            var size = camera.GetParameters().PreviewSize;
            if (data.Length < size.Width * size.Height * 3 / 2)
            {
                return;
            }

            _lastFrameAt = DateTime.UtcNow;
            _idle.Reset();
            // The camera reuses its buffer, so the frame is copied before the worker reads it.
            var frame = (byte[])data.Clone();
            ThreadPool.QueueUserWorkItem(_ => ProcessFrame(frame, size.Width, size.Height));
        }

        private void ProcessFrame(byte[] nv21, int width, int height)
        {
            try
            {
                var yuv = _yuvBuffers.GetBuffer(new System.Drawing.Size(width, height * 3 / 2));
                yuv.Mat.SetTo(nv21);
                var result = _resultBuffers.GetBuffer(new System.Drawing.Size(width, height));
                ImagePreview?.Invoke(this, new ImagePreviewEventArgs(yuv, result));
            }
            catch (Exception ex)
            {
                if (!_disposed)
                {
                    Trace.TraceWarning("Could not process preview frame. Reason: " + ex.Message);
                }
            }
            finally
            {
                _idle.Set();
            }
        }

        public void OnShutter()
        {
            HardwareCapturingDone?.Invoke(this, EventArgs.Empty);
        }

        public void OnPictureTaken(byte[] data, Camera camera)
        {
            if (data == null)
            {
                return;
            }

            var bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
            if (bitmap == null)
            {
                Trace.TraceWarning("The camera delivered a picture that cannot be decoded.");
                return;
            }

            PictureTaken?.Invoke(this, new PictureTakenEventArgs(bitmap, camera));
        }

        /// <summary>The view draws nothing, so the display rotation is not kept.</summary>
        public void SetRotation(int degree)
        {
        }

        public void OnFocusFailed()
        {
            FocusFailed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Waits (at most two seconds) for a frame in work, then frees the buffers.</summary>
        protected override void Dispose(bool disposing)
        {
            _disposed = true;
            if (disposing)
            {
                _idle.Wait(TimeSpan.FromSeconds(2));
                _yuvBuffers.Dispose();
                _resultBuffers.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
