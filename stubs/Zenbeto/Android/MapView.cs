// Stand-in for the map SDK's Android map view (Zenbeto.Ui.MapView): an Android view over a
// BaseMapView of the stand-in engine; layout sets its surface size, touches go to its input. The
// phone host reads LicenseRegistered: without a registered licence the view draws no map.
using Android.Content;
using Android.Views;
using Zenbeto.Components;
using Zenbeto.Core;

namespace Zenbeto.Ui {
    public class MapView : View, IMapView {
        private readonly BaseMapView _baseMapView = new BaseMapView();

        public MapView(Context context) : base(context) {
        }

        /// <summary>Registers the SDK licence; the stand-in engine refuses every key (and logs it).</summary>
        public static bool RegisterLicense(string licenseKey, Context context) => BaseMapView.RegisterLicense(licenseKey, null);

        public bool LicenseRegistered => MapViewNative.LicenseRegistered;

        public Options Options => _baseMapView.GetOptions();

        public Zenbeto.Components.Layers Layers => _baseMapView.GetLayers();

        public float MapRotation {
            get => _baseMapView.GetRotation();
            set => _baseMapView.SetRotation(value, 0);
        }

        public float Tilt {
            get => _baseMapView.GetTilt();
            set => _baseMapView.SetTilt(value, 0);
        }

        public float Zoom {
            get => _baseMapView.GetZoom();
            set => _baseMapView.SetZoom(value, 0);
        }

        public void MoveToFitBounds(MapBounds mapBounds, ScreenBounds screenBounds, bool integerZoom, float durationSeconds) =>
            _baseMapView.MoveToFitBounds(mapBounds, screenBounds, integerZoom, durationSeconds);

        /// <summary>Down, move, up and cancel become the engine's pointer-1 events (a short tap clicks
        /// the vector element under it).</summary>
        public virtual bool OnTouchEvent(MotionEvent e) {
            int action = e.Action == MotionEventActions.Down ? 0 : e.Action == MotionEventActions.Move ? 2 : e.Action == MotionEventActions.Up ? 4 : 3;
            _baseMapView.OnInputEvent(action, e.GetX(), e.GetY(), -1, -1);
            return true;
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom) {
            base.OnLayout(changed, left, top, right, bottom);
            _baseMapView.OnSurfaceChanged(right - left, bottom - top);
        }

        protected override void Dispose(bool disposing) {
            _baseMapView.Dispose();
            base.Dispose(disposing);
        }
    }
}
