// Stand-in for Java.Lang (Xamarin.Android): the peer object base, Math, exceptions, ICharSequence.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every Android object; there is no Java peer here, so a handle given is not kept.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }

    public interface ICharSequence
    {
        string ToString();
    }

    public static class Math
    {
        public static float Abs(float a) => System.Math.Abs(a);
        public static double Min(double a, double b) => System.Math.Min(a, b);
    }
}
