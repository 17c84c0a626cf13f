/*
 * Creates one native map view the first time an element arrives and builds a MapService over it,
 * with a settings manager and a map package manager resolved from the MvvmCross container. Later
 * property changes on the element are routed to that service or to the view. After disposal the
 * view reference is cleared, so any further property change returns early.
 */
using System.ComponentModel;
using System.Windows.Input;
using Android.Content;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.Map.Controls;
using BRIRIBEX.WEEDastic.Maps;
using BRIRIBEX.WEEDastic.Map.Service;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using Zenbeto.Core;
using Zenbeto.Ui;
using MvvmCross.Platform;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomMapViewRenderer = BRIRIBEX.WEEDastic.UI.Renderers.Droid.CustomMapViewRenderer;

[assembly: ExportRenderer(typeof(CustomMapView), typeof(CustomMapViewRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    /// <summary>
    /// Hosts a Zenbeto MapView and passes item, centering, visibility and reinitialization changes to
    /// a MapService.
    /// </summary>
    public class CustomMapViewRenderer : ViewRenderer<CustomMapView, MapView>
    {
        private MapService _mapService;
        private MapView _control;

        protected override void OnElementChanged(ElementChangedEventArgs<CustomMapView> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                _control = new MapView(Xamarin.Forms.Forms.Context);

                SetNativeControl(_control);
                _mapService = new MapService(_control,
                                             Mvx.Resolve<ISettingsManager>(),
                                             Mvx.Resolve<IMapPackageManager>());
            }
        }

        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (_control == null)
                return;

            if (e.PropertyName == CustomMapView.ItemsSourceProperty.PropertyName)
            {
                // Screen bounds are refreshed from the view's current edges before each overlay
                // update, e.g. Left 0, Top 0, Right 1080, Bottom 1920 gives corners (0,0) and
                // (1080,1920).
                _mapService.Screen = new ScreenBounds(new ScreenPos(_control.Left, _control.Top), new ScreenPos(_control.Right, _control.Bottom));

                SortableObservableCollection<CapturedImageViewModel> items = Element.ItemsSource;
                // A null or empty collection removes the overlay instead of adding an empty one.
                if (items == null || items.Count == 0)
                {
                    _mapService.DeleteOverlay();
                }
                else
                {
                    // The selection callback reads Element.SelectedCommand each time the service
                    // invokes it, so a command swapped in later is used, and it runs only if
                    // CanExecute allows that model.
                    await _mapService.AddOverlay(items, model =>
                    {
                        ICommand selectedCommand = Element.SelectedCommand;
                        if (selectedCommand != null && selectedCommand.CanExecute(model))
                        {
                            selectedCommand.Execute(model);
                        }
                    });

                    // Runs only after the overlay is added; the result is written back so the
                    // element knows whether offline maps exist for all points.
                    bool result = await _mapService.ExistOfflineMapForAllPoints();
                    Element.AreAllMapsDownloadedForItems = result;
                }
            }

            if (e.PropertyName == CustomMapView.CenterMapProperty.PropertyName)
            {
                if (Element.CenterMap != null)
                {
                    _mapService.CenterMap();
                }
            }

            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
            {
                // Gone rather than Invisible, so a hidden map takes no layout space.
                _control.Visibility = Element.IsVisible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            }

            if (e.PropertyName == CustomMapView.ReinitializeMapProperty.PropertyName)
            {
                // Only a true value triggers reinitialization; setting it back to false does
                // nothing here.
                if (Element.ReinitializeMap)
                {
                    _mapService.Reinitialization();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (_control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
