// Stand-in for the map SDK's native entry points (the SWIG *ModulePINVOKE classes): each entry
// point calls the managed stand-in engine instead of a native library. The SWIG sources need every
// entry point; one that nothing in the app reaches (the tile cache, bulk and feature edits of a data
// source, camera moves the app does not make) throws NotSupportedException.
using System;
using System.Runtime.InteropServices;

namespace Zenbeto.Components {
    /// <summary>
    /// The SDK's options start with its own defaults. Here only ZoomRange, TiltRange and UserInput
    /// start with values, set where MapViewNative builds its options, so every other getter reads
    /// 0, false or a zero handle until the app sets it.
    /// </summary>
    internal class OptionsModulePINVOKE : SwigModule {
        /// <summary>
        /// Colours, bitmaps and lights are only stored and read back here, since nothing is drawn;
        /// the SDK's options feed them to its renderer.
        /// </summary>
        internal static IntPtr Options_AmbientLightColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "AmbientLightColor");
        internal static void Options_AmbientLightColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "AmbientLightColor", p1);
        internal static IntPtr Options_BackgroundBitmap_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "BackgroundBitmap");
        internal static void Options_BackgroundBitmap_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "BackgroundBitmap", p1);
        internal static IntPtr Options_ClearColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "ClearColor");
        internal static void Options_ClearColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "ClearColor", p1);
        internal static bool Options_ClickTypeDetection_get(HandleRef p0) => Engine.Get<bool>(p0, "ClickTypeDetection");
        internal static void Options_ClickTypeDetection_set(HandleRef p0, bool p1) => Engine.Set(p0, "ClickTypeDetection", p1);
        /// <summary>
        /// DPI is stored but not used: MapViewNative's scale always assumes 256-pixel tiles, so
        /// zoom and tap distances are the same at any density, whereas the SDK scales its drawing
        /// by this value.
        /// </summary>
        internal static float Options_DPI_get(HandleRef p0) => Engine.Get<float>(p0, "DPI");
        internal static void Options_DPI_set(HandleRef p0, float p1) => Engine.Set(p0, "DPI", p1);
        internal static float Options_DrawDistance_get(HandleRef p0) => Engine.Get<float>(p0, "DrawDistance");
        internal static void Options_DrawDistance_set(HandleRef p0, float p1) => Engine.Set(p0, "DrawDistance", p1);
        internal static int Options_EnvelopeThreadPoolSize_get(HandleRef p0) => Engine.Get<int>(p0, "EnvelopeThreadPoolSize");
        internal static void Options_EnvelopeThreadPoolSize_set(HandleRef p0, int p1) => Engine.Set(p0, "EnvelopeThreadPoolSize", p1);
        internal static int Options_FieldOfViewY_get(HandleRef p0) => Engine.Get<int>(p0, "FieldOfViewY");
        internal static void Options_FieldOfViewY_set(HandleRef p0, int p1) => Engine.Set(p0, "FieldOfViewY", p1);
        /// <summary>
        /// Stored only: fitting, dragging and tapping all take the middle of the surface as the
        /// focus point, where the SDK shifts the focus by this offset.
        /// </summary>
        internal static IntPtr Options_FocusPointOffset_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "FocusPointOffset");
        internal static void Options_FocusPointOffset_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "FocusPointOffset", p1);
        /// <summary>
        /// The kinetic flags are stored only: a drag moves the map exactly with the finger and
        /// stops on pointer up, with none of the fling the SDK adds when they are on.
        /// </summary>
        internal static bool Options_KineticPan_get(HandleRef p0) => Engine.Get<bool>(p0, "KineticPan");
        internal static void Options_KineticPan_set(HandleRef p0, bool p1) => Engine.Set(p0, "KineticPan", p1);
        internal static bool Options_KineticRotation_get(HandleRef p0) => Engine.Get<bool>(p0, "KineticRotation");
        internal static void Options_KineticRotation_set(HandleRef p0, bool p1) => Engine.Set(p0, "KineticRotation", p1);
        internal static bool Options_KineticZoom_get(HandleRef p0) => Engine.Get<bool>(p0, "KineticZoom");
        internal static void Options_KineticZoom_set(HandleRef p0, bool p1) => Engine.Set(p0, "KineticZoom", p1);
        internal static IntPtr Options_MainLightColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "MainLightColor");
        internal static void Options_MainLightColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "MainLightColor", p1);
        internal static IntPtr Options_MainLightDirection_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "MainLightDirection");
        internal static void Options_MainLightDirection_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "MainLightDirection", p1);
        /// <summary>
        /// Stored only: drags and fits move the focus anywhere, not kept inside these bounds as the
        /// SDK keeps it.
        /// </summary>
        internal static IntPtr Options_PanBounds_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "PanBounds");
        internal static void Options_PanBounds_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "PanBounds", p1);
        internal static int Options_PanningMode_get(HandleRef p0) => Engine.Get<int>(p0, "PanningMode");
        internal static void Options_PanningMode_set(HandleRef p0, int p1) => Engine.Set(p0, "PanningMode", p1);
        internal static int Options_PivotMode_get(HandleRef p0) => Engine.Get<int>(p0, "PivotMode");
        internal static void Options_PivotMode_set(HandleRef p0, int p1) => Engine.Set(p0, "PivotMode", p1);
        internal static int Options_ProjectionMode_get(HandleRef p0) => Engine.Get<int>(p0, "ProjectionMode");
        internal static void Options_ProjectionMode_set(HandleRef p0, int p1) => Engine.Set(p0, "ProjectionMode", p1);
        internal static bool Options_Rotatable_get(HandleRef p0) => Engine.Get<bool>(p0, "Rotatable");
        internal static void Options_Rotatable_set(HandleRef p0, bool p1) => Engine.Set(p0, "Rotatable", p1);
        /// <summary>
        /// Stored only: the focus x is never wrapped, so dragging past the antimeridian keeps going
        /// outside the world's coordinates, where the SDK wraps around.
        /// </summary>
        internal static bool Options_SeamlessPanning_get(HandleRef p0) => Engine.Get<bool>(p0, "SeamlessPanning");
        internal static void Options_SeamlessPanning_set(HandleRef p0, bool p1) => Engine.Set(p0, "SeamlessPanning", p1);
        internal static IntPtr Options_SkyBitmap_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "SkyBitmap");
        internal static void Options_SkyBitmap_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "SkyBitmap", p1);
        /// <summary>
        /// Gives the engine object's sequential id, not a memory address as the SDK does, and every
        /// module's SwigGetRawPtr does the same. Handles made by Dup or by repeated getters for one
        /// object share the id, so comparing raw pointers still matches the same object.
        /// </summary>
        internal static long Options_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static int Options_TileDrawSize_get(HandleRef p0) => Engine.Get<int>(p0, "TileDrawSize");
        internal static void Options_TileDrawSize_set(HandleRef p0, int p1) => Engine.Set(p0, "TileDrawSize", p1);
        internal static int Options_TileThreadPoolSize_get(HandleRef p0) => Engine.Get<int>(p0, "TileThreadPoolSize");
        internal static void Options_TileThreadPoolSize_set(HandleRef p0, int p1) => Engine.Set(p0, "TileThreadPoolSize", p1);
        internal static bool Options_TiltGestureReversed_get(HandleRef p0) => Engine.Get<bool>(p0, "TiltGestureReversed");
        internal static void Options_TiltGestureReversed_set(HandleRef p0, bool p1) => Engine.Set(p0, "TiltGestureReversed", p1);
        internal static IntPtr Options_TiltRange_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "TiltRange");
        internal static void Options_TiltRange_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "TiltRange", p1);
        internal static bool Options_UserInput_get(HandleRef p0) => Engine.Get<bool>(p0, "UserInput");
        internal static void Options_UserInput_set(HandleRef p0, bool p1) => Engine.Set(p0, "UserInput", p1);
        internal static float Options_WatermarkAlignmentX_get(HandleRef p0) => Engine.Get<float>(p0, "WatermarkAlignmentX");
        internal static void Options_WatermarkAlignmentX_set(HandleRef p0, float p1) => Engine.Set(p0, "WatermarkAlignmentX", p1);
        internal static float Options_WatermarkAlignmentY_get(HandleRef p0) => Engine.Get<float>(p0, "WatermarkAlignmentY");
        internal static void Options_WatermarkAlignmentY_set(HandleRef p0, float p1) => Engine.Set(p0, "WatermarkAlignmentY", p1);
        internal static IntPtr Options_WatermarkBitmap_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "WatermarkBitmap");
        internal static void Options_WatermarkBitmap_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "WatermarkBitmap", p1);
        internal static IntPtr Options_WatermarkPadding_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "WatermarkPadding");
        internal static void Options_WatermarkPadding_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "WatermarkPadding", p1);
        internal static float Options_WatermarkScale_get(HandleRef p0) => Engine.Get<float>(p0, "WatermarkScale");
        internal static void Options_WatermarkScale_set(HandleRef p0, float p1) => Engine.Set(p0, "WatermarkScale", p1);
        internal static bool Options_ZoomGestures_get(HandleRef p0) => Engine.Get<bool>(p0, "ZoomGestures");
        internal static void Options_ZoomGestures_set(HandleRef p0, bool p1) => Engine.Set(p0, "ZoomGestures", p1);
        internal static IntPtr Options_ZoomRange_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "ZoomRange");
        internal static void Options_ZoomRange_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "ZoomRange", p1);
        internal static IntPtr Options_getBaseProjectionInternal(HandleRef p0) => Engine.Get<IntPtr>(p0, "BaseProjection");
        internal static void Options_setBaseProjectionInternal(HandleRef p0, HandleRef p1) => Engine.Set(p0, "BaseProjection", p1);
        internal static void delete_Options(HandleRef p0) => Engine.Free(p0);
    }
}

