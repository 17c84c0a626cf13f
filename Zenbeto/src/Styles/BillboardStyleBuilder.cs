/*
 * Wraps a native billboard style builder in a managed class. Each public method and property
 * passes the stored handle to a matching entry point in BillboardStyleBuilderModulePINVOKE.
 * Afterwards it throws any exception the native call left pending. The constructor gives the base
 * class an upcast pointer and keeps its own handle for the derived object.
 * SwigCreatePolymorphicInstanceBillboardStyleBuilder turns a raw native pointer back into a
 * managed object: it reuses the object behind a director handle or builds the class that native
 * code names.
 */
namespace Zenbeto.Styles {

using System;
using System.Reflection;
using System.Runtime.InteropServices;

public class BillboardStyleBuilder : StyleBuilder {
  /// <summary>
  /// Handle to the native object for this wrapper. HandleRef keeps the wrapper reachable for the
  /// length of each native call. Dispose replaces it with a zero handle, so later calls pass a null
  /// pointer.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Says whether this wrapper deletes the derived native object. Dispose clears it before the
  /// delete, so a second Dispose, such as one from the finalizer, does not delete twice.
  /// </summary>
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The base always gets true as its ownership flag, whatever cMemoryOwn is. Only the derived
  /// delete in Dispose follows cMemoryOwn.
  /// </summary>
  internal BillboardStyleBuilder(global::System.IntPtr cPtr, bool cMemoryOwn) : base(BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native code gets a null pointer instead of the call
  /// failing with a NullReferenceException.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(BillboardStyleBuilder obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs Dispose only for wrappers that were never disposed explicitly, because Dispose suppresses
  /// finalization.
  /// </summary>
  ~BillboardStyleBuilder() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serializes Dispose on this object. Calling Dispose again finds a zero handle, skips
    // the delete and still calls base.Dispose.
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if(swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          BillboardStyleBuilderModulePINVOKE.delete_BillboardStyleBuilder(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      // Finalization is suppressed before base.Dispose, so the finalizer cannot start Dispose
      // again.
      global::System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// A zero pointer returns null. A nonzero director pointer returns the managed object already
  /// held behind that GCHandle, so no second wrapper is made. Otherwise a new wrapper is built by
  /// reflection from the native class name.
  /// </summary>
  public static BillboardStyleBuilder SwigCreatePolymorphicInstanceBillboardStyleBuilder(global::System.IntPtr cPtr, bool cMemoryOwn) {
    if (cPtr == global::System.IntPtr.Zero) {
      return null;
    }
    global::System.Runtime.InteropServices.HandleRef swigRef = new global::System.Runtime.InteropServices.HandleRef(null, cPtr);
    global::System.IntPtr directorObjectPtr = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_SwigGetDirectorObjectBillboardStyleBuilder(swigRef);
    if (directorObjectPtr != global::System.IntPtr.Zero) {
      return (BillboardStyleBuilder)global::System.Runtime.InteropServices.GCHandle.FromIntPtr(directorObjectPtr).Target;
    }
      // The name is put after the namespace: for example, "BillboardStyleBuilder" becomes
      // "Zenbeto.Styles.BillboardStyleBuilder".
      string className = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_SwigGetClassNameBillboardStyleBuilder(swigRef);
      BillboardStyleBuilder instance = null;
      try {
        // Only types in Zenbeto.Styles are found, and they are built through their internal
        // (IntPtr, bool) constructor. Any exception leaves instance null.
        instance = (BillboardStyleBuilder)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.Styles." + className, false, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { cPtr, cMemoryOwn }, null, null);
      } catch (System.Exception) {
      }
      // A failed build is logged and null is returned, so callers must handle null even for a
      // nonzero pointer.
      if (instance == null) {
        Zenbeto.Utils.Log.Error("Zenbeto: Could not instantiate class: " + className);
      }
      return instance;
  }

  /// <summary>
  /// Sets both anchor coordinates in one native call, instead of writing AttachAnchorPointX and
  /// AttachAnchorPointY one at a time.
  /// </summary>
  public void SetAttachAnchorPoint(float attachAnchorPointX, float attachAnchorPointY) {
    BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_SetAttachAnchorPoint(swigCPtr, attachAnchorPointX, attachAnchorPointY);
    // Native code records an exception instead of throwing across the boundary. It is checked
    // after every call and rethrown here on the calling thread.
    if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns the native pointer value widened to a long, read through the same pending-exception
  /// check.
  /// </summary>
  public long SwigGetRawPtr() {
    long ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_SwigGetRawPtr(swigCPtr);
    if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public string SwigGetClassNameBillboardStyleBuilder() {
    string ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_SwigGetClassNameBillboardStyleBuilder(swigCPtr);
    if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Zero means no managed director object is bound.
  /// SwigCreatePolymorphicInstanceBillboardStyleBuilder relies on this to choose between reuse and
  /// reflection.
  /// </summary>
  public global::System.IntPtr SwigGetDirectorObjectBillboardStyleBuilder() {
    global::System.IntPtr ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_SwigGetDirectorObjectBillboardStyleBuilder(swigCPtr);
    if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each get and set goes to native storage, and nothing is cached on the managed side, so a value
  /// read back always reflects the native state.
  /// </summary>
  public bool ScaleWithDPI {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_ScaleWithDPI_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      bool ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_ScaleWithDPI_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// An int passed through as is: managed code applies no range check.
  /// </summary>
  public int PlacementPriority {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_PlacementPriority_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      int ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_PlacementPriority_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// Native flag; read and written like the other properties, with an exception check after each
  /// call.
  /// </summary>
  public bool CausesOverlap {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_CausesOverlap_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      bool ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_CausesOverlap_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// Native flag; any meaning beyond its stored value is handled on the native side.
  /// </summary>
  public bool HideIfOverlapped {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_HideIfOverlapped_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      bool ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_HideIfOverlapped_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// Stored natively. SetAttachAnchorPoint writes this value together with AttachAnchorPointY.
  /// </summary>
  public float AttachAnchorPointX {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_AttachAnchorPointX_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      float ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_AttachAnchorPointX_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// Stored natively. SetAttachAnchorPoint writes this value together with AttachAnchorPointX.
  /// </summary>
  public float AttachAnchorPointY {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_AttachAnchorPointY_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      float ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_AttachAnchorPointY_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// Float forwarded unchanged to native code; managed code does no clamping.
  /// </summary>
  public float HorizontalOffset {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_HorizontalOffset_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      float ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_HorizontalOffset_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// Float forwarded unchanged to native code, like HorizontalOffset.
  /// </summary>
  public float VerticalOffset {
    set {
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_VerticalOffset_set(swigCPtr, value);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      float ret = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_VerticalOffset_get(swigCPtr);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public AnimationStyle AnimationStyle {
    set {
      // getCPtr turns a null value into a zero pointer, so assigning null sends a null pointer to
      // native code.
      BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_AnimationStyle_set(swigCPtr, AnimationStyle.getCPtr(value));
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    }
    get {
      global::System.IntPtr cPtr = BillboardStyleBuilderModulePINVOKE.BillboardStyleBuilder_AnimationStyle_get(swigCPtr);
      // Each get creates a new AnimationStyle wrapper with its ownership flag true, or returns
      // null for a zero pointer. Two reads therefore never return the same reference.
      AnimationStyle ret = (cPtr == global::System.IntPtr.Zero) ? null : new AnimationStyle(cPtr, true);
      if (BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BillboardStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

}

}
