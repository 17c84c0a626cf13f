/*
 * Wraps a native map view object behind a managed class, forwarding every call through
 * BaseMapViewModulePINVOKE with the handle held in swigCPtr. A public constructor creates and owns
 * a new native view, while the internal one wraps an existing pointer with a caller-chosen
 * ownership flag. Instance methods fall into surface lifecycle and input forwarding, camera moves
 * with a duration, getters and setters for listeners and components, screen/map coordinate
 * conversion, and cache or task control. Calls that pass a wrapper object afterwards check a
 * static pending-exception slot and rethrow whatever the native side left there.
 */
namespace Zenbeto.Ui {

using System;
using System.Runtime.InteropServices;

public class BaseMapView : global::System.IDisposable {
  /// <summary>
  /// Native handle passed as the first argument of every instance call; Dispose replaces it with a
  /// zero handle, and later calls then pass that zero handle on.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// When true, Dispose deletes the native object; it is cleared before deletion so the delete
  /// happens at most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wrapping the pointer in a HandleRef tied to this wrapper keeps the wrapper from being
  /// collected while a P/Invoke call using the handle is still running.
  /// </summary>
  internal BaseMapView(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so passing null to a setter sends a null native pointer
  /// instead of throwing in managed code.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(BaseMapView obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Lets an owned native object be released even when the caller never calls Dispose.
  /// </summary>
  ~BaseMapView() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock makes Dispose from user code and from the finalizer run one at a time on this
    // instance.
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          // Cleared before the delete call, so a second Dispose finds the flag false and skips
          // deletion.
          swigCMemOwn = false;
          BaseMapViewModulePINVOKE.delete_BaseMapView(swigCPtr);
        }
        // Reset even for a non-owning wrapper, so a repeated Dispose skips the whole block.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      // Once cleanup has run there is nothing left for the finalizer to do.
      global::System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Static, so it needs no view instance; the native result is held until the pending-exception
  /// check passes, and only then returned.
  /// </summary>
  public static bool RegisterLicense(string licenseKey, Zenbeto.Components.LicenseManagerListener listener) {
    bool ret = BaseMapViewModulePINVOKE.BaseMapView_RegisterLicense(licenseKey, Zenbeto.Components.LicenseManagerListener.getCPtr(listener));
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static string GetSDKVersion() {
    string ret = BaseMapViewModulePINVOKE.BaseMapView_GetSDKVersion();
    return ret;
  }

  /// <summary>
  /// Creates a fresh native view and passes true, so this wrapper owns it and deletes it on
  /// Dispose.
  /// </summary>
  public BaseMapView() : this(BaseMapViewModulePINVOKE.new_BaseMapView(), true) {
  }

  /// <summary>
  /// The surface lifecycle methods forward straight to native code with no argument checks and no
  /// pending-exception check.
  /// </summary>
  public void OnSurfaceCreated() {
    BaseMapViewModulePINVOKE.BaseMapView_OnSurfaceCreated(swigCPtr);
  }

  public void OnSurfaceChanged(int width, int height) {
    BaseMapViewModulePINVOKE.BaseMapView_OnSurfaceChanged(swigCPtr, width, height);
  }

  public void OnDrawFrame() {
    BaseMapViewModulePINVOKE.BaseMapView_OnDrawFrame(swigCPtr);
  }

  public void OnSurfaceDestroyed() {
    BaseMapViewModulePINVOKE.BaseMapView_OnSurfaceDestroyed(swigCPtr);
  }

  /// <summary>
  /// The integer code and both coordinate pairs are passed through unchanged.
  /// </summary>
  public void OnInputEvent(int arg0, float x1, float y1, float x2, float y2) {
    BaseMapViewModulePINVOKE.BaseMapView_OnInputEvent(swigCPtr, arg0, x1, y1, x2, y2);
  }

  public void OnWheelEvent(int delta, float x, float y) {
    BaseMapViewModulePINVOKE.BaseMapView_OnWheelEvent(swigCPtr, delta, x, y);
  }

  public Zenbeto.Components.Layers GetLayers() {
    global::System.IntPtr cPtr = BaseMapViewModulePINVOKE.BaseMapView_GetLayers(swigCPtr);
    // A zero pointer yields null; otherwise the new wrapper is created with ownership true, so
    // disposing it runs its own release path.
    Zenbeto.Components.Layers ret = (cPtr == global::System.IntPtr.Zero) ? null : new Zenbeto.Components.Layers(cPtr, true);
    return ret;
  }

  public Zenbeto.Components.Options GetOptions() {
    global::System.IntPtr cPtr = BaseMapViewModulePINVOKE.BaseMapView_GetOptions(swigCPtr);
    Zenbeto.Components.Options ret = (cPtr == global::System.IntPtr.Zero) ? null : new Zenbeto.Components.Options(cPtr, true);
    return ret;
  }

  public Zenbeto.Renderers.MapRenderer GetMapRenderer() {
    global::System.IntPtr cPtr = BaseMapViewModulePINVOKE.BaseMapView_GetMapRenderer(swigCPtr);
    Zenbeto.Renderers.MapRenderer ret = (cPtr == global::System.IntPtr.Zero) ? null : new Zenbeto.Renderers.MapRenderer(cPtr, true);
    return ret;
  }

  public Zenbeto.Core.MapPos GetFocusPos() {
    // Unlike the other getters there is no zero-pointer test: a wrapper is always built, with
    // ownership true.
    Zenbeto.Core.MapPos ret = new Zenbeto.Core.MapPos(BaseMapViewModulePINVOKE.BaseMapView_GetFocusPos(swigCPtr), true);
    return ret;
  }

  public float GetRotation() {
    float ret = BaseMapViewModulePINVOKE.BaseMapView_GetRotation(swigCPtr);
    return ret;
  }

  public float GetTilt() {
    float ret = BaseMapViewModulePINVOKE.BaseMapView_GetTilt(swigCPtr);
    return ret;
  }

  public float GetZoom() {
    float ret = BaseMapViewModulePINVOKE.BaseMapView_GetZoom(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The delta and duration go to native code as given; the exception check runs only after the
  /// call has returned.
  /// </summary>
  public void Pan(Zenbeto.Core.MapVec deltaPos, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_Pan(swigCPtr, Zenbeto.Core.MapVec.getCPtr(deltaPos), durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetFocusPos(Zenbeto.Core.MapPos pos, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_SetFocusPos(swigCPtr, Zenbeto.Core.MapPos.getCPtr(pos), durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Rotate(float deltaAngle, float durationSeconds) {
    // This overload, with no target position, skips the pending-exception check, as do Tilt,
    // SetTilt and the matching Zoom and SetZoom overloads.
    BaseMapViewModulePINVOKE.BaseMapView_Rotate__SWIG_0(swigCPtr, deltaAngle, durationSeconds);
  }

  /// <summary>
  /// Same as the plain Rotate but passes a target position, and therefore checks for a pending
  /// exception.
  /// </summary>
  public void Rotate(float deltaAngle, Zenbeto.Core.MapPos targetPos, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_Rotate__SWIG_1(swigCPtr, deltaAngle, Zenbeto.Core.MapPos.getCPtr(targetPos), durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetRotation(float angle, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_SetRotation__SWIG_0(swigCPtr, angle, durationSeconds);
  }

  public void SetRotation(float angle, Zenbeto.Core.MapPos targetPos, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_SetRotation__SWIG_1(swigCPtr, angle, Zenbeto.Core.MapPos.getCPtr(targetPos), durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Tilt(float deltaTilt, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_Tilt(swigCPtr, deltaTilt, durationSeconds);
  }

  public void SetTilt(float tilt, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_SetTilt(swigCPtr, tilt, durationSeconds);
  }

  public void Zoom(float deltaZoom, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_Zoom__SWIG_0(swigCPtr, deltaZoom, durationSeconds);
  }

  public void Zoom(float deltaZoom, Zenbeto.Core.MapPos targetPos, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_Zoom__SWIG_1(swigCPtr, deltaZoom, Zenbeto.Core.MapPos.getCPtr(targetPos), durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetZoom(float zoom, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_SetZoom__SWIG_0(swigCPtr, zoom, durationSeconds);
  }

  public void SetZoom(float zoom, Zenbeto.Core.MapPos targetPos, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_SetZoom__SWIG_1(swigCPtr, zoom, Zenbeto.Core.MapPos.getCPtr(targetPos), durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The six-argument overload below adds resetRotation and resetTilt; this one omits them and
  /// calls a separate native entry point.
  /// </summary>
  public void MoveToFitBounds(Zenbeto.Core.MapBounds mapBounds, Zenbeto.Core.ScreenBounds screenBounds, bool integerZoom, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_MoveToFitBounds__SWIG_0(swigCPtr, Zenbeto.Core.MapBounds.getCPtr(mapBounds), Zenbeto.Core.ScreenBounds.getCPtr(screenBounds), integerZoom, durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void MoveToFitBounds(Zenbeto.Core.MapBounds mapBounds, Zenbeto.Core.ScreenBounds screenBounds, bool integerZoom, bool resetRotation, bool resetTilt, float durationSeconds) {
    BaseMapViewModulePINVOKE.BaseMapView_MoveToFitBounds__SWIG_1(swigCPtr, Zenbeto.Core.MapBounds.getCPtr(mapBounds), Zenbeto.Core.ScreenBounds.getCPtr(screenBounds), integerZoom, resetRotation, resetTilt, durationSeconds);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public MapEventListener GetMapEventListener() {
    global::System.IntPtr cPtr = BaseMapViewModulePINVOKE.BaseMapView_GetMapEventListener(swigCPtr);
    // A non-zero pointer goes through the polymorphic factory rather than a direct constructor,
    // with ownership true.
    MapEventListener ret = (cPtr == global::System.IntPtr.Zero) ? null : MapEventListener.SwigCreatePolymorphicInstanceMapEventListener(cPtr, true);
    return ret;
  }

  public void SetMapEventListener(MapEventListener mapEventListener) {
    // A null listener becomes a zero handle through getCPtr.
    BaseMapViewModulePINVOKE.BaseMapView_SetMapEventListener(swigCPtr, MapEventListener.getCPtr(mapEventListener));
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public Zenbeto.Renderers.RedrawRequestListener GetRedrawRequestListener() {
    global::System.IntPtr cPtr = BaseMapViewModulePINVOKE.BaseMapView_GetRedrawRequestListener(swigCPtr);
    // Same pattern as GetMapEventListener: zero gives null, otherwise the polymorphic factory
    // builds an owning wrapper.
    Zenbeto.Renderers.RedrawRequestListener ret = (cPtr == global::System.IntPtr.Zero) ? null : Zenbeto.Renderers.RedrawRequestListener.SwigCreatePolymorphicInstanceRedrawRequestListener(cPtr, true);
    return ret;
  }

  public void SetRedrawRequestListener(Zenbeto.Renderers.RedrawRequestListener listener) {
    BaseMapViewModulePINVOKE.BaseMapView_SetRedrawRequestListener(swigCPtr, Zenbeto.Renderers.RedrawRequestListener.getCPtr(listener));
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public Zenbeto.Core.MapPos ScreenToMap(Zenbeto.Core.ScreenPos screenPos) {
    // The result wrapper is built before the exception check, so if an exception is pending the
    // new MapPos is dropped without being returned.
    Zenbeto.Core.MapPos ret = new Zenbeto.Core.MapPos(BaseMapViewModulePINVOKE.BaseMapView_ScreenToMap(swigCPtr, Zenbeto.Core.ScreenPos.getCPtr(screenPos)), true);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public Zenbeto.Core.ScreenPos MapToScreen(Zenbeto.Core.MapPos mapPos) {
    // Mirror of ScreenToMap: the ScreenPos wrapper exists before the pending check runs.
    Zenbeto.Core.ScreenPos ret = new Zenbeto.Core.ScreenPos(BaseMapViewModulePINVOKE.BaseMapView_MapToScreen(swigCPtr, Zenbeto.Core.MapPos.getCPtr(mapPos)), true);
    if (BaseMapViewModulePINVOKE.SWIGPendingException.Pending) throw BaseMapViewModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// CancelAllTasks and the two cache-clearing calls forward with only the handle and perform no
  /// exception check.
  /// </summary>
  public void CancelAllTasks() {
    BaseMapViewModulePINVOKE.BaseMapView_CancelAllTasks(swigCPtr);
  }

  public void ClearPreloadingCaches() {
    BaseMapViewModulePINVOKE.BaseMapView_ClearPreloadingCaches(swigCPtr);
  }

  public void ClearAllCaches() {
    BaseMapViewModulePINVOKE.BaseMapView_ClearAllCaches(swigCPtr);
  }

}
}
