/*
 * Wraps a native balloon-popup style builder so managed code can set its appearance options and
 * build a style object from them. Every property getter and setter forwards to one native function
 * through the handle in swigCPtr, then checks the pending-exception flag and rethrows any error
 * the native call left behind. BuildStyle turns the configured builder into a style by handing the
 * returned native pointer to the style's own factory. Lifetime is driven by Dispose, reached from
 * user code or the finalizer, which deletes the native object only when this wrapper owns it. The
 * static factory maps a native pointer back to an existing managed object, or builds a new wrapper
 * by class name through reflection.
 */
namespace Zenbeto.Styles {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Managed builder derived from PopupStyleBuilder; this class and its base each hold their own
/// handle and ownership flag, and Dispose releases this class's native object before the base
/// releases its own.
/// </summary>
public class BalloonPopupStyleBuilder : PopupStyleBuilder {
  /// <summary>
  /// Native pointer for this object, paired with this wrapper so the wrapper stays reachable while
  /// a native call uses it; Dispose resets it to zero, after which getCPtr hands out a zero
  /// pointer.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the native object; Dispose clears it before calling
  /// delete, so a second Dispose cannot delete the same object twice.
  /// </summary>
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The base class gets the pointer returned by the upcast call and is always told it owns it,
  /// while this class's own ownership comes from cMemoryOwn; the public constructor and the
  /// reflection path in the factory both end up here.
  /// </summary>
  internal BalloonPopupStyleBuilder(IntPtr cPtr, bool cMemoryOwn) : base(BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a handle holding IntPtr.Zero, so passing null where a builder is
  /// expected gives the native side a null pointer rather than throwing here.
  /// </summary>
  internal static HandleRef getCPtr(BalloonPopupStyleBuilder obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path: runs Dispose only if the object was never disposed, because Dispose calls
  /// GC.SuppressFinalize.
  /// </summary>
  ~BalloonPopupStyleBuilder() {
    Dispose();
  }

  /// <summary>
  /// Locks on the instance so a user call and other Dispose calls on the same object cannot
  /// interleave. Order: delete the native object if owned, zero the handle, suppress finalization,
  /// then let the base release its handle. A repeated call skips the delete because the handle is
  /// already zero, but it still calls base.Dispose.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          // Flag is cleared before the native delete, so even if a later step fails, this object
          // will not be deleted a second time.
          swigCMemOwnDerived = false;
          BalloonPopupStyleBuilderModulePINVOKE.delete_BalloonPopupStyleBuilder(swigCPtr);
        }
        // The handle is zeroed whether or not this wrapper owned the object, so a non-owning
        // wrapper also stops passing the pointer on after Dispose.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Dispose has now run, so the finalizer must not run Dispose again later.
      GC.SuppressFinalize(this);
      // Base cleanup runs last and inside the same lock, after the derived native object has been
      // released.
      base.Dispose();
    }
  }

  /// <summary>
  /// Returns null for a zero pointer. If the native object already has a managed counterpart, that
  /// object is returned and cMemoryOwn is ignored. Otherwise the native class name picks a type in
  /// Zenbeto.Styles, for example a name of "BalloonPopupStyleBuilder" gives
  /// "Zenbeto.Styles.BalloonPopupStyleBuilder", and its (IntPtr, bool) constructor is called. A
  /// failed lookup, constructor or cast is logged and yields null instead of an exception.
  /// </summary>
  public static BalloonPopupStyleBuilder SwigCreatePolymorphicInstanceBalloonPopupStyleBuilder(IntPtr cPtr, bool cMemoryOwn) {
    if (cPtr == IntPtr.Zero) {
      return null;
    }
    // A temporary handle with no managed owner, because no wrapper exists yet for this pointer.
    HandleRef swigRef = new HandleRef(null, cPtr);
    // A nonzero result is a GCHandle stored on the native side that points at the managed object
    // already bound to this native object.
    IntPtr swigPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_SwigGetDirectorObjectBalloonPopupStyleBuilder(swigRef);

    // Reusing the stored object keeps one managed identity per native object instead of creating a
    // second wrapper.
    if (swigPtr != IntPtr.Zero) {
      // already a .NET object out there
      return (BalloonPopupStyleBuilder)GCHandle.FromIntPtr(swigPtr).Target;
    } else {
      // Get class
      string cname = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_SwigGetClassNameBalloonPopupStyleBuilder(swigRef);
      // Starts as null so that any failure inside the try block falls through to the log call
      // below with nothing returned.
      BalloonPopupStyleBuilder obj = null;
      try {
        // The NonPublic flag is what lets reflection reach the internal (IntPtr, bool)
        // constructor. Matching is case sensitive because ignoreCase is false. A missing type
        // gives null, and a type that is not a BalloonPopupStyleBuilder makes the cast throw,
        // which the empty catch turns into null.
        obj = (BalloonPopupStyleBuilder)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.Styles." + cname, false, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] {cPtr, cMemoryOwn}, null, null);
      } catch (Exception ) { }

      if (obj == null) {
        // The only sign of a failed instantiation is this log line; the caller just receives null.
        Zenbeto.Utils.Log.Error("Zenbeto: Could not instantiate class: " + cname);
      }
      return obj;
    }
  }

