using System;
using Android.Content;
using Android.Hardware;
using Android.Views;
using Trace = BRIRIBEX.WEEDastic.Diagnostics.Trace;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid.EmguCV
{
    /// <summary>
    /// The camera surface: opens the back camera when created, turns it for the portrait display, sends its
    /// preview frames, shutter and picture to the overlay, and keeps the flash setting. CaptureImage focuses
    /// first when autofocus is on; a failed focus goes to the focus callback and no picture is taken. Without a
    /// camera (none, in use or not permitted) the surface stays empty.
    /// </summary>
    public class EmguCameraPreview : View, Camera.IAutoFocusCallback, Camera.IPictureCallback
    {
        private const string FlashModeOn = "on";
        private const string FlashModeOff = "off";

        private readonly ProcessedCameraPreview _overlay;
        private readonly bool _autoFocus;
        private readonly ICameraHardwareCallback _hardwareCallback;
        private readonly IFocusFailedCallback _focusFailedCallback;
        private Camera _camera;
        private bool _isFlashEnabled;
        private bool _capturing;

        public EmguCameraPreview(Context context, ProcessedCameraPreview overlay, bool autoFocus,
            ICameraHardwareCallback hardwareCallback, IFocusFailedCallback focusFailedCallback) : base(context)
        {
            _overlay = overlay ?? throw new ArgumentNullException(nameof(overlay));
            _autoFocus = autoFocus;
            _hardwareCallback = hardwareCallback;
            _focusFailedCallback = focusFailedCallback;
            StartCamera();
        }

        public bool IsFlashEnabled
        {
            set
            {
                _isFlashEnabled = value;
                ApplyFlash();
            }
        }

        private void StartCamera()
        {
            try
            {
                _camera = Camera.Open();
            }
            catch (Java.Lang.RuntimeException ex)
            {
                Trace.TraceWarning("Camera is not available. Reason: " + ex.Message);
                return;
            }

            // The activities are portrait only, so the display is not rotated and the image is turned by the
            // sensor's orientation.
            var info = new Camera.CameraInfo();
            Camera.GetCameraInfo(0, info);
            var rotation = info.Facing == CameraFacing.Front ? (360 - info.Orientation) % 360 : info.Orientation;
            _camera.SetDisplayOrientation(rotation);
            _hardwareCallback?.SetRotation(rotation);

            ApplyFlash();
            _camera.SetPreviewCallback(_overlay);
            _camera.StartPreview();
        }

        private void ApplyFlash()
        {
            if (_camera == null)
            {
                return;
            }

            var parameters = _camera.GetParameters();
            parameters.FlashMode = _isFlashEnabled ? FlashModeOn : FlashModeOff;
            _camera.SetParameters(parameters);
        }

        /// <summary>Takes a picture unless there is no camera or a picture is being taken.</summary>
        public void CaptureImage()
        {
            if (_camera == null || _capturing)
            {
                return;
            }

            _capturing = true;
            if (_autoFocus)
            {
                _camera.AutoFocus(this);
            }
            else
            {
                _camera.TakePicture(_overlay, null, this);
            }
        }

        public void OnAutoFocus(bool success, Camera camera)
        {
            if (_camera == null)
            {
                return;
            }

            if (!success)
            {
                _capturing = false;
                _focusFailedCallback?.OnFocusFailed();
                return;
            }

            _camera.TakePicture(_overlay, null, this);
        }

        /// <summary>Hands the JPEG to the overlay; if the camera is still in use afterwards, the preview goes on.</summary>
        public void OnPictureTaken(byte[] data, Camera camera)
        {
            _overlay.OnPictureTaken(data, camera);
            _capturing = false;
            _camera?.StartPreview();
        }

        public void StopCamera()
        {
            if (_camera == null)
            {
                return;
            }

            _camera.StopPreview();
            _camera.SetPreviewCallback(null);
            _camera.Release();
            _camera = null;
        }

        protected override void Dispose(bool disposing)
        {
            StopCamera();
            base.Dispose(disposing);
        }
    }
}
