/*
 * Launcher activity that shows the splash layout while MvvmCross sets up. It then opens the main
 * Forms activity once, passing along any NotificationMessage extra it was started with.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Droid.Views;

namespace BRIRIBEX.WEEDastic.UI.Views.Droid
{
	[Activity(
		Label = "WEEDSCOUT",
		LaunchMode = LaunchMode.SingleTop,
		MainLauncher = true,
		Icon = "@drawable/icon",
		Theme = "@style/AppTheme.SplashScreen",
		NoHistory = true,
		ScreenOrientation = ScreenOrientation.Portrait
	)]
	public class SplashScreen : MvxSplashScreenActivity
	{
		private bool IsInitializationComplete { get; set; }

		private string NotificationMessage { get; set; } = string.Empty;

		public SplashScreen()
			: base(Resource.Layout.SplashScreen)
		{ }

		public override void InitializationComplete()
		{
			// Guards against a second call starting the main activity twice.
			if (IsInitializationComplete)
			{
				return;
			}

			IsInitializationComplete = true;

			var intent = new Intent(this, typeof(MvxFormsApplicationMainActivity));

			// Pass the notification message on to the main activity.
			if (!string.IsNullOrEmpty(NotificationMessage))
			{
				intent.PutExtra("NotificationMessage", NotificationMessage);
			}

			StartActivity(intent);
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Forms is set up before base.OnCreate. Every Forms view with a StyleId then gets it
			// copied into the native ContentDescription.
			Xamarin.Forms.Forms.Init(this, bundle);

			Xamarin.Forms.Forms.ViewInitialized += (sender, e) =>
			{
				if (!string.IsNullOrWhiteSpace(e.View.StyleId))
				{
					e.NativeView.ContentDescription = e.View.StyleId;
				}
			};

			// GetStringExtra gives null when the extra is absent, replacing the empty default. The
			// IsNullOrEmpty check in InitializationComplete covers both cases.
			NotificationMessage = this.Intent.GetStringExtra("NotificationMessage");

			base.OnCreate(bundle);
		}
	}
}
