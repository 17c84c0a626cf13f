// Stand-in for Android.App: Activity, Application, AlertDialog and its Builder, the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Stubs.Android;

namespace Android.App
{
    public enum Result
    {
        Ok = -1
    }

    public class Application : Context
    {
        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
        }

        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>The application context.</summary>
        public static global::Android.Content.Context Context => ActivityManager.Application;

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in _callbacks.ToList())
                call(callback);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    /// <summary>Created and driven by Stubs.Android.ActivityManager; the base lifecycle methods report to the Application's callbacks.</summary>
    public class Activity : Context
    {
        private View _contentView;

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public bool IsResumed { get; private set; }

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public Application Application => ActivityManager.Application;

        public override Context ApplicationContext => ActivityManager.Application;

        public virtual void SetContentView(int layoutResId) => SetContentView(LayoutInflater.Inflate(layoutResId, null));

        public virtual void SetContentView(View view) => _contentView = view;

        public View FindViewById(int id) => _contentView?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            MainLooper.Instance.Post(() => ActivityManager.Finish(this));
        }

        protected virtual void OnCreate(Bundle savedInstanceState) =>
            Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));

        protected virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));

        protected virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy() => Application.Dispatch(c => c.OnActivityDestroyed(this));

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// Back calls OnBackPressed here as soon as the key goes down; Android's Activity only
        /// starts tracking Back on key down and calls OnBackPressed when the key comes up.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back)
                return false;
            OnBackPressed();
            return true;
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);

        internal void PerformStart() => OnStart();

        internal void PerformResume()
        {
            if (IsResumed)
                return;
            IsResumed = true;
            OnResume();
        }

        internal void PerformPause()
        {
            if (!IsResumed)
                return;
            IsResumed = false;
            OnPause();
        }

        internal void PerformStop() => OnStop();

        internal void PerformDestroy() => OnDestroy();

        internal void PerformNewIntent(Intent intent)
        {
            // The intent is replaced before OnNewIntent runs, so Intent returns the new one from
            // then on; in Android the activity keeps returning its old intent unless the app calls
            // SetIntent.
            Intent = intent;
            OnNewIntent(intent);
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        /// <summary>
        /// The context is ignored here; in Android it supplies the dialog's theme and window.
        /// </summary>
        public Dialog(Context context)
        {
        }

        public bool IsShowing { get; protected set; }

        public virtual void Show() => IsShowing = true;

        public virtual void Hide() => IsShowing = false;

        public virtual void Dismiss() => IsShowing = false;

        public virtual void Cancel() => Dismiss();
    }

    /// <summary>Shown dialogs appear in Stubs.Android.DialogManager, where the host answers them.</summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

        private ShownDialog _shown;
        private bool _dismissed;

        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public bool IsCancelable { get; } = true;
        private string[] _items;
        private int _checkedItem = -1;
        private EventHandler<DialogClickEventArgs> _itemHandler;
        private EventHandler _cancelHandler;

        public override void Show()
        {
            base.Show();
            _dismissed = false;
            _shown = new ShownDialog(this)
            {
                Title = Title,
                Message = Message,
                Items = _items,
                CheckedItem = _checkedItem,
                ButtonTexts = new[] { DialogButtonType.Positive, DialogButtonType.Negative }
                    .Where(_buttons.ContainsKey).Select(b => _buttons[b].Text).ToList()
            };
            DialogManager.Add(_shown);
        }

        public override void Hide()
        {
            base.Hide();
            if (_shown != null)
                DialogManager.Remove(_shown);
        }

        public override void Dismiss()
        {
            Hide();
            base.Dismiss();
            _dismissed = true;
        }

        public override void Cancel()
        {
            if (_dismissed)
                return;
            _cancelHandler?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>An item index (>= 0) or a DialogButtonType value; int.MinValue = cancel.</summary>
        internal int ParseAnswer(string answer)
        {
            var text = (answer ?? "").Trim().ToLowerInvariant();
            if ((text == "ok" || text == "yes") && _buttons.ContainsKey(DialogButtonType.Positive))
                return (int)DialogButtonType.Positive;
            if ((text == "no" || text == "cancel") && _buttons.ContainsKey(DialogButtonType.Negative))
                return (int)DialogButtonType.Negative;
            if (text == "cancel" && IsCancelable)
                return int.MinValue;
            if (int.TryParse(text, out var k))
            {
                if (_items != null && k >= 0 && k < _items.Length)
                    return k;
                var buttons = _shown.ButtonTexts.Count;
                if (_items == null && k >= 0 && k < buttons)
                    return (int)new[] { DialogButtonType.Positive, DialogButtonType.Negative }
                        .Where(_buttons.ContainsKey).ElementAt(k);
            }

            throw new ArgumentException("The dialog \"" + _shown + "\" has no answer \"" + answer + "\"");
        }

        internal void Perform(int choice)
        {
            if (_dismissed || !IsShowing)
                return;
            if (choice == int.MinValue)
            {
                Cancel();
            }
            else if (choice >= 0)
            {
                _checkedItem = choice;
                _shown.CheckedItem = choice;
                _itemHandler?.Invoke(this, new DialogClickEventArgs(choice));
            }
            else
            {
                _buttons[(DialogButtonType)choice].Handler?.Invoke(this, new DialogClickEventArgs(choice));
                Dismiss();
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._items = items;
                _dialog._checkedItem = checkedItem;
                _dialog._itemHandler = handler;
                return this;
            }

            public Builder SetOnCancelListener(EventHandler handler)
            {
                _dialog._cancelHandler = handler;
                return this;
            }

            /// <summary>
            /// Every call shows the same dialog, made by the constructor, with whatever state an
            /// earlier showing left in it; Android's Builder.Show creates a new dialog on each
            /// call.
            /// </summary>
            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }

            private Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._buttons[type] = (text, handler);
                return this;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }
}
