/*
 * Tests of the gallery of stored photos: the list and its sort order, reloading on state change
 * messages, the page each photo state opens, and deleting and sending photos. Store writes photos
 * straight into the database, and StoreResults adds what a recognition leaves, so the list fills
 * without the camera. AcceptTerms must run first, so the first-run pages are passed and the
 * catalogue update has ended before photos and cache entries are written. Rows are reached by the
 * list's number on screen and a row index, and taps wait a second after the list loads.
 */
using System;
using System.Linq;
using System.Threading;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.ImageMgmt;
using BRIRIBEX.WEEDastic.ImageMgmt.Messages;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.WeedInformation;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using MvvmCross.Plugins.Messenger;
using SkiaSharp;
using Stubs.Android;
using Xunit;
using WeedInfo = BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation;

namespace WEEDastic.Tests
{
    public class GalleryTests
    {
        // Fat hen and Cleavers in the backend stand-in's catalogue.
        private static readonly Guid FatHen = Guid.Parse("3f1c8a52-6b0e-4a51-9d3e-0c6a1e2f7a01");
        private static readonly Guid Cleavers = Guid.Parse("3f1c8a52-6b0e-4a51-9d3e-0c6a1e2f7a03");

        [Fact]
        public void The_list_shows_every_photo_sorts_by_the_saved_choice_and_reloads_on_a_state_change()
        {
            using (var app = new AppSession())
            {
                AcceptTerms(app);
                // Dates are set so the sort by date orders the photos differently from the sort by
                // name.
                Store(app, "Fat hen", CapturedImageStates.Recognized, new DateTime(2024, 5, 2));
                var cleavers = Store(app, "Cleavers", CapturedImageStates.Transmitted, new DateTime(2024, 5, 3));
                var pending = Store(app, null, CapturedImageStates.Pending, new DateTime(2024, 5, 1));

                var screen = OpenGallery(app, 3);
                // Name ascending by default: "Cleavers", "Fat hen", then "n/a".
                Assert.Matches("row 0:\\s+ImageView bitmap 40x40\\s+TextView \"Cleavers\"\\s+TextView \"Not validated\"\\s+ImageView ic_gallery_item_notready_round", screen);
                Assert.Matches("row 1:\\s+ImageView bitmap 40x40\\s+TextView \"Fat hen\"\\s+ImageView ic_gallery_item_done_vector", screen);
                Assert.Matches("row 2:\\s+ImageView bitmap 40x40\\s+TextView \"n/a\"\\s+row|$", screen);

                app.Tap("Toolbar \"Sort by\"");
                app.WaitFor("Date (oldest first)");
                // The third choice, index 2, sorts by date with the oldest first, so the pending
                // photo of 1 May moves to row 0.
                app.Do("answer 2");
                Assert.Matches("row 0:\\s+ImageView bitmap 40x40\\s+TextView \"n/a\"", app.WaitFor("TextView"));
                Assert.Equal(2, app.Resolve<ISettingsManager>().ImageMgmtSortOrder);

                // The recognition of a photo changes its state: the list is read again.
                cleavers.State = CapturedImageStates.Unrecognized;
                // The database is updated before the message is published, because the list is
                // read again from the database on that message.
                app.Resolve<IImageDataManager>().UpdateCapturedImageInDatabase(cleavers);
                app.Resolve<IMvxMessenger>().Publish(new CapturedImageStateChangedMessage(this, cleavers.Id));
                Assert.Matches("TextView \"Cleavers\"\\s+TextView \"Not recognized\"\\s+ImageView ic_gallery_item_error_round", app.WaitFor("Not recognized"));

                // Once no photo is left to send, the reloaded list turns recognize-all off.
                pending.State = CapturedImageStates.Unrecognized;
                app.Resolve<IImageDataManager>().UpdateCapturedImageInDatabase(pending);
                app.Resolve<IMvxMessenger>().Publish(new CapturedImageStateChangedMessage(this, pending.Id));
                app.WaitFor("Toolbar \"Recognize all\" (disabled)");
            }
        }

