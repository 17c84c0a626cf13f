// Stand-in for the Android API (Android.App services and notifications): an IntentService runs its
// intent at once; notifications are handed to Stubs.Android.PushService, which the phone shows.
using System;
using Android.Content;

namespace Android.App
{
    public abstract class Service : Context
    {
    }

    public abstract class IntentService : Service
    {
        protected abstract void OnHandleIntent(Intent intent);

        /// <summary>Runs the intent, as Android's worker thread would.</summary>
        internal void HandleIntent(Intent intent) => OnHandleIntent(intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        internal Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored, so each call just wraps the intent it is given;
        /// in Android, UpdateCurrent makes a matching pending intent take the new intent's extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public sealed class Notification : Java.Lang.Object
    {
        internal string Title { get; private set; }
        internal string Text { get; private set; }
        internal PendingIntent ContentIntent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            public Notification Build() => _notification;
        }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) =>
            Stubs.Android.PushService.Post(id, notification.Title, notification.Text, notification.ContentIntent?.Intent);
    }
}
