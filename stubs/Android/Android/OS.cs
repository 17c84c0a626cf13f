// Stand-in for Android.OS: Bundle (handed to the lifecycle calls; the app puts nothing in it), Process.
using System;
using Stubs.Android;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Killing the app's own process ends the app.</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
                ActivityManager.KillProcess();
        }
    }
}
