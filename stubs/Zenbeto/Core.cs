// Stand-in for the map SDK's value types (Zenbeto.Core, Graphics, Projections, Utils): SWIG-style
// wrappers over engine objects.
using System;

namespace Zenbeto.Core {
    public class MapPos : SwigObject {
        internal MapPos(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public MapPos(double x, double y) : this(Engine.New(new Pair("MapPos", x, y)), true) { }
        public double X => ((Pair)N).X;
        public double Y => ((Pair)N).Y;
    }

    public class MapVec : SwigObject {
        internal MapVec(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class ScreenPos : SwigObject {
        internal ScreenPos(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public ScreenPos(float x, float y) : this(Engine.New(new Pair("ScreenPos", x, y)), true) { }
        public float X => (float)((Pair)N).X;
        public float Y => (float)((Pair)N).Y;
    }

    public class MapRange : SwigObject {
        internal MapRange(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class MapBounds : SwigObject {
        internal MapBounds(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public MapBounds(MapPos min, MapPos max) : this(Engine.New(new Box("MapBounds", min.X, min.Y, max.X, max.Y)), true) { }
    }

    public class ScreenBounds : SwigObject {
        internal ScreenBounds(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public ScreenBounds(ScreenPos min, ScreenPos max) : this(Engine.New(new Box("ScreenBounds", min.X, min.Y, max.X, max.Y)), true) { }
    }

    public class MapTile : SwigObject {
        internal MapTile(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    /// <summary>A metadata value; an empty variant reads as 0.</summary>
    public class Variant : SwigObject {
        internal Variant(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public Variant() : this(Engine.New("Variant"), true) { }
        public Variant(long val) : this(Engine.New(new NObj("Variant").Set("Value", val)), true) { }
        public long Long => N.Get<object>("Value") is long l ? l : 0;
    }
}

namespace Zenbeto.Graphics {
    public class Color : SwigObject {
        internal Color(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public Color(byte r, byte g, byte b, byte a)
            : this(Engine.New(new NObj("Color").Set("R", r).Set("G", g).Set("B", b).Set("A", a)), true) { }
    }

    /// <summary>An RGBA bitmap held by the engine.</summary>
    public class Bitmap : SwigObject {
        internal Bitmap(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        internal Bitmap(int width, int height, byte[] rgba)
            : this(Engine.New(new NObj("Bitmap").Set("Width", width).Set("Height", height).Set("Data", rgba)), true) { }
    }
}

namespace Zenbeto.Projections {
    using Zenbeto.Core;

    public class Projection : SwigObject {
        internal Projection(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static Projection SwigCreatePolymorphicInstanceProjection(IntPtr cPtr, bool cMemoryOwn) => Wrap<Projection>(cPtr, cMemoryOwn);
        /// <summary>
        /// Here a projection wrapped as this base class throws on either conversion, with its
        /// native class name, and only EPSG3857 converts. In the SDK every projection converts.
        /// </summary>
        public virtual MapPos FromWgs84(MapPos wgs84Pos) => throw new NotSupportedException(N.Class);
        public virtual MapPos ToWgs84(MapPos pos) => throw new NotSupportedException(N.Class);
    }

    /// <summary>Spherical (web) mercator on the WGS84 semi-major axis.</summary>
    public class EPSG3857 : Projection {
        private const double R = 6378137.0;
        internal EPSG3857(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public EPSG3857() : this(Engine.New("EPSG3857"), true) { }

        public override MapPos FromWgs84(MapPos wgs84Pos) {
            double lat = Math.Clamp(wgs84Pos.Y, -85.0511287798, 85.0511287798) * Math.PI / 180;
            return new MapPos(R * wgs84Pos.X * Math.PI / 180, R * Math.Log(Math.Tan(Math.PI / 4 + lat / 2)));
        }

        public override MapPos ToWgs84(MapPos pos) =>
            new MapPos(pos.X / R * 180 / Math.PI, (2 * Math.Atan(Math.Exp(pos.Y / R)) - Math.PI / 2) * 180 / Math.PI);
    }
}

namespace Zenbeto.Utils {
    /// <summary>The SDK's log: lines go to standard error, by level switch.</summary>
    public static class Log {
        public static bool ShowError { get; set; } = true;
        public static bool ShowWarn { get; set; } = true;
        public static bool ShowDebug { get; set; }

        public static void Error(string text) { if (ShowError) Write("E", text); }
        public static void Warn(string text) { if (ShowWarn) Write("W", text); }
        public static void Debug(string text) { if (ShowDebug) Write("D", text); }

        private static void Write(string level, string text) => Console.Error.WriteLine(level + "/Zenbeto: " + text);
    }
}
