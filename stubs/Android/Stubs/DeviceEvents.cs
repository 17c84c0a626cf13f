// Stand-in for what the phone shows outside the app (part of the Android stand-in): opened URIs, notifications, the log.
using System;

namespace Stubs.Android
{
    public static class DeviceEvents
    {
        /// <summary>Device.OpenUri.</summary>
        public static event Action<Uri> UriOpened;

        /// <summary>Notifications posted by the app.</summary>
        public static event Action<string> Notification;

        /// <summary>Android log lines (priority, tag, message), as logcat would show them.</summary>
        public static event Action<string, string, string> LogWritten;

        public static void OpenUri(Uri uri) => UriOpened?.Invoke(uri);

        public static void PostNotification(string text) => Notification?.Invoke(text);

        internal static void WriteLog(string priority, string tag, string message)
        {
            System.Diagnostics.Debug.WriteLine(priority + "/" + tag + ": " + message);
            LogWritten?.Invoke(priority, tag, message);
        }
    }
}
