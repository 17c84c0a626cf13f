/*
 * Wraps a native persistent tile cache in a managed class. Each public member passes swigCPtr to a
 * PersistentCacheTileDataSourceModulePINVOKE entry point, then throws any exception the native
 * side left pending. The public constructor creates the native object and then calls
 * SwigDirectorConnect. That method registers static callbacks only for those of LoadTile,
 * NotifyTilesChanged and Clear that a managed subclass overrides, so native code can call those
 * overrides. LoadTile and Clear themselves call the SwigExplicit native entry point when
 * overridden and the plain one otherwise. Dispose deletes the native object only when this wrapper
 * owns it, then hands off to the base class.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenbeto.DataSources
{
  public class PersistentCacheTileDataSource : CacheTileDataSource {
    /// <summary>
    /// Pointer to the native object as this derived type, returned by getCPtr; Dispose sets it to
    /// Zero.
    /// </summary>
    private global::System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// True while this wrapper must delete the native object; Dispose clears it before deleting, so
    /// a second Dispose call does not delete again.
    /// </summary>
    private bool swigCMemOwnDerived;
    /// <summary>
    /// Kept in fields so the delegates handed to native code stay referenced as long as this
    /// instance lives; each stays null unless its method is overridden.
    /// </summary>
    private SwigDelegatePersistentCacheTileDataSource_0 swigDelegate0;
    private SwigDelegatePersistentCacheTileDataSource_1 swigDelegate1;
    private SwigDelegatePersistentCacheTileDataSource_2 swigDelegate2;

    /// <summary>
    /// The base wrapper gets the upcast pointer with ownership always true, while this class keeps
    /// its own ownership flag in swigCMemOwnDerived.
    /// </summary>
    internal PersistentCacheTileDataSource(System.IntPtr cPtr, bool cMemoryOwn) : base(PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_SWIGSmartPtrUpcast(cPtr), true) {
      swigCMemOwnDerived = cMemoryOwn;
      swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    /// <summary>
    /// A null wrapper maps to a HandleRef holding Zero, so native calls receive a null pointer.
    /// </summary>
    internal static global::System.Runtime.InteropServices.HandleRef getCPtr(PersistentCacheTileDataSource obj) {
      return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Dispose calls GC.SuppressFinalize, so an explicit Dispose stops this finalizer from running
    /// later.
    /// </summary>
    ~PersistentCacheTileDataSource() {
      Dispose();
    }

    /// <summary>
    /// Runs under a lock on this instance; once the handle is Zero, later calls skip the delete but
    /// still call base.Dispose.
    /// </summary>
    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != global::System.IntPtr.Zero) {
          if (swigCMemOwnDerived) {
            swigCMemOwnDerived = false;
            PersistentCacheTileDataSourceModulePINVOKE.delete_PersistentCacheTileDataSource(swigCPtr);
          }
          // Set to Zero even when the object was not owned, so no later call uses this pointer.
          swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
        }
        global::System.GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

  /// <summary>
  /// Turns a native pointer into a managed object: Zero gives null, a native object backed by a
  /// managed director instance gives that instance, and any other pointer gets a new wrapper of the
  /// class the native side names.
  /// </summary>
  public static PersistentCacheTileDataSource SwigCreatePolymorphicInstancePersistentCacheTileDataSource(global::System.IntPtr cPtr, bool cMemoryOwn) {
    if (cPtr == global::System.IntPtr.Zero) {
      return null;
    }
    global::System.Runtime.InteropServices.HandleRef swigRef = new global::System.Runtime.InteropServices.HandleRef(null, cPtr);
    global::System.IntPtr directorObjectPtr = PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_SwigGetDirectorObjectPersistentCacheTileDataSource(swigRef);
    if (directorObjectPtr != global::System.IntPtr.Zero) {
      if (cMemoryOwn) {
        // An owned reference is deleted here because the existing instance is returned in place of
        // a new wrapper that would have taken ownership of it.
        PersistentCacheTileDataSourceModulePINVOKE.delete_PersistentCacheTileDataSource(swigRef);
      }
      return (PersistentCacheTileDataSource) global::System.Runtime.InteropServices.GCHandle.FromIntPtr(directorObjectPtr).Target;
    }
    // The native class name is prefixed with the namespace, so a name X is created as
    // Zenbeto.DataSources.X through its (IntPtr, bool) constructor, public or not.
    string className = PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_SwigGetClassNamePersistentCacheTileDataSource(swigRef);
    PersistentCacheTileDataSource instance = null;
    try {
      instance = (PersistentCacheTileDataSource) global::System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.DataSources." + className, false, global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, new object[] { cPtr, cMemoryOwn }, null, null);
    }
    catch (global::System.Exception) {
    }
    // Reflection failures are swallowed above, so a missing or incompatible class ends here as a
    // log entry and a null return.
    if (instance == null) {
      Zenbeto.Utils.Log.Error("Zenbeto: Could not instantiate class: " + className);
    }
    return instance;
  }


    /// <summary>
    /// SwigDirectorConnect runs only if native construction left no pending exception.
    /// </summary>
    public PersistentCacheTileDataSource(TileDataSource dataSource, string databasePath) : this(PersistentCacheTileDataSourceModulePINVOKE.new_PersistentCacheTileDataSource(TileDataSource.getCPtr(dataSource), databasePath), true) {
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
      SwigDirectorConnect();
    }

    /// <summary>
    /// Passes the bounds, the zoom range and the listener handle straight to native code; pending
    /// native exceptions are thrown after the call, as in each wrapper below.
    /// </summary>
    public void StartDownloadArea(Zenbeto.Core.MapBounds mapBounds, int minZoom, int maxZoom, TileDownloadListener tileDownloadListener) {
      PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_StartDownloadArea(swigCPtr, Zenbeto.Core.MapBounds.getCPtr(mapBounds), minZoom, maxZoom, TileDownloadListener.getCPtr(tileDownloadListener));
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    }

    public void StopAllDownloads() {
      PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_StopAllDownloads(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    }

    public void Close() {
      PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_Close(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    }

    public override Zenbeto.DataSources.Components.TileData LoadTile(Zenbeto.Core.MapTile mapTile) {
      // A subclass override of LoadTile makes this call the SwigExplicit entry point. A Zero
      // result becomes null, and any other result becomes a TileData that owns the returned
      // pointer.
      global::System.IntPtr cPtr = SwigDerivedClassHasMethod("LoadTile", swigMethodTypes0) ? PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_LoadTileSwigExplicitPersistentCacheTileDataSource(swigCPtr, Zenbeto.Core.MapTile.getCPtr(mapTile)) : PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_LoadTile(swigCPtr, Zenbeto.Core.MapTile.getCPtr(mapTile));
      Zenbeto.DataSources.Components.TileData ret = (cPtr == global::System.IntPtr.Zero) ? null : new Zenbeto.DataSources.Components.TileData(cPtr, true);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public override void Clear() {
      // Chooses the SwigExplicit or plain native Clear with the same override test as LoadTile.
      if (SwigDerivedClassHasMethod("Clear", swigMethodTypes2)) PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_ClearSwigExplicitPersistentCacheTileDataSource(swigCPtr); else PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_Clear(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Returns the native pointer value widened to a long.
    /// </summary>
    public long SwigGetRawPtr() {
      long ret = PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_SwigGetRawPtr(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public string SwigGetClassNamePersistentCacheTileDataSource() {
      string ret = PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_SwigGetClassNamePersistentCacheTileDataSource(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public global::System.IntPtr SwigGetDirectorObjectPersistentCacheTileDataSource() {
      global::System.IntPtr ret = PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_SwigGetDirectorObjectPersistentCacheTileDataSource(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    /// <summary>
    /// Both accessors read and write the native setting directly; no managed copy is kept.
    /// </summary>
    public bool CacheOnlyMode { set {
      PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_CacheOnlyMode_set(swigCPtr, value);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
    } get {
      bool ret = PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_CacheOnlyMode_get(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } }

    /// <summary>
    /// Read-only; the value comes from native state on each get.
    /// </summary>
    public bool Open { get {
      bool ret = PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_Open_get(swigCPtr);
      if (PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Pending) throw PersistentCacheTileDataSourceModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } }

    /// <summary>
    /// Called once, from the public constructor, after native construction succeeded; methods that
    /// are not overridden are passed as null delegates.
    /// </summary>
    private void SwigDirectorConnect() {
      if (SwigDerivedClassHasMethod("LoadTile", swigMethodTypes0))
        swigDelegate0 = new SwigDelegatePersistentCacheTileDataSource_0(SwigDirectorLoadTile);
      if (SwigDerivedClassHasMethod("NotifyTilesChanged", swigMethodTypes1))
        swigDelegate1 = new SwigDelegatePersistentCacheTileDataSource_1(SwigDirectorNotifyTilesChanged);
      if (SwigDerivedClassHasMethod("Clear", swigMethodTypes2))
        swigDelegate2 = new SwigDelegatePersistentCacheTileDataSource_2(SwigDirectorClear);
      // Native code gets this handle back as selfPtr in every director callback and resolves it to
      // this instance. The handle is weak, so native code does not keep this instance alive.
      global::System.Runtime.InteropServices.GCHandle thisHandle = global::System.Runtime.InteropServices.GCHandle.Alloc(this, global::System.Runtime.InteropServices.GCHandleType.Weak);
      PersistentCacheTileDataSourceModulePINVOKE.PersistentCacheTileDataSource_director_connect(swigCPtr, global::System.Runtime.InteropServices.GCHandle.ToIntPtr(thisHandle), swigDelegate0, swigDelegate1, swigDelegate2);
    }

    /// <summary>
    /// Looks up the method by name and exact parameter types among the public and non-public
    /// instance methods of the runtime type. It returns true only when the declaring type is a
    /// strict subclass. For example, an instance of a subclass overriding LoadTile(MapTile) gives
    /// true, and a plain PersistentCacheTileDataSource gives false.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
      global::System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(PersistentCacheTileDataSource));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Parameter list that selects the LoadTile(MapTile) overload in the override test.
    /// </summary>
    private static global::System.Type[] swigMethodTypes0 = new global::System.Type[] { typeof(Zenbeto.Core.MapTile) };
    internal delegate global::System.IntPtr SwigDelegatePersistentCacheTileDataSource_0(global::System.IntPtr selfPtr, global::System.IntPtr mapTile);
    /// <summary>
    /// Native callback: resolves selfPtr to the instance, wraps the incoming tile pointer with
    /// ownership set, and returns the native handle of the tile data the override produced.
    /// </summary>
    private static global::System.IntPtr SwigDirectorLoadTile(global::System.IntPtr selfPtr, global::System.IntPtr mapTile) {
      global::System.Runtime.InteropServices.GCHandle instanceHandle = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
      PersistentCacheTileDataSource self = (PersistentCacheTileDataSource)instanceHandle.Target;
      return Zenbeto.DataSources.Components.TileData.getCPtr(self.LoadTile(new Zenbeto.Core.MapTile(mapTile, true))).Handle;
    }

    private static global::System.Type[] swigMethodTypes1 = new global::System.Type[] { typeof(bool) };
    internal delegate void SwigDelegatePersistentCacheTileDataSource_1(global::System.IntPtr selfPtr, bool removeTiles);
    /// <summary>
    /// Native callback that forwards removeTiles to NotifyTilesChanged on the instance resolved
    /// from selfPtr.
    /// </summary>
    private static void SwigDirectorNotifyTilesChanged(global::System.IntPtr selfPtr, bool removeTiles) {
      global::System.Runtime.InteropServices.GCHandle instanceHandle = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
      PersistentCacheTileDataSource self = (PersistentCacheTileDataSource)instanceHandle.Target;
      self.NotifyTilesChanged(removeTiles);
    }

    /// <summary>
    /// An empty type list matches the parameterless Clear.
    /// </summary>
    private static global::System.Type[] swigMethodTypes2 = new global::System.Type[] {  };
    internal delegate void SwigDelegatePersistentCacheTileDataSource_2(global::System.IntPtr selfPtr);
    private static void SwigDirectorClear(global::System.IntPtr selfPtr) {
      global::System.Runtime.InteropServices.GCHandle instanceHandle = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
      PersistentCacheTileDataSource self = (PersistentCacheTileDataSource)instanceHandle.Target;
      self.Clear();
    }
  }
}
