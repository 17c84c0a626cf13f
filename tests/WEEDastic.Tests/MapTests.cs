/*
 * Drives the app through AppSession to check the map pages, the offline map list and the map
 * service's coverage checks. Started takes a new session past the first-run acceptance screen.
 * Tests seed photos with Store, move around by tapping screen text, and use PageMap to reach into
 * the shown page's renderer for the native map view and its service. BalloonSpot and FirstHit
 * probe the map with synthetic touches until a selection command fires, and TapMap and TouchMap
 * reuse the spot they find. BehindTheLicence must run before package-list or download steps, and
 * Until polls a condition for up to 20 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Views;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.IO;
using BRIRIBEX.WEEDastic.Map.Controls;
using BRIRIBEX.WEEDastic.Map.Service;
using BRIRIBEX.WEEDastic.Map.UI.ViewModels;
using BRIRIBEX.WEEDastic.Maps;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Renderers.Droid;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;
using MvvmCross.Plugins.Messenger;
using SkiaSharp;
using Stubs.Android;
using Stubs.Phone;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Zenbeto.Core;
using Zenbeto.DataSources;
using Zenbeto.Layers;
using Zenbeto.PackageManager;
using MapView = Zenbeto.Ui.MapView;

namespace WEEDastic.Tests
{
    /// <summary>
    /// The map licence is refused, so the phone shows no map and gets no offline map package; behind
    /// that check the tests drive the app's map code (MapService, MapListener, MapPackageManager, the
    /// view models) on the map view and map service of the page's own renderer, and a package manager
    /// passed by their own call.
    /// </summary>
    public class MapTests
    {
        [Fact]
        public void The_photo_map_puts_a_balloon_on_each_located_photo_and_a_tapped_balloon_opens_the_photo()
        {
            using (var app = Started())
            {
                // Only the located photo can get a balloon, but both photos count in
                // CapturedImages, which is why the wait below expects 2.
                Store(app, "Located weed", 50.77, 7.27);
                Store(app, "Unlocated weed", null, null);
                // The buttons go where they say; more options takes the place of the map.
                app.Tap("Button \"Map\"");
                // With the licence refused, the map element shows this placeholder text, and the
                // tests treat it as the sign that the map page is up.
                app.WaitFor("[map not shown: licence refused]");
                app.Tap("Toolbar \"More options\"");
                app.WaitFor("OFFLINE MAPS");
                app.Do("back");
                app.WaitFor("Button \"Map\"");
                Thread.Sleep(2100); // the main page takes taps two seconds after its last one
                app.Tap("Button \"Map\"");
                app.WaitFor("[map not shown: licence refused]");
                app.Tap("Button \"Offline maps\"");
                app.WaitFor("Use offline maps");
                app.Do("back");
                app.WaitFor("[map not shown: licence refused]");
                var page = Shown(app);
                // Waiting for both stored photos means the view model has loaded them before the
                // map overlay is probed.
                var viewModel = (CapturedImageMgmtByLocationViewModel)page.BindingContext;
                Until(() => viewModel.CapturedImages.Count == 2);

                var (mapView, _) = PageMap(app);
                var mapElement = page.FindByName<CustomMapView>("MapView");
                // The page's own command is kept so it can be put back after probing, because the
                // probe swaps in a command that only records the tapped model.
                var opensThePhoto = mapElement.SelectedCommand;
                CapturedImageViewModel hit = null;
                app.OnUi(() => mapElement.SelectedCommand = new Command<CapturedImageViewModel>(model => hit = model));
                // BalloonSpot taps the map until the recording command has run, so hit is set once
                // a spot is returned.
                var (x, y) = BalloonSpot(app, mapView, () => hit != null);
                // Balloons returns null while the map has only its first layer, and Count would
                // then throw; BalloonSpot's wait makes sure the overlay layer exists.
                var balloons = app.OnUi(() => Balloons(mapView));
                Assert.Equal(1, balloons.Count);
                Assert.Equal(0, balloons.Get(0).GetMetaDataElement("Data").Long);

                // The page's own command opens the tapped balloon's photo.
                app.OnUi(() => mapElement.SelectedCommand = opensThePhoto);
                // Tapping the same spot now runs the restored command, which opens the photo's
                // detail page, recognised by its "Show on map" button.
                TapMap(app, mapView, x, y);
                app.WaitFor("Show on map");
                Assert.Contains("Located weed", app.Screen());
            }
        }

        [Fact]
        public void A_photo_location_shows_its_name_and_coordinates_and_centres_the_map_on_it()
        {
            using (var app = Started())
            {
                Store(app, "Located weed", 50.77, 7.27);
                app.Tap("Button \"Gallery\"");
                app.WaitFor("Located weed");
                // The gallery takes taps a second after it stopped loading.
                Until(() => !((CapturedImageMgmtViewModel)Shown(app).BindingContext).IsBusy);
                Thread.Sleep(1200);
                // NumberOf gives the list view's number in the screen text, and "item N 0" selects
                // its first row.
                app.Do($"item {app.NumberOf("NativeListWithSwipeableCells")} 0");
                app.WaitFor("Show on map");
                app.Tap("Button \"Show on map\"");
                // WaitFor returns the screen text it found, so the labels can be checked on that
                // same text.
                var screen = app.WaitFor("[map not shown: licence refused]");
                Assert.Contains("Label \"Located weed\"", screen);
                // Decimal degrees become degrees, minutes and seconds: 50.77 gives 50°, then 0.77
                // × 60 = 46.2′ gives 46′, then 0.2 × 60 = 12″. In the same way 7.27 gives 7° 16′
                // 12″.
                Assert.Contains("N 50° 46'12.000\"", screen);
                Assert.Contains("E 7° 16'12.000\"", screen);
                var viewModel = (WeedLocationViewModel)Shown(app).BindingContext;

                var (mapView, _) = PageMap(app);
                CapturedImageViewModel tapped = null;
                Shown(app).FindByName<CustomMapView>("MapView").SelectedCommand = new Command<CapturedImageViewModel>(model => tapped = model);

                // Dragged away, the balloon is no longer where the map put it; centre map brings it back.
                var (x, y) = BalloonSpot(app, mapView, () => tapped != null);
                // The probe set tapped, so it is cleared here; otherwise the Assert.Null after the
                // drag would see the probe's hit.
                tapped = null;
                // A press, a move of (400, 500) px and a release pan the map, so the balloon
                // leaves the probed spot and a tap there selects nothing.
                TouchMap(app, mapView, (MotionEventActions.Down, x, y), (MotionEventActions.Move, x + 400, y + 500), (MotionEventActions.Up, x + 400, y + 500));
                TapMap(app, mapView, x, y);
                Assert.Null(tapped);
                app.Tap("Centre map");
                // Centre map sets CenterMapLocation back to the photo's coordinates.
                Assert.Equal((50.77, 7.27), (viewModel.CenterMapLocation.Latitude, viewModel.CenterMapLocation.Longitude));
                TapMap(app, mapView, x, y);
                // After centring, the old screen spot hits the balloon again, which shows the map
                // is back where it was when probed.
                Assert.Same(viewModel.CapturedImages[0], tapped);

                app.Tap("Offline maps");
                app.WaitFor("Use offline maps");
            }
        }

        [Fact]
        public void Offline_maps_are_listed_downloaded_paused_resumed_refreshed_and_deleted_from_more_options()
        {
            // The data directory is kept outside the first session so that the second session
            // reopens the same stored packages and settings.
            string data;
            using (var app = Started())
            {
                data = app.DataDirectory;
                // This has to come before the list opens, so the rows come from the package server
                // and show sizes and states.
                BehindTheLicence(app);
                OpenOfflineMaps(app);
                var node = Node(app, "DE-NW");
                var changes = new List<MapConfigurationChangedMessage>();
                // The messenger is expected to hold this subscription weakly, so the token is kept
                // alive until GC.KeepAlive below; otherwise changes could stay empty.
                var token = app.Resolve<IMvxMessenger>().Subscribe<MapConfigurationChangedMessage>(changes.Add);

                TapRow(app, "North Rhine-Westphalia");
                app.WaitFor("downloading");
                // A second tap pauses the download: the row then offers Play, and Info stops
                // changing, which the 600 ms wait checks.
                TapRow(app, "North Rhine-Westphalia");
                Assert.Equal(MapDownloadState.Play, node.DownloadState);
                var pausedAt = node.Info;
                Thread.Sleep(600);
                Assert.Equal(pausedAt, node.Info);
                // A third tap resumes the download. The row offers Pause again until the package
                // reports ready and the row becomes Downloaded.
                TapRow(app, "North Rhine-Westphalia");
                Assert.Equal(MapDownloadState.Pause, node.DownloadState);
                app.WaitFor("\"ready\"");
                Assert.Equal(MapDownloadState.Downloaded, node.DownloadState);

                // Turning the offline maps switch on both sends one MapConfigurationChangedMessage
                // and saves UseOfflineMaps in the settings.
                app.Do("toggle " + app.NumberOf("OfflineMapsSwitch"));
                Until(() => changes.Count == 1);
                Assert.True(changes[0].IsOfflineMap);
                Assert.True(app.Resolve<ISettingsManager>().UseOfflineMaps);
                GC.KeepAlive(token);
            }

            // The server has a newer version of the package than the phone.
            var local = Path.Combine(data, "maps", "localpackages.json");
            // The text replace expects compact JSON with no space after the colon. It makes the
            // phone's package version 0, lower than the server's 1, so the row shows Refresh.
            File.WriteAllText(local, File.ReadAllText(local).Replace("\"version\":1", "\"version\":0"));
            // This session reopens the first one's data, so the acceptance screen is already done
            // and the main page appears directly.
            using (var app = new AppSession(data))
            {
                app.WaitFor("Button \"Map\"");
                BehindTheLicence(app);
                OpenOfflineMaps(app);
                var node = Node(app, "DE-NW");
                Assert.Equal(MapDownloadState.Refresh, node.DownloadState);
                // Tapping a Refresh row downloads the package again, and the row ends as
                // Downloaded.
                TapRow(app, "North Rhine-Westphalia");
                app.WaitFor("\"ready\"");
                Until(() => node.DownloadState == MapDownloadState.Downloaded);

                // Tapping a downloaded row deletes it: the row goes back to "available (2 MB)"
                // with Download, and no local map is left.
                TapRow(app, "North Rhine-Westphalia");
                Until(() => node.Info == "available (2 MB)");
                Assert.Equal(MapDownloadState.Download, node.DownloadState);
                Assert.Empty(app.Resolve<IMapPackageManager>().GetLocalMaps().Result);
            }
        }

        [Fact]
        public void Offline_maps_list_no_package_while_the_licence_is_refused()
        {
            using (var app = Started())
            {
                // Without BehindTheLicence the list still shows continents and countries, but no
                // row offers a package, so "available" never appears.
                app.Tap("Button \"More options\"");
                TapNumberedAbove(app, "OFFLINE MAPS");
                app.WaitFor("Use offline maps");
                ((MapConfigurationViewModel)Shown(app).BindingContext).WaitForInitialization().Wait();
                var screen = app.WaitFor("Africa");
                Assert.Contains("Germany", screen);
                Assert.DoesNotContain("available", screen);
            }
        }

        [Fact]
        public void Package_states_become_row_states()
        {
            var seen = new List<(DownloadPackageStatus, string, int)>();
            // The listener turns package callbacks into status reports. An update becomes Ready
            // with its version, while a failure or a cancel becomes Error with value 0.
            var listener = new PackageMapListener { DownloadPackageStatus = (status, id, value) => seen.Add((status, id, value)) };
            listener.OnPackageUpdated("AT", 2);
            listener.OnPackageFailed("AT", 2, PackageErrorType.PackageErrorTypeConnection);
            listener.OnPackageCancelled("AT", 2);
            Assert.Equal(new[] { (DownloadPackageStatus.Ready, "AT", 2), (DownloadPackageStatus.Error, "AT", 0), (DownloadPackageStatus.Error, "AT", 0) }, seen);

            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");
                BehindTheLicence(app);
                // The view model is built directly through the IoC container on the UI thread,
                // without navigating to its page.
                var viewModel = app.OnUi(() => (MapConfigurationViewModel)MvvmCross.Platform.Mvx.IocConstruct(typeof(MapConfigurationViewModel)));
                viewModel.WaitForInitialization().Wait();
                // This is the callback the view model put on the package manager, so calling it
                // acts like events coming from the manager.
                var report = app.Resolve<IMapPackageManager>().DownloadPackageStatus;
                var node = viewModel.MapNodes.Single(n => n.Id == "AT");

                // Each report moves the row one step: Downloading 40 gives Pause and "downloading
                // 40%", Error gives Play, Ready gives Downloaded, and Ready after Removing goes
                // back to Download and "available (3 MB)".
                report(DownloadPackageStatus.Downloading, "AT", 40);
                Assert.Equal((MapDownloadState.Pause, "downloading 40%"), (node.DownloadState, node.Info));
                report(DownloadPackageStatus.Error, "AT", 0);
                Assert.Equal((MapDownloadState.Play, "error", true), (node.DownloadState, node.Info, node.IsError));
                report(DownloadPackageStatus.Ready, "AT", 1);
                Assert.Equal((MapDownloadState.Downloaded, "ready", true), (node.DownloadState, node.Info, node.IsDownloaded));
                report(DownloadPackageStatus.Removing, "AT", 0);
                report(DownloadPackageStatus.Ready, "AT", 1);
                Assert.Equal((MapDownloadState.Download, "available (3 MB)", false), (node.DownloadState, node.Info, node.IsDownloaded));

                // A download that finishes while another map is being removed stays downloaded; the removed map does not.
                var other = viewModel.MapNodes.Single(n => n.Id == "DE-NW");
                // Here AT is being removed while DE-NW reports Ready. DE-NW has to stay
                // downloaded, and only the following AT Ready should count as the end of the
                // removal.
                report(DownloadPackageStatus.Ready, "AT", 1);
                report(DownloadPackageStatus.Removing, "AT", 0);
                report(DownloadPackageStatus.Ready, "DE-NW", 1);
                report(DownloadPackageStatus.Ready, "AT", 1);
                Assert.Equal((MapDownloadState.Downloaded, true), (other.DownloadState, other.IsDownloaded));
                Assert.Equal((MapDownloadState.Download, false), (node.DownloadState, node.IsDownloaded));
            }
        }

        [Fact]
        public void The_package_list_becomes_regions_under_continents_and_countries()
        {
            using (var app = new AppSession())
            {
                app.WaitFor("Before you start");
                // The "de-AT" catalogue gives German names. Name is the full
                // Continent/Country/Region path, GetCountryName gives its last part, and Size and
                // Version come from the package.
                var german = BehindTheLicence(new MapPackageManager(app.Resolve<IFileManager>())).GetAllOfflineMaps("de-AT").Result;
                var bavaria = german.Single(r => r.Id == "DE-BY");
                Assert.Equal(("Europa/Deutschland/Bayern", "Bayern", 2, 1), (bavaria.Name, bavaria.GetCountryName(), bavaria.Size, bavaria.Version));
                // For "pl" the names come out in English, as the expected "Europe/Austria" shows.
                Assert.Equal("Europe/Austria", BehindTheLicence(new MapPackageManager(app.Resolve<IFileManager>())).GetAllOfflineMaps("pl").Result.Single(r => r.Id == "AT").Name);

                BehindTheLicence(app);
                var viewModel = app.OnUi(() => (MapConfigurationViewModel)MvvmCross.Platform.Mvx.IocConstruct(typeof(MapConfigurationViewModel)));
                viewModel.WaitForInitialization().Wait();
                // TakeWhile stops at the next continent, so only Europe's rows are compared.
                var europe = viewModel.MapNodes.TakeWhile(n => n.Name != "North America").Select(n => (n.ViewType, n.Name, n.Id)).ToList();
                // Countries are sorted by name. Austria, with a single package, is a CountryOneMap
                // row; the others are CountryInfo rows, and Germany's regions follow it as Country
                // rows prefixed with "- ".
                Assert.Equal(new[]
                {
                    (MapViewType.Continent, "Europe", (string)null),
                    (MapViewType.CountryOneMap, "Austria", "AT"),
                    (MapViewType.CountryInfo, "France", "FR"),
                    (MapViewType.CountryInfo, "Germany", "DE"),
                    (MapViewType.Country, "- Bavaria", "DE-BY"),
                    (MapViewType.Country, "- North Rhine-Westphalia", "DE-NW"),
                    (MapViewType.Country, "- Lower Saxony", "DE-NI"),
                    (MapViewType.CountryInfo, "Russia", "RU"),
                    (MapViewType.CountryInfo, "Spain", "ES"),
                }, europe);
            }
        }

        [Fact]
        public void A_point_has_an_offline_map_when_a_downloaded_package_covers_it()
        {
            using (var app = Started())
            {
                var packageManager = BehindTheLicence(app);
                var settings = app.Resolve<ISettingsManager>();
                // The list is loaded before DownloadPackage is called.
                packageManager.GetAllOfflineMaps("en").Wait();
                var ready = new ManualResetEventSlim();
                packageManager.DownloadPackageStatus = (status, id, value) => { if (status == DownloadPackageStatus.Ready) ready.Set(); };
                // The returned task can finish before the package is ready, so the Ready status is
                // awaited separately, for up to 20 seconds.
                packageManager.DownloadPackage("DE-NW").Wait();
                Assert.True(ready.Wait(TimeSpan.FromSeconds(20)));

                app.Tap("Button \"Map\"");
                app.WaitFor("[map not shown: licence refused]");
                var (_, mapService) = PageMap(app);
                // Bonn lies in the downloaded DE-NW package. The points 48.14, 11.58 and 48.21,
                // 16.37 lie in packages that were not downloaded.
                Assert.True(mapService.ExistOfflineMapForPoint(new MapLocation { Latitude = 50.77, Longitude = 7.27 }).Result);
                Assert.False(mapService.ExistOfflineMapForPoint(new MapLocation { Latitude = 48.14, Longitude = 11.58 }).Result);
                Assert.False(mapService.ExistOfflineMapForPoint(new MapLocation { Latitude = 48.21, Longitude = 16.37 }).Result);

                // Every photo needs one; with online maps none is needed.
                var photos = new SortableObservableCollection<CapturedImageViewModel>(new[]
                {
                    Photo("Bonn", 50.77, 7.27), Photo("Vienna", 48.21, 16.37)
                });
                app.OnUi(() => mapService.AddOverlay(photos, null)).Wait();
                // With online maps in use, every point counts as covered; after UseOfflineMaps is
                // switched on, the Vienna photo makes the check false until it is removed.
                Assert.True(mapService.ExistOfflineMapForAllPoints().Result);
                settings.UseOfflineMaps = true;
                Assert.False(mapService.ExistOfflineMapForAllPoints().Result);
                photos.RemoveAt(1);
                app.OnUi(() => mapService.AddOverlay(photos, null)).Wait();
                Assert.True(mapService.ExistOfflineMapForAllPoints().Result);
            }
        }

        private static AppSession Started()
        {
            var app = new AppSession();
            app.WaitFor("Before you start");
            // The switch for each consent comes right after that consent's text in the screen
            // numbering, hence the +1.
            app.Do("toggle " + (app.NumberOf("conditions of use") + 1));
            app.Do("toggle " + (app.NumberOf("data privacy") + 1));
            app.Tap("Button \"Accept\"");
            app.WaitFor("Button \"Close\"");
            app.Tap("Button \"Close\"");
            app.WaitFor("Button \"Map\"");
            return app;
        }

        /// <summary>The test's own call past the refused licence: the package manager then reaches the package server.</summary>
        private static MapPackageManager BehindTheLicence(MapPackageManager packageManager)
        {
            packageManager.PackageManager.TestBehindTheLicence();
            return packageManager;
        }

        /// <summary>
        /// The cast is needed because TestBehindTheLicence lives on the concrete MapPackageManager
        /// and not on the interface.
        /// </summary>
        private static MapPackageManager BehindTheLicence(AppSession app) => BehindTheLicence((MapPackageManager)app.Resolve<IMapPackageManager>());

        private static Page Shown(AppSession app) => app.OnUi(() => PageText.ShownPage(FormsPlatform.LoadedApplication));

        /// <summary>The shown page's map: the native view and the map service that its renderer made.</summary>
        private static (MapView, MapService) PageMap(AppSession app) => app.OnUi(() =>
        {
            // The page's element is mapped to its platform renderer, whose Control is the native
            // map view.
            var renderer = (CustomMapViewRenderer)Platform.GetRenderer(
                PageText.ShownPage(FormsPlatform.LoadedApplication).FindByName<CustomMapView>("MapView"));
            // The map service is read through reflection from the renderer's private _mapService
            // field, so renaming that field breaks every test that uses PageMap.
            return (renderer.Control, (MapService)typeof(CustomMapViewRenderer)
                .GetField("_mapService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(renderer));
        });

        private static Zenbeto.VectorElements.VectorElementVector Balloons(MapView mapView) =>
            mapView.Layers.Count > 1 ? ((LocalVectorDataSource)((VectorLayer)mapView.Layers[1]).DataSource).GetAll() : null;

        /// <summary>
        /// A spot where a tap hits a balloon through the map's own click handling (on a 50 px grid),
        /// once the page's renderer has put its overlay on the map.
        /// </summary>
        private static (float X, float Y) BalloonSpot(AppSession app, MapView mapView, Func<bool> hit)
        {
            (float X, float Y)? spot = null;
            // The assignment inside the condition keeps the last probe result, and the probe is
            // retried every 100 ms until a spot is found or 20 seconds pass.
            Until(() => (spot = app.OnUi(() => FirstHit(mapView, hit))) != null);
            return spot.Value;
        }

        private static (float X, float Y)? FirstHit(MapView mapView, Func<bool> hit)
        {
            // The probe steps 50 px at a time from the top-left corner, so a balloon is found only
            // if it covers one of these grid points.
            for (float y = 0; y < mapView.Height; y += 50)
            {
                for (float x = 0; x < mapView.Width; x += 50)
                {
                    // A press and a release at the same point are read by the map as a click.
                    mapView.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, 0));
                    mapView.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, x, y, 0));
                    if (hit()) return (x, y);
                }
            }

            return null;
        }

        private static void TapMap(AppSession app, MapView mapView, float x, float y) =>
            TouchMap(app, mapView, (MotionEventActions.Down, x, y), (MotionEventActions.Up, x, y));

        /// <summary>
        /// All touches run in one call on the UI thread, in the order given, so a drag is not split
        /// by other UI work.
        /// </summary>
        private static void TouchMap(AppSession app, MapView mapView, params (MotionEventActions Action, float X, float Y)[] touches) => app.OnUi(() =>
        {
            foreach (var touch in touches)
            {
                mapView.OnTouchEvent(MotionEvent.Obtain(0, 0, touch.Action, touch.X, touch.Y, 0));
            }
        });

        private static byte[] Thumbnail()
        {
            using (var bitmap = new SKBitmap(80, 80))
            {
                bitmap.Erase(SKColors.ForestGreen);
                // Makes a plain 80×80 green PNG, which is enough for a thumbnail and for the
                // high-resolution image.
                return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }

        /// <summary>
        /// Builds a photo view model in memory only; nothing is stored.
        /// </summary>
        private static CapturedImageViewModel Photo(string name, double latitude, double longitude) => new CapturedImageViewModel(new CapturedImage
        {
            ThumbnailRawData = Thumbnail(), PlantLocalName = name, LocationLatitude = latitude, LocationLongitude = longitude
        });

        /// <summary>Stores a photo as the camera does: its high-resolution image and the captured image.</summary>
        private static void Store(AppSession app, string name, double? latitude, double? longitude)
        {
            // The captured image points to its high-resolution image through the id and reuses its
            // bytes as the thumbnail.
            using (var context = app.Resolve<IPersistenceContextFactory>().Create())
            {
                var hiRes = new HiResImage(Thumbnail());
                context.CreateRepositoryFor<HiResImage>().Add(hiRes);
                context.CreateRepositoryFor<CapturedImage>().Add(new CapturedImage
                {
                    HiResImageId = hiRes.Id, ThumbnailRawData = hiRes.RawData, PlantLocalName = name, PlantLatinName = name,
                    LocationLatitude = latitude, LocationLongitude = longitude, State = CapturedImageStates.Pending,
                    CapturedAt = DateTime.Now, CapturedAtUtc = DateTime.UtcNow
                });
            }
        }

        private static void OpenOfflineMaps(AppSession app)
        {
            app.Tap("Button \"More options\"");
            // The row's label has no number of its own, so the numbered view listed just before it
            // is tapped.
            TapNumberedAbove(app, "OFFLINE MAPS");
            // Region rows only appear once the package list has come from the server, which needs
            // BehindTheLicence first.
            app.WaitFor("North Rhine-Westphalia");
        }

        private static MapNode Node(AppSession app, string id)
        {
            var viewModel = (MapConfigurationViewModel)Shown(app).BindingContext;
            // MapNodes is read only after initialization has finished, so that the row is there.
            viewModel.WaitForInitialization().Wait();
            return viewModel.MapNodes.Single(n => n.Id == id);
        }

        /// <summary>Taps the download state button of the map row named <paramref name="name"/>.</summary>
        private static void TapRow(AppSession app, string name)
        {
            var lines = app.Screen().Split('\n').ToList();
            // From the row's line, the first numbered line after it that mentions Image is taken
            // as its state button. If the name is missing, FindIndex gives -1 and Skip then skips
            // nothing.
            var button = lines.Skip(lines.FindIndex(l => l.Contains(name))).First(l => l.TrimStart().StartsWith("[") && l.Contains("Image"));
            // The number between the brackets is tapped; for example "[12] Image" becomes "tap
            // 12".
            app.Do("tap " + button.Trim().Substring(1, button.Trim().IndexOf(']') - 1));
        }

        /// <summary>Taps the numbered view whose content holds <paramref name="text"/>.</summary>
        private static void TapNumberedAbove(AppSession app, string text)
        {
            var lines = app.WaitFor(text).Split('\n').ToList();
            // Takes the last numbered line before the line with the text, that is, the numbered
            // view that contains that text.
            var view = lines.Take(lines.FindIndex(l => l.Contains(text))).Last(l => l.TrimStart().StartsWith("["));
            app.Do("tap " + view.Trim().Substring(1, view.Trim().IndexOf(']') - 1));
        }

        private static void Until(Func<bool> condition)
        {
            // Gives up after 20 seconds, checking every 100 ms.
            var until = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.UtcNow > until) throw new TimeoutException("The condition did not become true.");
                Thread.Sleep(100);
            }
        }
    }
}
