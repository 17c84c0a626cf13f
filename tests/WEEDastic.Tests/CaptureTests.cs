/*
 * Drives the capture flow end to end. A generated JPEG is handed to the phone host as the camera
 * image; the test opens the camera, takes photos with the volume key or the shutter button, sends
 * them to BackendServer and checks the session page's view model, the local database and what the
 * backend recorded. Photo draws brown soil with an optional six-leaf plant of a given colour, and
 * the tests rely on that colour to decide whether the shutter opens and what the recognizer
 * answers. The internal helpers are also used by other test classes, and each expects the screen
 * the step before it left: OpenCamera from a first start, TakePhoto and PhotoToResults with the
 * camera page open. GPS settings on the shared device settings are put back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using BRIRIBEX.App.Common.Entities;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.ImageMetadata.UI.ViewModels;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using SkiaSharp;
using Stubs.Android;
using Stubs.Phone;
using Xunit;

namespace WEEDastic.Tests
{
    public class CaptureTests
    {
        /// <summary>
        /// In these tests, the colour the recognizer answers as Common chickweed, Stellaria media.
        /// </summary>
        private const string Chickweed = "#7BC043";
        /// <summary>
        /// A disabled button prints "(disabled)" after its name, so this prefix matches only the
        /// enabled shutter.
        /// </summary>
        private const string Shutter = "Button \"Take photo\" [Button";

        /// <summary>A 640x480 JPEG of brown soil with, when a colour is given, a plant of that colour in the middle.</summary>
        internal static string Photo(string leaf)
        {
            // A unique name for each call keeps sessions from overwriting one another's camera
            // image.
            var path = Path.Combine(Path.GetTempPath(), "weedastic-photo-" + Guid.NewGuid().ToString("N") + ".jpg");
            using (var bitmap = new SKBitmap(640, 480))
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { IsAntialias = true })
            {
                canvas.Clear(new SKColor(120, 85, 55));
                if (leaf != null)
                {
                    paint.Color = SKColor.Parse(leaf);
                    // Six ovals, 220x60 pixels, rotated by 0, 30, …, 150 degrees around the
                    // centre, make a rosette about 220 pixels across. That is the size the
                    // cropping test expects.
                    for (var i = 0; i < 6; i++)
                    {
                        // Save and Restore start each rotation from the unrotated canvas. Without
                        // them the angles would add up to 0, 30, 90, 180, 300 and 450 degrees.
                        canvas.Save();
                        canvas.RotateDegrees(i * 30, 320, 240);
                        canvas.DrawOval(320, 240, 110, 30, paint);
                        canvas.Restore();
                    }
                }

                using (var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90))
                {
                    File.WriteAllBytes(path, data.ToArray());
                }
            }

            return path;
        }

        /// <summary>Accepts the terms, closes the tutorial and opens the camera.</summary>
        internal static void OpenCamera(AppSession app)
        {
            app.PastFirstRun();
            app.Tap("Button \"Camera\"");
            // The button may still be disabled here, so TakePhoto waits for the enabled shutter
            // before pressing.
            app.WaitFor("Button \"Take photo\"");
        }

        /// <summary>Takes a photo once the shutter opens and waits for the session page.</summary>
        internal static void TakePhoto(AppSession app)
        {
            app.WaitFor(Shutter);
            // The volume key works as the shutter.
            app.Do("key volume");
            app.WaitFor("Button \"Recognize photos\"");
        }

        /// <summary>From the camera: takes a photo, sends it and waits for the results.</summary>
        internal static void PhotoToResults(AppSession app)
        {
            TakePhoto(app);
            app.Tap("Button \"Recognize photos\"");
            // Cancel appears only once the results page is shown.
            app.WaitFor("Button \"Cancel\"");
        }

        /// <summary>
        /// Only Resolve runs on the UI thread; the context is created and queried on the test
        /// thread. ToArray reads every CapturedImage row before the context is disposed.
        /// </summary>
        internal static CapturedImage[] Stored(AppSession app)
        {
            using (var context = app.Resolve<IPersistenceContextFactory>().Create())
            {
                return context.CreateRepositoryFor<CapturedImage>().Load(i => true).ToArray();
            }
        }

        /// <summary>Picks <paramref name="weed"/> as the photo's weed: its details, then "This is my weed".</summary>
        private static void Select(AppSession app, string weed)
        {
            // Opens the weed's details from the results list, then confirms it.
            app.Tap("Label \"" + weed + "\"");
            app.WaitFor("Button \"This is my weed\"");
            app.Tap("Button \"This is my weed\"");
            app.WaitFor("Button \"Done\"");
        }

        /// <summary>
        /// The cast throws unless the shown page is the session page, so this is called only after
        /// TakePhoto.
        /// </summary>
        private static ImageMetadataViewModel Session(AppSession app) =>
            (ImageMetadataViewModel)app.OnUi(() => PageText.ShownPage(FormsPlatform.LoadedApplication).BindingContext);

        [Fact]
        public void A_photo_of_a_plant_is_cropped_thumbnailed_and_tagged_with_position_and_acceleration()
        {
            using (var app = new AppSession(camera: Photo("#28A028")))
            {
                OpenCamera(app);
                app.WaitFor(Shutter);
                // Uses the on-screen shutter button instead of the volume key.
                app.Tap("Button \"Take photo\"");
                app.WaitFor("Button \"Recognize photos\"");

                var session = Session(app);
                using (var hiRes = SKBitmap.Decode(session.HiResImage.RawData))
                using (var thumbnail = SKBitmap.Decode(session.CapturedImage.ThumbnailRawData))
                {
                    // The plant (about 220 pixels across) with a margin, not the whole 640x480 photo.
                    Assert.InRange(hiRes.Width, 220, 300);
                    Assert.InRange(hiRes.Height, 220, 300);
                    // The thumbnail's longer side is scaled to exactly 200 pixels.
                    Assert.Equal(200, Math.Max(thumbnail.Width, thumbnail.Height));
                }

                // These are the coordinates AppSession gives the device at startup.
                Assert.Equal(50.77, session.CapturedImage.LocationLatitude);
                Assert.Equal(7.27, session.CapturedImage.LocationLongitude);
                Assert.Equal(9.81, session.CapturedImage.AccelerationZ);
            }
        }

        [Fact]
        public void A_photo_without_a_plant_keeps_the_shutter_closed()
        {
            using (var app = new AppSession(camera: Photo(null)))
            {
                OpenCamera(app);
                // Even 2.5 s after the camera opens and with a volume key press, the plain soil
                // photo leaves the shutter disabled and opens no session page.
                System.Threading.Thread.Sleep(2500);
                app.Do("key volume");

                var screen = app.Screen();
                Assert.Contains("Button \"Take photo\" (disabled)", screen);
                Assert.DoesNotContain("Recognize photos", screen);

                // Leaving the page releases the camera for the next test.
                app.Tap("Button \"Home\"");
                app.WaitFor("Button \"Camera\"");
            }
        }

        [Fact]
        public void A_camera_page_left_with_home_releases_the_camera_for_the_next_one()
        {
            using (var app = new AppSession(camera: Photo("#28A028")))
            {
                OpenCamera(app);
                app.WaitFor(Shutter);
                app.Tap("Button \"Home\"");
                app.WaitFor("Button \"Camera\"");
                // Released: another user of the phone can open the camera.
                Assert.Null(Record.Exception(() => app.OnUi(() => Android.Hardware.Camera.Open()).Release()));

                // The main page takes no second tap within two seconds.
                System.Threading.Thread.Sleep(2500);
                app.Tap("Button \"Camera\"");
                TakePhoto(app);
            }
        }

        [Fact]
        public void Without_a_gps_fix_the_shutter_opens_after_five_seconds_with_the_region_position()
        {
            using (var app = new AppSession(camera: Photo("#28A028")))
            {
                try
                {
                    // Set after the session starts, because the AppSession constructor sets the
                    // coordinates. Only GpsOnWithoutFix needs putting back, since the next
                    // AppSession sets the coordinates again.
                    DeviceSettings.GpsLatitude = DeviceSettings.GpsLongitude = null;
                    DeviceSettings.GpsOnWithoutFix = true;
                    OpenCamera(app);
                    System.Threading.Thread.Sleep(3000);
                    // After 3 s without a fix the shutter is still disabled. TakePhoto then waits
                    // up to 20 s for it to open.
                    Assert.Contains("Button \"Take photo\" (disabled)", app.Screen());

                    TakePhoto(app);
                    // The expected position is the current region's default coordinates.
                    var region = app.Resolve<ISettingsManager>().CurrentRegion.ToDefaultGpsCoordinates();
                    Assert.Equal(region.Latitude, Session(app).CapturedImage.LocationLatitude);
                    Assert.Equal(region.Longitude, Session(app).CapturedImage.LocationLongitude);
                }
                finally
                {
                    DeviceSettings.GpsOnWithoutFix = false;
                }
            }
        }

        [Fact]
        public void With_gps_on_and_no_new_fix_a_photo_takes_the_last_seen_position()
        {
            using (var app = new AppSession(camera: Photo("#28A028")))
            {
                try
                {
                    OpenCamera(app);
                    TakePhoto(app);
                    // The fix is taken away only after the first photo, so the second photo must
                    // take the position the first photo got.
                    DeviceSettings.GpsLatitude = DeviceSettings.GpsLongitude = null;
                    DeviceSettings.GpsOnWithoutFix = true;
                    app.Tap("Button \"Take another photo\"");
                    TakePhoto(app);
                    Assert.Equal((50.77, 7.27), (Session(app).CapturedImage.LocationLatitude, Session(app).CapturedImage.LocationLongitude));
                }
                finally
                {
                    DeviceSettings.GpsOnWithoutFix = false;
                }
            }
        }

        [Fact]
        public void A_photo_deleted_from_the_session_is_neither_sent_nor_stored()
        {
            using (var app = new AppSession(camera: Photo(Chickweed)))
            {
                OpenCamera(app);
                TakePhoto(app);
                // The first photo is the one that must survive.
                var first = Session(app).CapturedImage.Id;
                app.Tap("Button \"Take another photo\"");
                TakePhoto(app);
                app.WaitFor("[3] ImageView ic_gallery_item_photo_vector");

                // The photo just taken is the last one; its state icon deletes it.
                app.Do("tap 3");
                Assert.DoesNotContain("[3] ImageView", app.Screen());
                app.Tap("Button \"Recognize photos\"");

                var results = app.WaitFor("Button \"Cancel\"");
                // No "1/2" progress appears, because only one photo is sent.
                Assert.DoesNotContain("1/2", results);
                Assert.Equal(first, Assert.Single(Stored(app)).Id);
                Assert.Single(app.Recorded("weed-recognition"));
            }
        }

        [Fact]
        public void A_session_takes_photos_up_to_the_device_limit()
        {
            using (var app = new AppSession(camera: Photo(Chickweed)))
            {
                OpenCamera(app);
                // Seven passes each take a photo and tap Take another photo. The photo taken after
                // the loop is the eighth and hits the limit.
                for (var i = 1; i < 8; i++)
                {
                    TakePhoto(app);
                    // The trailing "[" matches only the enabled button, as with Shutter.
                    app.WaitFor("Button \"Take another photo\" [");
                    app.Tap("Button \"Take another photo\"");
                }

                TakePhoto(app);
                var screen = app.WaitFor("You can take at most 8 photos in one session.");
                Assert.Contains("Button \"Take another photo\" (disabled)", screen);
                // Seven rows are stored, one for each tap on Take another photo; the eighth photo
                // is not among them.
                Assert.Equal(7, Stored(app).Length);
            }
        }

        [Fact]
        public void A_photo_the_server_does_not_recognize_asks_and_is_saved_as_unrecognized()
        {
            // A pale green the camera takes for a plant, too pale for the recognizer.
            using (var app = new AppSession(camera: Photo("#6E806E")))
            {
                OpenCamera(app);
                TakePhoto(app);
                app.Tap("Button \"Recognize photos\"");

                var dialog = app.WaitFor("Buttons: Discard | Save anyway");
                Assert.Contains("The weed was not recognized.", dialog);
                // The dialog counts the photos being sent: 1 of 1.
                Assert.Contains("Label \"1 / 1\"", dialog);
                app.Do("answer no");

                var results = app.WaitFor("Please take another photo.");
                Assert.Contains("I don't know", results);
                Assert.Equal(CapturedImageStates.Unrecognized, Assert.Single(Stored(app)).State);
                Assert.Equal(6, (int)Assert.Single(app.Recorded("weed-recognition"))["Response"]["StatusCode"]);
            }
        }

        [Fact]
        public void A_photo_taken_offline_is_kept_unsent_and_recognize_all_sends_it_when_the_network_is_back()
        {
            using (var app = new AppSession(camera: Photo(Chickweed)))
            {
                OpenCamera(app);
                app.Do("network off");
                TakePhoto(app);
                app.Tap("Button \"Recognize photos\"");
                // With the network off the send fails, and after the dialog the photo is kept in
                // the Pending state.
                Assert.Contains("The photos could not be sent.", app.WaitFor("-- Dialog: Sending failed --"));
                app.Do("answer ok");
                app.WaitFor("Button \"Gallery\"");
                Assert.Equal(CapturedImageStates.Pending, Assert.Single(Stored(app)).State);

                app.Do("network on");
                // Turning the network back on sends nothing by itself.
                Assert.Empty(app.Recorded("weed-recognition"));
                // The Gallery tap must come more than two seconds after the last tap on the main
                // page, since the main page ignores a second tap within two seconds.
                System.Threading.Thread.Sleep(2100);
                app.Tap("Button \"Gallery\"");
                // n/a marks the entry not yet recognized.
                app.WaitFor("TextView \"n/a\"");
                app.Tap("Toolbar \"Recognize all\"");

                Assert.Contains("Common chickweed", app.WaitFor("Button \"Cancel\""));
                Assert.Equal(CapturedImageStates.Transmitted, Assert.Single(Stored(app)).State);
            }
        }

        [Fact]
        public void A_picked_weed_is_stored_on_the_photo_sent_as_feedback_and_kept_after_a_restart()
        {
            // The data folder is kept so a second session can start on the same database.
            string data;
            using (var app = new AppSession(camera: Photo(Chickweed)))
            {
                data = app.DataDirectory;
                OpenCamera(app);
                PhotoToResults(app);

                var results = app.Screen();
                Assert.Contains("Common chickweed", results);
                Assert.Contains("Most often selected", results);
                Assert.DoesNotContain("Button \"Done\"", results);

                Select(app, "Common chickweed");
                app.Tap("Button \"Done\"");
                app.WaitFor("Button \"Camera\"");

                var feedback = Assert.Single(app.Recorded("recognition-feedback"));
                Assert.Equal("3f1c8a52-6b0e-4a51-9d3e-0c6a1e2f7a04", (string)feedback["WeedId"]);
                // The enum member is named SeletedFromList, spelled as in the code.
                Assert.Equal(RecognitionFeedbackType.SeletedFromList, (RecognitionFeedbackType)(int)feedback["FeedbackType"]);
            }

            // Without a camera path, the app starts straight on the main page because the terms
            // were accepted in the first session.
            using (var app = new AppSession(data))
            {
                app.WaitFor("Button \"Camera\"");
                var photo = Assert.Single(Stored(app));
                Assert.Equal("Stellaria media", photo.PlantLatinName);
                Assert.Equal(CapturedImageStates.Recognized, photo.State);
            }
        }

        [Fact]
        public void Leaving_the_results_without_a_pick_asks_first_and_cancel_keeps_a_pick()
        {
            using (var app = new AppSession(camera: Photo(Chickweed)))
            {
                OpenCamera(app);
                PhotoToResults(app);

                // Going back without a pick asks first; answering no stays on the results.
                app.Do("back");
                Assert.Contains("All results were discarded. Close the results?", app.WaitFor("-- Dialog: Warning --"));
                app.Do("answer no");
                Assert.Contains("Common chickweed", app.Screen());

                Select(app, "Common chickweed");
                // Cancel after a pick closes the results and still stores the picked weed.
                app.Tap("Button \"Cancel\"");
                app.WaitFor("Button \"Camera\"");
                Assert.Equal("Stellaria media", Assert.Single(Stored(app)).PlantLatinName);
            }
        }
    }
}
