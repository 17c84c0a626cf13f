// Stand-in for the Adjust SDK (Com.Adjust.Sdk): a plain recorder of what the app sends; nothing leaves the phone
// (each call is also written to standard error as one line).
using System.Collections.Generic;
using Android.Content;

namespace Com.Adjust.Sdk
{
    public class AdjustConfig : Java.Lang.Object
    {
        public const string EnvironmentSandbox = "sandbox";
        public const string EnvironmentProduction = "production";

        public AdjustConfig(Context context, string appToken, string environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; }
        public string Environment { get; }
    }

    public class AdjustEvent : Java.Lang.Object
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        public string EventToken { get; }
    }

    public static class Adjust
    {
        private static readonly List<string> Sent = new List<string>();

        /// <summary>What the app sent, e.g. "OnCreate token=.. environment=..", "TrackEvent abc", "OnPause".</summary>
        public static IReadOnlyList<string> Recorded
        {
            get
            {
                lock (Sent)
                    return Sent.ToArray();
            }
        }

        public static void OnCreate(AdjustConfig config) =>
            Record("OnCreate token=" + config.AppToken + " environment=" + config.Environment);

        public static void TrackEvent(AdjustEvent adjustEvent) => Record("TrackEvent " + adjustEvent.EventToken);

        public static void OnResume() => Record("OnResume");

        public static void OnPause() => Record("OnPause");

        public static void AppWillOpenUrl(Android.Net.Uri url) => Record("AppWillOpenUrl " + url);

        private static void Record(string text)
        {
            lock (Sent)
                Sent.Add(text);
            System.Console.Error.WriteLine("[Adjust] " + text);
        }
    }
}