  /// <summary>
  /// Creates a fresh native builder that this wrapper owns, so Dispose or the finalizer will delete
  /// it.
  /// </summary>
  public BalloonPopupStyleBuilder() : this(BalloonPopupStyleBuilderModulePINVOKE.new_BalloonPopupStyleBuilder(), true) {
  }

  /// <summary>
  /// Builds a style from the current settings. The pending-exception check runs before any
  /// wrapping, so a native error surfaces as an exception here. A zero pointer gives null.
  /// Otherwise the style factory may return an already-bound managed object or a subclass instance,
  /// marked as owning the pointer.
  /// </summary>
  public BalloonPopupStyle BuildStyle() {
    IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_BuildStyle(swigCPtr);
    // The native layer records an error in a static pending flag rather than unwinding into
    // managed code; Retrieve returns the stored exception and it is thrown here right after the
    // call that raised it.
    if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return (cPtr == IntPtr.Zero) ? null : BalloonPopupStyle.SwigCreatePolymorphicInstanceBalloonPopupStyle(cPtr, true);
  }

  /// <summary>
  /// Returns the native object's address widened to a long, as reported by the native side.
  /// </summary>
  public long SwigGetRawPtr() {
    long ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_SwigGetRawPtr(swigCPtr);
    if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same native class-name query the factory uses to choose which managed type to create.
  /// </summary>
  public string SwigGetClassNameBalloonPopupStyleBuilder() {
    string ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_SwigGetClassNameBalloonPopupStyleBuilder(swigCPtr);
    if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Zero when no managed object is bound; otherwise the GCHandle value that the factory turns back
  /// into the existing wrapper.
  /// </summary>
  public IntPtr SwigGetDirectorObjectBalloonPopupStyleBuilder() {
    IntPtr ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_SwigGetDirectorObjectBalloonPopupStyleBuilder(swigCPtr);
    if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Plain int forwarded both ways; no range checks are made on the managed side, so any limits
  /// come from native code and show up as a thrown pending exception.
  /// </summary>
  public int CornerRadius {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_CornerRadius_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_CornerRadius_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Setting null sends a zero pointer through Color.getCPtr. Each read builds a new Color wrapper
  /// marked as owning the returned pointer, or returns null when the pointer is zero, so two reads
  /// give two distinct managed objects.
  /// </summary>
  public Zenbeto.Graphics.Color LeftColor {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_LeftColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_LeftColor_get(swigCPtr);
      // The wrapper is created before the pending-exception check, so if the call failed the
      // exception is thrown and the wrapper is simply dropped.
      Zenbeto.Graphics.Color ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same pattern as LeftColor with Bitmap: null writes a zero pointer, and each read returns a new
  /// owning Bitmap wrapper, or null.
  /// </summary>
  public Zenbeto.Graphics.Bitmap LeftImage {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_LeftImage_set(swigCPtr, Zenbeto.Graphics.Bitmap.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_LeftImage_get(swigCPtr);
      Zenbeto.Graphics.Bitmap ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Bitmap(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Margins go through BalloonPopupMargins.getCPtr on write; each read wraps the returned pointer
  /// in a new owning BalloonPopupMargins, or gives null for zero.
  /// </summary>
  public BalloonPopupMargins LeftMargins {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_LeftMargins_set(swigCPtr, BalloonPopupMargins.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_LeftMargins_get(swigCPtr);
      BalloonPopupMargins ret = (cPtr == IntPtr.Zero) ? null : new BalloonPopupMargins(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Mirrors LeftColor for the right-hand side, with the same null handling and a fresh wrapper on
  /// every read.
  /// </summary>
  public Zenbeto.Graphics.Color RightColor {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_RightColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_RightColor_get(swigCPtr);
      Zenbeto.Graphics.Color ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Mirrors LeftImage for the right-hand side.
  /// </summary>
  public Zenbeto.Graphics.Bitmap RightImage {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_RightImage_set(swigCPtr, Zenbeto.Graphics.Bitmap.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_RightImage_get(swigCPtr);
      Zenbeto.Graphics.Bitmap ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Bitmap(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Mirrors LeftMargins for the right-hand side.
  /// </summary>
  public BalloonPopupMargins RightMargins {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_RightMargins_set(swigCPtr, BalloonPopupMargins.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_RightMargins_get(swigCPtr);
      BalloonPopupMargins ret = (cPtr == IntPtr.Zero) ? null : new BalloonPopupMargins(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same Color handling as LeftColor, applied to the title text.
  /// </summary>
  public Zenbeto.Graphics.Color TitleColor {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleColor_get(swigCPtr);
      Zenbeto.Graphics.Color ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Strings are marshalled across the native boundary on each access, so every read returns a
  /// newly built managed string.
  /// </summary>
  public string TitleFontName {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleFontName_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleFontName_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// String forwarded as is, with no checks on the managed side; any validation is left to the
  /// native builder.
  /// </summary>
  public string TitleField {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleField_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleField_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Int forwarded unchanged; as with the other numeric settings, invalid values can only be
  /// reported by a native pending exception.
  /// </summary>
  public int TitleFontSize {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleFontSize_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleFontSize_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same margins handling as LeftMargins, applied to the title.
  /// </summary>
  public BalloonPopupMargins TitleMargins {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleMargins_set(swigCPtr, BalloonPopupMargins.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleMargins_get(swigCPtr);
      BalloonPopupMargins ret = (cPtr == IntPtr.Zero) ? null : new BalloonPopupMargins(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Bool marshalled directly to and from the native builder on every access.
  /// </summary>
  public bool TitleWrap {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleWrap_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TitleWrap_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same Color handling as TitleColor, applied to the description text.
  /// </summary>
  public Zenbeto.Graphics.Color DescriptionColor {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionColor_get(swigCPtr);
      Zenbeto.Graphics.Color ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Counterpart of TitleFontName for the description, marshalled the same way.
  /// </summary>
  public string DescriptionFontName {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionFontName_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionFontName_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Counterpart of TitleField, forwarded unchanged.
  /// </summary>
  public string DescriptionField {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionField_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionField_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Counterpart of TitleFontSize, an unchecked int on the managed side.
  /// </summary>
  public int DescriptionFontSize {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionFontSize_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionFontSize_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Counterpart of TitleMargins, with a new owning wrapper or null on every read.
  /// </summary>
  public BalloonPopupMargins DescriptionMargins {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionMargins_set(swigCPtr, BalloonPopupMargins.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionMargins_get(swigCPtr);
      BalloonPopupMargins ret = (cPtr == IntPtr.Zero) ? null : new BalloonPopupMargins(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Counterpart of TitleWrap, a bool forwarded directly.
  /// </summary>
  public bool DescriptionWrap {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionWrap_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_DescriptionWrap_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Color for the outline; a null write sends a zero pointer, and reads return a new owning
  /// wrapper or null.
  /// </summary>
  public Zenbeto.Graphics.Color StrokeColor {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_StrokeColor_set(swigCPtr, Zenbeto.Graphics.Color.getCPtr(value));
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_StrokeColor_get(swigCPtr);
      Zenbeto.Graphics.Color ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.Graphics.Color(cPtr, true);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Outline width as an int, passed through without managed-side bounds.
  /// </summary>
  public int StrokeWidth {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_StrokeWidth_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_StrokeWidth_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Triangle width as an int, passed through without managed-side bounds.
  /// </summary>
  public int TriangleWidth {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TriangleWidth_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TriangleWidth_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Triangle height as an int, handled exactly like TriangleWidth.
  /// </summary>
  public int TriangleHeight {
    set {
      BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TriangleHeight_set(swigCPtr, value);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = BalloonPopupStyleBuilderModulePINVOKE.BalloonPopupStyleBuilder_TriangleHeight_get(swigCPtr);
      if (BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Pending) throw BalloonPopupStyleBuilderModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
