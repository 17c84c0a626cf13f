/*
 * Wraps a native options object behind a HandleRef and exposes its settings as .NET properties.
 * Every accessor calls the matching OptionsModulePINVOKE entry point with the stored handle, then
 * checks SWIGPendingException and rethrows any exception the native call recorded, so a native
 * error surfaces on the same property access. Getters that return object types turn a zero pointer
 * into null and otherwise build a new wrapper that owns that pointer. Lifetime hangs on
 * swigCMemOwnBase: Dispose, or the finalizer if Dispose never ran, deletes the native object only
 * when this wrapper owns it, then zeroes the handle so later calls skip deletion.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenbeto.Components {
public class Options : IDisposable {
  /// <summary>
  /// Pairs the native pointer with this wrapper. Passing a HandleRef to a P/Invoke call keeps the
  /// wrapper from being collected, and so finalized, until that call returns. Dispose resets it to
  /// a zero handle.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper is responsible for deleting the native object. Only Dispose reads it
  /// and clears it.
  /// </summary>
  private bool swigCMemOwnBase;

  /// <summary>
  /// Only code inside the assembly can wrap an existing pointer. cMemoryOwn decides what Dispose
  /// does: pass false when the native object is freed elsewhere, so Dispose only drops the handle.
  /// </summary>
  internal Options(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Yields the handle to pass to native calls. A null wrapper maps to a zero handle, so native
  /// code receives a null pointer instead of the access failing with NullReferenceException.
  /// </summary>
  internal static HandleRef getCPtr(Options obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose never ran, because Dispose suppresses finalization. It reuses the same
  /// path, so an owned native object is still freed.
  /// </summary>
  ~Options() {
    Dispose();
  }

  /// <summary>
  /// Repeated calls are harmless. On the first call with an owned pointer, the flag is cleared, the
  /// native object is deleted and the handle is zeroed. A second call sees the zero handle and goes
  /// straight to SuppressFinalize. A non-owning wrapper only zeroes its handle. The method is
  /// virtual, so a subclass can release more state.
  /// </summary>
  public virtual void Dispose() {
    // Serialises concurrent Dispose calls, so checking and clearing the handle happen as one step.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          // Cleared before the delete call, so the native object is deleted at most once even if
          // Dispose is entered again.
          swigCMemOwnBase = false;
          OptionsModulePINVOKE.delete_Options(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Called on every path, including for a wrapper that never held a pointer, so the finalizer
      // never repeats work already done.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Routes through the private helpers below, which add the pending-exception check and wrap the
  /// returned pointer.
  /// </summary>
  public Zenbeto.Projections.Projection BaseProjection {
    set {
      setBaseProjectionInternal(value);
    } 
    get {
      return getBaseProjectionInternal();
    } 
  }

  /// <summary>
  /// Identity is the native pointer, not the wrapper: two Options instances wrapping the same
  /// native object compare equal. Each comparison makes one native call per side.
  /// </summary>
  public override bool Equals(object obj) {
    return (obj is Options) && (((Options)obj).SwigGetRawPtr() == SwigGetRawPtr());
  }

  /// <summary>
  /// Keeps the low 32 bits of the pointer in the default unchecked context. For example, a raw
  /// value of 4294967312 (0x100000010) hashes to 16. Equal pointers still hash equally, which
  /// matches Equals.
  /// </summary>
  public override int GetHashCode() {
    return (int) SwigGetRawPtr();
  }

  /// <summary>
  /// Checks the pending exception before wrapping, so no wrapper is made when the call failed. A
  /// zero pointer means no projection and gives null. Otherwise the Projection factory builds the
  /// wrapper with ownership set to true.
  /// </summary>
  private Zenbeto.Projections.Projection getBaseProjectionInternal() {
    IntPtr tmp = OptionsModulePINVOKE.Options_getBaseProjectionInternal(swigCPtr);
    // Native code sets Pending during the call. Checking right after the call turns it into a
    // managed exception before the result is used.
    if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    return (tmp == IntPtr.Zero) ? null : Zenbeto.Projections.Projection.SwigCreatePolymorphicInstanceProjection(tmp, true);
  }

  private void setBaseProjectionInternal(Zenbeto.Projections.Projection baseProjection) {
    // Only the projection's handle is passed; this class keeps no reference to the wrapper. Later
    // reads build a new wrapper rather than returning the one that was set.
    OptionsModulePINVOKE.Options_setBaseProjectionInternal(swigCPtr, Zenbeto.Projections.Projection.getCPtr(baseProjection));
    if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns the native object's address as a long. Equals and GetHashCode are built on it.
  /// </summary>
  public long SwigGetRawPtr() {
    long ret = OptionsModulePINVOKE.Options_SwigGetRawPtr(swigCPtr);
    if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The integer passes straight through and this setter does no range check. Only a failure that
  /// the native side records reaches the caller, as an exception from the check below.
  /// </summary>
  public int FieldOfViewY {
    set {
      OptionsModulePINVOKE.Options_FieldOfViewY_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = OptionsModulePINVOKE.Options_FieldOfViewY_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Each boolean property from here on follows the same two steps: the native call, then a rethrow
  /// of any recorded exception. Reading a value always queries the native object, since nothing is
  /// cached in this class.
  /// </summary>
  public bool KineticZoom {
    set {
      OptionsModulePINVOKE.Options_KineticZoom_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_KineticZoom_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool Rotatable {
    set {
      OptionsModulePINVOKE.Options_Rotatable_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_Rotatable_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool UserInput {
    set {
      OptionsModulePINVOKE.Options_UserInput_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_UserInput_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool ClickTypeDetection {
    set {
      OptionsModulePINVOKE.Options_ClickTypeDetection_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_ClickTypeDetection_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool KineticPan {
    set {
      OptionsModulePINVOKE.Options_KineticPan_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_KineticPan_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool KineticRotation {
    set {
      OptionsModulePINVOKE.Options_KineticRotation_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_KineticRotation_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool SeamlessPanning {
    set {
      OptionsModulePINVOKE.Options_SeamlessPanning_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_SeamlessPanning_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool TiltGestureReversed {
    set {
      OptionsModulePINVOKE.Options_TiltGestureReversed_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_TiltGestureReversed_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool ZoomGestures {
    set {
      OptionsModulePINVOKE.Options_ZoomGestures_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = OptionsModulePINVOKE.Options_ZoomGestures_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Each read returns a new wrapper that owns its pointer, so two reads never return the same
  /// MapRange instance.
  /// </summary>
  public Zenbeto.Core.MapRange ZoomRange {
    set {
      OptionsModulePINVOKE.Options_ZoomRange_set(swigCPtr, Zenbeto.Core.MapRange.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_ZoomRange_get(swigCPtr);
      // The wrapper is created before the pending check. If the native call recorded an exception,
      // the new owning wrapper is discarded without being returned.
      Zenbeto.Core.MapRange ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Core.MapRange(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Zenbeto.Core.MapRange TiltRange {
    set {
      OptionsModulePINVOKE.Options_TiltRange_set(swigCPtr, Zenbeto.Core.MapRange.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_TiltRange_get(swigCPtr);
      Zenbeto.Core.MapRange ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Core.MapRange(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same shape as ZoomRange: the setter passes the value's handle, and the getter reads a zero
  /// pointer as null and anything else as a new owning MapBounds.
  /// </summary>
  public Zenbeto.Core.MapBounds PanBounds {
    set {
      OptionsModulePINVOKE.Options_PanBounds_set(swigCPtr, Zenbeto.Core.MapBounds.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_PanBounds_get(swigCPtr);
      Zenbeto.Core.MapBounds ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Core.MapBounds(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The offset is exchanged as a ScreenPos handle. The getter wraps the returned pointer with
  /// ownership set to true.
  /// </summary>
  public Zenbeto.Core.ScreenPos FocusPointOffset {
    set {
      OptionsModulePINVOKE.Options_FocusPointOffset_set(swigCPtr, Zenbeto.Core.ScreenPos.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_FocusPointOffset_get(swigCPtr);
      Zenbeto.Core.ScreenPos ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Core.ScreenPos(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Like the other object-valued getters, a zero pointer reads back as null, so callers should
  /// null-check the result before using it.
  /// </summary>
  public Zenbeto.Graphics.Color AmbientLightColor {
    set {
      OptionsModulePINVOKE.Options_AmbientLightColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_AmbientLightColor_get(swigCPtr);
      Zenbeto.Graphics.Color ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Zenbeto.Graphics.Color MainLightColor {
    set {
      OptionsModulePINVOKE.Options_MainLightColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_MainLightColor_get(swigCPtr);
      Zenbeto.Graphics.Color ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Zenbeto.Core.MapVec MainLightDirection {
    set {
      OptionsModulePINVOKE.Options_MainLightDirection_set(swigCPtr, Zenbeto.Core.MapVec.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_MainLightDirection_get(swigCPtr);
      Zenbeto.Core.MapVec ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Core.MapVec(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The enum crosses the boundary as its int value. The cast back does no validation, so a native
  /// value with no matching ProjectionMode member comes back as an unnamed enum value rather than
  /// an error.
  /// </summary>
  public Zenbeto.Components.ProjectionMode ProjectionMode {
    set {
      OptionsModulePINVOKE.Options_ProjectionMode_set(swigCPtr, (int)value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      ProjectionMode ret = (ProjectionMode)OptionsModulePINVOKE.Options_ProjectionMode_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same int round trip as ProjectionMode, so a value such as (PanningMode)99 is forwarded to
  /// native code unchecked.
  /// </summary>
  public Zenbeto.Components.PanningMode PanningMode {
    set {
      OptionsModulePINVOKE.Options_PanningMode_set(swigCPtr, (int)value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      PanningMode ret = (PanningMode)OptionsModulePINVOKE.Options_PanningMode_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The cast in both directions follows the same rule, so whether a given integer is accepted is
  /// decided only on the native side.
  /// </summary>
  public Zenbeto.Components.PivotMode PivotMode {
    set {
      OptionsModulePINVOKE.Options_PivotMode_set(swigCPtr, (int)value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      PivotMode ret = (PivotMode)OptionsModulePINVOKE.Options_PivotMode_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Zenbeto.Graphics.Color ClearColor {
    set {
      OptionsModulePINVOKE.Options_ClearColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_ClearColor_get(swigCPtr);
      Zenbeto.Graphics.Color ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The setter sends only the bitmap's handle. The getter never hands back the Bitmap instance
  /// that was set, but a new owning wrapper around whatever pointer native code returns.
  /// </summary>
  public Zenbeto.Graphics.Bitmap BackgroundBitmap {
    set {
      OptionsModulePINVOKE.Options_BackgroundBitmap_set(swigCPtr, Zenbeto.Graphics.Bitmap.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_BackgroundBitmap_get(swigCPtr);
      Zenbeto.Graphics.Bitmap ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Graphics.Bitmap(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Zenbeto.Graphics.Bitmap SkyBitmap {
    set {
      OptionsModulePINVOKE.Options_SkyBitmap_set(swigCPtr, Zenbeto.Graphics.Bitmap.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_SkyBitmap_get(swigCPtr);
      Zenbeto.Graphics.Bitmap ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Graphics.Bitmap(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Pool sizes are plain ints. Zero or negative values reach native code unchanged, and any
  /// rejection surfaces only through the pending-exception check.
  /// </summary>
  public int EnvelopeThreadPoolSize {
    set {
      OptionsModulePINVOKE.Options_EnvelopeThreadPoolSize_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = OptionsModulePINVOKE.Options_EnvelopeThreadPoolSize_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public int TileThreadPoolSize {
    set {
      OptionsModulePINVOKE.Options_TileThreadPoolSize_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = OptionsModulePINVOKE.Options_TileThreadPoolSize_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public int TileDrawSize {
    set {
      OptionsModulePINVOKE.Options_TileDrawSize_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = OptionsModulePINVOKE.Options_TileDrawSize_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The float is passed by value through the P/Invoke call. NaN and infinity are not filtered
  /// here.
  /// </summary>
  public float DPI {
    set {
      OptionsModulePINVOKE.Options_DPI_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      float ret = OptionsModulePINVOKE.Options_DPI_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Read back from native code on every access, so the getter shows any adjustment native code
  /// made to the stored value.
  /// </summary>
  public float DrawDistance {
    set {
      OptionsModulePINVOKE.Options_DrawDistance_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      float ret = OptionsModulePINVOKE.Options_DrawDistance_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// A zero pointer reads back as null, so a caller can test for a missing watermark bitmap with a
  /// null check.
  /// </summary>
  public Zenbeto.Graphics.Bitmap WatermarkBitmap {
    set {
      OptionsModulePINVOKE.Options_WatermarkBitmap_set(swigCPtr, Zenbeto.Graphics.Bitmap.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_WatermarkBitmap_get(swigCPtr);
      Zenbeto.Graphics.Bitmap ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Graphics.Bitmap(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Alignment values are forwarded as given; this class assigns them no range or unit.
  /// </summary>
  public float WatermarkAlignmentX {
    set {
      OptionsModulePINVOKE.Options_WatermarkAlignmentX_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      float ret = OptionsModulePINVOKE.Options_WatermarkAlignmentX_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public float WatermarkAlignmentY {
    set {
      OptionsModulePINVOKE.Options_WatermarkAlignmentY_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      float ret = OptionsModulePINVOKE.Options_WatermarkAlignmentY_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The scale is forwarded as given. Zero or negative values are not rejected in this class.
  /// </summary>
  public float WatermarkScale {
    set {
      OptionsModulePINVOKE.Options_WatermarkScale_set(swigCPtr, value);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      float ret = OptionsModulePINVOKE.Options_WatermarkScale_get(swigCPtr);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Padding uses the same ScreenPos wrapping as FocusPointOffset, and each read builds a new
  /// owning ScreenPos.
  /// </summary>
  public Zenbeto.Core.ScreenPos WatermarkPadding {
    set {
      OptionsModulePINVOKE.Options_WatermarkPadding_set(swigCPtr, Zenbeto.Core.ScreenPos.getCPtr(value));
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = OptionsModulePINVOKE.Options_WatermarkPadding_get(swigCPtr);
      Zenbeto.Core.ScreenPos ret = (tmp == IntPtr.Zero) ? null : new Zenbeto.Core.ScreenPos(tmp, true);
      if (OptionsModulePINVOKE.SWIGPendingException.Pending) throw OptionsModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }
}
}