        [Fact]
        public void A_photo_opens_the_page_of_its_state()
        {
            using (var app = new AppSession())
            {
                AcceptTerms(app);
                Store(app, null, CapturedImageStates.Pending, new DateTime(2024, 5, 1));
                var unrecognized = Store(app, "Unknown plant", CapturedImageStates.Unrecognized, new DateTime(2024, 5, 2));
                var transmitted = Store(app, "Weed", CapturedImageStates.Transmitted, new DateTime(2024, 5, 3));
                StoreResults(app, transmitted, FatHen, Cleavers);
                OpenGallery(app, 3);

                // Rows by name: "n/a" (pending), "Unknown plant", "Weed" (transmitted). The list takes
                // taps a second after it has loaded.
                Thread.Sleep(1100);
                // Row 0 is the pending photo, and its page offers recognition and the map.
                app.Do("item " + app.NumberOf("NativeListWithSwipeableCells") + " 0");
                app.WaitFor("Button \"Recognize\"");
                Assert.Contains("Button \"Show on map\"", app.Screen());
                app.Tap("Button \"Back\"");
                app.WaitFor("Toolbar \"Sort by\"");

                Thread.Sleep(1100);
                // Row 1, the unrecognized photo, offers feedback by e-mail.
                app.Do("item " + app.NumberOf("NativeListWithSwipeableCells") + " 1");
                app.WaitFor("Button \"Send feedback\"");
                app.Tap("Button \"Send feedback\"");
                app.WaitFor("Thank you, your feedback was sent.");
                var opened = Assert.Single(app.OpenedUris);

                Assert.Equal("mailto", opened?.Scheme);
                // The URI is unescaped before the photo's id is looked for in it.
                Assert.Contains(unrecognized.Id.ToString(), Uri.UnescapeDataString(opened.ToString()));
                app.Do("answer ok");
                app.Tap("Button \"Back\"");
                app.WaitFor("Toolbar \"Sort by\"");

                // A transmitted photo shows its results again, from the database and the catalogue cache.
                Thread.Sleep(1100);
                app.Do("item " + app.NumberOf("NativeListWithSwipeableCells") + " 2");
                var results = app.WaitFor("Select the result");
                Assert.Contains("Label \"Fat hen\"", results);
                Assert.Contains("Label \"Cleavers\"", results);
            }
        }

        [Fact]
        public void Photos_are_removed_by_swipe_or_from_their_page_and_sent_one_or_all()
        {
            using (var app = new AppSession())
            {
                AcceptTerms(app);
                // Names A, B and C sort by name in the same order as the dates.
                var first = Store(app, "A", CapturedImageStates.Pending, new DateTime(2024, 5, 1));
                Store(app, "B", CapturedImageStates.Pending, new DateTime(2024, 5, 2));
                Store(app, "C", CapturedImageStates.Pending, new DateTime(2024, 5, 3));
                OpenGallery(app, 3);

                // Swipe row 0 open and tap its delete action.
                Thread.Sleep(1100);
                var list = app.NumberOf("NativeListWithSwipeableCells");
                app.Do($"swipe {list} 0");
                app.Tap("Button \"Delete\"");
                // Waits until row A is gone from the screen.
                WaitForNo(app, "TextView \"A\"");
                using (var context = app.Resolve<BRIRIBEX.WEEDastic.Persistence.ContextMgmt.IPersistenceContextFactory>().Create())
                {
                    // Both the photo and its high-resolution image are removed from the database.
                    Assert.Empty(context.CreateRepositoryFor<CapturedImage>().Load(i => i.Id == first.Id));
                    Assert.Empty(context.CreateRepositoryFor<HiResImage>().Load(i => i.Id == first.HiResImageId));
                }

                // Remove from the photo's page: DeletePhotoMessage.
                Thread.Sleep(1100);
                // After A is gone, row 0 is B.
                app.Do($"item {list} 0");
                app.WaitFor("Button \"Recognize\"");
                app.Tap("Button \"Delete\"");
                app.WaitFor("Toolbar \"Sort by\"");
                WaitForNo(app, "TextView \"B\"");
                Assert.Contains("TextView \"C\"", app.Screen());

                // Send one: row 0 ("C") through its swipe action; the results page follows.
                Thread.Sleep(1100);
                list = app.NumberOf("NativeListWithSwipeableCells");
                app.Do($"swipe {list} 0");
                app.Tap("Button \"Recognize\"");
                // Recognition of the photo can take longer, hence the longer wait.
                app.WaitFor("Select the result", 40);
                // Exactly one recognition request is sent for one photo.
                Assert.Single(app.Recorded("weed-recognition"));
            }
        }

