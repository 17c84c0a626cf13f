/*
 * Each CLR property only wraps GetValue and SetValue on its static BindableProperty, so XAML
 * bindings and code read and write the same stored value. The values carry the photos, the
 * selection command, the map centre and a rebuild trigger to the renderer, and one flag back from
 * it.
 */
using System.Windows.Input;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.Map.Service;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Map.Controls
{
    /// <summary>
    /// A map showing captured images; drawn by the platform's renderer.
    /// </summary>
    public class CustomMapView : View
    {
        /// <summary>
        /// There is no default, so ItemsSource is null until it is bound.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(SortableObservableCollection<CapturedImageViewModel>), typeof(CustomMapView));

        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create(
            nameof(SelectedCommand), typeof(ICommand), typeof(CustomMapView));

        /// <summary>
        /// TwoWay with a default of true: until the renderer reports otherwise, all maps count as
        /// downloaded, and the value it sets flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty AreAllMapsDownloadedForItemsProperty = BindableProperty.Create(
            nameof(AreAllMapsDownloadedForItems), typeof(bool), typeof(CustomMapView), true, BindingMode.TwoWay);

        public static readonly BindableProperty CenterMapProperty = BindableProperty.Create(
            nameof(CenterMap), typeof(MapLocation), typeof(CustomMapView));

        /// <summary>
        /// Defaults to false. Only a changed value is noticed, so a rebuild is requested by setting
        /// true and then false again.
        /// </summary>
        public static readonly BindableProperty ReinitializeMapProperty = BindableProperty.Create(
            nameof(ReinitializeMap), typeof(bool), typeof(CustomMapView), false);

        public SortableObservableCollection<CapturedImageViewModel> ItemsSource
        {
            get { return (SortableObservableCollection<CapturedImageViewModel>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand SelectedCommand
        {
            get { return (ICommand)GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }

        /// <summary>
        /// Whether an offline map exists for every item; set by the renderer.
        /// </summary>
        public bool AreAllMapsDownloadedForItems
        {
            get { return (bool)GetValue(AreAllMapsDownloadedForItemsProperty); }
            set { SetValue(AreAllMapsDownloadedForItemsProperty, value); }
        }

        public MapLocation CenterMap
        {
            get { return (MapLocation)GetValue(CenterMapProperty); }
            set { SetValue(CenterMapProperty, value); }
        }

        public bool ReinitializeMap
        {
            get { return (bool)GetValue(ReinitializeMapProperty); }
            set { SetValue(ReinitializeMapProperty, value); }
        }
    }
}
