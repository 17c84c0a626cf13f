/*
 * Wraps a native marker style builder in a managed class: each property and method passes the
 * native handle in swigCPtr to an interop call, then checks for a pending native exception.
 * Callers set Size, ClickSize, the orientation and scaling modes, the anchor point and Bitmap,
 * then call BuildStyle to get a MarkerStyle wrapper that owns its native object. Dispose deletes
 * the native object only when this wrapper owns it, then chains to the base class.
 * SwigCreatePolymorphicInstanceMarkerStyleBuilder turns a raw native pointer into a managed
 * wrapper, reusing an existing managed object when the native side has one.
 */
namespace Zenbeto.Styles {

using System;
using System.Runtime.InteropServices;

public class MarkerStyleBuilder : BillboardStyleBuilder {
  /// <summary>
  /// Handle to the native object as this derived type; Dispose sets it to zero, so interop calls
  /// made after disposal receive a null pointer.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object; Dispose clears it before deleting, so a
  /// second Dispose or the finalizer cannot delete twice.
  /// </summary>
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The base class gets the pointer converted to its own type and is always given ownership true,
  /// while this class's ownership follows cMemoryOwn.
  /// </summary>
  internal MarkerStyleBuilder(IntPtr cPtr, bool cMemoryOwn) : base(MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for null, so a missing builder reaches native calls as a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(MarkerStyleBuilder obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs cleanup when the caller never called Dispose; the zero-handle check in Dispose keeps this
  /// from freeing twice.
  /// </summary>
  ~MarkerStyleBuilder() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serializes concurrent Dispose calls on the same instance.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          MarkerStyleBuilderModulePINVOKE.delete_MarkerStyleBuilder(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // After the first cleanup the finalizer is suppressed, so it will not run Dispose again;
      // base.Dispose then releases the base class's handle.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }
  /// <summary>
  /// Resolves in order: a zero pointer gives null, a native object that reports a managed object
  /// returns that same instance, and otherwise a new wrapper is built from the native class name.
  /// </summary>
  public static MarkerStyleBuilder SwigCreatePolymorphicInstanceMarkerStyleBuilder(IntPtr cPtr, bool cMemoryOwn) {
    if (cPtr == IntPtr.Zero) {
      return null;
    }
    HandleRef ptr = new HandleRef(null, cPtr);
    // A nonzero result is a GCHandle pointer to an existing managed wrapper.
    IntPtr directorObjectPtr = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_SwigGetDirectorObjectMarkerStyleBuilder(ptr);
    if (directorObjectPtr != IntPtr.Zero) {
      return (MarkerStyleBuilder)(GCHandle.FromIntPtr(directorObjectPtr).Target);
    }
    String className = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_SwigGetClassNameMarkerStyleBuilder(ptr);
    MarkerStyleBuilder returnValue = null;
    try {
      // Builds the wrapper for the most derived native type, named in the Zenbeto.Styles
      // namespace. That class must have an (IntPtr, bool) constructor. Any failure is caught and
      // logged, and the method returns null.
      returnValue = (MarkerStyleBuilder)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.Styles." + className, false,System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,null, new object[]{cPtr, cMemoryOwn},null,null);
    } catch (Exception) {
    }
    // Logs failure and returns null rather than throwing.
    if (returnValue == null) {
      Zenbeto.Utils.Log.Error("Zenbeto: Could not instantiate class: " + className);
    }
    return returnValue;
  }

  /// <summary>
  /// Creates a new native builder and owns it, so Dispose deletes it.
  /// </summary>
  public MarkerStyleBuilder() : this(MarkerStyleBuilderModulePINVOKE.new_MarkerStyleBuilder(), true) {
  }

  /// <summary>
  /// Sets both anchor coordinates in one native call.
  /// </summary>
  public void SetAnchorPoint(float anchorPointX, float anchorPointY) {
    MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_SetAnchorPoint(swigCPtr, anchorPointX, anchorPointY);
    // Each interop call is followed by this check: an error raised in native code is stored as
    // pending and rethrown here as a managed exception.
    if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public MarkerStyle BuildStyle() {
    IntPtr cPtr = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_BuildStyle(swigCPtr);
    if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    // A zero pointer gives null; otherwise the MarkerStyle wrapper takes ownership true, so
    // disposing it frees the native style.
    return (cPtr == IntPtr.Zero) ? null : MarkerStyle.SwigCreatePolymorphicInstanceMarkerStyle(cPtr, true);
  }

  public long SwigGetRawPtr() {
    // The native address comes back as a 64-bit integer.
    long ret = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_SwigGetRawPtr(swigCPtr);
    if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public String SwigGetClassNameMarkerStyleBuilder() {
    // Reports the native object's class name, the same value the polymorphic factory uses to pick
    // a wrapper type.
    String ret = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_SwigGetClassNameMarkerStyleBuilder(swigCPtr);
    if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public IntPtr SwigGetDirectorObjectMarkerStyleBuilder() {
    // Zero when no managed object is attached to the native one.
    IntPtr ret = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_SwigGetDirectorObjectMarkerStyleBuilder(swigCPtr);
    if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public float Size { 
    get {
      // No validation happens in managed code; any float passes to the native builder.
      float ret = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_Size_get(swigCPtr);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_Size_set(swigCPtr, value);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public float ClickSize { 
    get {
      float ret = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_ClickSize_get(swigCPtr);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_ClickSize_set(swigCPtr, value);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public BillboardOrientation OrientationMode { 
    get {
      // The int from native code is cast without a check, so a value with no matching enum member
      // still becomes a BillboardOrientation.
      BillboardOrientation ret = (BillboardOrientation)MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_OrientationMode_get(swigCPtr);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // The enum travels to native code as its int value.
      MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_OrientationMode_set(swigCPtr, (int)value);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public BillboardScaling ScalingMode { 
    get {
      // Cast without a check, as with OrientationMode.
      BillboardScaling ret = (BillboardScaling)MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_ScalingMode_get(swigCPtr);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_ScalingMode_set(swigCPtr, (int)value);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public float AnchorPointX { 
    get {
      float ret = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_AnchorPointX_get(swigCPtr);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_AnchorPointX_set(swigCPtr, value);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public float AnchorPointY { 
    get {
      float ret = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_AnchorPointY_get(swigCPtr);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_AnchorPointY_set(swigCPtr, value);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public Zenbeto.Graphics.Bitmap Bitmap { 
    get {
      IntPtr cPtr = MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_Bitmap_get(swigCPtr);
      // Each get builds a new Bitmap wrapper that owns the returned pointer, so two gets give two
      // distinct wrapper objects; a zero pointer gives null.
      Zenbeto.Graphics.Bitmap ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Bitmap(cPtr, true);
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // Only the handle is passed; this builder keeps no reference to the managed Bitmap.
      MarkerStyleBuilderModulePINVOKE.MarkerStyleBuilder_Bitmap_set(swigCPtr, Zenbeto.Graphics.Bitmap.getCPtr(value));
      if (MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw MarkerStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
  }

}

}
