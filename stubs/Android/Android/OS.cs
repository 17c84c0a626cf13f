// Stand-in for Android.OS: Bundle, Looper/Handler over the MainLooper, Process.
using System;
using System.Collections.Generic;
using Stubs.Android;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;

        public bool ContainsKey(string key) => _values.ContainsKey(key);
    }

    public sealed class Looper : Java.Lang.Object
    {
        private Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>The main looper on its thread, null elsewhere.</summary>
        public static Looper MyLooper() => Stubs.Android.MainLooper.Instance.IsCurrentThread ? MainLooper : null;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() : this(Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            Stubs.Android.MainLooper.Instance.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Stubs.Android.MainLooper.Instance.PostDelayed(action, TimeSpan.FromMilliseconds(delayMillis));
            return true;
        }
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Killing the app's own process ends the app (see ActivityManager.ProcessKilled).</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
                ActivityManager.KillProcess();
        }
    }
}
