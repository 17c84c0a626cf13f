/*
 * Runs the map view. Init sets view options, waits for package manager initialization and adds one
 * base vector tile layer, either offline from downloaded packages or online, depending on
 * settings. AddOverlay builds a second layer of balloon popups, one per captured image with
 * coordinates, and tags each popup with its key in MapItems so MapListener can hand the tapped
 * model back. CenterMap fits the view to that overlay, and Reinitialization swaps the base layer
 * while keeping the overlay above it at index 1.
 */
using System.Threading.Tasks;
using Zenbeto.Core;
using Zenbeto.DataSources;
using Zenbeto.Layers;
using Zenbeto.PackageManager;
using Zenbeto.Projections;
using Zenbeto.Styles;
using Zenbeto.Ui;
using Zenbeto.Utils;
using Zenbeto.VectorElements;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using BRIRIBEX.WEEDastic.Imaging;
using BRIRIBEX.WEEDastic.Map.Service;
using BRIRIBEX.WEEDastic.Map.UI.ViewModels;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using Zenbeto.Graphics;

namespace BRIRIBEX.WEEDastic.Maps
{
    public partial class MapService
    {
        #region Fields

        /// <summary>
        /// Shared by all instances. Popup positions are converted into this projection, and the
        /// overlay data source uses it.
        /// </summary>
        public static EPSG3857 proj = new EPSG3857();

        private IMapView _mapView;
        private VectorLayer _overlayLayer;
        private ISettingsManager _settingsManager;
        private IMapPackageManager _packageManager;

        #endregion

        #region Constructors

        public MapService(IMapView mapView, ISettingsManager settingsManager, IMapPackageManager packageManager)
        {
            Init(mapView, settingsManager, packageManager);

            MapItems = new Dictionary<int, CapturedImageViewModel>();
        }

        #endregion

        #region Properties

        public bool IsInitialized { get; private set; }
        public ScreenBounds Screen { get; set; }

