// Stand-in for the map SDK's native engine: the map view state (camera, layers, options, input) and
// local vector data sources, kept in managed objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenbeto {
    internal static partial class Engine {
        public static ListNative Vector(string cls, IEnumerable<NObj> items) => new ListNative(cls, items);
    }

    /// <summary>A LocalVectorDataSource: its elements, in its projection's coordinates.</summary>
    internal sealed class SourceNative : NObj {
        private readonly List<NObj> _elements = new List<NObj>();

        public SourceNative() : base("LocalVectorDataSource") { }

        public NObj[] All() { lock (_elements) return _elements.ToArray(); }

        public void Add(NObj e) { lock (_elements) _elements.Add(e); }

        public Box Extent() {
            var ps = All().Select(e => e.Get<Pair>("Geometry")).Where(p => p != null).ToList();
            return ps.Count == 0 ? new Box("MapBounds", double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, double.NegativeInfinity)
                : new Box("MapBounds", ps.Min(p => p.X), ps.Min(p => p.Y), ps.Max(p => p.X), ps.Max(p => p.Y));
        }
    }

    /// <summary>A BaseMapView: camera (focus, zoom, rotation, tilt), surface size, layers, options, and
    /// taps on vector elements.</summary>
    internal sealed class MapViewNative : NObj {
        /// <summary>The width of the spherical mercator world, in map units.</summary>
        private const double World = 2 * 20037508.342789244;

        public readonly NObj Options = new NObj("Options")
            .Set("ZoomRange", new Pair("MapRange", 0, 24)).Set("TiltRange", new Pair("MapRange", 30, 90)).Set("UserInput", true);
        public readonly ListNative Layers = new ListNative("Layers", new NObj[0]);
        public double X, Y;
        public float ZoomLevel, Rotation, TiltAngle = 90;
        private int _width = 1, _height = 1;
        private float _downX, _downY, _lastX, _lastY;
        private bool _down;

        public MapViewNative() : base("BaseMapView") { }

        /// <summary>The engine's licence state, which the view and the package manager follow; no key sets it.</summary>
        public static bool LicenseRegistered { get; private set; }

        public static bool RegisterLicense(string key) {
            Utils.Log.Error("License refused: the map license key '" + key + "' is not valid; this engine accepts no key.");
            return LicenseRegistered = false;
        }

        private double Scale => 256 * Math.Pow(2, ZoomLevel) / World;

        private (double c, double s) Rot => (Math.Cos(Rotation * Math.PI / 180), Math.Sin(Rotation * Math.PI / 180));

        public void Resize(int width, int height) { _width = Math.Max(1, width); _height = Math.Max(1, height); }

        public Pair ScreenToMap(Pair s) {
            double dx = (s.X - _width / 2.0) / Scale, dy = -(s.Y - _height / 2.0) / Scale;
            var (c, sn) = Rot;
            return new Pair("MapPos", X + dx * c - dy * sn, Y + dx * sn + dy * c);
        }

        public Pair MapToScreen(Pair m) {
            var (c, s) = Rot;
            double dx = m.X - X, dy = m.Y - Y, rx = dx * c + dy * s, ry = -dx * s + dy * c;
            return new Pair("ScreenPos", _width / 2.0 + rx * Scale, _height / 2.0 - ry * Scale);
        }

        public void SetFocus(Pair p) { X = p.X; Y = p.Y; }

        public void Pan(Pair v) { X += v.X; Y += v.Y; }

        public void SetZoom(float zoom) {
            var r = Options.Get<Pair>("ZoomRange");
            ZoomLevel = (float)Math.Clamp(zoom, r?.X ?? 0, r?.Y ?? 24);
        }

        public void SetRotation(float angle) => Rotation = (float)Math.IEEERemainder(angle, 360);

        public void SetTilt(float tilt) {
            var r = Options.Get<Pair>("TiltRange");
            TiltAngle = (float)Math.Clamp(tilt, r?.X ?? 30, r?.Y ?? 90);
        }

        /// <summary>Zooms and centres, unrotated and untilted, so that the map bounds fill the screen bounds.</summary>
        public void Fit(NObj mapBounds, NObj screenBounds, bool integerZoom) {
            var m = (Box)mapBounds;
            var s = (Box)screenBounds;
            if (m.IsEmpty) return;
            Rotation = 0;
            TiltAngle = 90;
            double sw = Math.Max(1, s.X1 - s.X0), sh = Math.Max(1, s.Y1 - s.Y0);
            double scale = Math.Min(sw / Math.Max(m.X1 - m.X0, 1e-9), sh / Math.Max(m.Y1 - m.Y0, 1e-9));
            double zoom = Math.Log(scale * World / 256, 2);
            SetZoom((float)(integerZoom ? Math.Floor(zoom) : zoom));
            SetFocus(new Pair("MapPos", (m.X0 + m.X1) / 2, (m.Y0 + m.Y1) / 2));
            var at = ScreenToMap(new Pair("ScreenPos", (s.X0 + s.X1) / 2, (s.Y0 + s.Y1) / 2));
            X += X - at.X;
            Y += Y - at.Y;
        }

        /// <summary>Touch input: 0 pointer down, 2 move, 3 cancel, 4 pointer up. A drag pans; a
        /// short tap is a click.</summary>
        public void Input(int action, float x, float y) {
            if (action == 0) {
                _down = true;
                _downX = _lastX = x;
                _downY = _lastY = y;
            } else if (action == 2 && _down && Options.Get<bool>("UserInput")) {
                var a = ScreenToMap(new Pair("ScreenPos", _lastX, _lastY));
                var b = ScreenToMap(new Pair("ScreenPos", x, y));
                Pan(new Pair("MapVec", a.X - b.X, a.Y - b.Y));
                _lastX = x;
                _lastY = y;
            } else if (action == 4 && _down) {
                _down = false;
                if (Math.Abs(x - _downX) + Math.Abs(y - _downY) < 20) Click(x, y);
            } else if (action == 3) {
                _down = false;
            }
        }

        /// <summary>Hit-tests the vector layers from the top and reports the element to the layer's
        /// VectorElementEventListener; a point element is hit within 40 px of its anchor.</summary>
        public bool Click(float x, float y) {
            List<NObj> layers;
            lock (Layers.Items) layers = Layers.Items.ToList();
            for (int i = layers.Count - 1; i >= 0; i--) {
                var listener = layers[i].Get<NObj>("VectorElementEventListener");
                if (!(layers[i].Get<NObj>("DataSource") is SourceNative source) || listener == null) continue;
                foreach (var e in source.All().Reverse()) {
                    if (!(e.Get<Pair>("Geometry") is Pair p)) continue;
                    var sp = MapToScreen(p);
                    if (Math.Abs(sp.X - x) > 40 || Math.Abs(sp.Y - y) > 40) continue;
                    var info = new NObj("VectorElementClickInfo").Set("VectorElement", e);
                    if (Engine.Fire(listener, 0, Engine.New(info)) is true) return true;
                }
            }
            return false;
        }
    }
}
