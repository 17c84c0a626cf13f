// Stand-in for Android.Hardware.Camera (the old camera API): the phone's camera shows DeviceSettings.CameraImagePath,
// as NV21 preview frames and as the JPEG of a taken picture.
using System;
using System.IO;
using Android.Graphics;
using SkiaSharp;
using Stubs.Android;

namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1
    }

    public class Camera : Java.Lang.Object
    {
        private const int MaxPreviewSide = 1280;
        private static readonly object Lock = new object();
        private static Camera _open;

        private readonly string _imagePath;
        private readonly Parameters _parameters;
        private IPreviewCallback _previewCallback;
        private bool _previewing;
        private byte[] _nv21;

        private Camera(string imagePath)
        {
            _imagePath = imagePath;
            using (var bitmap = BitmapFactory.DecodeFile(imagePath))
            {
                if (bitmap == null)
                    throw new Java.Lang.RuntimeException("Fail to connect to camera service");
                var scale = Math.Min(1.0, (double)MaxPreviewSide / Math.Max(bitmap.Width, bitmap.Height));
                _parameters = new Parameters
                {
                    PreviewSize = new Size((int)(bitmap.Width * scale) & ~1, (int)(bitmap.Height * scale) & ~1)
                };
            }
        }

        public static Camera Open() => Open(0);

        /// <summary>The app's process ended: the system takes its camera back.</summary>
        internal static void ReleaseAll()
        {
            lock (Lock)
                _open = null;
        }

        /// <summary>Throws like Android when there is no camera, the permission is denied or the camera is in use.</summary>
        public static Camera Open(int cameraId)
        {
            var path = DeviceSettings.CameraImagePath;
            if (path == null || cameraId != 0 || DeviceSettings.IsDenied("Camera") || !File.Exists(path))
                throw new Java.Lang.RuntimeException("Fail to connect to camera service");
            lock (Lock)
            {
                if (_open != null)
                    throw new Java.Lang.RuntimeException("Fail to connect to camera service");
                _open = new Camera(path);
                return _open;
            }
        }

        /// <summary>
        /// cameraId is ignored in this stub: every id reports a back camera with orientation 90,
        /// while Android fills in the facing and orientation of the camera with that id.
        /// </summary>
        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            cameraInfo.Facing = CameraFacing.Back;
            cameraInfo.Orientation = 90;
        }

        public void Release()
        {
            StopPreview();
            lock (Lock)
            {
                if (_open == this)
                    _open = null;
            }
        }

        protected override void Dispose(bool disposing) => Release();

        public Parameters GetParameters() => _parameters;

        /// <summary>
        /// The given parameters are not applied in this stub; the call only drops the cached
        /// preview frame. Android applies them to the camera.
        /// </summary>
        public void SetParameters(Parameters parameters) => _nv21 = null;

        /// <summary>
        /// Empty in this stub, unlike Android, which rotates the preview display by the given
        /// degrees.
        /// </summary>
        public void SetDisplayOrientation(int degrees)
        {
        }

        public void SetPreviewCallback(IPreviewCallback callback) => _previewCallback = callback;

        /// <summary>While previewing, a frame (NV21 of the preview size) goes to the preview callback every 100 ms on the MainLooper.</summary>
        public void StartPreview()
        {
            if (_previewing)
                return;
            _previewing = true;
            MainLooper.Instance.Post(DeliverFrame);
        }

        public void StopPreview() => _previewing = false;

        /// <summary>
        /// Focus always succeeds after 100 ms in this stub, while Android reports whether focusing
        /// really succeeded.
        /// </summary>
        public void AutoFocus(IAutoFocusCallback callback) =>
            MainLooper.Instance.PostDelayed(() => callback?.OnAutoFocus(true, this), TimeSpan.FromMilliseconds(100));

        /// <summary>The picture is the camera image as JPEG; the preview stops as on Android.</summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            _previewing = false;
            var bytes = File.ReadAllBytes(_imagePath);
            if (bytes.Length < 2 || bytes[0] != 0xFF || bytes[1] != 0xD8)
            {
                using (var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length))
                using (var stream = new MemoryStream())
                {
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 95, stream);
                    bytes = stream.ToArray();
                }
            }

            MainLooper.Instance.Post(() =>
            {
                shutter?.OnShutter();
                raw?.OnPictureTaken(null, this);
                jpeg?.OnPictureTaken(bytes, this);
            });
        }

        private void DeliverFrame()
        {
            if (!_previewing)
                return;
            _previewCallback?.OnPreviewFrame(_nv21 ?? (_nv21 = MakeNv21()), this);
            MainLooper.Instance.PostDelayed(DeliverFrame, TimeSpan.FromMilliseconds(100));
        }

        private byte[] MakeNv21()
        {
            int w = _parameters.PreviewSize.Width, h = _parameters.PreviewSize.Height;
            using (var source = BitmapFactory.DecodeFile(_imagePath))
            using (var scaled = Bitmap.CreateScaledBitmap(source, w, h, true))
            {
                var argb = new int[w * h];
                scaled.GetPixels(argb, 0, w, 0, 0, w, h);
                var nv21 = new byte[w * h * 3 / 2];
                for (var y = 0; y < h; y++)
                {
                    for (var x = 0; x < w; x++)
                    {
                        var c = argb[y * w + x];
                        int r = (c >> 16) & 0xFF, g = (c >> 8) & 0xFF, b = c & 0xFF;
                        nv21[y * w + x] = Clamp(0.299 * r + 0.587 * g + 0.114 * b);
                        if ((x & 1) == 0 && (y & 1) == 0)
                        {
                            var uv = w * h + (y / 2) * w + x;
                            nv21[uv] = Clamp(0.5 * r - 0.4187 * g - 0.0813 * b + 128);
                            nv21[uv + 1] = Clamp(-0.1687 * r - 0.3313 * g + 0.5 * b + 128);
                        }
                    }
                }

                return nv21;
            }
        }

        private static byte Clamp(double v) => (byte)Math.Max(0, Math.Min(255, Math.Round(v)));

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; }
        }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class Parameters : Java.Lang.Object
        {
            public Size PreviewSize { get; set; }
            public string FlashMode { get; set; } = "off";
        }

        public interface IPreviewCallback
        {
            void OnPreviewFrame(byte[] data, Camera camera);
        }

        public interface IPictureCallback
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IShutterCallback
        {
            void OnShutter();
        }

        public interface IAutoFocusCallback
        {
            void OnAutoFocus(bool success, Camera camera);
        }
    }
}
