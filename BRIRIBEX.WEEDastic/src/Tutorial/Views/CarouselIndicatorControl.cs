/*
 * Draws a horizontal row of dot images that marks the current page of a carousel. The constructor
 * builds a fixed pool of hidden, tappable dots once. Setting ItemsSource only changes which dots
 * are visible, and setting Position swaps the unselected and selected images on the old and new
 * dots. Tapping a dot runs TappedCommand, which writes Position; that goes through the same
 * bindable-property callback and, through the two-way binding, back to the bound source. iOS uses
 * FFImageLoading cached images and other platforms use plain Xamarin.Forms images, and the update
 * methods cast children to the matching type.
 */
using System.Collections;
using System.Linq;
using System.Windows.Input;
using FFImageLoading.Forms;
using MvvmCross.Binding.ExtensionMethods;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Tutorial.Views
{
    public class CarouselIndicatorControl : StackLayout
    {
        /// <summary>
        /// Size of the dot pool that InitLayout builds. If ItemsSource has more items than this,
        /// dot visibility is left unchanged, and positions at or past this count are ignored.
        /// </summary>
        private const int MaximumIndicatorItemsNumber = 18;
        private const int DefaultHeight = 20;
        private const int DefaultWidth = 20;
        private const int DefaultPaddingUniformSize = 5;
        private const int DefaultMarginUniformSize = 10;
        /// <summary>
        /// Index of the dot that currently shows the selected image. It starts at 0 because dot 0
        /// is created with the selected image.
        /// </summary>
        private int _lastPosition;
        private int _newPosition;
        private readonly ImageSource _primaryImageSource;
        private readonly ImageSource _secondaryImageSource;

        public ICommand TappedCommand { get; set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof (IEnumerable), typeof (CarouselIndicatorControl), null, BindingMode.Default, propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((CarouselIndicatorControl) bindable).ItemsSource = (IEnumerable) newValue;
                ((CarouselIndicatorControl) bindable).InvalidateItems();
            });

        /// <summary>
        /// Two-way, so a tap that sets Position also updates the bound source. Each new value is
        /// stored in _newPosition before InvalidatePosition compares it with _lastPosition.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create("Position", typeof (int), typeof (CarouselIndicatorControl), 0, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((CarouselIndicatorControl) bindable)._newPosition = (int) newValue;
                ((CarouselIndicatorControl) bindable).InvalidatePosition();
            });

        public CarouselIndicatorControl()
        {
            Orientation = StackOrientation.Horizontal;
            HeightRequest = DefaultHeight;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.End;
            Padding = new Thickness(DefaultPaddingUniformSize);
            Margin = new Thickness(DefaultMarginUniformSize);
            _primaryImageSource = ImageSource.FromResource("BRIRIBEX.WEEDastic.Images.Circle_Unselected_Icon.png");
            _secondaryImageSource = ImageSource.FromResource("BRIRIBEX.WEEDastic.Images.Circle_Selected_Icon.png");
            // This must be created before InitLayout runs, because each tap recognizer captures
            // this command instance when it is built. The tapped dot's index arrives as the
            // command parameter.
            TappedCommand = new Command<int>(position => Position = position);
            InitLayout();
        }

        private void InitLayout()
        {
            Children.Clear();
            for (var i = 0; i < MaximumIndicatorItemsNumber; i++)
            {
                var tapGestureRecognizer = new TapGestureRecognizer
                                           {
                                               NumberOfTapsRequired = 1,
                                               Command = TappedCommand,
                                               CommandParameter = i
                                           };

                // The image type chosen here must match the casts in InvalidateImage and
                // InvalidateCachedImage, which use the same platform test.
                if (Device.OS == TargetPlatform.iOS)
                {
                    Children.Add(CreateCachedImage(i, tapGestureRecognizer));
                }
                else
                {
                    Children.Add(CreateImage(i, tapGestureRecognizer));
                }
            }
        }

        private Image CreateImage(int itemIndex, TapGestureRecognizer tapGestureRecognizer)
        {
            var image = new Image
                        {
                            Source = itemIndex == 0 ? _secondaryImageSource : _primaryImageSource,
                            HeightRequest = DefaultHeight,
                            WidthRequest = DefaultWidth,
                            IsVisible = false
                        };

            image.GestureRecognizers.Add(tapGestureRecognizer);
            return image;
        }

        private CachedImage CreateCachedImage(int itemIndex, TapGestureRecognizer tapGestureRecognizer)
        {
            var image = new CachedImage
                        {
                            Source = itemIndex == 0 ? _secondaryImageSource : _primaryImageSource,
                            HeightRequest = DefaultHeight,
                            WidthRequest = DefaultWidth,
                            IsVisible = false
                        };

            image.GestureRecognizers.Add(tapGestureRecognizer);
            return image;
        }

        private void InvalidatePosition()
        {
            // Positions beyond the pool, such as 18 or more, are dropped without updating
            // _lastPosition.
            if (Children.Count() <= _newPosition)
                return;

            if (_newPosition == _lastPosition)
                return;

            if (Device.OS == TargetPlatform.iOS)
            {
                InvalidateCachedImage(_lastPosition, _primaryImageSource);
                InvalidateCachedImage(_newPosition, _secondaryImageSource);
            }
            else
            {
                InvalidateImage(_lastPosition, _primaryImageSource);
                InvalidateImage(_newPosition, _secondaryImageSource);
            }

            _lastPosition = _newPosition;
        }

        private void InvalidateImage(int position, ImageSource imageSource)
        {
            var image = (Image) Children[position];
            // The fades are started but not awaited, so the source is swapped at once while both
            // animations run.
            image.FadeTo(0, 250);
            image.Source = imageSource; 
            image.FadeTo(1, 250);
        }

        private void InvalidateCachedImage(int position, ImageSource imageSource)
        {
            var itemsCount = ItemsSource.Count();

            // With 3 items, a request for position 5 returns here, so that dot keeps its previous
            // image.
            if (itemsCount == 0 || itemsCount <= position || Children.Count <= position)
                return;

            var image = (CachedImage)Children[position];

            image.FadeTo(0, 250);
            image.Source = imageSource;
            image.FadeTo(1, 250);
        }

        private void InvalidateItems()
        {
            var itemsCount = ItemsSource.Count();
            // Empty sources and sources of more than 18 items return early and keep whichever dots
            // were visible before; at first, all dots are hidden.
            if (itemsCount == 0 || itemsCount > MaximumIndicatorItemsNumber)
                return;

            for (var i = 0; i < Children.Count; i++)
            {
                // With 4 items, dots 0 to 3 are shown and dots 4 to 17 are hidden.
                Children[i].IsVisible = i < itemsCount;
            }
        }
    }
}
