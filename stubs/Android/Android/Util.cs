// Stand-in for Android.Util (Log, DisplayMetrics) and Android.Net.Uri.
using Stubs.Android;

namespace Android.Util
{
    /// <summary>Lines go to DeviceEvents.LogWritten (logcat).</summary>
    public static class Log
    {
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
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
        public int HeightPixels { get; set; } = DeviceSettings.ScreenHeightPixels;
        public float Density { get; set; } = DeviceSettings.Density;
        public float ScaledDensity { get; set; } = DeviceSettings.Density;
        public int DensityDpi => (int)(Density * 160);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);

        public string Scheme => _text.Contains(':') ? _text.Substring(0, _text.IndexOf(':')) : null;

        public override string ToString() => _text;
    }
}
