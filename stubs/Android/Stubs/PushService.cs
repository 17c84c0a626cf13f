// Stand-in for Google's push service (part of the Android stand-in): it hands a device a registration
// token (kept in the device's storage, so it stays the same across starts), delivers pushed messages
// to the app's receivers, and keeps the notifications the app posts until they are opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;

namespace Stubs.Android
{
    public static class PushService
    {
        public const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";
        public const string ActionReceive = "com.google.android.c2dm.intent.RECEIVE";

        private static readonly List<PostedNotification> Posted = new List<PostedNotification>();

        public static IReadOnlyList<PostedNotification> Notifications
        {
            get { lock (Posted) return Posted.ToList(); }
        }

        /// <summary>The registration token of this device for the given senders.</summary>
        public static string Register(string[] senderIds)
        {
            if (senderIds == null || senderIds.Length == 0 || senderIds.Any(string.IsNullOrEmpty))
            {
                throw new ArgumentException("A sender id is needed to register for push messages.");
            }

            var file = Path.Combine(DeviceSettings.DataDirectory ?? Path.GetTempPath(), ".push_registration");
            if (!File.Exists(file))
            {
                File.WriteAllText(file, "push-" + string.Join("-", senderIds) + "-" + Guid.NewGuid().ToString("N"));
            }

            return File.ReadAllText(file);
        }

        /// <summary>Delivers a pushed message to the app, as the push service does.</summary>
        public static void Deliver(string message)
        {
            var intent = new Intent(ActionReceive);
            intent.PutExtra("message", message);
            Broadcast(ActivityManager.Application, intent);
        }

        /// <summary>Sends the intent to every receiver of the app whose intent filter names its action.</summary>
        public static void Broadcast(Context context, Intent intent)
        {
            var receivers = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                            && t.GetCustomAttributes(typeof(IntentFilterAttribute), true).Cast<IntentFilterAttribute>()
                                .Any(f => f.Actions.Contains(intent.Action)));
            foreach (var receiver in receivers.ToList())
            {
                ((BroadcastReceiver)Activator.CreateInstance(receiver)).OnReceive(context, intent);
            }
        }

        internal static void Post(int id, string title, string text, Intent contentIntent)
        {
            lock (Posted)
            {
                Posted.RemoveAll(n => n.Id == id);
                Posted.Add(new PostedNotification(id, title, text, contentIntent));
            }

            DeviceEvents.PostNotification(title + ": " + text);
        }

        /// <summary>Opens a notification: starts the activity it names with its intent.</summary>
        public static void Open(PostedNotification notification)
        {
            lock (Posted)
            {
                Posted.Remove(notification);
            }

            if (notification.ContentIntent?.ActivityType != null)
            {
                ActivityManager.Launch(notification.ContentIntent.ActivityType, notification.ContentIntent);
            }
        }

        public static void Reset()
        {
            lock (Posted) Posted.Clear();
        }
    }

    public sealed class PostedNotification
    {
        internal PostedNotification(int id, string title, string text, Intent contentIntent)
        {
            Id = id;
            Title = title;
            Text = text;
            ContentIntent = contentIntent;
        }

        public int Id { get; }
        public string Title { get; }
        public string Text { get; }
        public Intent ContentIntent { get; }
    }
}
