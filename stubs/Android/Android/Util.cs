// Stand-in for Android.Util (Log, DisplayMetrics) and Android.Net.Uri.
using Stubs.Android;

namespace Android.Util
{
    /// <summary>Lines go to DeviceEvents.LogWritten (logcat).</summary>
    public static class Log
    {
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string priority, string tag, string msg)
        {
            DeviceEvents.WriteLog(priority, tag, msg);
            return msg?.Length ?? 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = DeviceSettings.ScreenWidthPixels;
        public float Density { get; set; } = DeviceSettings.Density;
    }
}

namespace Android.Net
{
    /// <summary>The type of an intent's data; no intent here carries any.</summary>
    public abstract class Uri : Java.Lang.Object
    {
    }
}