namespace Zenbeto.DataSources {
    internal class LocalVectorDataSourceModulePINVOKE : SwigModule {
        internal static void LocalVectorDataSource_Add(HandleRef p0, HandleRef p1) => Engine.Obj<SourceNative>(p0).Add(Engine.Obj(p1));
        internal static void LocalVectorDataSource_AddAll(HandleRef p0, HandleRef p1) => throw Engine.Unreached("edit a data source's elements in bulk or as features");
        internal static void LocalVectorDataSource_AddFeatureCollection(HandleRef p0, HandleRef p1, HandleRef p2) => throw Engine.Unreached("edit a data source's elements in bulk or as features");
        internal static void LocalVectorDataSource_Clear(HandleRef p0) => throw Engine.Unreached("edit a data source's elements in bulk or as features");
        internal static IntPtr LocalVectorDataSource_GetAll(HandleRef p0) => Engine.New(Engine.Vector("VectorElementVector", Engine.Obj<SourceNative>(p0).All()));
        internal static IntPtr LocalVectorDataSource_GetFeatureCollection(HandleRef p0) => throw Engine.Unreached("edit a data source's elements in bulk or as features");
        internal static IntPtr LocalVectorDataSource_LoadElements(HandleRef p0, HandleRef p1) => throw Engine.Unreached("load a data source's elements for a view");
        internal static IntPtr LocalVectorDataSource_LoadElementsSwigExplicitLocalVectorDataSource(HandleRef p0, HandleRef p1) => throw Engine.Unreached("load a data source's elements for a view");
        internal static bool LocalVectorDataSource_Remove(HandleRef p0, HandleRef p1) => throw Engine.Unreached("edit a data source's elements in bulk or as features");
        internal static bool LocalVectorDataSource_RemoveAll(HandleRef p0, HandleRef p1) => throw Engine.Unreached("edit a data source's elements in bulk or as features");
        internal static IntPtr LocalVectorDataSource_SWIGSmartPtrUpcast(IntPtr p0) => Engine.Dup(p0);
        internal static void LocalVectorDataSource_SetAll(HandleRef p0, HandleRef p1) => throw Engine.Unreached("edit a data source's elements in bulk or as features");
        internal static string LocalVectorDataSource_SwigGetClassNameLocalVectorDataSource(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr LocalVectorDataSource_SwigGetDirectorObjectLocalVectorDataSource(HandleRef p0) => Engine.Director(p0);
        internal static long LocalVectorDataSource_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static void LocalVectorDataSource_director_connect(HandleRef p0, IntPtr p1, LocalVectorDataSource.SwigDelegateLocalVectorDataSource_0 p2) => Engine.Connect(p0, p1, p2);
        internal static IntPtr LocalVectorDataSource_getGeometrySimplifierInternal(HandleRef p0) => Engine.Get<IntPtr>(p0, "GeometrySimplifier");
        internal static void LocalVectorDataSource_setGeometrySimplifierInternal(HandleRef p0, HandleRef p1) => Engine.Set(p0, "GeometrySimplifier", p1);
        internal static void delete_LocalVectorDataSource(HandleRef p0) => Engine.Free(p0);
        /// <summary>
        /// The projection argument, and the int in the overload below, are dropped: the source
        /// converts nothing and keeps each element in the coordinates it arrives in, whereas the
        /// SDK's source keeps its projection.
        /// </summary>
        internal static IntPtr new_LocalVectorDataSource__SWIG_0(HandleRef p0) => Engine.New(new SourceNative());
        internal static IntPtr new_LocalVectorDataSource__SWIG_1(HandleRef p0, int p1) => Engine.New(new SourceNative());
    }
}

namespace Zenbeto.DataSources {
    internal class PersistentCacheTileDataSourceModulePINVOKE : SwigModule {
        internal static bool PersistentCacheTileDataSource_CacheOnlyMode_get(HandleRef p0) => throw Engine.Unreached("keep a tile cache");
        internal static void PersistentCacheTileDataSource_CacheOnlyMode_set(HandleRef p0, bool p1) => throw Engine.Unreached("keep a tile cache");
        internal static void PersistentCacheTileDataSource_Clear(HandleRef p0) => throw Engine.Unreached("keep a tile cache");
        internal static void PersistentCacheTileDataSource_ClearSwigExplicitPersistentCacheTileDataSource(HandleRef p0) => throw Engine.Unreached("keep a tile cache");
        internal static void PersistentCacheTileDataSource_Close(HandleRef p0) => throw Engine.Unreached("keep a tile cache");
        internal static IntPtr PersistentCacheTileDataSource_LoadTile(HandleRef p0, HandleRef p1) => throw Engine.Unreached("keep a tile cache");
        internal static IntPtr PersistentCacheTileDataSource_LoadTileSwigExplicitPersistentCacheTileDataSource(HandleRef p0, HandleRef p1) => throw Engine.Unreached("keep a tile cache");
        internal static bool PersistentCacheTileDataSource_Open_get(HandleRef p0) => throw Engine.Unreached("keep a tile cache");
        internal static IntPtr PersistentCacheTileDataSource_SWIGSmartPtrUpcast(IntPtr p0) => Engine.Dup(p0);
        internal static void PersistentCacheTileDataSource_StartDownloadArea(HandleRef p0, HandleRef p1, int p2, int p3, HandleRef p4) => throw Engine.Unreached("keep a tile cache");
        internal static void PersistentCacheTileDataSource_StopAllDownloads(HandleRef p0) => throw Engine.Unreached("keep a tile cache");
        internal static string PersistentCacheTileDataSource_SwigGetClassNamePersistentCacheTileDataSource(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr PersistentCacheTileDataSource_SwigGetDirectorObjectPersistentCacheTileDataSource(HandleRef p0) => Engine.Director(p0);
        internal static long PersistentCacheTileDataSource_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static void PersistentCacheTileDataSource_director_connect(HandleRef p0, IntPtr p1, PersistentCacheTileDataSource.SwigDelegatePersistentCacheTileDataSource_0 p2, PersistentCacheTileDataSource.SwigDelegatePersistentCacheTileDataSource_1 p3, PersistentCacheTileDataSource.SwigDelegatePersistentCacheTileDataSource_2 p4) => Engine.Connect(p0, p1, p2, p3, p4);
        internal static void delete_PersistentCacheTileDataSource(HandleRef p0) => Engine.Free(p0);
        internal static IntPtr new_PersistentCacheTileDataSource(HandleRef p0, string p1) => throw Engine.Unreached("keep a tile cache");
    }
}

namespace Zenbeto.Layers {
    internal class VectorEditEventListenerModulePINVOKE : SwigModule {
        internal static int VectorEditEventListener_OnDragEnd(HandleRef p0, HandleRef p1) => default;
        internal static int VectorEditEventListener_OnDragEndSwigExplicitVectorEditEventListener(HandleRef p0, HandleRef p1) => default;
        internal static int VectorEditEventListener_OnDragMove(HandleRef p0, HandleRef p1) => default;
        internal static int VectorEditEventListener_OnDragMoveSwigExplicitVectorEditEventListener(HandleRef p0, HandleRef p1) => default;
        internal static int VectorEditEventListener_OnDragStart(HandleRef p0, HandleRef p1) => default;
        internal static int VectorEditEventListener_OnDragStartSwigExplicitVectorEditEventListener(HandleRef p0, HandleRef p1) => default;
        internal static void VectorEditEventListener_OnElementDelete(HandleRef p0, HandleRef p1) { }
        internal static void VectorEditEventListener_OnElementDeselected(HandleRef p0, HandleRef p1) { }
        internal static void VectorEditEventListener_OnElementDeselectedSwigExplicitVectorEditEventListener(HandleRef p0, HandleRef p1) { }
        internal static void VectorEditEventListener_OnElementModify(HandleRef p0, HandleRef p1, HandleRef p2) { }
        internal static bool VectorEditEventListener_OnElementSelect(HandleRef p0, HandleRef p1) => default;
        internal static bool VectorEditEventListener_OnElementSelectSwigExplicitVectorEditEventListener(HandleRef p0, HandleRef p1) => default;
        internal static IntPtr VectorEditEventListener_OnSelectDragPointStyle(HandleRef p0, HandleRef p1, int p2) => IntPtr.Zero;
        internal static string VectorEditEventListener_SwigGetClassNameVectorEditEventListener(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr VectorEditEventListener_SwigGetDirectorObjectVectorEditEventListener(HandleRef p0) => Engine.Director(p0);
        internal static long VectorEditEventListener_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static void VectorEditEventListener_director_connect(HandleRef p0, IntPtr p1, VectorEditEventListener.SwigDelegateVectorEditEventListener_0 p2, VectorEditEventListener.SwigDelegateVectorEditEventListener_1 p3, VectorEditEventListener.SwigDelegateVectorEditEventListener_2 p4, VectorEditEventListener.SwigDelegateVectorEditEventListener_3 p5, VectorEditEventListener.SwigDelegateVectorEditEventListener_4 p6, VectorEditEventListener.SwigDelegateVectorEditEventListener_5 p7, VectorEditEventListener.SwigDelegateVectorEditEventListener_6 p8, VectorEditEventListener.SwigDelegateVectorEditEventListener_7 p9) => Engine.Connect(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9);
        internal static void delete_VectorEditEventListener(HandleRef p0) => Engine.Free(p0);
        internal static IntPtr new_VectorEditEventListener() => Engine.New("VectorEditEventListener");
    }
}

namespace Zenbeto.PackageManager {
    internal class PackageManagerListenerModulePINVOKE : SwigModule {
        internal static void PackageManagerListener_OnPackageCancelled(HandleRef p0, string p1, int p2) { }
        internal static void PackageManagerListener_OnPackageCancelledSwigExplicitPackageManagerListener(HandleRef p0, string p1, int p2) { }
        internal static void PackageManagerListener_OnPackageFailed(HandleRef p0, string p1, int p2, int p3) { }
        internal static void PackageManagerListener_OnPackageFailedSwigExplicitPackageManagerListener(HandleRef p0, string p1, int p2, int p3) { }
        internal static void PackageManagerListener_OnPackageListFailed(HandleRef p0) { }
        internal static void PackageManagerListener_OnPackageListFailedSwigExplicitPackageManagerListener(HandleRef p0) { }
        internal static void PackageManagerListener_OnPackageListUpdated(HandleRef p0) { }
        internal static void PackageManagerListener_OnPackageListUpdatedSwigExplicitPackageManagerListener(HandleRef p0) { }
        internal static void PackageManagerListener_OnPackageStatusChanged(HandleRef p0, string p1, int p2, HandleRef p3) { }
        internal static void PackageManagerListener_OnPackageStatusChangedSwigExplicitPackageManagerListener(HandleRef p0, string p1, int p2, HandleRef p3) { }
        internal static void PackageManagerListener_OnPackageUpdated(HandleRef p0, string p1, int p2) { }
        internal static void PackageManagerListener_OnPackageUpdatedSwigExplicitPackageManagerListener(HandleRef p0, string p1, int p2) { }
        internal static void PackageManagerListener_OnStyleFailed(HandleRef p0, string p1) { }
        internal static void PackageManagerListener_OnStyleFailedSwigExplicitPackageManagerListener(HandleRef p0, string p1) { }
        internal static void PackageManagerListener_OnStyleUpdated(HandleRef p0, string p1) { }
        internal static void PackageManagerListener_OnStyleUpdatedSwigExplicitPackageManagerListener(HandleRef p0, string p1) { }
        internal static string PackageManagerListener_SwigGetClassNamePackageManagerListener(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr PackageManagerListener_SwigGetDirectorObjectPackageManagerListener(HandleRef p0) => Engine.Director(p0);
        internal static long PackageManagerListener_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static void PackageManagerListener_director_connect(HandleRef p0, IntPtr p1, PackageManagerListener.SwigDelegatePackageManagerListener_0 p2, PackageManagerListener.SwigDelegatePackageManagerListener_1 p3, PackageManagerListener.SwigDelegatePackageManagerListener_2 p4, PackageManagerListener.SwigDelegatePackageManagerListener_3 p5, PackageManagerListener.SwigDelegatePackageManagerListener_4 p6, PackageManagerListener.SwigDelegatePackageManagerListener_5 p7, PackageManagerListener.SwigDelegatePackageManagerListener_6 p8, PackageManagerListener.SwigDelegatePackageManagerListener_7 p9) => Engine.Connect(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9);
        internal static void delete_PackageManagerListener(HandleRef p0) => Engine.Free(p0);
        internal static IntPtr new_PackageManagerListener() => Engine.New("PackageManagerListener");
    }
}

namespace Zenbeto.Styles {
    internal class BalloonPopupStyleModulePINVOKE : SwigModule {
        internal static IntPtr BalloonPopupStyle_BackgroundColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "BackgroundColor");
        internal static int BalloonPopupStyle_CornerRadius_get(HandleRef p0) => Engine.Get<int>(p0, "CornerRadius");
        internal static IntPtr BalloonPopupStyle_DescriptionColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "DescriptionColor");
        internal static string BalloonPopupStyle_DescriptionField_get(HandleRef p0) => Engine.Get<string>(p0, "DescriptionField");
        internal static string BalloonPopupStyle_DescriptionFontName_get(HandleRef p0) => Engine.Get<string>(p0, "DescriptionFontName");
        internal static int BalloonPopupStyle_DescriptionFontSize_get(HandleRef p0) => Engine.Get<int>(p0, "DescriptionFontSize");
        internal static IntPtr BalloonPopupStyle_DescriptionMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "DescriptionMargins");
        internal static bool BalloonPopupStyle_DescriptionWrap_get(HandleRef p0) => Engine.Get<bool>(p0, "DescriptionWrap");
        internal static IntPtr BalloonPopupStyle_LeftColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "LeftColor");
        internal static IntPtr BalloonPopupStyle_LeftImage_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "LeftImage");
        internal static IntPtr BalloonPopupStyle_LeftMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "LeftMargins");
        internal static IntPtr BalloonPopupStyle_RightColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "RightColor");
        internal static IntPtr BalloonPopupStyle_RightImage_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "RightImage");
        internal static IntPtr BalloonPopupStyle_RightMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "RightMargins");
        internal static IntPtr BalloonPopupStyle_SWIGSmartPtrUpcast(IntPtr p0) => Engine.Dup(p0);
        internal static IntPtr BalloonPopupStyle_StrokeColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "StrokeColor");
        internal static int BalloonPopupStyle_StrokeWidth_get(HandleRef p0) => Engine.Get<int>(p0, "StrokeWidth");
        internal static string BalloonPopupStyle_SwigGetClassNameBalloonPopupStyle(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr BalloonPopupStyle_SwigGetDirectorObjectBalloonPopupStyle(HandleRef p0) => Engine.Director(p0);
        internal static long BalloonPopupStyle_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static IntPtr BalloonPopupStyle_TitleColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "TitleColor");
        internal static string BalloonPopupStyle_TitleField_get(HandleRef p0) => Engine.Get<string>(p0, "TitleField");
        internal static string BalloonPopupStyle_TitleFontName_get(HandleRef p0) => Engine.Get<string>(p0, "TitleFontName");
        internal static int BalloonPopupStyle_TitleFontSize_get(HandleRef p0) => Engine.Get<int>(p0, "TitleFontSize");
        internal static IntPtr BalloonPopupStyle_TitleMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "TitleMargins");
        internal static bool BalloonPopupStyle_TitleWrap_get(HandleRef p0) => Engine.Get<bool>(p0, "TitleWrap");
        internal static int BalloonPopupStyle_TriangleHeight_get(HandleRef p0) => Engine.Get<int>(p0, "TriangleHeight");
        internal static int BalloonPopupStyle_TriangleWidth_get(HandleRef p0) => Engine.Get<int>(p0, "TriangleWidth");
        internal static void delete_BalloonPopupStyle(HandleRef p0) => Engine.Free(p0);
    }
}

