/*
 * Wraps a native billboard style object through SWIG interop. It holds a handle to the native
 * pointer, reads each property through a native getter, and rethrows any exception the native side
 * left pending after each call. The native object is deleted only when this wrapper owns it, on
 * Dispose or finalization, and the base class gets its own upcast pointer.
 * SwigCreatePolymorphicInstanceBillboardStyle maps a native pointer back to a managed object: the
 * existing one when the native side holds a handle to it, otherwise a new instance of the class
 * the native side names.
 */
namespace Zenbeto.Styles {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

public class BillboardStyle : Style {
  /// <summary>
  /// HandleRef keeps this wrapper alive for the length of each native call; after Dispose it is
  /// zero.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Cleared before the native delete, so a second Dispose or the finalizer never deletes the same
  /// object again.
  /// </summary>
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The base receives the pointer from the upcast call and always owns it, whatever cMemoryOwn
  /// says for this wrapper.
  /// </summary>
  internal BillboardStyle(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BillboardStyleModulePINVOKE.BillboardStyle_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(BillboardStyle obj) {
    // A null wrapper becomes a zero handle, so native code receives a null pointer.
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~BillboardStyle() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serializes Dispose between a caller and the finalizer thread.
    lock(this) {
      // A zero handle means the wrapper was already disposed, and only the base is disposed again.
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if(swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          BillboardStyleModulePINVOKE.delete_BillboardStyle(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      // Stops the finalizer from calling Dispose again once disposal has run.
      global::System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public static BillboardStyle SwigCreatePolymorphicInstanceBillboardStyle(global::System.IntPtr cPtr, bool cMemoryOwn) {
    // A zero pointer gives null rather than a wrapper.
    if (cPtr == global::System.IntPtr.Zero) {
      return null;
    }
    global::System.Runtime.InteropServices.HandleRef swigRef = new global::System.Runtime.InteropServices.HandleRef(null, cPtr);
    global::System.IntPtr directorObjectPtr = BillboardStyleModulePINVOKE.BillboardStyle_SwigGetDirectorObjectBillboardStyle(swigRef);
    // A non-zero value is a GCHandle to an existing managed wrapper, which is returned so one
    // native object keeps one managed object.
    if (directorObjectPtr != global::System.IntPtr.Zero) {
      return (BillboardStyle)global::System.Runtime.InteropServices.GCHandle.FromIntPtr(directorObjectPtr).Target;
    }
      string className = BillboardStyleModulePINVOKE.BillboardStyle_SwigGetClassNameBillboardStyle(swigRef);
      BillboardStyle instance = null;
      try {
        // The native name is resolved only in this namespace, so "BillboardStyle" becomes
        // "Zenbeto.Styles.BillboardStyle". NonPublic is needed because the (IntPtr, bool)
        // constructors are internal. A missing type or a failed cast ends up as null.
        instance = (BillboardStyle)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.Styles." + className, false, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { cPtr, cMemoryOwn }, null, null);
      } catch (System.Exception) {
      }
      // The failure is only logged, so callers receive null for an unknown class.
      if (instance == null) {
        Zenbeto.Utils.Log.Error("Zenbeto: Could not instantiate class: " + className);
      }
      return instance;
  }

  public long SwigGetRawPtr() {
    long ret = BillboardStyleModulePINVOKE.BillboardStyle_SwigGetRawPtr(swigCPtr);
    // Each native call is followed by this check, so a native error surfaces here as a managed
    // exception.
    if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public string SwigGetClassNameBillboardStyle() {
    string ret = BillboardStyleModulePINVOKE.BillboardStyle_SwigGetClassNameBillboardStyle(swigCPtr);
    if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public global::System.IntPtr SwigGetDirectorObjectBillboardStyle() {
    global::System.IntPtr ret = BillboardStyleModulePINVOKE.BillboardStyle_SwigGetDirectorObjectBillboardStyle(swigCPtr);
    if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// These properties read the native value anew on every access; none of them has a setter.
  /// </summary>
  public bool ScaleWithDPI {
    get {
      bool ret = BillboardStyleModulePINVOKE.BillboardStyle_ScaleWithDPI_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public int PlacementPriority {
    get {
      int ret = BillboardStyleModulePINVOKE.BillboardStyle_PlacementPriority_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public bool CausesOverlap {
    get {
      bool ret = BillboardStyleModulePINVOKE.BillboardStyle_CausesOverlap_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public bool HideIfOverlapped {
    get {
      bool ret = BillboardStyleModulePINVOKE.BillboardStyle_HideIfOverlapped_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public float AttachAnchorPointX {
    get {
      float ret = BillboardStyleModulePINVOKE.BillboardStyle_AttachAnchorPointX_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public float AttachAnchorPointY {
    get {
      float ret = BillboardStyleModulePINVOKE.BillboardStyle_AttachAnchorPointY_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public float HorizontalOffset {
    get {
      float ret = BillboardStyleModulePINVOKE.BillboardStyle_HorizontalOffset_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public float VerticalOffset {
    get {
      float ret = BillboardStyleModulePINVOKE.BillboardStyle_VerticalOffset_get(swigCPtr);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public AnimationStyle AnimationStyle {
    get {
      global::System.IntPtr cPtr = BillboardStyleModulePINVOKE.BillboardStyle_AnimationStyle_get(swigCPtr);
      // The returned wrapper owns its native object and deletes it when disposed; a zero pointer
      // gives null.
      AnimationStyle ret = (cPtr == global::System.IntPtr.Zero) ? null : new AnimationStyle(cPtr, true);
      if (BillboardStyleModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

}

}
