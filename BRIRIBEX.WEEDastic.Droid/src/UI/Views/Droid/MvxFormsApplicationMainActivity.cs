using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Support.V7.Widget;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.LifeCycleMgmt;
using BRIRIBEX.WEEDastic.License;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross.Droid;
using Zenbeto.Ui;
using FFImageLoading.Forms.Droid;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Plugin.Permissions;
using MvvmCross.Plugins.Messenger;
using Mindscape.Raygun4Net;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MvxDroid = MvvmCross.Droid.Platform;
using MvxForms = MobiliTips.MvxPlugins.MvxForms;
using MvxFormsDroid = MobiliTips.MvxPlugins.MvxForms.Platform.Droid;
using Com.Adjust.Sdk;
using BRIRIBEX.WEEDastic.ImageAcquisition.Messages;

namespace BRIRIBEX.WEEDastic.UI.Views.Droid
{
    /// <summary>
    /// SingleTop together with the handled orientation and screen-size changes keeps this activity
    /// from being recreated on rotation or on a relaunch while it is on top.
    /// </summary>
    [Activity(
		Label = "WEEDSCOUT",
		MainLauncher = false,
		Theme = "@style/AppTheme",
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
		ScreenOrientation = ScreenOrientation.Portrait,
		LaunchMode = LaunchMode.SingleTop
	)]
	public class MvxFormsApplicationMainActivity : FormsAppCompatActivity
	{
		private IMvxMessenger _messenger;
		private INavigationControllerRegistry _navigationControllerRegistry;

		/// <summary>
		/// Static handle on the running activity, set in OnCreate; it keeps the last created
		/// instance alive until another one replaces it.
		/// </summary>
		public static MvxFormsApplicationMainActivity MainActivity;

		protected override void OnCreate(Bundle bundle)
		{
			Trace.TraceInformation($"OnCreate({(bundle == null ? "Bundle: Null" : "Object")})");

			// This line tells Xamarin.Forms to use the resource for action bar.
			ToolbarResource = Resource.Layout.MyToolbar;

            base.OnCreate(bundle);

            // The crash handlers are hooked up before the rest of startup runs, so failures later
            // in OnCreate are still reported to Raygun.
            AppDomain.CurrentDomain.UnhandledException += AppDomainOnUnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledExceptionRaiser;

			// Loads the assembly that holds CarouselView before Forms.Init.
			Assembly.Load(typeof(CarouselView).Assembly.FullName);

            MainActivity = this;

            // Initialize the Xamarin.Forms library.
            Xamarin.Forms.Forms.Init(this, bundle);

			// Initialize FFImageLoading. We use it to improve performance by using caches in the app.
			CachedImageRenderer.Init(true);

			// Copies each Forms view's StyleId into the native ContentDescription so that views
			// can be found by accessibility services and UI tests.
			Xamarin.Forms.Forms.ViewInitialized += (sender, e) =>
			{
				if (!string.IsNullOrWhiteSpace(e.View.StyleId))
				{
					e.NativeView.ContentDescription = e.View.StyleId;
				}
			};

			// If the presenter is not the Forms presenter, OnCreate returns early and leaves
			// _messenger and _navigationControllerRegistry null; the key, back and menu handlers
			// below then dereference them without a check.
			var presenter = Mvx.Resolve<IMvxViewPresenter>() as MvxFormsAndroidViewPresenter;

			if (presenter == null)
			{
				return;
			}

			// The Forms application has to be loaded before app start navigates to the first view
			// model.
			LoadApplication(presenter.MvxFormsApp);

			Mvx.Resolve<IMvxAppStart>().Start();

			_messenger = Mvx.Resolve<IMvxMessenger>();

			_navigationControllerRegistry = Mvx.Resolve<INavigationControllerRegistry>();

			Adjust.AppWillOpenUrl(this.Intent.Data);

			MapView.RegisterLicense(Mvx.Resolve<ILicenseManager>().GetMapLicense(), this);

			// ContentToolbar has to exist in the layout that LoadApplication inflated, so this
			// runs after it.
			var toolbar = FindViewById<Toolbar>(Resource.Id.ContentToolbar);
            this.SetSupportActionBar(toolbar);

            // Retrieve the notification message.
            string notificationMessage = this.Intent.GetStringExtra("NotificationMessage");
        }

        /// <summary>
        /// The body is wrapped in a catch-all because an exception thrown from a crash handler
        /// would itself end the process.
        /// </summary>
        private void AndroidEnvironmentOnUnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs raiseThrowableEventArgs)
        {
            try
            {
                if (raiseThrowableEventArgs.Exception != null)
                {
                    // Sends in the background, so delivery is not guaranteed if the process dies
                    // right after.
                    RaygunClient.Current.SendInBackground(raiseThrowableEventArgs.Exception);
                }
            }
            catch
            {
                // Must not throw any exception here!
                // We swallow every exception here and hope that the app remains alive.
                // However, if so, we have a major bug in our error handling.
            }
        }

        private void AppDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            try
            {
                // ExceptionObject is typed as object and need not be an Exception; anything else
                // is ignored.
                if (unhandledExceptionEventArgs.ExceptionObject is Exception)
                {
                    // Send the exception to Raygun here or trace it.
                    RaygunClient.Current.SendInBackground(
                        unhandledExceptionEventArgs.ExceptionObject as Exception);
                }
            }
            catch
            {
                // Must not throw any exception here!
                // We swallow every exception here and hope that the app remains alive.
                // However, if so, we have a major bug in our error handling.
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // _messenger is null until OnCreate finishes with a Forms presenter, so lifecycle
            // messages are dropped before that point.
            if (_messenger != null)
            {
                _messenger.Publish(new LifeCycleChangedMessage(this, LifeCycleAction.Resuming));
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (_messenger != null)
            {
                _messenger.Publish(new LifeCycleChangedMessage(this, LifeCycleAction.Suspending));
            }
        }

        protected override void OnDestroy()
        {
            // The crash handlers hooked up in OnCreate are static events; a later activity hooks
            // up its own.
            AppDomain.CurrentDomain.UnhandledException -= AppDomainOnUnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironmentOnUnhandledExceptionRaiser;

            base.OnDestroy();
        }

		/// <summary>
		/// Both volume keys are consumed to trigger a photo, so they never change the volume while
		/// this activity has focus.
		/// </summary>
		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			switch (keyCode)
			{
				case Keycode.VolumeUp:
					NotifyTakePhoto();
					return true;

				case Keycode.VolumeDown:
					NotifyTakePhoto();
					return true;

				default:
					return base.OnKeyDown(keyCode, e);
			}
		}

		private void NotifyTakePhoto()
		{
			this._messenger.Publish(new TakePhotoMessage(this));
		}
		//Back arrow behaviour
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;

			if (id == Android.Resource.Id.Home)
			{
				// Returning true consumes the Home/up press, which blocks navigation when the
				// registry refuses it.
				if (!this._navigationControllerRegistry.CheckIfUserCanNavigateBack())
				{
					return true;
				}
			}

			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			if (!this._navigationControllerRegistry.CheckIfUserCanNavigateBack())
			{
				return;
			}

			base.OnBackPressed();
		}

		/// <summary>
		/// Forwarded to the permissions plugin so that its pending permission requests complete.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
		                                                [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

			PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}
	}
}
