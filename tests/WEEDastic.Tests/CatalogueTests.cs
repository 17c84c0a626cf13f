/*
 * Tests of the weed catalogue: how it is fetched and cached per weed on disk and in memory, what a
 * failed refresh leaves, and how the results, details and "More" pages use it. Each test starts an
 * AppSession, resolves its services and drives the screens by taps, typed commands and waits for
 * text. The catalogue is fetched in the background after start, so WaitForCatalogue has to run
 * before any assertion on the cache. SentApiVersions is created before the session, so requests
 * sent during start-up are recorded too.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.WeedInformation;
using BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels;
using SkiaSharp;
using Stubs.Android;
using Stubs.Phone;
using Xunit;
using WeedInfo = BRIRIBEX.WEEDastic.WeedInformation.Dtos.WeedInformation;

namespace WEEDastic.Tests
{
    public class CatalogueTests
    {
        /// <summary>
        /// One file per weed is written here, named by the weed's Id; the first test compares these
        /// names with the Ids.
        /// </summary>
        private static string CacheFolder(AppSession app) => Path.Combine(app.DataDirectory, "WeedInformationCache");

        /// <summary>
        /// Polls every 100 ms until the in-memory catalogue is loaded and no cache update runs;
        /// after 20 seconds it gives up without failing, so a timeout shows up in the caller's next
        /// assertion.
        /// </summary>
        private static void WaitForCatalogue(AppSession app)
        {
            var manager = app.Resolve<IWeedCatalogCacheManager>();
            var cache = app.Resolve<IJsonFileCache<WeedInfo>>();
            // A UTC deadline is not moved by a local clock change during the wait.
            var until = DateTime.UtcNow.AddSeconds(20);
            while ((cache.InMemoryWeeds == null || manager.IsCacheUpdateInProgress) && DateTime.UtcNow < until) Thread.Sleep(100);
        }

        /// <summary>Takes a photo of a dark green plant with the camera, sends it and waits for its results.</summary>
        private static AppSession ResultsOfAPhoto()
        {
            // The camera yields a photo of a single dark green color, which the results page shows
            // as Cleavers among others.
            var app = new AppSession(camera: CaptureTests.Photo("#3E6B2C"));
            CaptureTests.OpenCamera(app);
            // Waiting between opening the camera and sending the photo lets the background
            // catalogue update end before the recognition starts.
            WaitForCatalogue(app);
            CaptureTests.PhotoToResults(app);
            app.WaitFor("Cleavers");
            return app;
        }

        /// <summary>The api-version header of each request the app sends to its weed information endpoint (null: none).</summary>
        private sealed class SentApiVersions : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
        {
            /// <summary>
            /// Holds the subscription to all listeners and one per HTTP handler listener, so
            /// Dispose can end every one; it is locked because listeners may be announced on other
            /// threads.
            /// </summary>
            private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

            /// <summary>
            /// Subscribing to AllListeners reports each existing and each later DiagnosticListener
            /// to OnNext(DiagnosticListener).
            /// </summary>
            public SentApiVersions() => _subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));

            public List<string> Versions { get; } = new List<string>();

            public void OnNext(DiagnosticListener listener)
            {
                // Only the HTTP handler listener is followed, and its request events come to
                // OnNext(KeyValuePair).
                if (listener.Name == "HttpHandlerDiagnosticListener") lock (_subscriptions) _subscriptions.Add(listener.Subscribe(this));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                // The payload's Request property is read by reflection. Other events and other
                // paths are skipped. A request to .../weed-information with "api-version: 2" adds
                // "2", one without the header adds null, and one with values 2 and 3 adds "2,3".
                if (e.Key == "System.Net.Http.Request" && e.Value.GetType().GetProperty("Request").GetValue(e.Value) is HttpRequestMessage request
                    && request.RequestUri.AbsolutePath.EndsWith("/weed-information"))
                {
                    // Events arrive on request threads while the test may read the list, hence the
                    // lock.
                    lock (Versions) Versions.Add(request.Headers.TryGetValues("api-version", out var values) ? string.Join(",", values) : null);
                }
            }

            /// <summary>
            /// Errors and completion of a listener leave the recorded versions as they are.
            /// </summary>
            public void OnError(Exception error) { }

            public void OnCompleted() { }

            public void Dispose()
            {
                // After this, requests from later sessions are no longer added to Versions.
                lock (_subscriptions) _subscriptions.ForEach(s => s.Dispose());
            }
        }

        /// <summary>
        /// Gives the pixel width of an image the details page shows; the cast throws if the source
        /// is not a StreamImageSource, and the stream is awaited by blocking.
        /// </summary>
        private static int Width(Xamarin.Forms.ImageSource source)
        {
            var stream = ((Xamarin.Forms.StreamImageSource)source).Stream(CancellationToken.None).Result;
            // The bitmap is disposed here; the stream is left to the image source.
            using (var bitmap = SKBitmap.Decode(stream)) return bitmap.Width;
        }

        [Fact]
        public void The_catalogue_is_fetched_at_each_start_cached_per_weed_and_not_fetched_again_within_the_week()
        {
            // The data directory is kept so the second session starts on the same files and the
            // same cache date.
            string data;
            using (var sent = new SentApiVersions())
            using (var app = new AppSession().PastFirstRun())
            {
                data = app.DataDirectory;
                WaitForCatalogue(app);
                Assert.NotEmpty(sent.Versions);
                // Every catalogue request, not just the first, must carry api-version 2.
                Assert.All(sent.Versions, v => Assert.Equal("2", v));
                var weeds = app.Resolve<IJsonFileCache<WeedInfo>>().InMemoryWeeds;
                Assert.Equal(6, weeds.Length);
                Assert.Contains(weeds, w => w.Name == "Fat hen");
                Assert.All(weeds, w => Assert.Equal("EN", w.Language));
                // The cache folder holds exactly one file per weed, named by its Id, and nothing
                // else.
                Assert.Equal(weeds.Select(w => w.Id.ToString()).OrderBy(n => n),
                    Directory.GetFiles(CacheFolder(app)).Select(Path.GetFileName).OrderBy(n => n));
                // Each weed's single thumbnail is stored in the data directory root under the
                // thumbnail's own Id.
                Assert.All(weeds, w => Assert.True(File.Exists(Path.Combine(data, w.Thumbnails.Single().Id.ToString()))));
                // One weed's file is removed so the next session shows whether the fetch writes it
                // again.
                File.Delete(Path.Combine(CacheFolder(app), weeds[0].Id.ToString()));
            }

            // None is in memory at a new start, so the catalogue is fetched again.
            using (var app = new AppSession(data))
            {
                app.WaitFor("Button \"Camera\"");
                WaitForCatalogue(app);
                // Six files again, so the fetch at this start wrote the removed file anew.
                Assert.Equal(6, Directory.GetFiles(CacheFolder(app)).Length);
                var manager = app.Resolve<IWeedCatalogCacheManager>();
                // The fetch just done set a fresh cache date, so no update is required.
                Assert.False(manager.IsUpdateRequired);

                // A cache date eight days back turns IsUpdateRequired true.
                app.Resolve<ISettingsManager>().FullWeedCatalogueCacheDate = DateTime.Now.AddDays(-8);
                Assert.True(manager.IsUpdateRequired);
            }
        }

        [Fact]
        public void A_refresh_that_fails_leaves_no_catalogue_and_the_next_check_asks_for_one()
        {
            using (var app = new AppSession().PastFirstRun())
            {
                WaitForCatalogue(app);
                app.Do("network off");
                var manager = app.Resolve<IWeedCatalogCacheManager>();
                // Wait returns true only if the refresh ends within 20 seconds, and a faulted task
                // would throw here, so the failed refresh must end without an exception.
                Assert.True(manager.UpdateWeedCatalogCacheAsync().Wait(TimeSpan.FromSeconds(20)));
                app.Do("network on");

                // With the fetch failed, the memory cache, the files and the cache date are all
                // cleared, and MinValue makes the next check ask for an update.
                Assert.Null(app.Resolve<IJsonFileCache<WeedInfo>>().InMemoryWeeds);
                Assert.Empty(Directory.GetFiles(CacheFolder(app)));
                Assert.Equal(DateTime.MinValue, app.Resolve<ISettingsManager>().FullWeedCatalogueCacheDate);
                Assert.True(manager.IsUpdateRequired);
            }
        }

        [Fact]
        public void More_lists_the_cached_catalogue_with_a_search_and_a_weed_picked_there_is_the_photos_choice()
        {
            using (var app = ResultsOfAPhoto())
            {
                // Black-grass is not among the photo's results, so finding it later proves the
                // list comes from the catalogue.
                Assert.DoesNotContain("Black-grass", app.Screen());
                app.Tap("Label \"More\"");
                var screen = app.WaitFor("Weed catalogue");
                foreach (var name in new[] { "Fat hen", "Redroot pigweed", "Cleavers", "Common chickweed", "Black-grass", "Barnyard grass" })
                {
                    Assert.Contains($"Label \"{name}\"", screen);
                }

                // Types "grass" into the search bar, found by its number on screen; the filter
                // keeps both grass names and drops Cleavers.
                app.Do("text " + app.NumberOf("LocalizedSearchBar") + " grass");
                screen = app.Screen();
                Assert.Contains("Black-grass", screen);
                Assert.Contains("Barnyard grass", screen);
                Assert.DoesNotContain("Cleavers", screen);

                app.Tap("Label \"Black-grass\"");
                app.WaitFor("Button \"This is my weed\"");
                app.Tap("Button \"This is my weed\"");
                app.WaitFor("Button \"Done\"");
                app.Tap("Button \"Done\"");
                app.WaitFor("Button \"Camera\"");
                // Exactly one feedback record is sent, naming the picked weed; FeedbackType
                // arrives as a number and is cast through int.
                var feedback = Assert.Single(app.Recorded("recognition-feedback"));
                Assert.Equal(new Guid("3f1c8a52-6b0e-4a51-9d3e-0c6a1e2f7a05"), (Guid)feedback["WeedId"]);
                Assert.Equal(RecognitionFeedbackType.SelectedFromAll, (RecognitionFeedbackType)(int)feedback["FeedbackType"]);
                // The stored photo takes the picked weed's Latin name.
                Assert.Equal("Alopecurus myosuroides", Assert.Single(CaptureTests.Stored(app)).PlantLatinName);
            }
        }

        [Fact]
        public void A_weeds_details_show_its_texts_pictures_products_and_this_is_my_weed_takes_it()
        {
            using (var sent = new SentApiVersions())
            using (var app = ResultsOfAPhoto())
            {
                // The recognition's weeds are asked for with the version 2 API, as the catalogue is.
                Assert.True(sent.Versions.Count >= 2);
                Assert.All(sent.Versions, v => Assert.Equal("2", v));

                // Without the network the larger picture cannot come; the details are shown all the same.
                app.Do("network off");
                app.Tap("Label \"Barnyard grass\"");
                // This text shows the details page opened even though its larger picture could not
                // load.
                app.WaitFor("Label \"Warmth-loving annual grass of maize and row crops; fast-growing in summer.\"");
                app.Do("back");
                app.Do("network on");

                app.Tap("Label \"Cleavers\"");
                var screen = app.WaitFor("Button \"Beta Duo (example product)\"");
                Assert.Contains("Label \"Galium aparine\"", screen);
                Assert.Contains("Label \"Climbing annual with hooked bristles; a strong competitor in winter cereals and oilseed rape.\"", screen);
                Assert.Contains("Autumn or spring herbicide treatment", screen);
                Assert.Contains("Cotyledons large with a notched tip", screen);
                // A percentage label, for example "87 %", shows the result's probability.
                Assert.Matches("Label \"\\d+ %\"", screen);
                // The photo's date and its location are shown on the details page.
                Assert.Contains(DateTime.Now.Year.ToString(), screen);
                Assert.Contains("N 50° 46'12.000", screen);

                // The catalogue's picture comes in its larger size; a tap shows the own photo, another tap the catalogue's again.
                var details = (BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels.WeedInformationViewModel)app.OnUi(
                    () => PageText.ShownPage(FormsPlatform.LoadedApplication).BindingContext);
                Assert.Same(details.WebImageSource, details.WeedImage);
                // The catalogue picture is expected 480 pixels wide; the own photo, checked next,
                // falls between 220 and 300.
                Assert.Equal(480, Width(details.WeedImage));
                // Each tap on the first image switches WeedImage between the two sources, so two
                // taps come back to the web picture.
                app.Tap("[1] Image");
                Assert.Same(details.DatabaseImageSource, details.WeedImage);
                Assert.InRange(Width(details.WeedImage), 220, 300);
                app.Tap("[1] Image");
                Assert.Same(details.WebImageSource, details.WeedImage);

                app.Tap("Button \"Beta Duo");
                // The product button opens one URI on the backend: its base URL plus the product
                // path.
                Assert.Equal(app.BackendUrl + "/products/herbicide-beta", Assert.Single(app.OpenedUris).ToString());

                app.Tap("This is my weed");
                app.WaitFor("Button \"Done\"");
                var results = (WeedRecognitionViewModel)app.OnUi(() => PageText.ShownPage(FormsPlatform.LoadedApplication).BindingContext);
                // Back on the results page, Cleavers is the one selected item.
                Assert.Equal("Cleavers", results.Weeds.OfType<WeedItem>().Single(w => w.IsSelected).Name);
            }
        }

        [Fact]
        public void Show_on_map_of_a_lower_ranked_result_names_that_weed()
        {
            using (var app = ResultsOfAPhoto())
            {
                app.Tap("Label \"Barnyard grass\"");
                app.WaitFor("Button \"Show on map\"");
                app.Tap("Button \"Show on map\"");
                // The map cannot show without a licence, so the page's text stands in for it; it
                // must name the tapped weed and not the top result.
                var screen = app.WaitFor("[map not shown: licence refused]");
                Assert.Contains("Label \"Barnyard grass\"", screen);
                Assert.DoesNotContain("Cleavers", screen);
            }
        }
    }
}