namespace Zenbeto.Styles {
    internal class BalloonPopupStyleBuilderModulePINVOKE : SwigModule {
        internal static IntPtr BalloonPopupStyleBuilder_BuildStyle(HandleRef p0) => Engine.New(Engine.Obj(p0).Copy("BalloonPopupStyle"));
        internal static int BalloonPopupStyleBuilder_CornerRadius_get(HandleRef p0) => Engine.Get<int>(p0, "CornerRadius");
        internal static void BalloonPopupStyleBuilder_CornerRadius_set(HandleRef p0, int p1) => Engine.Set(p0, "CornerRadius", p1);
        internal static IntPtr BalloonPopupStyleBuilder_DescriptionColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "DescriptionColor");
        internal static void BalloonPopupStyleBuilder_DescriptionColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "DescriptionColor", p1);
        internal static string BalloonPopupStyleBuilder_DescriptionField_get(HandleRef p0) => Engine.Get<string>(p0, "DescriptionField");
        internal static void BalloonPopupStyleBuilder_DescriptionField_set(HandleRef p0, string p1) => Engine.Set(p0, "DescriptionField", p1);
        internal static string BalloonPopupStyleBuilder_DescriptionFontName_get(HandleRef p0) => Engine.Get<string>(p0, "DescriptionFontName");
        internal static void BalloonPopupStyleBuilder_DescriptionFontName_set(HandleRef p0, string p1) => Engine.Set(p0, "DescriptionFontName", p1);
        internal static int BalloonPopupStyleBuilder_DescriptionFontSize_get(HandleRef p0) => Engine.Get<int>(p0, "DescriptionFontSize");
        internal static void BalloonPopupStyleBuilder_DescriptionFontSize_set(HandleRef p0, int p1) => Engine.Set(p0, "DescriptionFontSize", p1);
        internal static IntPtr BalloonPopupStyleBuilder_DescriptionMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "DescriptionMargins");
        internal static void BalloonPopupStyleBuilder_DescriptionMargins_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "DescriptionMargins", p1);
        internal static bool BalloonPopupStyleBuilder_DescriptionWrap_get(HandleRef p0) => Engine.Get<bool>(p0, "DescriptionWrap");
        internal static void BalloonPopupStyleBuilder_DescriptionWrap_set(HandleRef p0, bool p1) => Engine.Set(p0, "DescriptionWrap", p1);
        internal static IntPtr BalloonPopupStyleBuilder_LeftColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "LeftColor");
        internal static void BalloonPopupStyleBuilder_LeftColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "LeftColor", p1);
        internal static IntPtr BalloonPopupStyleBuilder_LeftImage_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "LeftImage");
        internal static void BalloonPopupStyleBuilder_LeftImage_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "LeftImage", p1);
        internal static IntPtr BalloonPopupStyleBuilder_LeftMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "LeftMargins");
        internal static void BalloonPopupStyleBuilder_LeftMargins_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "LeftMargins", p1);
        internal static IntPtr BalloonPopupStyleBuilder_RightColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "RightColor");
        internal static void BalloonPopupStyleBuilder_RightColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "RightColor", p1);
        internal static IntPtr BalloonPopupStyleBuilder_RightImage_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "RightImage");
        internal static void BalloonPopupStyleBuilder_RightImage_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "RightImage", p1);
        internal static IntPtr BalloonPopupStyleBuilder_RightMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "RightMargins");
        internal static void BalloonPopupStyleBuilder_RightMargins_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "RightMargins", p1);
        internal static IntPtr BalloonPopupStyleBuilder_SWIGSmartPtrUpcast(IntPtr p0) => Engine.Dup(p0);
        internal static IntPtr BalloonPopupStyleBuilder_StrokeColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "StrokeColor");
        internal static void BalloonPopupStyleBuilder_StrokeColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "StrokeColor", p1);
        internal static int BalloonPopupStyleBuilder_StrokeWidth_get(HandleRef p0) => Engine.Get<int>(p0, "StrokeWidth");
        internal static void BalloonPopupStyleBuilder_StrokeWidth_set(HandleRef p0, int p1) => Engine.Set(p0, "StrokeWidth", p1);
        internal static string BalloonPopupStyleBuilder_SwigGetClassNameBalloonPopupStyleBuilder(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr BalloonPopupStyleBuilder_SwigGetDirectorObjectBalloonPopupStyleBuilder(HandleRef p0) => Engine.Director(p0);
        internal static long BalloonPopupStyleBuilder_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static IntPtr BalloonPopupStyleBuilder_TitleColor_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "TitleColor");
        internal static void BalloonPopupStyleBuilder_TitleColor_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "TitleColor", p1);
        internal static string BalloonPopupStyleBuilder_TitleField_get(HandleRef p0) => Engine.Get<string>(p0, "TitleField");
        internal static void BalloonPopupStyleBuilder_TitleField_set(HandleRef p0, string p1) => Engine.Set(p0, "TitleField", p1);
        internal static string BalloonPopupStyleBuilder_TitleFontName_get(HandleRef p0) => Engine.Get<string>(p0, "TitleFontName");
        internal static void BalloonPopupStyleBuilder_TitleFontName_set(HandleRef p0, string p1) => Engine.Set(p0, "TitleFontName", p1);
        internal static int BalloonPopupStyleBuilder_TitleFontSize_get(HandleRef p0) => Engine.Get<int>(p0, "TitleFontSize");
        internal static void BalloonPopupStyleBuilder_TitleFontSize_set(HandleRef p0, int p1) => Engine.Set(p0, "TitleFontSize", p1);
        internal static IntPtr BalloonPopupStyleBuilder_TitleMargins_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "TitleMargins");
        internal static void BalloonPopupStyleBuilder_TitleMargins_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "TitleMargins", p1);
        internal static bool BalloonPopupStyleBuilder_TitleWrap_get(HandleRef p0) => Engine.Get<bool>(p0, "TitleWrap");
        internal static void BalloonPopupStyleBuilder_TitleWrap_set(HandleRef p0, bool p1) => Engine.Set(p0, "TitleWrap", p1);
        internal static int BalloonPopupStyleBuilder_TriangleHeight_get(HandleRef p0) => Engine.Get<int>(p0, "TriangleHeight");
        internal static void BalloonPopupStyleBuilder_TriangleHeight_set(HandleRef p0, int p1) => Engine.Set(p0, "TriangleHeight", p1);
        internal static int BalloonPopupStyleBuilder_TriangleWidth_get(HandleRef p0) => Engine.Get<int>(p0, "TriangleWidth");
        internal static void BalloonPopupStyleBuilder_TriangleWidth_set(HandleRef p0, int p1) => Engine.Set(p0, "TriangleWidth", p1);
        internal static void delete_BalloonPopupStyleBuilder(HandleRef p0) => Engine.Free(p0);
        internal static IntPtr new_BalloonPopupStyleBuilder() => Engine.New("BalloonPopupStyleBuilder");
    }
}

