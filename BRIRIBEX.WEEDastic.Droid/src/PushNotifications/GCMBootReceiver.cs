using Android.App;
using Android.Content;

namespace BRIRIBEX.WEEDastic.PushNotifications
{
    /// <summary>
    /// Broadcast receiver calls the GCMIntent Service when the device completes bootup.
    /// </summary>
    /// <remarks>
    /// Starting in Android level 3.1.1, the Package Manager places applications in a stopped-state(see Stopped-state). 
    /// An application in a stopped state does not receive any intents or events from the system.
    /// This is a GCM Patch fix for this API1.6 issue: http://code.google.com/p/gcm/issues/detail?id=30.  
    /// </remarks>
    [BroadcastReceiver]
    [IntentFilter(new string[] { Intent.ActionBootCompleted })]
    public class GCMBootReceiver : BroadcastReceiver
    {
        // Runs on boot completion so push notification registration resumes without the app being
        // opened.
        public override void OnReceive(Context context, Intent intent)
        {
            GCMIntentService.RunIntentInService(context, intent);
            // Result.Ok signals the broadcast was handled; no data or extras are returned.
            SetResult(Result.Ok, null, null);
        }
    }
}
