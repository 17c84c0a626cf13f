using Android.App;
using Android.Content;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.UI.Views.Droid;
using Gcm.Client;
using MvvmCross.Platform;

namespace BRIRIBEX.WEEDastic.PushNotifications
{
    /// <summary>
    /// Receives the push registration and the pushed messages, which are shown as notifications;
    /// opening one starts the app with the message.
    /// </summary>
    [Service]
    public class GCMIntentService : GcmServiceBase
    {
        /// <summary>
        /// One fixed id, so each new message replaces the shown notification instead of adding
        /// another.
        /// </summary>
        private const int NotificationId = 1;

        /// <summary>
        /// Queues the intent for this service type through the Gcm.Client base class.
        /// </summary>
        public static void RunIntentInService(Context context, Intent intent)
        {
            RunIntentInService(context, intent, typeof(GCMIntentService));
        }

        /// <summary>
        /// Being async void, the base class does not wait for the manager, and an exception from it
        /// is not returned to the caller.
        /// </summary>
        protected override async void OnRegistered(Context context, string registrationId)
        {
            Trace.TraceInformation("Registered for push notifications.");
            await Mvx.Resolve<IPushNotificationsManager>().OnRegistrationsSucceed(registrationId);
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            var message = intent.GetStringExtra("message");
            // A push without a non-empty "message" extra shows no notification.
            if (string.IsNullOrEmpty(message)) return;

            var startIntent = new Intent(context, typeof(SplashScreen));
            startIntent.PutExtra("NotificationMessage", message);

            // Request code 0 with UpdateCurrent makes every notification share one pending intent,
            // whose extra is replaced by the latest message.
            var notification = new Notification.Builder(context)
                .SetContentTitle("WEEDSCOUT")
                .SetContentText(message)
                .SetSmallIcon(Resource.Drawable.icon)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(context, 0, startIntent, PendingIntentFlags.UpdateCurrent))
                .Build();
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Notify(NotificationId, notification);
        }
    }

    /// <summary>
    /// Hands the push service's intents to <see cref="GCMIntentService"/>.
    /// </summary>
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" })]
    public class GCMBroadcastReceiver : GcmBroadcastReceiverBase<GCMIntentService>
    {
    }
}
