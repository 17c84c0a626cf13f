/*
 * Wraps a native package-manager listener object so that managed code can both call its callbacks
 * and receive them from native code by overriding the virtual On* methods. Each wrapper holds a
 * native pointer plus an ownership flag, and Dispose deletes the native object only when that flag
 * is set. The public constructor creates a native object and connects delegates for each
 * overridden callback, so native events reach the managed override through the static
 * SwigDirector* trampolines. SwigCreatePolymorphicInstancePackageManagerListener maps a raw native
 * pointer back to a managed object, either the existing director-backed instance or a new wrapper
 * chosen by the native class name.
 */
namespace Zenbeto.PackageManager {
    using Zenbeto.Utils;
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Subclass this and override any On* method to receive that event; methods left unoverridden
    /// forward to the native implementation.
    /// </summary>
    public class PackageManagerListener : IDisposable {
        /// <summary>
        /// Native object address; HandleRef keeps this wrapper reachable for the duration of each
        /// P/Invoke call that receives it.
        /// </summary>
        private HandleRef swigCPtr;
        /// <summary>
        /// True only when this wrapper must delete the native object; cleared in Dispose before
        /// deletion so the delete runs at most once.
        /// </summary>
        private bool swigCMemOwnBase;
        /// <summary>
        /// Wraps an existing native pointer without connecting callbacks; only the public
        /// parameterless constructor calls SwigDirectorConnect.
        /// </summary>
        internal PackageManagerListener(IntPtr cPtr, bool cMemoryOwn) {
            swigCMemOwnBase = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }
        /// <summary>
        /// Lets callers pass a null listener to native code: null maps to a zero handle instead of
        /// throwing.
        /// </summary>
        internal static HandleRef getCPtr(PackageManagerListener obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Finalizer path; Dispose tolerates being reached here after an explicit call because the
        /// handle is already zero by then.
        /// </summary>
        ~PackageManagerListener() {
          Dispose();
        }

        /// <summary>
        /// Lock, then tear down in order: delete the native object if owned, zero the handle,
        /// suppress finalization. A wrapper created with cMemoryOwn false only has its handle
        /// zeroed, leaving the native object alive for its real owner.
        /// </summary>
        public virtual void Dispose() {
          lock(this) {
            if(swigCPtr.Handle != IntPtr.Zero) {
              if (swigCMemOwnBase) {
                swigCMemOwnBase = false;
                PackageManagerListenerModulePINVOKE.delete_PackageManagerListener(swigCPtr);
              }
              // Zeroing the handle makes every later Dispose skip the native delete, whether or
              // not this wrapper owned the object.
              swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
            GC.SuppressFinalize(this);
          }
        }

        /// <summary>
        /// Returns null for a zero pointer. For a native object that was created from managed code,
        /// the director lookup yields a GCHandle and the already existing managed instance,
        /// including its subclass overrides, is returned instead of a second wrapper.
        /// </summary>
        public static PackageManagerListener SwigCreatePolymorphicInstancePackageManagerListener(global::System.IntPtr cPtr, bool cMemoryOwn) {
            if (cPtr.Equals(global::System.IntPtr.Zero)) {
                return null;
            }
            global::System.Runtime.InteropServices.HandleRef swigRef = new global::System.Runtime.InteropServices.HandleRef(null, cPtr);
            // A nonzero result is the GCHandle pointer that SwigDirectorConnect registered for
            // this native object.
            global::System.IntPtr swigDirectorObjectPtr = PackageManagerListenerModulePINVOKE.PackageManagerListener_SwigGetDirectorObjectPackageManagerListener(swigRef);
            if (!swigDirectorObjectPtr.Equals(global::System.IntPtr.Zero)) {
                return (PackageManagerListener)global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDirectorObjectPtr).Target;
            }
            // Without a director, the native class name selects the managed wrapper type: a name
            // such as "Foo" resolves to "Zenbeto.PackageManager.Foo" in this assembly.
            System.String swigClassName = PackageManagerListenerModulePINVOKE.PackageManagerListener_SwigGetClassNamePackageManagerListener(swigRef);
            PackageManagerListener obj = null;
            try {
                // Calls the matching (IntPtr, bool) constructor, which may be internal, hence the
                // NonPublic binding flag; any exception leaves obj null and is handled below.
                obj = (PackageManagerListener)global::System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.PackageManager." + swigClassName, false, global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Public, null, new object[] { cPtr, cMemoryOwn }, null, null);
            }
            catch(global::System.Exception) {
            }

            // An unresolvable class name is logged, and null is returned rather than thrown.
            if (obj == null) {
                Log.Error("Zenbeto: Could not instantiate class: " + swigClassName);
            }
            return obj;
        }

        /// <summary>
        /// When a subclass overrides this method, the native entry whose name carries SwigExplicit
        /// is called instead of the plain one, so a base.OnPackageListUpdated() call from an
        /// override takes that entry. Without an override, the plain native entry is used.
        /// </summary>
        public virtual void OnPackageListUpdated() {
          if (SwigDerivedClassHasMethod("OnPackageListUpdated", swigMethodTypes0)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageListUpdatedSwigExplicitPackageManagerListener(swigCPtr); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageListUpdated(swigCPtr);
          // Any exception recorded during the native call is rethrown here as a managed exception;
          // the same check follows every native call in this class.
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        public virtual void OnPackageListFailed() {
          if (SwigDerivedClassHasMethod("OnPackageListFailed", swigMethodTypes1)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageListFailedSwigExplicitPackageManagerListener(swigCPtr); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageListFailed(swigCPtr);
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// The status wrapper is passed as its native pointer via PackageStatus.getCPtr; a null
        /// status becomes a zero pointer there.
        /// </summary>
        public virtual void OnPackageStatusChanged(string id, int version, PackageStatus status) {
          if (SwigDerivedClassHasMethod("OnPackageStatusChanged", swigMethodTypes2)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageStatusChangedSwigExplicitPackageManagerListener(swigCPtr, id, version, PackageStatus.getCPtr(status)); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageStatusChanged(swigCPtr, id, version, PackageStatus.getCPtr(status));
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        public virtual void OnPackageCancelled(string id, int version) {
          if (SwigDerivedClassHasMethod("OnPackageCancelled", swigMethodTypes3)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageCancelledSwigExplicitPackageManagerListener(swigCPtr, id, version); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageCancelled(swigCPtr, id, version);
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        public virtual void OnPackageUpdated(string id, int version) {
          if (SwigDerivedClassHasMethod("OnPackageUpdated", swigMethodTypes4)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageUpdatedSwigExplicitPackageManagerListener(swigCPtr, id, version); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageUpdated(swigCPtr, id, version);
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// The enum crosses to native code as its int value; SwigDirectorOnPackageFailed casts the
        /// int back on the return path.
        /// </summary>
        public virtual void OnPackageFailed(string id, int version, PackageErrorType errorType) {
          if (SwigDerivedClassHasMethod("OnPackageFailed", swigMethodTypes5)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageFailedSwigExplicitPackageManagerListener(swigCPtr, id, version, (int)errorType); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnPackageFailed(swigCPtr, id, version, (int)errorType);
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Same override-based choice of native entry as the other callbacks, with the style name
        /// passed as a string.
        /// </summary>
        public virtual void OnStyleUpdated(string styleName) {
          if (SwigDerivedClassHasMethod("OnStyleUpdated", swigMethodTypes6)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnStyleUpdatedSwigExplicitPackageManagerListener(swigCPtr, styleName); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnStyleUpdated(swigCPtr, styleName);
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        public virtual void OnStyleFailed(string styleName) {
          if (SwigDerivedClassHasMethod("OnStyleFailed", swigMethodTypes7)) PackageManagerListenerModulePINVOKE.PackageManagerListener_OnStyleFailedSwigExplicitPackageManagerListener(swigCPtr, styleName); else PackageManagerListenerModulePINVOKE.PackageManagerListener_OnStyleFailed(swigCPtr, styleName);
          if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Exposes the native object's address as a 64-bit integer, read from the native side
        /// rather than from swigCPtr.
        /// </summary>
        public long SwigGetRawPtr() {
            long ret = PackageManagerListenerModulePINVOKE.PackageManagerListener_SwigGetRawPtr(swigCPtr);
            if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// Returns the native class name; SwigCreatePolymorphicInstancePackageManagerListener uses
        /// the same lookup to pick a wrapper type.
        /// </summary>
        public string SwigGetClassNamePackageManagerListener() {
            string ret = PackageManagerListenerModulePINVOKE.PackageManagerListener_SwigGetClassNamePackageManagerListener(swigCPtr);
            if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// Nonzero only for native objects whose callbacks were connected to a managed instance.
        /// </summary>
        public global::System.IntPtr SwigGetDirectorObjectPackageManagerListener() {
            global::System.IntPtr ret = PackageManagerListenerModulePINVOKE.PackageManagerListener_SwigGetDirectorObjectPackageManagerListener(swigCPtr);
            if (PackageManagerListenerModulePINVOKE.SWIGPendingException.Pending) throw PackageManagerListenerModulePINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        /// <summary>
        /// Creates and owns a new native listener, then connects the managed overrides so native
        /// events reach this instance.
        /// </summary>
        public PackageManagerListener() : this(PackageManagerListenerModulePINVOKE.new_PackageManagerListener(), true) {
          SwigDirectorConnect();
        }

        /// <summary>
        /// Creates delegates only for methods a subclass overrides; the others stay null and are
        /// passed as null, so native code gets no callback for those events. A subclass overriding
        /// only OnStyleFailed passes one non-null delegate, swigDelegate7.
        /// </summary>
        private void SwigDirectorConnect() {
          if (SwigDerivedClassHasMethod("OnPackageListUpdated", swigMethodTypes0))
            swigDelegate0 = new SwigDelegatePackageManagerListener_0(SwigDirectorOnPackageListUpdated);
          if (SwigDerivedClassHasMethod("OnPackageListFailed", swigMethodTypes1))
            swigDelegate1 = new SwigDelegatePackageManagerListener_1(SwigDirectorOnPackageListFailed);
          if (SwigDerivedClassHasMethod("OnPackageStatusChanged", swigMethodTypes2))
            swigDelegate2 = new SwigDelegatePackageManagerListener_2(SwigDirectorOnPackageStatusChanged);
          if (SwigDerivedClassHasMethod("OnPackageCancelled", swigMethodTypes3))
            swigDelegate3 = new SwigDelegatePackageManagerListener_3(SwigDirectorOnPackageCancelled);
          if (SwigDerivedClassHasMethod("OnPackageUpdated", swigMethodTypes4))
            swigDelegate4 = new SwigDelegatePackageManagerListener_4(SwigDirectorOnPackageUpdated);
          if (SwigDerivedClassHasMethod("OnPackageFailed", swigMethodTypes5))
            swigDelegate5 = new SwigDelegatePackageManagerListener_5(SwigDirectorOnPackageFailed);
          if (SwigDerivedClassHasMethod("OnStyleUpdated", swigMethodTypes6))
            swigDelegate6 = new SwigDelegatePackageManagerListener_6(SwigDirectorOnStyleUpdated);
          if (SwigDerivedClassHasMethod("OnStyleFailed", swigMethodTypes7))
            swigDelegate7 = new SwigDelegatePackageManagerListener_7(SwigDirectorOnStyleFailed);
          // The handle is Weak, so it does not keep this object alive; native code only carries it
          // back to the trampolines.
          System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(this, System.Runtime.InteropServices.GCHandleType.Weak);
          // Delegate order here must match the native connect parameters: slots 0 to 7 correspond
          // to the On* methods in declaration order.
          PackageManagerListenerModulePINVOKE.PackageManagerListener_director_connect(swigCPtr, System.Runtime.InteropServices.GCHandle.ToIntPtr(gch), swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3, swigDelegate4, swigDelegate5, swigDelegate6, swigDelegate7);
        }

        /// <summary>
        /// Looks up the method by exact parameter types on the runtime type and reports whether its
        /// declaring type lies below this class. For a subclass overriding OnStyleUpdated(string),
        /// the declaring type is that subclass, giving true. Without an override it is
        /// PackageManagerListener itself, and IsSubclassOf returns false for the same type.
        /// </summary>
        private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
          System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, methodTypes, null);
          bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(PackageManagerListener));
          return hasDerivedMethod;
        }

        /// <summary>
        /// Parameter type lists used for the exact-signature lookup; index N matches callback N and
        /// swigDelegateN, and each must track its On* method's signature.
        /// </summary>
        private static Type[] swigMethodTypes0 = new Type[]{  };
        private static Type[] swigMethodTypes1 = new Type[]{  };
        private static Type[] swigMethodTypes2 = new Type[]{ typeof(string), typeof(int), typeof(PackageStatus) };
        private static Type[] swigMethodTypes3 = new Type[]{ typeof(string), typeof(int) };
        private static Type[] swigMethodTypes4 = new Type[]{ typeof(string), typeof(int) };
        private static Type[] swigMethodTypes5 = new Type[]{ typeof(string), typeof(int), typeof(PackageErrorType) };
        private static Type[] swigMethodTypes6 = new Type[]{ typeof(string) };
        private static Type[] swigMethodTypes7 = new Type[]{ typeof(string) };
        /// <summary>
        /// Native-facing callback signatures: the first argument is the GCHandle pointer, and
        /// managed types travel as IntPtr (PackageStatus) or int (PackageErrorType).
        /// </summary>
        internal delegate void SwigDelegatePackageManagerListener_0(IntPtr selfPtr);
        internal delegate void SwigDelegatePackageManagerListener_1(IntPtr selfPtr);
        internal delegate void SwigDelegatePackageManagerListener_2(IntPtr selfPtr, string id, int version, IntPtr status);
        internal delegate void SwigDelegatePackageManagerListener_3(IntPtr selfPtr, string id, int version);
        internal delegate void SwigDelegatePackageManagerListener_4(IntPtr selfPtr, string id, int version);
        internal delegate void SwigDelegatePackageManagerListener_5(IntPtr selfPtr, string id, int version, int errorType);
        internal delegate void SwigDelegatePackageManagerListener_6(IntPtr selfPtr, string styleName);
        internal delegate void SwigDelegatePackageManagerListener_7(IntPtr selfPtr, string styleName);

        /// <summary>
        /// Held in fields so the delegates stay reachable while native code keeps function pointers
        /// to them.
        /// </summary>
        private SwigDelegatePackageManagerListener_0 swigDelegate0;
        private SwigDelegatePackageManagerListener_1 swigDelegate1;
        private SwigDelegatePackageManagerListener_2 swigDelegate2;
        private SwigDelegatePackageManagerListener_3 swigDelegate3;
        private SwigDelegatePackageManagerListener_4 swigDelegate4;
        private SwigDelegatePackageManagerListener_5 swigDelegate5;
        private SwigDelegatePackageManagerListener_6 swigDelegate6;
        private SwigDelegatePackageManagerListener_7 swigDelegate7;

        /// <summary>
        /// Trampoline: recovers the managed instance from the GCHandle pointer and calls the
        /// virtual method, which dispatches to the subclass override.
        /// </summary>
        private static void SwigDirectorOnPackageListUpdated(IntPtr selfPtr) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnPackageListUpdated();
        }

        private static void SwigDirectorOnPackageListFailed(IntPtr selfPtr) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnPackageListFailed();
        }

        /// <summary>
        /// Wraps the incoming native status pointer in a new PackageStatus, passing true as the
        /// second argument, as this class's own constructor does for cMemoryOwn.
        /// </summary>
        private static void SwigDirectorOnPackageStatusChanged(IntPtr selfPtr, string id, int version, IntPtr status) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnPackageStatusChanged(id, version, new PackageStatus(status, true));
        }

        private static void SwigDirectorOnPackageCancelled(IntPtr selfPtr, string id, int version) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnPackageCancelled(id, version);
        }

        private static void SwigDirectorOnPackageUpdated(IntPtr selfPtr, string id, int version) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnPackageUpdated(id, version);
        }

        /// <summary>
        /// Converts the int received from native code back to PackageErrorType before calling the
        /// override.
        /// </summary>
        private static void SwigDirectorOnPackageFailed(IntPtr selfPtr, string id, int version, int errorType) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnPackageFailed(id, version, (PackageErrorType)errorType);
        }

        private static void SwigDirectorOnStyleUpdated(IntPtr selfPtr, string styleName) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnStyleUpdated(styleName);
        }

        /// <summary>
        /// Last trampoline, same pattern: the weak handle yields the instance and the style name is
        /// passed through unchanged.
        /// </summary>
        private static void SwigDirectorOnStyleFailed(IntPtr selfPtr, string styleName) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          PackageManagerListener self = (PackageManagerListener)gch.Target;
          self.OnStyleFailed(styleName);
        }

    }
}