        private Dictionary<int, CapturedImageViewModel> MapItems { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Async void: the constructor cannot await it, so the base layer and IsInitialized are set
        /// only after the package manager initialization completes.
        /// </summary>
        private async void Init(IMapView mapView, ISettingsManager settingsManager, IMapPackageManager packageManager)
        {
            // If map if already initializated, after onResume
            if (IsInitialized)
            {
                return;
            }

            // Reassigned on each run; Reinitialization passes the same objects back in.
            _mapView = mapView;
            _settingsManager = settingsManager;
            _packageManager = packageManager;

            // Disable rotation
            _mapView.Options.Rotatable = false;
            // Disable kinetic rotation
            _mapView.Options.KineticRotation = false;

            // Log errors and warnings
            Log.ShowError = true;
            Log.ShowWarn = true;

            // To initial structure
            await ((MapPackageManager)packageManager).InitializePackageManager();

            // Create vector tile layer
            if (settingsManager.UseOfflineMaps)
            {
                // The offline layer reads tiles through the same package manager that downloads
                // regions. The cast succeeds only for a MapPackageManager.
                var offlineVectorTileLayer = new ZenbetoOfflineVectorTileLayer(((MapPackageManager)_packageManager).PackageManager, ZenbetoBaseMapStyle.ZenbetoBasemapStyleVoyager);

                // Added before any overlay, so the base layer sits at index 0.
                mapView.Layers.Add(offlineVectorTileLayer);
            }

            else
            {
                var vectorTileLayer = new ZenbetoOnlineVectorTileLayer(ZenbetoBaseMapStyle.ZenbetoBasemapStyleVoyager);

                mapView.Layers.Add(vectorTileLayer);
            }

            // Set some optional map options
            mapView.MapRotation = 0f;
            mapView.Tilt = 90f;

            // Set last, so CenterMap and Reinitialization do nothing until a base layer exists.
            IsInitialized = true;
        }

        public async Task AddOverlay(SortableObservableCollection<CapturedImageViewModel> items, Action<CapturedImageViewModel> mapItemClickedAction)
        {
            double? locationLongitude = null;
            double? locationLatitude = null;

            // Remove earlier overlay if needed
            if (_overlayLayer != null)
            {
                // Only one overlay exists at a time, and its listener goes with it.
                _mapView.Layers.Remove(_overlayLayer);
                _overlayLayer = null;
            }

            // Create vector data source for overlay data
            LocalVectorDataSource dataSource = new LocalVectorDataSource(proj);

            // Create overlay vector layer and add it
            _overlayLayer = new VectorLayer(dataSource);
            _mapView.Layers.Add(_overlayLayer);

            // Emptied before refilling so keys from an earlier overlay cannot point at old models.
            MapItems.Clear();

            // Add vector elements to vector data source. These are just simple balloon popups, but any other
            // type of vector elements and lots of them can be added to vector layers
            int index = 0;
            // index counts only items with both coordinates, so it stays contiguous. For items A
            // (no location), B and C, B gets 0 and C gets 1, matching the MapItems keys.
            foreach (var item in items)
            {
                if (item.LocationLongitude.HasValue && item.LocationLatitude.HasValue)
                {
                    var popupStyleBuilder = new BalloonPopupStyleBuilder();
                    popupStyleBuilder.CornerRadius = 8;
                    popupStyleBuilder.TitleFontName = "Helvetica";
                    popupStyleBuilder.TitleFontSize = 14;
                    popupStyleBuilder.DescriptionFontSize = 11;
                    popupStyleBuilder.StrokeColor = new Color(200, 120, 0, 255);
                    popupStyleBuilder.StrokeWidth = 1;
                    popupStyleBuilder.PlacementPriority = 1;
                    // Set balloon left image
                    popupStyleBuilder.LeftColor = item.IsRecognized ? new Color(90, 186, 70, 255) : new Color(48, 110, 181, 255);
                    popupStyleBuilder.LeftMargins = new BalloonPopupMargins(5, 5, 5, 5);
                    // The raw thumbnail is resized to 70 by 70 and decoded into an Android bitmap
                    // before the map library converts it.
                    var data = await Mvx.Resolve<IImageResizer>().ResizeRawImageAsync(item.Image.ThumbnailRawData, 70, 70, true);

                    Android.Graphics.Bitmap aBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(data, 0, data.Length);
                    popupStyleBuilder.LeftImage = BitmapUtils.CreateBitmapFromAndroidBitmap(aBitmap);
                    
                    // MapPos takes longitude first, then latitude. FromWgs84 converts them into
                    // the overlay's projection.
                    var balloonPopup = new BalloonPopup(proj.FromWgs84(new MapPos(item.LocationLongitude.Value, item.LocationLatitude.Value)),
                        popupStyleBuilder.BuildStyle(),
                        item.PlantLocalName,
                        item.PlantLatinName);

                    // MapListener reads this value back to find the item in MapItems.
                    balloonPopup.SetMetaDataElement("Data", new Variant(index));
                    
                    dataSource.Add(balloonPopup);

                    MapItems[index] = item;

                    if (!(locationLongitude.HasValue && locationLatitude.HasValue))
                    {
                        locationLongitude = item.LocationLongitude;
                        locationLatitude = item.LocationLatitude;
                    }

                    index ++;
                }
            }

            // Centring runs after all popups are added because it fits the view to the data
            // source's extent.
            CenterMap();

            // A new listener is attached on each call and shares MapItems. A null
            // mapItemClickedAction still consumes taps but calls nothing.
            _overlayLayer.VectorElementEventListener = new MapListener(dataSource, MapItems, model => 
            {
                mapItemClickedAction?.Invoke(model);
            });
        }

        public void DeleteOverlay()
        {
            // Remove overlay if needed
            if (_overlayLayer != null)
            {
                _mapView.Layers.Remove(_overlayLayer);
                _overlayLayer = null;
            }
        }

        /// <summary>
        /// Assumes the overlay is Layers[1], right above the base layer. It resets rotation and
        /// tilt to Init's values, fits the overlay's extent within Screen, then zooms out half a
        /// level.
        /// </summary>
        public async void CenterMap()
        {
            if (!IsInitialized)
            {
                return;
            }

            var mapBound = (((_mapView.Layers[1] as VectorLayer).DataSource as LocalVectorDataSource).DataExtent);
            _mapView.MapRotation = 0f;
            _mapView.Tilt = 90f;
            _mapView.MoveToFitBounds(mapBound, Screen, false, 0f);
            _mapView.Zoom -= 0.5f;
        }

        public async Task<bool> ExistOfflineMapForAllPoints()
        {
            if (!_settingsManager.UseOfflineMaps)
            {
                return true;
            }
            
            // MapItems holds only items with both coordinates, so .Value cannot fail. The loop
            // stops at the first uncovered point, and an empty overlay counts as covered.
            foreach (var item in MapItems.Values)
            {
                if (!await ExistOfflineMapForPoint(new MapLocation { Latitude = item.LocationLatitude.Value, Longitude = item.LocationLongitude.Value }))
                {
                    return false;
                }
            }

            return true;
        }
     
        public void Reinitialization()
        {
            if (!IsInitialized)
            {
                return;
            }

            // Cleared first so Init below runs again instead of returning at once.
            IsInitialized = false;

            if (_overlayLayer != null)
            {
                _mapView.Layers.Remove(_overlayLayer);
            }

            if (_mapView.Layers.Count > 0)
            {
                // Layers[0] is the base layer that Init added.
                _mapView.Layers.Remove(_mapView.Layers[0]);
            }

            Init(_mapView, _settingsManager, _packageManager);

            if (_overlayLayer != null)
            {
                // Init is not awaited, but the package manager's initialization completes at once,
                // so the new base layer is in place and the overlay goes back on top of it.
                _mapView.Layers.Add(_overlayLayer);
            }
        }

        #endregion
    }
}
