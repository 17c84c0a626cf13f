/*
 * Carries an Android Camera and its CameraInfo as event data; both are fixed by the constructor
 * and exposed only through read-only properties, so handlers can't swap them.
 */
using Android.Hardware;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class CameraInfoEventArgs : System.EventArgs
    {
        private Camera _camera;
        private Camera.CameraInfo _cameraInfo;

        public Camera Camera
        {
            get { return _camera; }
        }

        public Camera.CameraInfo CameraInfo
        {
            get
            {
                return _cameraInfo;
            }
        }

        public CameraInfoEventArgs(Camera camera, Camera.CameraInfo cameraInfo)
        {
            _camera = camera;
            _cameraInfo = cameraInfo;
        }
    }
}
