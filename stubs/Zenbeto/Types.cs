// Stand-in for the map SDK's wrapper classes that the SWIG sources and the app use (components,
// data sources, geometry, layers, renderers, styles, vector elements, ui): SWIG-style wrappers over
// engine objects.
using System;
using System.Collections.Generic;

namespace Zenbeto.Components {
    public enum ProjectionMode { ProjectionModeOrthogonal, ProjectionModePerspective }
    public enum PanningMode { PanningModeFree, PanningModeStickyBound, PanningModeStickyFinal }
    public enum PivotMode { PivotModeTouchpoint, PivotModeCenterpoint }

    /// <summary>The map's layer stack, bottom first.</summary>
    public class Layers : SwigObject {
        internal Layers(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        private List<NObj> Items => ((ListNative)N).Items;
        public int Count { get { lock (Items) return Items.Count; } }
        public Zenbeto.Layers.Layer this[int index] => Get(index);

        public Zenbeto.Layers.Layer Get(int index) {
            lock (Items) return Wrap<Zenbeto.Layers.Layer>(Engine.New(Items[index]), true);
        }

        public void Add(Zenbeto.Layers.Layer layer) { var o = layer.N; lock (Items) Items.Add(o); }

        public bool Remove(Zenbeto.Layers.Layer layer) { var o = layer.N; lock (Items) return Items.Remove(o); }
    }

