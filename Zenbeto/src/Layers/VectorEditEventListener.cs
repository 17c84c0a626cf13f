/*
 * Wraps a native vector-editing listener so that managed subclasses can receive its callbacks. A
 * wrapper holds a native pointer and an ownership flag, and Dispose or the finalizer deletes the
 * native object only when the wrapper owns it. The public constructor creates an owned native
 * object and then connects the director. For each virtual method a subclass overrides, a static
 * callback is registered, and native events come back through that callback to the managed
 * override. Native pointers returned from callbacks are turned back into managed objects through a
 * director lookup or, failing that, through a reflection lookup by native class name.
 */
namespace Zenbeto.Layers {
    using Zenbeto.Geometry;
    using Zenbeto.Styles;
    using Zenbeto.Ui;
    using Zenbeto.Utils;
    using Zenbeto.VectorElements;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.InteropServices;


    /**
     * Listener for vector editing events.
     * Extend this class and override its methods to implement wanted behaviour.
     */
    public class VectorEditEventListener : System.IDisposable {

        /// <summary>
        /// Native object address paired with this wrapper; HandleRef keeps the wrapper reachable
        /// for the duration of each P/Invoke call that receives it, and a zero handle marks a
        /// disposed or empty wrapper.
        /// </summary>
        private global::System.Runtime.InteropServices.HandleRef swigCPtr;
        /// <summary>
        /// True only when this wrapper is responsible for deleting the native object; Dispose
        /// clears it before deleting, so the native delete happens at most once.
        /// </summary>
        private bool swigCMemOwnBase;
        /// <summary>
        /// Delegates handed to native code in SwigDirectorConnect; holding them in fields keeps
        /// them alive as long as this wrapper, and a delegate stays null when the subclass does not
        /// override its method.
        /// </summary>
        private SwigDelegateVectorEditEventListener_0 swigDelegate0;
        private SwigDelegateVectorEditEventListener_1 swigDelegate1;
        private SwigDelegateVectorEditEventListener_2 swigDelegate2;
        private SwigDelegateVectorEditEventListener_3 swigDelegate3;
        private SwigDelegateVectorEditEventListener_4 swigDelegate4;
        private SwigDelegateVectorEditEventListener_5 swigDelegate5;
        private SwigDelegateVectorEditEventListener_6 swigDelegate6;
        private SwigDelegateVectorEditEventListener_7 swigDelegate7;
        /// <summary>
        /// Wraps an existing native pointer without connecting the director, so native callbacks
        /// are not routed to managed overrides of a wrapper built this way; cMemoryOwn decides
        /// whether Dispose deletes the pointer.
        /// </summary>
        internal VectorEditEventListener(global::System.IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwnBase = cMemoryOwn;
            swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
        }

        internal static global::System.Runtime.InteropServices.HandleRef getCPtr(VectorEditEventListener obj)
        {
            // A null wrapper becomes a zero handle, so native code receives a null pointer instead
            // of a managed null reference exception being raised here.
            return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
        }

        ~VectorEditEventListener()
        {
            // Runs Dispose when the wrapper is collected without an explicit call; because Dispose
            // suppresses finalization, the native object is never deleted twice through this path.
            Dispose();
        }


        /**
         * Explicitly releases resources associated with this object.
         * This function is useful in environments with manual garbage 
         * collection, for example, with direct Objective-C/C++ interop.
         * Other environments should silently ignore it.
         * Calling object methods after Dispose has been called leads 
         * to undefined behavior. Multiple calls to Dispose are allowed.
         * Managed wrappers should also have finalizers (or call Dispose in 
         * finalize) so that native resources are eventually released by 
         * garbage collector even if Dispose is not explicitly called.
         */
        public virtual void Dispose() {
            // Locking the wrapper serializes concurrent Dispose calls and the finalizer, so two
            // threads cannot both see a nonzero handle and delete it twice.
            lock(this) {
                if (swigCPtr.Handle != global::System.IntPtr.Zero) {
                    // A non-owning wrapper only forgets the pointer, leaving the native object to
                    // whoever owns it.
                    if (swigCMemOwnBase) {
                        swigCMemOwnBase = false;
                        VectorEditEventListenerModulePINVOKE.delete_VectorEditEventListener(swigCPtr);
                    }
                    // Resetting the handle to zero makes later Dispose calls no-ops, which is why
                    // repeated Dispose is allowed.
                    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
                }
                // Called even when the handle was already zero, so a disposed wrapper never
                // reaches the finalizer queue.
                global::System.GC.SuppressFinalize(this);
            }
        }