namespace Zenbeto.Styles {
    internal class BillboardStyleModulePINVOKE : SwigModule {
        internal static IntPtr BillboardStyle_AnimationStyle_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "AnimationStyle");
        internal static float BillboardStyle_AttachAnchorPointX_get(HandleRef p0) => Engine.Get<float>(p0, "AttachAnchorPointX");
        internal static float BillboardStyle_AttachAnchorPointY_get(HandleRef p0) => Engine.Get<float>(p0, "AttachAnchorPointY");
        internal static bool BillboardStyle_CausesOverlap_get(HandleRef p0) => Engine.Get<bool>(p0, "CausesOverlap");
        internal static bool BillboardStyle_HideIfOverlapped_get(HandleRef p0) => Engine.Get<bool>(p0, "HideIfOverlapped");
        internal static float BillboardStyle_HorizontalOffset_get(HandleRef p0) => Engine.Get<float>(p0, "HorizontalOffset");
        internal static int BillboardStyle_PlacementPriority_get(HandleRef p0) => Engine.Get<int>(p0, "PlacementPriority");
        internal static IntPtr BillboardStyle_SWIGSmartPtrUpcast(IntPtr p0) => Engine.Dup(p0);
        internal static bool BillboardStyle_ScaleWithDPI_get(HandleRef p0) => Engine.Get<bool>(p0, "ScaleWithDPI");
        internal static string BillboardStyle_SwigGetClassNameBillboardStyle(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr BillboardStyle_SwigGetDirectorObjectBillboardStyle(HandleRef p0) => Engine.Director(p0);
        internal static long BillboardStyle_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static float BillboardStyle_VerticalOffset_get(HandleRef p0) => Engine.Get<float>(p0, "VerticalOffset");
        internal static void delete_BillboardStyle(HandleRef p0) => Engine.Free(p0);
    }
}

