// Stand-in for Java.Lang (Xamarin.Android): the peer object base, Math, exceptions, ICharSequence.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every Android object; there is no Java peer here, so Handle is only kept.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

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
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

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
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public static class Math
    {
        public static double Abs(double a) => System.Math.Abs(a);
        public static float Abs(float a) => System.Math.Abs(a);
        public static int Abs(int a) => System.Math.Abs(a);
        public static double Min(double a, double b) => System.Math.Min(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static double Max(double a, double b) => System.Math.Max(a, b);
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static long Round(double a) => (long)System.Math.Floor(a + 0.5);
    }
}
