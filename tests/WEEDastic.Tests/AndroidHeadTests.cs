using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using BRIRIBEX.WEEDastic.AppAnalytics;
using BRIRIBEX.WEEDastic.ImageAcquisition.Messages;
using BRIRIBEX.WEEDastic.LifeCycleMgmt;
using BRIRIBEX.WEEDastic.Security.PermissionMgmt;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Controls;
using BRIRIBEX.WEEDastic.UI.Renderers.Droid;
using Com.Adjust.Sdk;
using Mindscape.Raygun4Net;
using MvvmCross.Plugins.Messenger;
using Stubs.Android;
using Stubs.Phone;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ImageButton = BRIRIBEX.WEEDastic.UI.Controls.ImageButton;

namespace WEEDastic.Tests
{
    public class AndroidHeadTests
    {

        private static string WritePhoto(string folder)
        {
            var path = System.IO.Path.Combine(folder, "photo.png");
            using (var bitmap = Bitmap.CreateBitmap(64, 48, Bitmap.Config.Argb8888))
            using (var file = File.Create(path))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, file);
            }

            return path;
        }

        [Fact]
        public void The_custom_controls_are_drawn_by_their_renderers_and_the_link_runs_its_command()
        {
            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");
                var photo = WritePhoto(app.DataDirectory);
                int linkTaps = 0;
                var imageButton = new ImageButton { Text = "Send", Source = photo, FontAttributes = FontAttributes.Bold };
                var stateButton = new ImageStateButton { Source = photo };
                var labelButton = new LabelButton { Text = "More", IsEnabled = false };
                var longLabel = new LongLabel { Text = "A long text", MaxLines = 2 };
                var scroll = new GalleryScrollView { Content = new Label { Text = "strip" } };
                var link = new LabelWithLink { TextToFormat = "Read <c>the terms</c> first.", ClickableTextCommand = new Command(() => linkTaps++) };
                var page = new ContentPage { Content = new StackLayout { Children = { imageButton, stateButton, labelButton, longLabel, scroll, link } } };

                // The host makes the renderers; a layout pass gives the image state button its size.
                app.OnUi(() => PageText.Render(page));
                app.OnUi(() => stateButton.Layout(new Rectangle(0, 0, 120, 60)));
                Thread.Sleep(300);
                var screen = app.OnUi(() => PageText.Render(page));

                Assert.Contains("ImageButton \"Send\" [Button \"SEND\" with image]", screen);
                Assert.Contains("ImageStateButton \"\" [Button \"\" with image]", screen);
                Assert.Contains("LabelWithLink [TextView \"Read the terms first.\"]", screen);
                object Native(VisualElement e) => app.OnUi(() => Platform.GetRenderer(e).GetType().GetProperty("Control").GetValue(Platform.GetRenderer(e)));
                Assert.True(((TextView)Native(imageButton)).Typeface.IsBold);
                Assert.Equal((int)Xamarin.Forms.Color.Gray.ToAndroid(), ((TextView)Native(labelButton)).CurrentTextColor);
                Assert.Equal(int.MaxValue, ((TextView)Native(longLabel)).MaxLines);
                var scrollRenderer = app.OnUi(() => (GalleryScrollViewRenderer)Platform.GetRenderer(scroll));
                Assert.False(scrollRenderer.GetChildAt(0).VerticalScrollBarEnabled);

                // Only "the terms" is the link, and a tap reaches the command through the native span.
                var text = (ISpanned)((TextView)Native(link)).TextFormatted;
                var span = text.GetSpans(0, text.Length()).OfType<CustomClickableSpan>().Single();
                Assert.Equal("the terms", text.ToString().Substring(text.GetSpanStart(span), text.GetSpanEnd(span) - text.GetSpanStart(span)));
                app.OnUi(() => PageText.Tap(link));
                Assert.Equal(1, linkTaps);
            }
        }

        [Fact]
        public void The_sort_dialog_lists_the_orders_and_the_picked_one_is_kept()
        {
            using (var app = new AppSession())
            {
                app.PastFirstRun();
                app.Tap("Button \"Gallery\"");
                app.WaitFor("Toolbar \"Sort by\"");
                app.Tap("Toolbar \"Sort by\"");

                var dialog = app.WaitFor("-- Dialog: Sort by --");
                Assert.Contains("(0) Name (A-Z) *", dialog);
                Assert.Contains("(3) Date (newest first)", dialog);
                app.Do("answer 3");

                Assert.DoesNotContain("-- Dialog", app.Screen());
                Assert.Equal(3, app.Resolve<ISettingsManager>().ImageMgmtSortOrder);
            }
        }

        [Fact]
        public void A_refused_camera_permission_shows_the_apps_message_and_the_camera_stays_closed()
        {
            DeviceSettings.DeniedPermissions.Add("Camera");
            try
            {
                using (var app = new AppSession(camera: WritePhoto(Path.GetTempPath())))
                {
                    app.PastFirstRun();
                    app.Tap("Button \"Camera\"");

                    app.WaitFor("The app needs the camera to take photos of weeds.");
                    app.Do("answer ok");
                    Assert.Contains("Button \"Camera\"", app.Screen());
                    Assert.DoesNotContain("Take photo", app.Screen());
                }
            }
            finally
            {
                DeviceSettings.DeniedPermissions.Remove("Camera");
            }
        }

        [Fact]
        public void The_camera_check_through_the_interface_also_tries_the_camera()
        {
            using (var app = new AppSession(camera: WritePhoto(Path.GetTempPath())))
            {
                app.WaitFor("Before you start");
                var inspector = app.Resolve<IPermissionInspector>();

                // The permission is granted, but another user holds the camera.
                var camera = Android.Hardware.Camera.Open();
                Assert.False(app.OnUi(() => inspector.CheckCameraPermission()).Result);
                camera.Release();
                Assert.True(app.OnUi(() => inspector.CheckCameraPermission()).Result);
            }
        }

        [Fact]
        public void The_main_activity_turns_keys_lifecycle_and_crashes_into_messages_analytics_and_reports()
        {
            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");
                var messenger = app.Resolve<IMvxMessenger>();
                int photos = 0;
                var actions = new System.Collections.Generic.List<LifeCycleAction>();
                var photoToken = messenger.Subscribe<TakePhotoMessage>(m => photos++);
                var lifeToken = messenger.Subscribe<LifeCycleChangedMessage>(m => actions.Add(m.Action));

                app.Do("key volume");
                Assert.Equal(1, photos);

                int adjustCalls = Adjust.Recorded.Count;
                app.OnUi(() => ActivityManager.Pause());
                app.OnUi(() => ActivityManager.Resume());
                Assert.Equal(new[] { LifeCycleAction.Suspending, LifeCycleAction.Resuming }, actions);
                Assert.Equal(new[] { "OnPause", "OnResume" }, Adjust.Recorded.Skip(adjustCalls));

                var crash = new InvalidOperationException("crash on the main thread");
                var errors = Console.Error;
                var reports = new System.IO.StringWriter();
                Console.SetError(reports);
                try
                {
                    MainLooper.Instance.Post(() => throw crash);
                    Thread.Sleep(300);
                }
                finally
                {
                    Console.SetError(errors);
                }
                Assert.Contains("[Raygun] System.InvalidOperationException: crash on the main thread", reports.ToString());
                GC.KeepAlive(photoToken);
                GC.KeepAlive(lifeToken);
            }
        }

        [Fact]
        public void Analytics_events_reach_adjust_with_the_token_set_the_package_name_selects()
        {
            var packageName = DeviceSettings.PackageName;
            foreach (var (package, environment, token) in new[]
                     {
                         (packageName, "production", "PROD_PHOTO_TAKEN_TOKEN"),
                         (packageName + "_dev", "sandbox", "DEV_PHOTO_TAKEN_TOKEN"),
                     })
            {
                DeviceSettings.PackageName = package;
                try
                {
                    using (var app = new AppSession())
                    {
                        app.WaitFor("Before you start");
                        Assert.EndsWith("environment=" + environment, Adjust.Recorded.Last(r => r.StartsWith("OnCreate")));
                        app.Resolve<IAppAnalyticsManager>().TrackEvent(TrackedByAdjustEvents.PhotoTaken);
                        Assert.Equal("TrackEvent " + token, Adjust.Recorded.Last());
                    }
                }
                finally
                {
                    DeviceSettings.PackageName = packageName;
                }
            }
        }
    }
}