namespace Zenbeto.Styles {
    internal class BillboardStyleBuilderModulePINVOKE : SwigModule {
        internal static IntPtr BillboardStyleBuilder_AnimationStyle_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "AnimationStyle");
        internal static void BillboardStyleBuilder_AnimationStyle_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "AnimationStyle", p1);
        internal static float BillboardStyleBuilder_AttachAnchorPointX_get(HandleRef p0) => Engine.Get<float>(p0, "AttachAnchorPointX");
        internal static void BillboardStyleBuilder_AttachAnchorPointX_set(HandleRef p0, float p1) => Engine.Set(p0, "AttachAnchorPointX", p1);
        internal static float BillboardStyleBuilder_AttachAnchorPointY_get(HandleRef p0) => Engine.Get<float>(p0, "AttachAnchorPointY");
        internal static void BillboardStyleBuilder_AttachAnchorPointY_set(HandleRef p0, float p1) => Engine.Set(p0, "AttachAnchorPointY", p1);
        internal static bool BillboardStyleBuilder_CausesOverlap_get(HandleRef p0) => Engine.Get<bool>(p0, "CausesOverlap");
        internal static void BillboardStyleBuilder_CausesOverlap_set(HandleRef p0, bool p1) => Engine.Set(p0, "CausesOverlap", p1);
        internal static bool BillboardStyleBuilder_HideIfOverlapped_get(HandleRef p0) => Engine.Get<bool>(p0, "HideIfOverlapped");
        internal static void BillboardStyleBuilder_HideIfOverlapped_set(HandleRef p0, bool p1) => Engine.Set(p0, "HideIfOverlapped", p1);
        internal static float BillboardStyleBuilder_HorizontalOffset_get(HandleRef p0) => Engine.Get<float>(p0, "HorizontalOffset");
        internal static void BillboardStyleBuilder_HorizontalOffset_set(HandleRef p0, float p1) => Engine.Set(p0, "HorizontalOffset", p1);
        internal static int BillboardStyleBuilder_PlacementPriority_get(HandleRef p0) => Engine.Get<int>(p0, "PlacementPriority");
        internal static void BillboardStyleBuilder_PlacementPriority_set(HandleRef p0, int p1) => Engine.Set(p0, "PlacementPriority", p1);
        internal static IntPtr BillboardStyleBuilder_SWIGSmartPtrUpcast(IntPtr p0) => Engine.Dup(p0);
        internal static bool BillboardStyleBuilder_ScaleWithDPI_get(HandleRef p0) => Engine.Get<bool>(p0, "ScaleWithDPI");
        internal static void BillboardStyleBuilder_ScaleWithDPI_set(HandleRef p0, bool p1) => Engine.Set(p0, "ScaleWithDPI", p1);
        internal static void BillboardStyleBuilder_SetAttachAnchorPoint(HandleRef p0, float p1, float p2) => Engine.Obj(p0).Set("AttachAnchorPointX", p1).Set("AttachAnchorPointY", p2);
        internal static string BillboardStyleBuilder_SwigGetClassNameBillboardStyleBuilder(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr BillboardStyleBuilder_SwigGetDirectorObjectBillboardStyleBuilder(HandleRef p0) => Engine.Director(p0);
        internal static long BillboardStyleBuilder_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static float BillboardStyleBuilder_VerticalOffset_get(HandleRef p0) => Engine.Get<float>(p0, "VerticalOffset");
        internal static void BillboardStyleBuilder_VerticalOffset_set(HandleRef p0, float p1) => Engine.Set(p0, "VerticalOffset", p1);
        internal static void delete_BillboardStyleBuilder(HandleRef p0) => Engine.Free(p0);
    }
}

