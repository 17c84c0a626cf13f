// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res: Context, Intent, receivers, dialog
// interfaces, manifest enums, Resources (values read from the app's resource files).
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Stubs.Android;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        protected Context()
        {
        }

        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public const string LocationService = "location";
        public const string NotificationService = "notification";

        public virtual string PackageName => DeviceSettings.PackageName;

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>"location" gives the LocationManager, "notification" the NotificationManager; other services are not on this phone (null).</summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == LocationService ? new Android.Locations.LocationManager()
            : name == NotificationService ? new Android.App.NotificationManager() : null;

        public virtual Context ApplicationContext => ActivityManager.Application;

        public virtual Resources Resources => Resources.Instance;

        /// <summary>An intent naming an activity launches it (posted to the MainLooper).</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.ActivityType != null)
            {
                var type = intent.ActivityType;
                MainLooper.Instance.Post(() => ActivityManager.Launch(type, intent));
            }
            else if (intent.Action != null && intent.Action.StartsWith("android.settings.", StringComparison.Ordinal))
            {
                Android.Util.Log.Info("ActivityManager", "START system settings " + intent.Action);
            }
            else
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent.Action);
            }
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public string Action { get; set; }

        /// <summary>No intent here carries data.</summary>
        public Android.Net.Uri Data => null;

        /// <summary>
        /// The flags are dropped here; Android keeps them on the intent and reads them when the
        /// activity is started.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        /// <summary>The component class the intent names.</summary>
        public Type ActivityType { get; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var v) ? v : null;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>No broadcast here is ordered, so no one reads the result.</summary>
        public void SetResult(Android.App.Result code, string data, Bundle extras)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum LaunchMode
    {
        SingleTop = 1
    }

    /// <summary>The type of the grant results the app is handed; no results are handed here.</summary>
    public enum Permission
    {
    }
}

namespace Android.Content.Res
{
    /// <summary>Values come from the app's resource files (see Stubs.Android.AppResources).</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();

        public float GetDimension(int id) => AppResources.GetDimension(id);

        public Android.Graphics.Color GetColor(int id) => AppResources.GetColor(id);

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
