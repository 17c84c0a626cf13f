// Stand-in for Gcm.Client (the Google Cloud Messaging client for Xamarin.Android): registration and
// messages go through Stubs.Android.PushService, the push service stand-in.
using System;
using Android.App;
using Android.Content;
using Stubs.Android;

namespace Gcm.Client
{
    public static class GcmClient
    {
        /// <summary>Registers the device; the token arrives through the app's receiver, as REGISTRATION intent.</summary>
        public static void Register(Context context, params string[] senderIds)
        {
            var token = PushService.Register(senderIds);
            MainLooper.Instance.Post(() =>
            {
                var intent = new Intent(PushService.ActionRegistration);
                intent.PutExtra("registration_id", token);
                PushService.Broadcast(context, intent);
            });
        }
    }

    public abstract class GcmBroadcastReceiverBase<TService> : BroadcastReceiver where TService : GcmServiceBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            GcmServiceBase.RunIntentInService(context, intent, typeof(TService));
            SetResult(Result.Ok, null, null);
        }
    }

    public abstract class GcmServiceBase : IntentService
    {
        protected GcmServiceBase(params string[] senderIds)
        {
        }

        /// <summary>
        /// Unlike Gcm.Client, which starts the service through the context, this stub builds a new
        /// service instance and runs the intent on the calling thread at once.
        /// </summary>
        public static void RunIntentInService(Context context, Intent intent, Type classType)
        {
            ((GcmServiceBase)Activator.CreateInstance(classType)).HandleIntent(intent);
        }

        protected override void OnHandleIntent(Intent intent)
        {
            var context = ActivityManager.Application;
            if (intent.Action == PushService.ActionRegistration)
            {
                OnRegistered(context, intent.GetStringExtra("registration_id"));
            }
            else if (intent.Action == PushService.ActionReceive)
            {
                OnMessage(context, intent);
            }
        }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);
    }
}