namespace Zenbeto.Styles {
    internal class MarkerStyleBuilderModulePINVOKE : SwigModule {
        /// <summary>
        /// The anchor is stored only: a tap is tested against a box centred on the element's
        /// geometry point, not on the marker image where the SDK places it by this anchor.
        /// </summary>
        internal static float MarkerStyleBuilder_AnchorPointX_get(HandleRef p0) => Engine.Get<float>(p0, "AnchorPointX");
        internal static void MarkerStyleBuilder_AnchorPointX_set(HandleRef p0, float p1) => Engine.Set(p0, "AnchorPointX", p1);
        internal static float MarkerStyleBuilder_AnchorPointY_get(HandleRef p0) => Engine.Get<float>(p0, "AnchorPointY");
        internal static void MarkerStyleBuilder_AnchorPointY_set(HandleRef p0, float p1) => Engine.Set(p0, "AnchorPointY", p1);
        internal static IntPtr MarkerStyleBuilder_Bitmap_get(HandleRef p0) => Engine.Get<IntPtr>(p0, "Bitmap");
        internal static void MarkerStyleBuilder_Bitmap_set(HandleRef p0, HandleRef p1) => Engine.Set(p0, "Bitmap", p1);
        internal static IntPtr MarkerStyleBuilder_BuildStyle(HandleRef p0) => Engine.New(Engine.Obj(p0).Copy("MarkerStyle"));
        /// <summary>
        /// ClickSize is stored only: MapViewNative.Click always tests a fixed box of 40 px each way
        /// around the point, whatever this size or the marker Size, where the SDK's hit area
        /// follows the click size.
        /// </summary>
        internal static float MarkerStyleBuilder_ClickSize_get(HandleRef p0) => Engine.Get<float>(p0, "ClickSize");
        internal static void MarkerStyleBuilder_ClickSize_set(HandleRef p0, float p1) => Engine.Set(p0, "ClickSize", p1);
        internal static int MarkerStyleBuilder_OrientationMode_get(HandleRef p0) => Engine.Get<int>(p0, "OrientationMode");
        internal static void MarkerStyleBuilder_OrientationMode_set(HandleRef p0, int p1) => Engine.Set(p0, "OrientationMode", p1);
        internal static IntPtr MarkerStyleBuilder_SWIGSmartPtrUpcast(IntPtr p0) => Engine.Dup(p0);
        internal static int MarkerStyleBuilder_ScalingMode_get(HandleRef p0) => Engine.Get<int>(p0, "ScalingMode");
        internal static void MarkerStyleBuilder_ScalingMode_set(HandleRef p0, int p1) => Engine.Set(p0, "ScalingMode", p1);
        internal static void MarkerStyleBuilder_SetAnchorPoint(HandleRef p0, float p1, float p2) => Engine.Obj(p0).Set("AnchorPointX", p1).Set("AnchorPointY", p2);
        internal static float MarkerStyleBuilder_Size_get(HandleRef p0) => Engine.Get<float>(p0, "Size");
        internal static void MarkerStyleBuilder_Size_set(HandleRef p0, float p1) => Engine.Set(p0, "Size", p1);
        internal static string MarkerStyleBuilder_SwigGetClassNameMarkerStyleBuilder(HandleRef p0) => Engine.ClassName(p0);
        internal static IntPtr MarkerStyleBuilder_SwigGetDirectorObjectMarkerStyleBuilder(HandleRef p0) => Engine.Director(p0);
        internal static long MarkerStyleBuilder_SwigGetRawPtr(HandleRef p0) => Engine.Raw(p0);
        internal static void delete_MarkerStyleBuilder(HandleRef p0) => Engine.Free(p0);
        internal static IntPtr new_MarkerStyleBuilder() => Engine.New("MarkerStyleBuilder");
    }
}

