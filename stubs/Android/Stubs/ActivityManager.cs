// Stand-in for Android's activity manager (part of the Android stand-in): application start, activity stack and lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Stubs.Android
{
    /// <summary>Call its members on the MainLooper thread, as Android does.</summary>
    public static class ActivityManager
    {
        private static readonly List<Activity> Stack = new List<Activity>();
        private static Application _application;

        public static Application Application
        {
            get
            {
                if (_application == null)
                    _application = new Application();
                return _application;
            }
        }

        public static Activity Current => Stack.LastOrDefault();

        public static event Action<Activity> ActivityChanged;

        /// <summary>
        /// Forgets the app's process: its application, activities, setup, Forms app, dialogs and camera, as
        /// when the process ends; the next start begins afresh.
        /// </summary>
        public static void Reset()
        {
            Stack.Clear();
            _application = null;
            MvvmCross.Droid.Platform.MvxAndroidSetup.Instance = null;
            FormsPlatform.LoadedApplication = null;
            DialogManager.Clear();
            global::Android.Hardware.Camera.ReleaseAll();
            MainLooper.Instance.Reset();
        }

        /// <summary>Creates the [Application] class (IntPtr, JniHandleOwnership ctor or parameterless) and calls OnCreate.</summary>
        public static void StartApplication(Type applicationType)
        {
            var ctor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
            _application = (Application)(ctor != null
                ? ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
                : Activator.CreateInstance(applicationType, true));
            _application.OnCreate();
        }

        public static void Launch(Type activityType, Intent intent = null)
        {
            var previous = Current;
            var attribute = activityType.GetCustomAttribute<ActivityAttribute>();
            if (previous != null && previous.GetType() == activityType
                && attribute != null && attribute.LaunchMode == global::Android.Content.PM.LaunchMode.SingleTop)
            {
                previous.PerformNewIntent(intent ?? new Intent());
                return;
            }

            previous?.PerformPause();

            var activity = (Activity)Activator.CreateInstance(activityType, true);
            activity.Intent = intent ?? new Intent(Application, activityType);
            Stack.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();

            if (previous != null)
            {
                previous.PerformStop();
                var noHistory = previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;
                if (noHistory || previous.IsFinishing)
                    Destroy(previous);
            }

            ActivityChanged?.Invoke(activity);
        }

        /// <summary>The back key: an open cancelable dialog is cancelled, else Current.OnBackPressed().</summary>
        public static void Back()
        {
            var dialog = DialogManager.Open.LastOrDefault();
            if (dialog != null && dialog.Dialog.IsCancelable)
            {
                dialog.Dialog.Cancel();
                return;
            }

            // A dialog that is not cancelable does not take the key here, so the activity still
            // gets OnBackPressed; on Android that dialog's window takes the back key and ignores
            // it.
            Current?.OnBackPressed();
        }

        public static bool DispatchKey(Keycode keyCode)
        {
            if (keyCode == Keycode.Back)
            {
                Back();
                return true;
            }

            return Current?.OnKeyDown(keyCode, new KeyEvent()) ?? false;
        }

        public static void Pause() => Current?.PerformPause();

        public static void Resume() => Current?.PerformResume();

        internal static void Finish(Activity activity)
        {
            if (!Stack.Contains(activity))
                return;
            var wasCurrent = activity == Current;
            if (wasCurrent)
                activity.PerformPause();
            // The finished activity is stopped and destroyed before the one beneath is started and
            // resumed, whereas Android resumes the one beneath first and only then stops and
            // destroys the finished one.
            activity.PerformStop();
            Destroy(activity);
            if (wasCurrent)
            {
                var next = Current;
                if (next != null)
                {
                    next.PerformStart();
                    next.PerformResume();
                }

                ActivityChanged?.Invoke(next);
            }
        }

        /// <summary>Android.OS.Process.KillProcess of the app's own process: the process exits.</summary>
        internal static void KillProcess()
        {
            Stack.Clear();
            MainLooper.Instance.Reset();
            Environment.Exit(0);
        }

        private static void Destroy(Activity activity)
        {
            Stack.Remove(activity);
            activity.PerformDestroy();
        }
    }
}