    public class LicenseManagerListener : SwigObject {
        internal LicenseManagerListener(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}

namespace Zenbeto.Renderers {
    public class MapRenderer : SwigObject {
        internal MapRenderer(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class RedrawRequestListener : SwigObject {
        internal RedrawRequestListener(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static RedrawRequestListener SwigCreatePolymorphicInstanceRedrawRequestListener(IntPtr cPtr, bool cMemoryOwn) => Wrap<RedrawRequestListener>(cPtr, cMemoryOwn);
    }
}

namespace Zenbeto.Renderers.Components {
    public class CullState : SwigObject {
        internal CullState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}

namespace Zenbeto.DataSources.Components {
    public class VectorData : SwigObject {
        internal VectorData(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class TileData : SwigObject {
        internal TileData(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}

namespace Zenbeto.DataSources {
    using Zenbeto.Core;
    using Zenbeto.DataSources.Components;

    public enum LocalSpatialIndexType { LocalSpatialIndexTypeNull, LocalSpatialIndexTypeKDTree }

    public abstract class VectorDataSource : SwigObject {
        internal VectorDataSource(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public MapBounds DataExtent => new MapBounds(Engine.New(((SourceNative)N).Extent()), true);

        public abstract VectorData LoadElements(Zenbeto.Renderers.Components.CullState cullState);
    }

    public abstract class TileDataSource : SwigObject {
        internal TileDataSource(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public abstract TileData LoadTile(MapTile mapTile);

        public abstract void Clear();

        public virtual void NotifyTilesChanged(bool removeTiles) { if (removeTiles) Clear(); }
    }

    public abstract class CacheTileDataSource : TileDataSource {
        internal CacheTileDataSource(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class TileDownloadListener : SwigObject {
        internal TileDownloadListener(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}

namespace Zenbeto.Geometry {
    public class Geometry : SwigObject {
        internal Geometry(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static Geometry SwigCreatePolymorphicInstanceGeometry(IntPtr cPtr, bool cMemoryOwn) => Wrap<Geometry>(cPtr, cMemoryOwn);
    }

    public class GeometrySimplifier : SwigObject {
        internal GeometrySimplifier(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static GeometrySimplifier SwigCreatePolymorphicInstanceGeometrySimplifier(IntPtr cPtr, bool cMemoryOwn) => Wrap<GeometrySimplifier>(cPtr, cMemoryOwn);
    }

    public class FeatureCollection : SwigObject {
        internal FeatureCollection(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static FeatureCollection SwigCreatePolymorphicInstanceFeatureCollection(IntPtr cPtr, bool cMemoryOwn) => Wrap<FeatureCollection>(cPtr, cMemoryOwn);
    }
}

namespace Zenbeto.Styles {
    public enum BillboardOrientation { BillboardOrientationFaceCamera, BillboardOrientationFaceCameraGround, BillboardOrientationGround }
    public enum BillboardScaling { BillboardScalingWorldScale, BillboardScalingScreenScale, BillboardScalingConstScreenSize }

    public class Style : SwigObject {
        internal Style(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class StyleBuilder : SwigObject {
        internal StyleBuilder(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class PopupStyle : BillboardStyle {
        internal PopupStyle(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class PopupStyleBuilder : BillboardStyleBuilder {
        internal PopupStyleBuilder(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public int PlacementPriority { get => N.Get<int>("PlacementPriority"); set => N.Set("PlacementPriority", value); }
    }

    public class PointStyle : Style {
        internal PointStyle(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static PointStyle SwigCreatePolymorphicInstancePointStyle(IntPtr cPtr, bool cMemoryOwn) => Wrap<PointStyle>(cPtr, cMemoryOwn);
    }

    public class MarkerStyle : BillboardStyle {
        internal MarkerStyle(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static MarkerStyle SwigCreatePolymorphicInstanceMarkerStyle(IntPtr cPtr, bool cMemoryOwn) => Wrap<MarkerStyle>(cPtr, cMemoryOwn);
    }

    public class AnimationStyle : SwigObject {
        internal AnimationStyle(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class BalloonPopupMargins : SwigObject {
        internal BalloonPopupMargins(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public BalloonPopupMargins(int left, int top, int right, int bottom)
            : this(Engine.New(new NObj("BalloonPopupMargins").Set("Left", left).Set("Top", top).Set("Right", right).Set("Bottom", bottom)), true) { }
    }
}

namespace Zenbeto.VectorElements {
    using Zenbeto.Core;

    public class VectorElement : SwigObject {
        internal VectorElement(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static VectorElement SwigCreatePolymorphicInstanceVectorElement(IntPtr cPtr, bool cMemoryOwn) => Wrap<VectorElement>(cPtr, cMemoryOwn);

        private Dictionary<string, NObj> Meta {
            get { lock (N.P) return (Dictionary<string, NObj>)(N.P.TryGetValue("MetaData", out var m) ? m : N.P["MetaData"] = new Dictionary<string, NObj>()); }
        }

        public void SetMetaDataElement(string key, Variant element) { var m = Meta; lock (m) m[key] = element.N; }

        /// <summary>The value under the key, or an empty variant.</summary>
        public Variant GetMetaDataElement(string key) {
            var m = Meta;
            lock (m) return m.TryGetValue(key, out var v) ? new Variant(Engine.New(v), true) : new Variant();
        }
    }

    public class BalloonPopup : VectorElement {
        internal BalloonPopup(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public BalloonPopup(MapPos pos, Zenbeto.Styles.BalloonPopupStyle style, string title, string desc)
            : this(Engine.New(new NObj("BalloonPopup").Set("Geometry", new Pair("PointGeometry", pos.X, pos.Y))
                .Set("Style", style.N).Set("Title", title).Set("Description", desc)), true) { }
    }

    public class VectorElementVector : SwigObject {
        internal VectorElementVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        private List<NObj> Items => ((ListNative)N).Items;
        public int Count { get { lock (Items) return Items.Count; } }
        public VectorElement Get(int index) { lock (Items) return VectorElement.SwigCreatePolymorphicInstanceVectorElement(Engine.New(Items[index]), true); }
    }
}

namespace Zenbeto.Ui {
    using Zenbeto.Core;
    using Zenbeto.VectorElements;

    public enum VectorElementDragResult { VectorElementDragResultIgnore, VectorElementDragResultStop, VectorElementDragResultModify, VectorElementDragResultDelete }
    public enum VectorElementDragPointStyle { VectorElementDragPointStyleNormal, VectorElementDragPointStyleVirtual, VectorElementDragPointStyleSelected }

    public class MapEventListener : SwigObject {
        internal MapEventListener(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public static MapEventListener SwigCreatePolymorphicInstanceMapEventListener(IntPtr cPtr, bool cMemoryOwn) => Wrap<MapEventListener>(cPtr, cMemoryOwn);
    }

    public class VectorElementDragInfo : SwigObject {
        internal VectorElementDragInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class VectorElementClickInfo : SwigObject {
        internal VectorElementClickInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public VectorElement VectorElement => VectorElement.SwigCreatePolymorphicInstanceVectorElement(Engine.New(N.Get<NObj>("VectorElement")), true);
    }

    /// <summary>What the app's map code reads and sets on a map view.</summary>
    public interface IMapView {
        Zenbeto.Components.Options Options { get; }
        Zenbeto.Components.Layers Layers { get; }
        float MapRotation { get; set; }
        float Tilt { get; set; }
        float Zoom { get; set; }
        void MoveToFitBounds(MapBounds mapBounds, ScreenBounds screenBounds, bool integerZoom, float durationSeconds);
    }
}

namespace Zenbeto.Layers {
    using Zenbeto.DataSources;
    using Zenbeto.Ui;

    public enum ZenbetoBaseMapStyle { ZenbetoBasemapStyleVoyager }

    public class Layer : SwigObject {
        internal Layer(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class VectorLayer : Layer {
        internal VectorLayer(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public VectorLayer(VectorDataSource dataSource) : this(Engine.New(new NObj("VectorLayer").Set("DataSource", dataSource.N)), true) { }

        public VectorDataSource DataSource => Wrap<VectorDataSource>(Engine.New(N.Get<NObj>("DataSource")), true);

        public VectorElementEventListener VectorElementEventListener {
            get => Wrap<VectorElementEventListener>(Engine.New(N.Get<NObj>("VectorElementEventListener")), true);
            // The layer keeps the managed listener alive: the director handle itself is weak.
            set => N.Set("VectorElementEventListener", value?.N).Set("ListenerRef", value);
        }
    }

    /// <summary>The SDK's base map from its online tile service.</summary>
    public class ZenbetoOnlineVectorTileLayer : Layer {
        internal ZenbetoOnlineVectorTileLayer(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public ZenbetoOnlineVectorTileLayer(ZenbetoBaseMapStyle style) : this(Engine.New(new NObj("ZenbetoOnlineVectorTileLayer").Set("Style", style)), true) { }
    }

    /// <summary>The SDK's base map from the packages of a package manager.</summary>
    public class ZenbetoOfflineVectorTileLayer : Layer {
        internal ZenbetoOfflineVectorTileLayer(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public ZenbetoOfflineVectorTileLayer(Zenbeto.PackageManager.ZenbetoPackageManager packageManager, ZenbetoBaseMapStyle style)
            : this(Engine.New(new NObj("ZenbetoOfflineVectorTileLayer").Set("PackageManager", packageManager.N).Set("Style", style)), true) { }
    }

    /// <summary>Director: override OnVectorElementClicked to handle taps on the layer's elements.</summary>
    public class VectorElementEventListener : SwigObject {
        internal VectorElementEventListener(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public VectorElementEventListener() : this(Engine.New("VectorElementEventListener"), true) {
            Connect(new Func<IntPtr, IntPtr, bool>((self, info) =>
                Self<VectorElementEventListener>(self).OnVectorElementClicked(new VectorElementClickInfo(info, true))));
        }

        public virtual bool OnVectorElementClicked(VectorElementClickInfo clickInfo) => false;
    }
}