namespace Zenbeto.Ui {
    internal class BaseMapViewModulePINVOKE : SwigModule {
        private static MapViewNative V(HandleRef h) => Engine.Obj<MapViewNative>(h);

        /// <summary>
        /// No tasks or caches exist here, so these three calls have nothing to cancel or clear.
        /// </summary>
        internal static void BaseMapView_CancelAllTasks(HandleRef p0) { }
        internal static void BaseMapView_ClearAllCaches(HandleRef p0) { }
        internal static void BaseMapView_ClearPreloadingCaches(HandleRef p0) { }
        internal static IntPtr BaseMapView_GetFocusPos(HandleRef p0) => throw Engine.Unreached("read the focus position");
        internal static IntPtr BaseMapView_GetLayers(HandleRef p0) => Engine.New(V(p0).Layers);
        /// <summary>
        /// MapViewNative's input sends nothing to this listener, because taps go only to a layer's
        /// vector element listener. The SDK reports map clicks and moves to it.
        /// </summary>
        internal static IntPtr BaseMapView_GetMapEventListener(HandleRef p0) => Engine.Get<IntPtr>(p0, "MapEventListener");
        internal static IntPtr BaseMapView_GetMapRenderer(HandleRef p0) => throw Engine.Unreached("have a renderer object");
        internal static IntPtr BaseMapView_GetOptions(HandleRef p0) => Engine.New(V(p0).Options);
        internal static IntPtr BaseMapView_GetRedrawRequestListener(HandleRef p0) => Engine.Get<IntPtr>(p0, "RedrawRequestListener");
        internal static float BaseMapView_GetRotation(HandleRef p0) => V(p0).Rotation;
        internal static string BaseMapView_GetSDKVersion() => throw Engine.Unreached("have a version");
        internal static float BaseMapView_GetTilt(HandleRef p0) => V(p0).TiltAngle;
        internal static float BaseMapView_GetZoom(HandleRef p0) => V(p0).ZoomLevel;
        internal static IntPtr BaseMapView_MapToScreen(HandleRef p0, HandleRef p1) => throw Engine.Unreached("convert positions for the app");
        /// <summary>
        /// The duration p4 is ignored, so the camera lands at once, where the SDK animates over it.
        /// The fit also sets rotation to 0 and tilt to 90. An empty box, such as the Extent of a
        /// source with no elements, whose minimum is +infinity and maximum -infinity, leaves the
        /// camera where it was.
        /// </summary>
        internal static void BaseMapView_MoveToFitBounds__SWIG_0(HandleRef p0, HandleRef p1, HandleRef p2, bool p3, float p4) => V(p0).Fit(Engine.Obj(p1), Engine.Obj(p2), p3);
        internal static void BaseMapView_MoveToFitBounds__SWIG_1(HandleRef p0, HandleRef p1, HandleRef p2, bool p3, bool p4, bool p5, float p6) => throw Engine.Unreached("fit bounds keeping rotation or tilt");
        /// <summary>
        /// Draws nothing, so the surface shows no map; the SDK's view renders a frame here.
        /// </summary>
        internal static void BaseMapView_OnDrawFrame(HandleRef p0) { }
        /// <summary>
        /// Only the first pointer's position reaches the engine. p4 and p5, the second pointer, are
        /// dropped, so two-finger zoom, rotate and tilt gestures do nothing, unlike in the SDK.
        /// </summary>
        internal static void BaseMapView_OnInputEvent(HandleRef p0, int p1, float p2, float p3, float p4, float p5) => V(p0).Input(p1, p2, p3);
        internal static void BaseMapView_OnSurfaceChanged(HandleRef p0, int p1, int p2) => V(p0).Resize(p1, p2);
        /// <summary>
        /// No graphics resources exist to create or release, so surface creation and destruction do
        /// nothing here.
        /// </summary>
        internal static void BaseMapView_OnSurfaceCreated(HandleRef p0) { }
        internal static void BaseMapView_OnSurfaceDestroyed(HandleRef p0) { }
        internal static void BaseMapView_OnWheelEvent(HandleRef p0, int p1, float p2, float p3) => throw Engine.Unreached("zoom around a point");
        internal static void BaseMapView_Pan(HandleRef p0, HandleRef p1, float p2) => throw Engine.Unreached("pan by a vector");
        internal static bool BaseMapView_RegisterLicense(string p0, HandleRef p1) => MapViewNative.RegisterLicense(p0);
        internal static void BaseMapView_Rotate__SWIG_0(HandleRef p0, float p1, float p2) => throw Engine.Unreached("rotate by an angle");
        internal static void BaseMapView_Rotate__SWIG_1(HandleRef p0, float p1, HandleRef p2, float p3) => throw Engine.Unreached("rotate around a point");
        internal static IntPtr BaseMapView_ScreenToMap(HandleRef p0, HandleRef p1) => throw Engine.Unreached("convert positions for the app");
        internal static void BaseMapView_SetFocusPos(HandleRef p0, HandleRef p1, float p2) => throw Engine.Unreached("move the focus position");
        internal static void BaseMapView_SetMapEventListener(HandleRef p0, HandleRef p1) => Engine.Set(p0, "MapEventListener", p1);
        internal static void BaseMapView_SetRedrawRequestListener(HandleRef p0, HandleRef p1) => Engine.Set(p0, "RedrawRequestListener", p1);
        /// <summary>
        /// The duration p2 is ignored and the angle applies at once. IEEERemainder brings it into
        /// -180..180, so 270 is stored and read back as -90.
        /// </summary>
        internal static void BaseMapView_SetRotation__SWIG_0(HandleRef p0, float p1, float p2) => V(p0).SetRotation(p1);
        internal static void BaseMapView_SetRotation__SWIG_1(HandleRef p0, float p1, HandleRef p2, float p3) => throw Engine.Unreached("rotate around a point");
        /// <summary>
        /// The duration p2 is ignored. Tilt is clamped to TiltRange, which is 30 to 90 unless the
        /// app set another range, so 10 becomes 30.
        /// </summary>
        internal static void BaseMapView_SetTilt(HandleRef p0, float p1, float p2) => V(p0).SetTilt(p1);
        /// <summary>
        /// The duration p2 is ignored. Zoom is clamped to ZoomRange, 0 to 24 by default, so 25
        /// becomes 24.
        /// </summary>
        internal static void BaseMapView_SetZoom__SWIG_0(HandleRef p0, float p1, float p2) => V(p0).SetZoom(p1);
        internal static void BaseMapView_SetZoom__SWIG_1(HandleRef p0, float p1, HandleRef p2, float p3) => throw Engine.Unreached("zoom around a point");
        internal static void BaseMapView_Tilt(HandleRef p0, float p1, float p2) => throw Engine.Unreached("tilt by a step");
        internal static void BaseMapView_Zoom__SWIG_0(HandleRef p0, float p1, float p2) => throw Engine.Unreached("zoom by a step");
        internal static void BaseMapView_Zoom__SWIG_1(HandleRef p0, float p1, HandleRef p2, float p3) => throw Engine.Unreached("zoom around a point");
        internal static void delete_BaseMapView(HandleRef p0) => Engine.Free(p0);
        internal static IntPtr new_BaseMapView() => Engine.New(new MapViewNative());
    }
}
