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

        /// <summary>An intent naming an activity launches it (posted to the MainLooper); ACTION_VIEW with data opens the URI.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.ActivityType != null)
            {
                var type = intent.ActivityType;
                MainLooper.Instance.Post(() => ActivityManager.Launch(type, intent));
            }
            else if (intent.Action == Intent.ActionView && intent.Data != null)
            {
                DeviceEvents.OpenUri(new System.Uri(intent.Data.ToString()));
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

        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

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
        public Android.App.Result ResultCode { get; private set; }
        public string ResultData { get; private set; }

        public abstract void OnReceive(Context context, Intent intent);

        public void SetResult(Android.App.Result code, string data, Bundle extras)
        {
            ResultCode = code;
            ResultData = data;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Name { get; set; }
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

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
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
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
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

        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));

        public Android.Graphics.Color GetColor(int id) => AppResources.GetColor(id);

        public string GetString(int id) => AppResources.GetString(id);

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