        [Fact]
        public void Recognize_all_asks_for_the_terms_first_then_sends_no_more_than_the_cap()
        {
            using (var app = new AppSession())
            {
                AcceptTerms(app);
                // The cap is the device service's MaximumImagesInMemory.
                var cap = app.Resolve<BRIRIBEX.WEEDastic.Environment.IDeviceService>().MaximumImagesInMemory;
                // i from 0 to cap stores cap + 1 photos, one more than can be sent at once.
                for (int i = 0; i <= cap; i++)
                {
                    Store(app, "Weed " + i, CapturedImageStates.Pending, new DateTime(2024, 5, 1).AddDays(i));
                }

                OpenGallery(app, cap + 1);
                // A data privacy statement not yet accepted: nothing is sent, the terms are asked for.
                app.Resolve<ISettingsManager>().LastPolicyVersionAccepted = null;
                app.Tap("Toolbar \"Recognize all\"");
                // The cap notice comes first, then the terms page instead of sending.
                app.WaitFor($"You can send at most {cap} photos at once.");
                app.Do("answer ok");
                app.WaitFor("Before you start");
                Assert.Empty(app.Recorded("weed-recognition"));
                app.Do("toggle " + (app.NumberOf("conditions of use") + 1));
                app.Do("toggle " + (app.NumberOf("data privacy") + 1));
                app.Tap("Button \"Accept\"");
                app.WaitFor("Toolbar \"Sort by\"");

                Thread.Sleep(1100);
                app.Tap("Toolbar \"Recognize all\"");
                app.WaitFor($"You can send at most {cap} photos at once.");
                app.Do("answer ok");
                app.WaitFor("Select the result", 60);
                // Exactly cap requests are sent; with a cap of 5, six photos are stored and five
                // sent.
                Assert.Equal(cap, app.Recorded("weed-recognition").Count);
            }
        }

        private static void AcceptTerms(AppSession app)
        {
            // Polls for up to 100 × 100 ms, ten seconds, until no catalogue update runs, without
            // failing on timeout.
            app.PastFirstRun();
            // The catalogue is read into the cache once at the start; photos' results are cached after it.
            var catalogue = app.Resolve<IWeedCatalogCacheManager>();
            for (int i = 0; i < 100 && catalogue.IsCacheUpdateInProgress; i++)
            {
                Thread.Sleep(100);
            }
        }

        private static void WaitForNo(AppSession app, string text)
        {
            // Polls for up to ten seconds, then fails if the text is still on screen.
            for (int i = 0; i < 100 && app.Screen().Contains(text); i++)
            {
                Thread.Sleep(100);
            }

            Assert.DoesNotContain(text, app.Screen());
        }

        private static string OpenGallery(AppSession app, int rows)
        {
            app.Tap("Button \"Gallery\"");
            var screen = app.WaitFor("Toolbar \"Sort by\"");
            // Waits for the last row to appear: rows 3 waits for "row 2:". With rows 0 the screen
            // after the toolbar appears is returned.
            return rows == 0 ? screen : app.WaitFor($"row {rows - 1}:");
        }

        private static byte[] Jpeg(int size, SKColor color)
        {
            // A square bitmap filled with one color, encoded as JPEG at quality 90.
            using (var bitmap = new SKBitmap(size, size))
            {
                bitmap.Erase(color);
                return bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
            }
        }

        private static CapturedImage Store(AppSession app, string name, CapturedImageStates state, DateTime capturedAt)
        {
            // A 400-pixel image and a 40-pixel thumbnail, which the list shows as "bitmap 40x40".
            var hiRes = new HiResImage(Jpeg(400, new SKColor(60, 140, 40)));
            var image = new CapturedImage
            {
                HiResImageId = hiRes.Id,
                ThumbnailRawData = Jpeg(40, new SKColor(60, 140, 40)),
                PlantLocalName = name,
                State = state,
                CapturedAt = capturedAt,
                CapturedAtUtc = capturedAt,
                LocationLatitude = 50.77,
                LocationLongitude = 7.27
            };
            // The photo is stored with its high-resolution image, which the deletion test checks
            // by HiResImageId.
            app.Resolve<IImageDataManager>().StoreCapturedImageInDatabase(hiRes, image);
            return image;
        }

        // What a recognition leaves behind: request and results in the database, the weeds in the cache.
        private static void StoreResults(AppSession app, CapturedImage image, params Guid[] weedIds)
        {
            var data = app.Resolve<IImageDataManager>();
            data.StoreRecognitionRequestDataInDatabase(new WeedRecognitionRequest { AppVersion = "1.0", Device = "test", UserId = "user", CaptureDateTimeUtc = image.CapturedAtUtc }, image.Id);
            // Probabilities fall by 0.2 per rank: 0.8 for the first weed, then 0.6, and so on.
            data.StoreRecognitionResultDataInDatabase(weedIds.Select((id, i) => new WeedRecognitionResult { WeedId = id, Probability = 0.8 - i * 0.2 }).ToArray(), image.Id);
            var cache = app.Resolve<IJsonFileCache<WeedInfo>>();
            foreach (var id in weedIds)
            {
                // Each weed gets a cache file under its Id, named by whether it is Fat hen; the
                // write has to report success.
                Assert.True(cache.WriteToFile(id.ToString(), new WeedInfo { Id = id, Name = id == FatHen ? "Fat hen" : "Cleavers", LatinName = "Latin" }).Result);
            }
        }
    }
}