        /** \cond PRIVATE */
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public static VectorEditEventListener SwigCreatePolymorphicInstanceVectorEditEventListener(global::System.IntPtr cPtr, bool cMemoryOwn) {
            // A zero native pointer maps to a null managed result rather than to an empty wrapper.
            if (cPtr == global::System.IntPtr.Zero) {
                return null;
            }
            global::System.Runtime.InteropServices.HandleRef swigRef = new global::System.Runtime.InteropServices.HandleRef(null, cPtr);
            // A nonzero result is the GCHandle that SwigDirectorConnect registered when a managed
            // object created this native instance.
            global::System.IntPtr swigDirectorObject = VectorEditEventListenerModulePINVOKE.VectorEditEventListener_SwigGetDirectorObjectVectorEditEventListener(swigRef);
            if (swigDirectorObject != global::System.IntPtr.Zero) {
                // Returns the existing managed object, including its subclass overrides, instead
                // of a new wrapper; because the handle was allocated as weak, Target is null once
                // that object has been collected.
                return (VectorEditEventListener) global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDirectorObject).Target;
            }
            // Otherwise a wrapper is built from the native class name. This needs a class of that
            // name in Zenbeto.Layers with an (IntPtr, bool) constructor in this assembly.
            string className = VectorEditEventListenerModulePINVOKE.VectorEditEventListener_SwigGetClassNameVectorEditEventListener(swigRef);
            VectorEditEventListener instance = null;
            try {
                // The name is resolved against the executing assembly only; for example, a native
                // class name of Foo looks up Zenbeto.Layers.Foo and passes cPtr and cMemoryOwn to
                // its constructor.
                instance = (VectorEditEventListener) System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Zenbeto.Layers." + className, false, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { cPtr, cMemoryOwn }, null, null);
            } catch(global::System.Exception) {
            }
            // Any exception from CreateInstance is swallowed above, so a missing class or
            // constructor ends here as a logged error and a null return.
            if (instance == null) {
                Log.Error("Zenbeto: Could not instantiate class: " + className);
            }
            return instance;
        }

