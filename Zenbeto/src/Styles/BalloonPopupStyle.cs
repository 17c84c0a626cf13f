/*
 * Wraps a native balloon-popup style for .NET and exposes its colors, side images, margins, title
 * and description text settings, stroke and pointer-triangle sizes as read-only properties. Each
 * property makes one BalloonPopupStyleModulePINVOKE call, then checks the pending-exception slot,
 * so a native error comes back as a managed exception. The object holds a HandleRef to its native
 * pointer and a flag saying whether it owns that memory; Dispose and the finalizer use the two to
 * delete the native object at most once, then pass on to PopupStyle. The static factory turns a
 * raw pointer into a managed object, reusing an existing director object or building one by
 * reflection from the native class name.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using Zenbeto.Utils;

using Zenbeto.Core;
using Zenbeto.Graphics;
using Zenbeto.Projections;
using Zenbeto.Components;
using Zenbeto.Styles;
using Zenbeto.Geometry;
using Zenbeto;
using Zenbeto.Layers;

namespace Zenbeto.Styles {
  public class BalloonPopupStyle : PopupStyle {
    /// <summary>
    /// Native pointer for this wrapper's own calls. Dispose sets it to IntPtr.Zero, and HandleRef
    /// keeps this object reachable for the length of each P/Invoke call.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// True while this wrapper must delete the native object. Dispose clears it before the delete
    /// call, so a second Dispose never deletes again.
    /// </summary>
    private bool swigCMemOwnDerived;

    /// <summary>
    /// The base gets the upcast pointer with ownership always true, while this class records the
    /// caller's cMemoryOwn for its own pointer. Base and derived levels therefore release their
    /// handles separately.
    /// </summary>
    internal BalloonPopupStyle(IntPtr cPtr, bool cMemoryOwn) : base(BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_SWIGSmartPtrUpcast(cPtr), true) {
      swigCMemOwnDerived = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// A null wrapper maps to a zero handle, so native calls receive a null pointer instead of the
    /// managed side throwing NullReferenceException.
    /// </summary>
    internal static HandleRef getCPtr(BalloonPopupStyle obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs only if GC.SuppressFinalize was never reached, that is, when no explicit Dispose
    /// completed.
    /// </summary>
    ~BalloonPopupStyle() {
      Dispose();
    }

    public override void Dispose() {
      // The lock on this makes concurrent Dispose calls on one object run one after another, so
      // the ownership flag is tested and cleared once.
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwnDerived) {
            swigCMemOwnDerived = false;
            BalloonPopupStyleModulePINVOKE.delete_BalloonPopupStyle(swigCPtr);
          }
          // The handle is zeroed even when the native memory was not owned, so the wrapper stops
          // pointing at it either way.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        // Finalization is suppressed before base.Dispose, which then releases the base-level
        // handle under the same lock.
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    /// <summary>
    /// A zero pointer yields null without any native call.
    /// </summary>
    public static BalloonPopupStyle SwigCreatePolymorphicInstanceBalloonPopupStyle(IntPtr cPtr, bool cMemoryOwn) {
      if (cPtr == IntPtr.Zero) {
        return null;
      }
      HandleRef swigRef = new HandleRef(null, cPtr);
      // A nonzero result is a GCHandle to a managed object already bound to this native object,
      // and that object is returned instead of a new wrapper. If the caller passed ownership of
      // cPtr, that reference is deleted first, since no new wrapper takes it over.
      IntPtr directorObjectPtr = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_SwigGetDirectorObjectBalloonPopupStyle(swigRef);
      if (directorObjectPtr != IntPtr.Zero) {
        if (cMemoryOwn) {
          BalloonPopupStyleModulePINVOKE.delete_BalloonPopupStyle(swigRef);
        }
        return (BalloonPopupStyle) GCHandle.FromIntPtr(directorObjectPtr).Target;
      }

      // The native class name picks the managed type. For example, a name of "BalloonPopupStyle"
      // builds Zenbeto.Styles.BalloonPopupStyle through the internal constructor with cPtr and
      // cMemoryOwn.
      string className = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_SwigGetClassNameBalloonPopupStyle(swigRef);
      BalloonPopupStyle instance = null;
      try {
        // The native class name must match a type in Zenbeto.Styles in this assembly with an
        // (IntPtr, bool) constructor, which may be non-public. Any exception from the lookup or
        // the constructor leaves the result null.
        instance = (BalloonPopupStyle) Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.Styles." + className, false, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { cPtr, cMemoryOwn }, null, null);
      } catch(Exception) {
      }
      // On failure the error is logged and null is returned, so callers must handle a null result
      // even for a nonzero pointer.
      if (instance == null) {
        Log.Error("Zenbeto: Could not instantiate class: " + className);
      }
      return instance;
    }

    /// <summary>
    /// Returns the raw pointer value the native side reports for this object, as a long.
    /// </summary>
    public long SwigGetRawPtr() {
      long ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_SwigGetRawPtr(swigCPtr);
      if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
        throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public string SwigGetClassNameBalloonPopupStyle() {
      string ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_SwigGetClassNameBalloonPopupStyle(swigCPtr);
      if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
        throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Same director lookup the factory uses: zero when no managed director object is attached.
    /// </summary>
    public IntPtr SwigGetDirectorObjectBalloonPopupStyle() {
      IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_SwigGetDirectorObjectBalloonPopupStyle(swigCPtr);
      if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
        throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Each read wraps the returned pointer in a new Color that owns it (true), so two reads give
    /// two distinct objects. A zero pointer gives null.
    /// </summary>
    public Color BackgroundColor {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_BackgroundColor_get(swigCPtr);
        // The wrapper is built before the exception check, so if an exception is pending, the new
        // Color is not returned.
        Color retObj = (ret == IntPtr.Zero) ? null : new Color(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    /// <summary>
    /// Passed through as the native int, with no range check on this side.
    /// </summary>
    public int CornerRadius {
      get {
        int ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_CornerRadius_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    /// <summary>
    /// Left-side color, image and margins follow the same pattern: a new owning wrapper on each
    /// read, or null for a zero pointer.
    /// </summary>
    public Color LeftColor {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_LeftColor_get(swigCPtr);
        Color retObj = (ret == IntPtr.Zero) ? null : new Color(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    /// <summary>
    /// A fresh Bitmap is created on each read. A zero pointer, such as when the native side returns
    /// no image, gives null.
    /// </summary>
    public Bitmap LeftImage {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_LeftImage_get(swigCPtr);
        Bitmap retObj = (ret == IntPtr.Zero) ? null : new Bitmap(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    public BalloonPopupMargins LeftMargins {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_LeftMargins_get(swigCPtr);
        BalloonPopupMargins retObj = (ret == IntPtr.Zero) ? null : new BalloonPopupMargins(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    /// <summary>
    /// Right-side counterparts of the left-side properties, read the same way.
    /// </summary>
    public Color RightColor {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_RightColor_get(swigCPtr);
        Color retObj = (ret == IntPtr.Zero) ? null : new Color(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    public Bitmap RightImage {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_RightImage_get(swigCPtr);
        Bitmap retObj = (ret == IntPtr.Zero) ? null : new Bitmap(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    public BalloonPopupMargins RightMargins {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_RightMargins_get(swigCPtr);
        BalloonPopupMargins retObj = (ret == IntPtr.Zero) ? null : new BalloonPopupMargins(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    public Color TitleColor {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TitleColor_get(swigCPtr);
        Color retObj = (ret == IntPtr.Zero) ? null : new Color(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    /// <summary>
    /// Strings are returned as received from the native call, with no check for null or empty on
    /// this side.
    /// </summary>
    public string TitleFontName {
      get {
        string ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TitleFontName_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    /// <summary>
    /// Returns the native setting as a string; this class does not read or check its value.
    /// </summary>
    public string TitleField {
      get {
        string ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TitleField_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    /// <summary>
    /// Passed through as the native int, without validation here.
    /// </summary>
    public int TitleFontSize {
      get {
        int ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TitleFontSize_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    public BalloonPopupMargins TitleMargins {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TitleMargins_get(swigCPtr);
        BalloonPopupMargins retObj = (ret == IntPtr.Zero) ? null : new BalloonPopupMargins(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    /// <summary>
    /// Native boolean returned directly after the exception check.
    /// </summary>
    public bool TitleWrap {
      get {
        bool ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TitleWrap_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    /// <summary>
    /// Description properties mirror the title ones: color, font name, field, font size, margins
    /// and wrap, each read once per access.
    /// </summary>
    public Color DescriptionColor {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_DescriptionColor_get(swigCPtr);
        Color retObj = (ret == IntPtr.Zero) ? null : new Color(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    public string DescriptionFontName {
      get {
        string ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_DescriptionFontName_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    public string DescriptionField {
      get {
        string ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_DescriptionField_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    public int DescriptionFontSize {
      get {
        int ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_DescriptionFontSize_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    public BalloonPopupMargins DescriptionMargins {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_DescriptionMargins_get(swigCPtr);
        BalloonPopupMargins retObj = (ret == IntPtr.Zero) ? null : new BalloonPopupMargins(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    public bool DescriptionWrap {
      get {
        bool ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_DescriptionWrap_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    /// <summary>
    /// Stroke color uses the same new-wrapper-or-null rule as the other colors.
    /// </summary>
    public Color StrokeColor {
      get {
        IntPtr ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_StrokeColor_get(swigCPtr);
        Color retObj = (ret == IntPtr.Zero) ? null : new Color(ret, true);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return retObj;
      }
    }

    /// <summary>
    /// Passed through as the native int.
    /// </summary>
    public int StrokeWidth {
      get {
        int ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_StrokeWidth_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    /// <summary>
    /// Triangle width and height are plain native ints, read fresh on each access and not cached.
    /// </summary>
    public int TriangleWidth {
      get {
        int ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TriangleWidth_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }

    public int TriangleHeight {
      get {
        int ret = BalloonPopupStyleModulePINVOKE.BalloonPopupStyle_TriangleHeight_get(swigCPtr);
        if (BalloonPopupStyleModulePINVOKE.SWIGPendingException.Pending)
          throw BalloonPopupStyleModulePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      }
    }
  }
}
