/*
 * Declares a view holding three bindable properties: ActionCommand and StateChangeScroll share the
 * names and types of GalleryControl's, and ItemsSource has the type of its GalleryItemCollection.
 * Each property's changed callback writes the new value back through that property's own setter.
 * Nothing in the class reads the values or builds child views from them.
 */
using BRIRIBEX.WEEDastic.Entities;
using MvvmCross.Core.ViewModels;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class GalleryView : ContentView
    {
        private const bool DefaultStateChangeScroll = false;

        /// <summary>
        /// Defaults to null; unlike GalleryControl's collection property, it subscribes to no
        /// collection or item events.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(ObservableCollection<GalleryItem>),
            typeof(GalleryView),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryView;
                if (control == null)
                {
                    return;
                }
                control.ItemsSource = (ObservableCollection<GalleryItem>)newValue;
            });

        public ObservableCollection<GalleryItem> ItemsSource
        {
            get => (ObservableCollection<GalleryItem>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Defaults to null; has the command type GalleryControl uses for state-icon taps.
        /// </summary>
        public static readonly BindableProperty ActionCommandProperty = BindableProperty.Create(
            nameof(ActionCommand),
            typeof(MvxCommand<GalleryItem>),
            typeof(GalleryView),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryView;
                if (control == null)
                {
                    return;
                }
                control.ActionCommand = (MvxCommand<GalleryItem>)newValue;
            });

        public MvxCommand<GalleryItem> ActionCommand
        {
            get => (MvxCommand<GalleryItem>)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }


        /// <summary>
        /// Defaults to false through DefaultStateChangeScroll, matching GalleryControl's default.
        /// </summary>
        public static readonly BindableProperty StateChangeScrollProperty = BindableProperty.Create(
            nameof(StateChangeScroll),
            typeof(bool),
            typeof(GalleryView),
            DefaultStateChangeScroll,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryView;
                if (control == null)
                {
                    return;
                }
                control.StateChangeScroll = (bool)newValue;
            });

        public bool StateChangeScroll
        {
            get => (bool)GetValue(StateChangeScrollProperty);
            set => SetValue(StateChangeScrollProperty, value);
        }
    }
}
