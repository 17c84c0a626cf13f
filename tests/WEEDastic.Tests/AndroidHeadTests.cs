/*
 * Starts the app through AppSession and checks its Android side: which renderers draw its custom
 * controls, how a refused or busy camera is handled, how the main activity turns the volume key,
 * pause and resume, and main-thread crashes into messenger messages, Adjust calls and Raygun lines
 * on standard error, how the gallery renderer scrolls, and which Adjust token the package name
 * picks. Tests read the screen as the text the phone host prints, tap views by the number that
 * text gives them, and touch UI objects only inside app.OnUi, so the work runs on the main looper.
 * Static device settings are changed inside try/finally so a failing test does not carry them into
 * the next one.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Graphics;
using BRIRIBEX.WEEDastic.AppAnalytics;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.ImageAcquisition.Messages;
using BRIRIBEX.WEEDastic.LifeCycleMgmt;
using BRIRIBEX.WEEDastic.Security.PermissionMgmt;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Controls;
using BRIRIBEX.WEEDastic.UI.Renderers.Droid;
using BRIRIBEX.WEEDastic.UI.Views.Droid;
using Com.Adjust.Sdk;
using Mindscape.Raygun4Net;
using MvvmCross.Plugins.Messenger;
using Stubs.Android;
using Stubs.Phone;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace WEEDastic.Tests
{
    public class AndroidHeadTests
    {

        /// <summary>
        /// Writes a new 64x48 ARGB bitmap, with nothing drawn on it, to photo.png in the folder and
        /// returns the path. Each call with the same folder overwrites the same file.
        /// </summary>
        private static string WritePhoto(string folder)
        {
            var path = System.IO.Path.Combine(folder, "photo.png");
            using (var bitmap = Bitmap.CreateBitmap(64, 48, Bitmap.Config.Argb8888))
            using (var file = File.Create(path))
            {
                // PNG is lossless, so Android ignores the quality argument of 100.
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, file);
            }

            return path;
        }

        [Fact]
        public void The_pages_draw_the_apps_controls_with_their_renderers_and_the_flash_button_switches_the_flash()
        {
            using (var app = new AppSession(camera: WritePhoto(Path.GetTempPath())))
            {
                // On the UI thread, finds the first descendant of type T on the page now shown and
                // returns the renderer the Forms platform attached to it. First throws when no
                // such control exists, so each call comes after a WaitFor that proves the control
                // is on screen.
                IVisualElementRenderer Renderer<T>() where T : VisualElement => app.OnUi(() => Platform.GetRenderer(
                    ((IElementController)PageText.ShownPage(FormsPlatform.LoadedApplication)).Descendants().OfType<T>().First()));

                // The terms' links and the long text they open.
                app.WaitFor("Before you start");
                Assert.IsType<LabelWithLinkRenderer>(Renderer<LabelWithLink>());
                app.Tap("I accept the conditions of use.");
                // The tap opens the long text page. The screen line starts with the control kind
                // and its quoted text, so waiting for this prefix proves that a LongLabel is
                // shown.
                app.WaitFor("LongLabel \"Conditions of use (version 2)");
                Assert.IsType<AndroidLongLabelRenderer>(Renderer<LongLabel>());
                // Returns to the terms page, where PastFirstRun waits for "Before you start".
                app.Do("back");

                // The camera's flash: the button's image shows the state, a tap switches it.
                app.PastFirstRun();
                app.Tap("Button \"Camera\"");
                // The text after the name is the image file and how the native control draws it.
                // ic_flash_off shows that the flash starts off.
                app.WaitFor("ImageStateButton \"Flash\" ic_flash_off.png [Button \"FLASH\" with image]");
                Assert.IsType<ImageStateButtonRenderer>(Renderer<ImageStateButton>());
                app.Tap("ImageStateButton \"Flash\"");
                app.WaitFor("ImageStateButton \"Flash\" ic_flash_on.png [Button \"FLASH\" with image]");
                // The tap also changes the stored setting, not only the button's image.
                Assert.True(app.Resolve<ISettingsManager>().IsFlashEnabled);

                // An image that cannot be loaded is traced, not a crash.
                var flash = (ImageStateButton)Renderer<ImageStateButton>().Element;
                Assert.DoesNotContain("[Raygun] System.NullReferenceException",
                    ErrorsWhile(() => app.OnUi(() => flash.Source = ImageSource.FromFile("missing.png"))));
                // Leaves the camera page before Dispose, so the camera is released for the next
                // test.
                app.Tap("Button \"Home\"");
                app.WaitFor("Button \"Camera\"");
            }
        }

        [Fact]
        public void A_refused_camera_permission_shows_the_apps_message_and_the_camera_stays_closed()
        {
            // Added before the session starts, so the app sees the refusal from its first check.
            // The finally block removes it even when an assertion fails.
            DeviceSettings.DeniedPermissions.Add("Camera");
            try
            {
                using (var app = new AppSession(camera: WritePhoto(Path.GetTempPath())))
                {
                    app.PastFirstRun();
                    app.Tap("Button \"Camera\"");

                    app.WaitFor("The app needs the camera to take photos of weeds.");
                    // After the message is dismissed, the main page is still shown and no shutter
                    // button has appeared.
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
                // Each handler counts what the main activity publishes. Both tokens are kept
                // reachable to the end with GC.KeepAlive, because the MvvmCross messenger may drop
                // a subscription whose token has been collected.
                var photoToken = messenger.Subscribe<TakePhotoMessage>(m => photos++);
                var lifeToken = messenger.Subscribe<LifeCycleChangedMessage>(m => actions.Add(m.Action));

                // One volume key press publishes exactly one TakePhotoMessage.
                app.Do("key volume");
                Assert.Equal(1, photos);

                // Adjust.Recorded keeps every call made during the process, including the OnCreate
                // from startup. Skipping the count taken here leaves only the calls made by pause
                // and resume.
                int adjustCalls = Adjust.Recorded.Count;
                app.OnUi(() => ActivityManager.Pause());
                app.OnUi(() => ActivityManager.Resume());
                Assert.Equal(new[] { LifeCycleAction.Suspending, LifeCycleAction.Resuming }, actions);
                Assert.Equal(new[] { "OnPause", "OnResume" }, Adjust.Recorded.Skip(adjustCalls));

                var crash = new InvalidOperationException("crash on the main thread");
                // Posts a throwing action to the main looper, captures standard error for the post
                // plus 300 ms, and counts the lines that hold this exception's Raygun report.
                int Reports() => ErrorsWhile(() => MainLooper.Instance.Post(() => throw crash)).Split('\n')
                    .Count(l => l.Contains("[Raygun] System.InvalidOperationException: crash on the main thread"));

                var once = Reports();
                // The first count is not fixed at one. The check that matters is that launching
                // the activity again does not raise it.
                Assert.True(once >= 1);

                // Backed out of and launched again in the same process, the app still reports a crash once.
                app.PastFirstRun().Do("back");
                app.OnUi(() => ActivityManager.Launch(typeof(SplashScreen)));
                app.WaitFor("Button \"Camera\"");
                Assert.Equal(once, Reports());
                GC.KeepAlive(photoToken);
                GC.KeepAlive(lifeToken);
            }
        }

        [Fact]
        public void The_session_gallery_scrolls_a_selected_photo_into_place_and_draws_when_bound_before_its_renderer()
        {
            // The camera is given a photo with a plant so that the shutter opens.
            using (var app = new AppSession(camera: CaptureTests.Photo("#7BC043")))
            {
                CaptureTests.OpenCamera(app);
                CaptureTests.TakePhoto(app);
                app.Tap("Button \"Take another photo\"");
                CaptureTests.TakePhoto(app);
                // Waits until the gallery shows the row numbered 3, so the items of both photos
                // are in ItemsSource before it is read.
                app.WaitFor("[3] ImageView ic_gallery_item_photo_vector");
                var gallery = app.OnUi(() => ((IElementController)PageText.ShownPage(FormsPlatform.LoadedApplication)).Descendants().OfType<GalleryView>().First());
                var photos = app.OnUi(() => gallery.ItemsSource);

                // A gallery whose items and delete command were bound before its renderer was made
                // draws its items, and its delete icon deletes.
                var bound = app.OnUi(() => (GalleryViewRenderer)FormsPlatform.GetOrCreateRenderer(
                    new GalleryView { ItemsSource = photos, ActionCommand = gallery.ActionCommand }));
                // The renderer made for the pre-bound gallery has drawn 4 child views, one per
                // item in the shared source.
                Assert.Equal(4, app.OnUi(() => bound.Control?.ChildCount ?? 0));
                // Clicks the state icon in child 2. This runs the ActionCommand copied from the
                // shown gallery, and because ItemsSource is the same collection object, the
                // deletion shows in photos.
                app.OnUi(() => bound.Control.GetChildAt(2).FindViewById(BRIRIBEX.WEEDastic.Resource.Id.icon_state).PerformClick());
                // An empty round trip to the UI thread, so work queued by the click runs before
                // the count is read.
                app.OnUi(() => { });
                Assert.Equal(3, photos.Count);

                // Each time the items are set anew, selecting the first photo scrolls it to where the
                // new, unscrolled gallery shows it: in all, by nothing.
                int ScrollToFirstPhotoAfterReset(bool stateChangeScroll)
                {
                    // Each call uses a fresh local total, so listeners left on the control by an
                    // earlier call add to their own variables and not to this result. The listener
                    // is added after the reset, so only scrolling caused by the state change is
                    // counted.
                    var scrolled = 0;
                    var items = app.OnUi(() =>
                    {
                        gallery.StateChangeScroll = stateChangeScroll;
                        // A new collection with the same items makes the renderer take a new
                        // source rather than a change event.
                        gallery.ItemsSource = new ObservableCollection<GalleryItem>(gallery.ItemsSource);
                        ((GalleryViewRenderer)Platform.GetRenderer(gallery)).Control.AddOnScrollListener(new ScrollRecorder(dx => scrolled += dx));
                        return gallery.ItemsSource;
                    });
                    // items[1] is the first photo, and its state change to Process is what selects
                    // it and may scroll.
                    app.OnUi(() => items[1].State = GalleryItem.GalleryItemState.Process);
                    app.OnUi(() => { });
                    return scrolled;
                }

                // Both values of StateChangeScroll must come to a total of 0 pixels of horizontal
                // scroll.
                Assert.Equal(0, ScrollToFirstPhotoAfterReset(true));
                Assert.Equal(0, ScrollToFirstPhotoAfterReset(false));
            }
        }

        /// <summary>What is written to standard error (the crash reports) while <paramref name="action"/> runs and shortly after.</summary>
        private static string ErrorsWhile(Action action)
        {
            var errors = Console.Error;
            var reports = new StringWriter();
            Console.SetError(reports);
            try
            {
                action();
                // Waits 300 ms so that reports written from other threads after the action returns
                // are captured too. The finally block puts the earlier writer back even when the
                // action throws.
                Thread.Sleep(300);
            }
            finally
            {
                Console.SetError(errors);
            }

            return reports.ToString();
        }

        /// <summary>
        /// Passes on only the horizontal distance of each scroll and ignores dy.
        /// </summary>
        private sealed class ScrollRecorder : Android.Support.V7.Widget.RecyclerView.OnScrollListener
        {
            private readonly Action<int> _scrolled;

            public ScrollRecorder(Action<int> scrolled) => _scrolled = scrolled;

            public override void OnScrolled(Android.Support.V7.Widget.RecyclerView recyclerView, int dx, int dy) => _scrolled(dx);
        }

        [Fact]
        public void Analytics_events_reach_adjust_with_the_token_set_the_package_name_selects()
        {
            var packageName = DeviceSettings.PackageName;
            // The base package name must pick the production environment and the production token,
            // and the name with "_dev" appended must pick the sandbox environment and the dev
            // token.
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
                        // Last is used because Adjust.Recorded keeps the OnCreate calls of earlier
                        // sessions in the same process.
                        Assert.EndsWith("environment=" + environment, Adjust.Recorded.Last(r => r.StartsWith("OnCreate")));
                        app.Resolve<IAppAnalyticsManager>().TrackEvent(TrackedByAdjustEvents.PhotoTaken);
                        Assert.Equal("TrackEvent " + token, Adjust.Recorded.Last());
                    }
                }
                finally
                {
                    // Restored after each pass, so later tests see the original package name.
                    DeviceSettings.PackageName = packageName;
                }
            }
        }
    }
}
