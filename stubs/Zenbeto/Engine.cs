// Stand-in for the map SDK's native engine (the .so behind the SWIG wrappers): a managed handle table
// of engine objects, the SWIG base pieces (pending exceptions, owned handles, directors).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Zenbeto {
    /// <summary>An engine object: native class name, properties, director callbacks.</summary>
    internal class NObj {
        private static long _ids;
        public readonly long Id = System.Threading.Interlocked.Increment(ref _ids);
        public readonly string Class;
        public readonly Dictionary<string, object> P = new Dictionary<string, object>();
        public IntPtr Director;
        public Delegate[] Callbacks = new Delegate[0];

        public NObj(string cls) { Class = cls; }

        public NObj Set(string key, object value) { lock (P) P[key] = value; return this; }

        public T Get<T>(string key, T def = default) { lock (P) return P.TryGetValue(key, out var v) && v is T t ? t : def; }

        /// <summary>A new object of another class with the same properties (what a style builder builds).</summary>
        public NObj Copy(string cls) {
            var o = new NObj(cls);
            lock (P) foreach (var kv in P) o.P[kv.Key] = kv.Value;
            return o;
        }
    }

    /// <summary>Holder of the values shared by the map's pairs: MapPos, MapVec, ScreenPos, MapRange.</summary>
    internal sealed class Pair : NObj {
        public readonly double X, Y;
        public Pair(string cls, double x, double y) : base(cls) { X = x; Y = y; }
    }

    /// <summary>Holder of MapBounds and ScreenBounds.</summary>
    internal sealed class Box : NObj {
        public readonly double X0, Y0, X1, Y1;
        public Box(string cls, double x0, double y0, double x1, double y1) : base(cls) { X0 = x0; Y0 = y0; X1 = x1; Y1 = y1; }
        public bool IsEmpty => X0 > X1 || Y0 > Y1;
    }

    /// <summary>A native std::vector (elements, layers, packages).</summary>
    internal sealed class ListNative : NObj {
        public readonly List<NObj> Items;
        public ListNative(string cls, IEnumerable<NObj> items) : base(cls) { Items = new List<NObj>(items); }
    }

    internal static partial class Engine {
        private static readonly Dictionary<IntPtr, NObj> Handles = new Dictionary<IntPtr, NObj>();
        private static long _next = 0x10000;

        public static IntPtr New(NObj o) {
            if (o == null) return IntPtr.Zero;
            lock (Handles) {
                var h = new IntPtr(_next += 16);
                Handles[h] = o;
                return h;
            }
        }

        public static IntPtr New(string cls) => New(new NObj(cls));

        /// <summary>For an entry point the SWIG sources need but nothing in the app reaches.</summary>
        public static NotSupportedException Unreached(string what) =>
            new NotSupportedException("The map engine stand-in does not " + what + ": nothing in the app reaches it.");

        public static NObj Obj(IntPtr h) {
            lock (Handles) {
                if (Handles.TryGetValue(h, out var o)) return o;
            }
            throw new ArgumentNullException(null, "Attempt to dereference a null or deleted native object");
        }

        public static NObj Obj(HandleRef h) => Obj(h.Handle);

        public static T Obj<T>(HandleRef h) where T : NObj => (T)Obj(h.Handle);

        /// <summary>The object behind an argument handle, or null for a null argument.</summary>
        public static NObj Opt(HandleRef h) => h.Handle == IntPtr.Zero ? null : Obj(h.Handle);

        public static IntPtr Dup(IntPtr h) => New(Obj(h));

        public static void Free(HandleRef h) { lock (Handles) Handles.Remove(h.Handle); }

        public static long Raw(HandleRef h) => Obj(h).Id;

        public static string ClassName(HandleRef h) => Obj(h).Class;

        public static IntPtr Director(HandleRef h) => Obj(h).Director;

        public static void Connect(HandleRef h, IntPtr director, params Delegate[] callbacks) {
            var o = Obj(h);
            o.Director = director;
            o.Callbacks = callbacks;
        }

        public static T Get<T>(HandleRef h, string key) {
            var v = Obj(h).Get<object>(key);
            if (typeof(T) == typeof(IntPtr)) return (T)(object)New(v as NObj);
            return v is T t ? t : default;
        }

        public static void Set(HandleRef h, string key, object value) =>
            Obj(h).Set(key, value is HandleRef r ? Opt(r) : value);

        /// <summary>Calls director callback <paramref name="index"/> of <paramref name="o"/>, if the
        /// managed side connected one and is still alive; the native base version does nothing.</summary>
        public static object Fire(NObj o, int index, params object[] args) {
            if (o == null || o.Director == IntPtr.Zero || index >= o.Callbacks.Length || o.Callbacks[index] == null) return null;
            if (GCHandle.FromIntPtr(o.Director).Target == null) return null;
            var all = new object[args.Length + 1];
            all[0] = o.Director;
            args.CopyTo(all, 1);
            try {
                return o.Callbacks[index].DynamicInvoke(all);
            } catch (TargetInvocationException e) {
                Utils.Log.Error("Listener " + o.Class + " failed: " + e.InnerException);
                return null;
            }
        }
    }

    /// <summary>Base of the module classes: the SWIG pending-exception slot. The engine throws its
    /// errors (a null or deleted handle) directly, so nothing is ever left pending here.</summary>
    internal class SwigModule {
        internal class SWIGPendingException {
            public static bool Pending => false;

            public static Exception Retrieve() => null;
        }
    }

    /// <summary>SWIG wrapper base: an owned engine handle.</summary>
    public abstract class SwigObject : IDisposable {
        private HandleRef swigCPtr;
        private bool swigCMemOwn;

        internal SwigObject(IntPtr cPtr, bool cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
            swigCMemOwn = cMemoryOwn;
        }

        internal static HandleRef getCPtr(SwigObject obj) => obj == null ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;

        internal NObj N => Engine.Obj(swigCPtr);

        ~SwigObject() {
            Dispose();
        }

        public virtual void Dispose() {
            lock (this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        Engine.Free(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>Connects this instance as the director of its engine object (weak, as SWIG does).</summary>
        internal void Connect(params Delegate[] callbacks) =>
            Engine.Connect(swigCPtr, GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak)), callbacks);

        internal static T Self<T>(IntPtr director) where T : class => (T)GCHandle.FromIntPtr(director).Target;

        /// <summary>Wraps a handle in the most derived type: the director instance, else the type named
        /// "Zenbeto.&lt;namespace of T&gt;." + native class name.</summary>
        internal static T Wrap<T>(IntPtr cPtr, bool cMemoryOwn) where T : class {
            if (cPtr == IntPtr.Zero) return null;
            var o = Engine.Obj(cPtr);
            if (o.Director != IntPtr.Zero && GCHandle.FromIntPtr(o.Director).Target is T self) {
                if (cMemoryOwn) Engine.Free(new HandleRef(null, cPtr));
                return self;
            }
            T ret = null;
            try {
                ret = (T)typeof(T).Assembly.CreateInstance(typeof(T).Namespace + "." + o.Class, false,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { cPtr, cMemoryOwn }, null, null);
            } catch (Exception) {
            }
            if (ret == null) Utils.Log.Error("Could not instantiate class: " + o.Class);
            return ret;
        }
    }
}
