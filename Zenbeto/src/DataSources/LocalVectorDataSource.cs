/*
 * Wraps a native local vector data source so managed code can create it from a projection, add,
 * replace, remove and read back vector elements, and load them for a cull state. Each instance
 * holds the native pointer, and each native call is followed by a check that rethrows any
 * exception the native side recorded. When a managed subclass overrides LoadElements, the
 * constructors register a callback so the native side can call back into that override. Instances
 * coming back from native code are mapped to an existing managed object, or else created by
 * reflection from the native class name.
 */
namespace Zenbeto.DataSources {

using System;
using System.Runtime.InteropServices;

public class LocalVectorDataSource : VectorDataSource {
  /// <summary>
  /// Native pointer wrapped in a HandleRef so this object stays reachable while a native call that
  /// uses the pointer is running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this instance must delete the native object on Dispose; it is cleared before the
  /// delete so the delete runs at most once.
  /// </summary>
  private bool swigCMemOwnDerived;
  /// <summary>
  /// Kept in a field so the delegate handed to native code as a callback is not garbage collected
  /// while native code may still call it.
  /// </summary>
  private SwigDelegateLocalVectorDataSource_0 swigDelegate0;

  /// <summary>
  /// The base class gets the upcast pointer with ownership true, while this class records the
  /// caller's ownership flag for its own delete.
  /// </summary>
  internal LocalVectorDataSource(IntPtr cPtr, bool cMemoryOwn) : base(LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null object yields a zero pointer, so null arguments reach native code as null pointers
  /// instead of throwing here.
  /// </summary>
  internal static HandleRef getCPtr(LocalVectorDataSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~LocalVectorDataSource() {
    // The finalizer only delegates to Dispose, which also handles the already-disposed case.
    Dispose();
  }

  public override void Dispose() {
    // The lock and the zeroed handle make repeated or concurrent Dispose calls skip the native
    // delete after the first.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          LocalVectorDataSourceModulePINVOKE.delete_LocalVectorDataSource(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Zero pointers map to null. If the native object already belongs to a managed director object,
  /// that same object is returned instead of a new wrapper.
  /// </summary>
  public static LocalVectorDataSource SwigCreatePolymorphicInstanceLocalVectorDataSource(IntPtr cPtr, bool cMemoryOwn) {
    if (cPtr == IntPtr.Zero) {
      return null;
    }
    HandleRef swigRef = new HandleRef(null, cPtr);
    IntPtr swigDirector = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_SwigGetDirectorObjectLocalVectorDataSource(swigRef);
    if (swigDirector != IntPtr.Zero) {
      return (LocalVectorDataSource)GCHandle.FromIntPtr(swigDirector).Target;
    }
    // Otherwise the native class name is appended to this namespace and the type is built through
    // its (IntPtr, bool) constructor. A missing type or a failing constructor leaves instance
    // null, which is logged and returned.
    string className = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_SwigGetClassNameLocalVectorDataSource(swigRef);
    LocalVectorDataSource instance = null;
    try {
      instance = (LocalVectorDataSource)System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.DataSources." + className, false, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { cPtr, cMemoryOwn }, null, null);
    }
    catch (Exception) {
    }
    if (instance == null) {
      Zenbeto.Utils.Log.Error("Zenbeto: Could not instantiate class: " + className);
    }
    return instance;
  }

  public Zenbeto.Geometry.GeometrySimplifier GeometrySimplifier {
    set {
      setGeometrySimplifierInternal(value);
    }
    get {
      return getGeometrySimplifierInternal();
    }
  }

  /// <summary>
  /// The native exception check runs before SwigDirectorConnect, so a failed construction throws
  /// before any callback is registered.
  /// </summary>
  public LocalVectorDataSource(Zenbeto.Projections.Projection projection) : this(LocalVectorDataSourceModulePINVOKE.new_LocalVectorDataSource__SWIG_0(Zenbeto.Projections.Projection.getCPtr(projection)), true) {
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    SwigDirectorConnect();
  }

  /// <summary>
  /// The enum travels to native code as its integer value.
  /// </summary>
  public LocalVectorDataSource(Zenbeto.Projections.Projection projection, Zenbeto.DataSources.LocalSpatialIndexType spatialIndexType) : this(LocalVectorDataSourceModulePINVOKE.new_LocalVectorDataSource__SWIG_1(Zenbeto.Projections.Projection.getCPtr(projection), (int)spatialIndexType), true) {
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    SwigDirectorConnect();
  }

  public void Clear() {
    LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_Clear(swigCPtr);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public Zenbeto.VectorElements.VectorElementVector GetAll() {
    Zenbeto.VectorElements.VectorElementVector ret = new Zenbeto.VectorElements.VectorElementVector(LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_GetAll(swigCPtr), true);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetAll(Zenbeto.VectorElements.VectorElementVector elements) {
    LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_SetAll(swigCPtr, Zenbeto.VectorElements.VectorElementVector.getCPtr(elements));
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Add(Zenbeto.VectorElements.VectorElement element) {
    LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_Add(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element));
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddAll(Zenbeto.VectorElements.VectorElementVector elements) {
    LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_AddAll(swigCPtr, Zenbeto.VectorElements.VectorElementVector.getCPtr(elements));
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns the native result as is; the boolean result and what it means come from the native
  /// side.
  /// </summary>
  public bool Remove(Zenbeto.VectorElements.VectorElement element) {
    bool ret = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_Remove(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element));
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool RemoveAll(Zenbeto.VectorElements.VectorElementVector elements) {
    bool ret = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_RemoveAll(swigCPtr, Zenbeto.VectorElements.VectorElementVector.getCPtr(elements));
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private Zenbeto.Geometry.GeometrySimplifier getGeometrySimplifierInternal() {
    IntPtr cPtr = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_getGeometrySimplifierInternal(swigCPtr);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    // A zero pointer means no simplifier is set and returns null; otherwise the wrapper is created
    // polymorphically and owns its reference.
    return (cPtr == IntPtr.Zero) ? null : Zenbeto.Geometry.GeometrySimplifier.SwigCreatePolymorphicInstanceGeometrySimplifier(cPtr, true);
  }

  private void setGeometrySimplifierInternal(Zenbeto.Geometry.GeometrySimplifier simplifier) {
    LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_setGeometrySimplifierInternal(swigCPtr, Zenbeto.Geometry.GeometrySimplifier.getCPtr(simplifier));
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public Zenbeto.Geometry.FeatureCollection GetFeatureCollection() {
    IntPtr cPtr = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_GetFeatureCollection(swigCPtr);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return (cPtr == IntPtr.Zero) ? null : Zenbeto.Geometry.FeatureCollection.SwigCreatePolymorphicInstanceFeatureCollection(cPtr, true);
  }

  public void AddFeatureCollection(Zenbeto.Geometry.FeatureCollection featureCollection, Zenbeto.Styles.Style style) {
    LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_AddFeatureCollection(swigCPtr, Zenbeto.Geometry.FeatureCollection.getCPtr(featureCollection), Zenbeto.Styles.Style.getCPtr(style));
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public override Zenbeto.DataSources.Components.VectorData LoadElements(Zenbeto.Renderers.Components.CullState cullState) {
    // If a subclass overrides LoadElements, the explicit native entry runs this class's own
    // implementation rather than dispatching virtually, so a base.LoadElements call from the
    // override does not loop back into the override.
    IntPtr cPtr = (SwigDerivedClassHasMethod("LoadElements", swigMethodTypes0)) ? LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_LoadElementsSwigExplicitLocalVectorDataSource(swigCPtr, Zenbeto.Renderers.Components.CullState.getCPtr(cullState)) : LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_LoadElements(swigCPtr, Zenbeto.Renderers.Components.CullState.getCPtr(cullState));
    // A zero pointer gives null; otherwise the returned wrapper owns the native result.
    Zenbeto.DataSources.Components.VectorData ret = (cPtr == IntPtr.Zero) ? null : new Zenbeto.DataSources.Components.VectorData(cPtr, true);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public long SwigGetRawPtr() {
    long ret = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_SwigGetRawPtr(swigCPtr);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public string SwigGetClassNameLocalVectorDataSource() {
    string ret = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_SwigGetClassNameLocalVectorDataSource(swigCPtr);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public IntPtr SwigGetDirectorObjectLocalVectorDataSource() {
    IntPtr ret = LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_SwigGetDirectorObjectLocalVectorDataSource(swigCPtr);
    if (LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Pending) throw LocalVectorDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void SwigDirectorConnect() {
    // The callback delegate is created only when a subclass overrides LoadElements; otherwise null
    // is passed and native code uses its own implementation.
    if (SwigDerivedClassHasMethod("LoadElements", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateLocalVectorDataSource_0(SwigDirectorLoadElements);
    // A weak handle lets native code find this object without keeping it alive;
    // SwigDirectorLoadElements turns the handle back into the object.
    GCHandle swigDirectorRef = GCHandle.Alloc(this, GCHandleType.Weak);
    LocalVectorDataSourceModulePINVOKE.LocalVectorDataSource_director_connect(swigCPtr, GCHandle.ToIntPtr(swigDirectorRef), swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // The lookup asks for the LoadElements overload taking exactly one CullState, as listed in
    // swigMethodTypes0.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // For a plain LocalVectorDataSource, DeclaringType is this class, and IsSubclassOf is false
    // for a type against itself. A subclass MySource that overrides the method gives DeclaringType
    // MySource, so the result is true.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(LocalVectorDataSource));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Native callback entry point: selfPtr is the weak handle from SwigDirectorConnect, and the cull
  /// state is wrapped with ownership before it is passed to the managed override.
  /// </summary>
  private static IntPtr SwigDirectorLoadElements(IntPtr selfPtr, IntPtr cullState) {
    GCHandle swigHandlePtrSelf = GCHandle.FromIntPtr(selfPtr);
    LocalVectorDataSource obj = (LocalVectorDataSource)swigHandlePtrSelf.Target;
    return Zenbeto.DataSources.Components.VectorData.getCPtr(obj.LoadElements(new Zenbeto.Renderers.Components.CullState(cullState, true))).Handle;
  }

  /// <summary>
  /// Signature native code uses to call the LoadElements override: a self handle and a cull state
  /// pointer in, a vector data pointer out.
  /// </summary>
  internal delegate IntPtr SwigDelegateLocalVectorDataSource_0(IntPtr selfPtr, IntPtr cullState);

  /// <summary>
  /// Parameter list that SwigDerivedClassHasMethod uses to pick the LoadElements overload.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(Zenbeto.Renderers.Components.CullState) };
}
}