        /** \endcond */
        /**
         * Invoked when user selects a element. Return true to allow selection processing.
         * @param element The element being selected.
         * @return True if selection processing is allowed.
         */
        public virtual bool OnElementSelect(Zenbeto.VectorElements.VectorElement element) {
          // When the runtime subclass overrides this method, the base call uses the explicit
          // native entry so that it runs the native implementation and is not routed back through
          // the director into the override. Otherwise the ordinary native entry is called.
          bool ret = (SwigDerivedClassHasMethod("OnElementSelect", swigMethodTypes0) ? VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnElementSelectSwigExplicitVectorEditEventListener(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element)) : VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnElementSelect(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element)));
          // Errors raised on the native side are stored as a pending exception and rethrown here
          // after the call, so the return value is discarded when one is pending.
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }


        /**
         * Invoked when a element gets deselected.
         * @param element The element that got deselected.
         */
        public virtual void OnElementDeselected(Zenbeto.VectorElements.VectorElement element) {
          // Follows the same override check as OnElementSelect, choosing between the explicit and
          // the ordinary native entry.
          if (SwigDerivedClassHasMethod("OnElementDeselected", swigMethodTypes1)) VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnElementDeselectedSwigExplicitVectorEditEventListener(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element)); else VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnElementDeselected(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element));
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }


        /**
         * Invoked when a element is being modified/dragged.
         * @param element The element being modified.
         * @param geometry The new geometry of the element.
         */
        public virtual void OnElementModify(Zenbeto.VectorElements.VectorElement element, Zenbeto.Geometry.Geometry geometry) {
          // Calls the ordinary native entry with no override check; element and geometry are
          // passed as raw pointers, and a null argument becomes a null pointer.
          VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnElementModify(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element), Zenbeto.Geometry.Geometry.getCPtr(geometry));
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }


        /**
         * Invoked when a element gets deleted.
         * @param element The element being deleted.
         */
        public virtual void OnElementDelete(Zenbeto.VectorElements.VectorElement element) {
          // Calls the ordinary native entry directly, then checks for a native error exactly like
          // the other wrappers.
          VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnElementDelete(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element));
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
        }


        /**
         * Invoked when element drag started.
         * @param dragInfo The vector element drag info describing drag situation.
         * @return Drag operation result.
         */
        public virtual VectorElementDragResult OnDragStart(Zenbeto.Ui.VectorElementDragInfo dragInfo) {
          // The native entry returns an int that is cast to the enum, so a value outside the
          // defined members still comes back as an unnamed enum value.
          VectorElementDragResult ret = (SwigDerivedClassHasMethod("OnDragStart", swigMethodTypes4) ? (VectorElementDragResult)VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnDragStartSwigExplicitVectorEditEventListener(swigCPtr, Zenbeto.Ui.VectorElementDragInfo.getCPtr(dragInfo)) : (VectorElementDragResult)VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnDragStart(swigCPtr, Zenbeto.Ui.VectorElementDragInfo.getCPtr(dragInfo)));
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }


        /**
         * Invoked when element is being dragged.
         * @param dragInfo The vector element drag info describing drag situation.
         * @return Drag operation result.
         */
        public virtual VectorElementDragResult OnDragMove(Zenbeto.Ui.VectorElementDragInfo dragInfo) {
          // Uses the same override-dependent dispatch and int-to-enum conversion as OnDragStart.
          VectorElementDragResult ret = (SwigDerivedClassHasMethod("OnDragMove", swigMethodTypes5) ? (VectorElementDragResult)VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnDragMoveSwigExplicitVectorEditEventListener(swigCPtr, Zenbeto.Ui.VectorElementDragInfo.getCPtr(dragInfo)) : (VectorElementDragResult)VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnDragMove(swigCPtr, Zenbeto.Ui.VectorElementDragInfo.getCPtr(dragInfo)));
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }


        /**
         * Invoked when element drag ended.
         * @param dragInfo The vector element drag info describing drag situation.
         * @return Drag operation result.
         */
        public virtual VectorElementDragResult OnDragEnd(Zenbeto.Ui.VectorElementDragInfo dragInfo) {
          // Uses the same override-dependent dispatch and int-to-enum conversion as OnDragStart.
          VectorElementDragResult ret = (SwigDerivedClassHasMethod("OnDragEnd", swigMethodTypes6) ? (VectorElementDragResult)VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnDragEndSwigExplicitVectorEditEventListener(swigCPtr, Zenbeto.Ui.VectorElementDragInfo.getCPtr(dragInfo)) : (VectorElementDragResult)VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnDragEnd(swigCPtr, Zenbeto.Ui.VectorElementDragInfo.getCPtr(dragInfo)));
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }


        /**
         * Invoked when an element is selected, and the default selection point styles are used. Returns the point style to be used for given selection point.
         * @param element The element being selected.
         * @param dragPointStyle The selection point.
         * @return The point style of the given selection point. 
         */
        public virtual PointStyle OnSelectDragPointStyle(Zenbeto.VectorElements.VectorElement element, VectorElementDragPointStyle dragPointStyle) {
          // The enum argument crosses to native code as its underlying int.
          global::System.IntPtr cPtr = VectorEditEventListenerModulePINVOKE.VectorEditEventListener_OnSelectDragPointStyle(swigCPtr, Zenbeto.VectorElements.VectorElement.getCPtr(element), (int)dragPointStyle);
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          // The returned style is wrapped as owned (true), so disposing the managed PointStyle
          // deletes its native object; a zero pointer yields null.
          return (cPtr == global::System.IntPtr.Zero) ? null : Zenbeto.Styles.PointStyle.SwigCreatePolymorphicInstancePointStyle(cPtr, true);
        }


        /** \cond PRIVATE */
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public long SwigGetRawPtr() {
          // Returns the native object's address as a 64-bit number, whatever the process pointer
          // size.
          long ret = VectorEditEventListenerModulePINVOKE.VectorEditEventListener_SwigGetRawPtr(swigCPtr);
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }


        /** \endcond */
        /** \cond PRIVATE */
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public string SwigGetClassNameVectorEditEventListener() {
          // Returns the name the native side reports for the object's class, which is the same
          // string SwigCreatePolymorphicInstanceVectorEditEventListener uses for its reflection
          // lookup.
          string ret = VectorEditEventListenerModulePINVOKE.VectorEditEventListener_SwigGetClassNameVectorEditEventListener(swigCPtr);
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }


        /** \endcond */
        /** \cond PRIVATE */
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public global::System.IntPtr SwigGetDirectorObjectVectorEditEventListener() {
          // Returns the GCHandle pointer registered for this native object, or zero when no
          // managed director is connected.
          global::System.IntPtr ret = VectorEditEventListenerModulePINVOKE.VectorEditEventListener_SwigGetDirectorObjectVectorEditEventListener(swigCPtr);
          if (VectorEditEventListenerModulePINVOKE.SWIGPendingException.Pending) throw VectorEditEventListenerModulePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }


        /** \endcond */
        /**
         * Constructs VectorEditEventListener object.
         */
        public VectorEditEventListener() : this(VectorEditEventListenerModulePINVOKE.new_VectorEditEventListener(), true) {
          // Runs after the chained constructor has stored the new native pointer, because the
          // connection call below needs swigCPtr to be set.
          SwigDirectorConnect();
        }

        /// <summary>
        /// Registers callbacks only for overridden methods, and passes null for the rest. The
        /// decision is made once, at construction, from the runtime type.
        /// </summary>
        private void SwigDirectorConnect() {
          // Each check pairs a method name with its parameter-type array and delegate of the same
          // index (0 through 7), so all three must change together.
          if (SwigDerivedClassHasMethod("OnElementSelect", swigMethodTypes0))
            swigDelegate0 = new SwigDelegateVectorEditEventListener_0(SwigDirectorOnElementSelect);
          if (SwigDerivedClassHasMethod("OnElementDeselected", swigMethodTypes1))
            swigDelegate1 = new SwigDelegateVectorEditEventListener_1(SwigDirectorOnElementDeselected);
          if (SwigDerivedClassHasMethod("OnElementModify", swigMethodTypes2))
            swigDelegate2 = new SwigDelegateVectorEditEventListener_2(SwigDirectorOnElementModify);
          if (SwigDerivedClassHasMethod("OnElementDelete", swigMethodTypes3))
            swigDelegate3 = new SwigDelegateVectorEditEventListener_3(SwigDirectorOnElementDelete);
          if (SwigDerivedClassHasMethod("OnDragStart", swigMethodTypes4))
            swigDelegate4 = new SwigDelegateVectorEditEventListener_4(SwigDirectorOnDragStart);
          if (SwigDerivedClassHasMethod("OnDragMove", swigMethodTypes5))
            swigDelegate5 = new SwigDelegateVectorEditEventListener_5(SwigDirectorOnDragMove);
          if (SwigDerivedClassHasMethod("OnDragEnd", swigMethodTypes6))
            swigDelegate6 = new SwigDelegateVectorEditEventListener_6(SwigDirectorOnDragEnd);
          if (SwigDerivedClassHasMethod("OnSelectDragPointStyle", swigMethodTypes7))
            swigDelegate7 = new SwigDelegateVectorEditEventListener_7(SwigDirectorOnSelectDragPointStyle);
          // A weak handle lets native code find this object without keeping it alive; once the
          // wrapper is collected, callbacks will find a null Target.
          GCHandle handle = GCHandle.Alloc(this, GCHandleType.Weak);
          // The handle travels as an IntPtr and comes back as the selfPtr argument of every static
          // director callback.
          VectorEditEventListenerModulePINVOKE.VectorEditEventListener_director_connect(swigCPtr, global::System.Runtime.InteropServices.GCHandle.ToIntPtr(handle), swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3, swigDelegate4, swigDelegate5, swigDelegate6, swigDelegate7);
        }

        /// <summary>
        /// Looks up the method on the runtime type by exact parameter types; the override check
        /// relies on the method being found, since DeclaringType is read without a null test.
        /// </summary>
        private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
          MethodInfo methodInfo = this.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, methodTypes, null);
          // The lookup returns the most-derived declaration, so for a subclass MyListener that
          // overrides OnDragStart the declaring type is MyListener, which yields true; on a plain
          // VectorEditEventListener it is the class itself, and a type is not a subclass of
          // itself, which yields false.
          bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(VectorEditEventListener));
          return hasDerivedMethod;
        }

        /// <summary>
        /// Entry point that native code calls: the handle from SwigDirectorConnect gives back the
        /// managed object, and the element pointer is wrapped polymorphically before the virtual
        /// call reaches the override.
        /// </summary>
        private static bool SwigDirectorOnElementSelect(global::System.IntPtr selfPtr, global::System.IntPtr element) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // The element wrapper is created as owned (true), so it may delete its native object
          // when disposed.
          return obj.OnElementSelect(Zenbeto.VectorElements.VectorElement.SwigCreatePolymorphicInstanceVectorElement(element, true));
        }

        private static void SwigDirectorOnElementDeselected(global::System.IntPtr selfPtr, global::System.IntPtr element) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // Wraps the element as owned and forwards to the override; it returns nothing to native
          // code.
          obj.OnElementDeselected(Zenbeto.VectorElements.VectorElement.SwigCreatePolymorphicInstanceVectorElement(element, true));
        }

        private static void SwigDirectorOnElementModify(global::System.IntPtr selfPtr, global::System.IntPtr element, global::System.IntPtr geometry) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // Both the element and the geometry are wrapped polymorphically and as owned before they
          // are passed to the override.
          obj.OnElementModify(Zenbeto.VectorElements.VectorElement.SwigCreatePolymorphicInstanceVectorElement(element, true), Zenbeto.Geometry.Geometry.SwigCreatePolymorphicInstanceGeometry(geometry, true));
        }

        private static void SwigDirectorOnElementDelete(global::System.IntPtr selfPtr, global::System.IntPtr element) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // Wraps the element as owned and forwards it to the override.
          obj.OnElementDelete(Zenbeto.VectorElements.VectorElement.SwigCreatePolymorphicInstanceVectorElement(element, true));
        }

        private static int SwigDirectorOnDragStart(global::System.IntPtr selfPtr, global::System.IntPtr dragInfo) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // The drag info is built with its constructor directly rather than through a polymorphic
          // lookup, and the enum result goes back to native code as an int.
          return (int)obj.OnDragStart(new Zenbeto.Ui.VectorElementDragInfo(dragInfo, true));
        }

        private static int SwigDirectorOnDragMove(global::System.IntPtr selfPtr, global::System.IntPtr dragInfo) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // Same conversion as the drag-start callback: an owned drag-info wrapper goes in, and an
          // int result comes out.
          return (int)obj.OnDragMove(new Zenbeto.Ui.VectorElementDragInfo(dragInfo, true));
        }

        private static int SwigDirectorOnDragEnd(global::System.IntPtr selfPtr, global::System.IntPtr dragInfo) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // Same conversion as the drag-start callback: an owned drag-info wrapper goes in, and an
          // int result comes out.
          return (int)obj.OnDragEnd(new Zenbeto.Ui.VectorElementDragInfo(dragInfo, true));
        }

        private static global::System.IntPtr SwigDirectorOnSelectDragPointStyle(global::System.IntPtr selfPtr, global::System.IntPtr element, int dragPointStyle) {
          global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(selfPtr);
          VectorEditEventListener obj = (VectorEditEventListener)gch.Target;
          // The int from native code is cast back to the enum, and the override's PointStyle is
          // returned to native code as its raw handle.
          return Zenbeto.Styles.PointStyle.getCPtr(obj.OnSelectDragPointStyle(Zenbeto.VectorElements.VectorElement.SwigCreatePolymorphicInstanceVectorElement(element, true), (VectorElementDragPointStyle)dragPointStyle)).Handle;
        }

        /// <summary>
        /// Parameter signatures for the reflection lookup in SwigDerivedClassHasMethod; each must
        /// match the corresponding virtual method exactly, or an override with those types will not
        /// be found.
        /// </summary>
        private static global::System.Type[] swigMethodTypes0 = new global::System.Type[] { typeof(Zenbeto.VectorElements.VectorElement) };
        private static global::System.Type[] swigMethodTypes1 = new global::System.Type[] { typeof(Zenbeto.VectorElements.VectorElement) };
        private static global::System.Type[] swigMethodTypes2 = new global::System.Type[] { typeof(Zenbeto.VectorElements.VectorElement), typeof(Zenbeto.Geometry.Geometry) };
        private static global::System.Type[] swigMethodTypes3 = new global::System.Type[] { typeof(Zenbeto.VectorElements.VectorElement) };
        private static global::System.Type[] swigMethodTypes4 = new global::System.Type[] { typeof(Zenbeto.Ui.VectorElementDragInfo) };
        private static global::System.Type[] swigMethodTypes5 = new global::System.Type[] { typeof(Zenbeto.Ui.VectorElementDragInfo) };
        private static global::System.Type[] swigMethodTypes6 = new global::System.Type[] { typeof(Zenbeto.Ui.VectorElementDragInfo) };
        private static global::System.Type[] swigMethodTypes7 = new global::System.Type[] { typeof(Zenbeto.VectorElements.VectorElement), typeof(VectorElementDragPointStyle) };
        /// <summary>
        /// The delegate signatures mirror the native callbacks: the registered handle comes first,
        /// then object pointers, with bool or int standing in for the managed return and enum
        /// types.
        /// </summary>
        internal delegate bool SwigDelegateVectorEditEventListener_0(global::System.IntPtr selfPtr, global::System.IntPtr element);
        internal delegate void SwigDelegateVectorEditEventListener_1(global::System.IntPtr selfPtr, global::System.IntPtr element);
        internal delegate void SwigDelegateVectorEditEventListener_2(global::System.IntPtr selfPtr, global::System.IntPtr element, global::System.IntPtr geometry);
        internal delegate void SwigDelegateVectorEditEventListener_3(global::System.IntPtr selfPtr, global::System.IntPtr element);
        internal delegate int SwigDelegateVectorEditEventListener_4(global::System.IntPtr selfPtr, global::System.IntPtr dragInfo);
        internal delegate int SwigDelegateVectorEditEventListener_5(global::System.IntPtr selfPtr, global::System.IntPtr dragInfo);
        internal delegate int SwigDelegateVectorEditEventListener_6(global::System.IntPtr selfPtr, global::System.IntPtr dragInfo);
        /// <summary>
        /// The only callback that returns a pointer; the point-style enum arrives as an int.
        /// </summary>
        internal delegate global::System.IntPtr SwigDelegateVectorEditEventListener_7(global::System.IntPtr selfPtr, global::System.IntPtr element, int dragPointStyle);
    }
}
