/*
 * Shows GalleryItems as a horizontally scrolling row of square frames, each holding a thumbnail
 * with a tappable state icon at its top-right corner. Binding an ObservableCollection subscribes
 * the control to the collection and to each item's PropertyChanged. Additions and other changes
 * rebuild every frame, a removal drops one frame behind a fade, and a State change swaps only that
 * frame's icon. Each rebuild places an empty spacer at both ends, so the frame for data index i is
 * child i + 1 of the stack layout. After a rebuild or removal the control scrolls to an item, and
 * IsBusy, set by SetupBusy and cleared when a scroll finishes, keeps those scrolls from
 * overlapping.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Imaging;
using FFImageLoading.Forms;
using MvvmCross.Core.ViewModels;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class GalleryControl : ContentView
    {
        /// <summary>
        /// Holds the row: leading spacer, one frame per item in collection order, then trailing
        /// spacer; every index into it counts the leading spacer.
        /// </summary>
        private readonly StackLayout _stackLayout;
        /// <summary>
        /// Scrolls _stackLayout horizontally; every scroll and fade call goes through it.
        /// </summary>
        private readonly GalleryScrollView _scrollView;

        /// <summary>
        /// Set by SetupBusy and cleared only in a scroll's continuation, so while one scroll is
        /// pending, no rebuild, removal or state change starts another.
        /// </summary>
        private bool IsBusy { get; set; }

        /// <summary>
        /// Spacers per end; adding it turns a collection index into a child index, e.g. item 0 is
        /// child 1.
        /// </summary>
        private const int LayoutInvisibleItemPerSide = 1;
        /// <summary>
        /// Default edge of each square frame; the scroll methods also reuse it as a 200 ms wait
        /// before scrolling.
        /// </summary>
        private const int DefaultFrameSize = 200;
        /// <summary>
        /// Edge of the state icon, and the amount by which FrameSize exceeds ImageSize.
        /// </summary>
        private const int DefaultTipImageSize = 30;
        private const string DefaultIcon = "";

        private const bool DefaultStateChangeScroll = false;
        /// <summary>
        /// Thumbnail edge; starts at 170, which is DefaultFrameSize 200 minus the 30 icon size, and
        /// is recomputed only when FrameSize changes.
        /// </summary>
        private int ImageSize { get; set; } = 170;

        /// <summary>
        /// Offset of the thumbnail from the frame's top-left corner; with defaults the thumbnail
        /// spans 15 to 185 inside a 200 frame.
        /// </summary>
        private int FramePaddingSize { get; set; } = 15;

        /// <summary>
        /// Set from the item count on each rebuild; decides which child ScrollToLastItem and
        /// FindScrolledItemIndex target.
        /// </summary>
        private GalleryScrollMode ScrollMode { get; set; }

        /// <summary>
        /// Fallback command for state-icon taps when an item has no Command of its own; it is read
        /// when frames are built, so a new value reaches only frames built afterwards.
        /// </summary>
        public static readonly BindableProperty ActionCommandProperty = BindableProperty.Create(
            nameof(ActionCommand),
            typeof(MvxCommand<GalleryItem>),
            typeof(GalleryControl),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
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
        /// Moves the event subscriptions from the old collection and its items to the new one, then
        /// rebuilds every frame; without the unsubscribe, edits to an old collection or its items
        /// would still reach this control.
        /// </summary>
        public static readonly BindableProperty GalleryItemCollectionProperty = BindableProperty.Create(
            nameof(GalleryItemCollection),
            typeof(System.Collections.ObjectModel.ObservableCollection<GalleryItem>),
            typeof(GalleryControl),
            null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = bindable as GalleryControl;
                if (control == null)
                {
                    return;
                }
                var oldCollection = oldValue as System.Collections.ObjectModel.ObservableCollection<GalleryItem>;
                if (oldCollection != null)
                {
                    oldCollection.CollectionChanged -= control.GalleryItemCollectionCollectionChanged;
                    foreach (var item in oldCollection)
                    {
                        item.PropertyChanged -= control.GalleryItemPropertyChanged;
                    }
                }

                var newCollection = newValue as System.Collections.ObjectModel.ObservableCollection<GalleryItem>;
                if (newCollection != null)
                {
                    newCollection.CollectionChanged += control.GalleryItemCollectionCollectionChanged;
                    foreach (var item in newCollection)
                    {
                        item.PropertyChanged += control.GalleryItemPropertyChanged;
                    }
                }

                // Also runs for a null collection, which leaves only the two spacers.
                control.InvalidateCollection();
            });

        public System.Collections.ObjectModel.ObservableCollection<GalleryItem> GalleryItemCollection
        {
            get => (System.Collections.ObjectModel.ObservableCollection<GalleryItem>)GetValue(GalleryItemCollectionProperty);
            set => SetValue(GalleryItemCollectionProperty, value);
        }

        /// <summary>
        /// A new FrameSize also sets ImageSize to FrameSize minus 30, e.g. 240 gives 210; frames
        /// already shown keep their size until the next rebuild, since nothing here calls
        /// InvalidateCollection.
        /// </summary>
        public static readonly BindableProperty FrameSizeProperty = BindableProperty.Create(
            nameof(FrameSize),
            typeof(int),
            typeof(GalleryControl), DefaultFrameSize,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
                if (control == null)
                {
                    return;
                }
                control.FrameSize = (int)newValue;
                control.ImageSize = control.FrameSize - DefaultTipImageSize;
            });

        public int FrameSize
        {
            get => (int)GetValue(FrameSizeProperty);
            set => SetValue(FrameSizeProperty, value);
        }

        /// <summary>
        /// The five icon properties are looked up through FindIcon when a frame is built or its
        /// item's State changes; changing an icon property does not refresh frames already shown.
        /// </summary>
        public static readonly BindableProperty ActionIconProperty = BindableProperty.Create(
            nameof(ActionIcon),
            typeof(string),
            typeof(GalleryControl),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
                if (control == null)
                {
                    return;
                }
                control.ActionIcon = (string)newValue;
            });

        public string ActionIcon
        {
            get => (string)GetValue(ActionIconProperty);
            set => SetValue(ActionIconProperty, value);
        }

        public static readonly BindableProperty QueueIconProperty = BindableProperty.Create(
            nameof(QueueIcon),
            typeof(string),
            typeof(GalleryControl),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
                if (control == null)
                {
                    return;
                }
                control.QueueIcon = (string)newValue;
            });

        public string QueueIcon
        {
            get => (string)GetValue(QueueIconProperty);
            set => SetValue(QueueIconProperty, value);
        }

        public static readonly BindableProperty DoneIconProperty = BindableProperty.Create(
            nameof(DoneIcon),
            typeof(string),
            typeof(GalleryControl),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
                if (control == null)
                {
                    return;
                }
                control.DoneIcon = (string)newValue;
            });

        public string DoneIcon
        {
            get => (string)GetValue(DoneIconProperty);
            set => SetValue(DoneIconProperty, value);
        }

        public static readonly BindableProperty ErrorIconProperty = BindableProperty.Create(
            nameof(ErrorIcon),
            typeof(string),
            typeof(GalleryControl),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
                if (control == null)
                {
                    return;
                }
                control.ErrorIcon = (string)newValue;
            });

        public string ErrorIcon
        {
            get => (string)GetValue(ErrorIconProperty);
            set => SetValue(ErrorIconProperty, value);
        }

        public static readonly BindableProperty ProcessIconProperty = BindableProperty.Create(
            nameof(ProcessIcon),
            typeof(string),
            typeof(GalleryControl),
            null,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
                if (control == null)
                {
                    return;
                }
                control.ProcessIcon = (string)newValue;
            });

        public string ProcessIcon
        {
            get => (string)GetValue(ProcessIconProperty);
            set => SetValue(ProcessIconProperty, value);
        }


        /// <summary>
        /// When false, a rebuild scrolls animated to the last item; when true, a rebuild jumps to
        /// the first item and an item entering Process is scrolled to the center.
        /// </summary>
        public static readonly BindableProperty StateChangeScrollProperty = BindableProperty.Create(
            nameof(StateChangeScroll),
            typeof(bool),
            typeof(GalleryControl),
            DefaultStateChangeScroll,
            propertyChanged: (bindable, value, newValue) =>
            {
                var control = bindable as GalleryControl;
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

        /// <summary>
        /// Test-and-set for IsBusy: returns true only to the caller that took the flag, and that
        /// caller then starts a scroll method whose continuation clears it; false means a scroll is
        /// pending and the caller skips its own.
        /// </summary>
        private bool SetupBusy()
        {
            if (IsBusy)
            {
                return false;
            }
            if (!IsBusy)
            {
                IsBusy = true;
            }
            return true;
        }

        /// <summary>
        /// Builds the view tree once: the scroll view wraps the horizontal stack, and later code
        /// only replaces the stack's children.
        /// </summary>
        public GalleryControl()
        {
            _stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            _scrollView = new GalleryScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = _stackLayout
            };
            Content = _scrollView;
        }


        /// <summary>
        /// Waits 200 ms, then animates the last real item to the center: with many items that is
        /// the child before the trailing spacer, e.g. 3 items give 5 children and child 3;
        /// otherwise child 1, the single item or, with none, the trailing spacer.
        /// </summary>
        private async void ScrollToLastItem()
        {
            await Task.Delay(DefaultFrameSize);
            var element = ScrollMode == GalleryScrollMode.ManyItems ? _stackLayout.Children[_stackLayout.Children.Count - 2] : _stackLayout.Children[1];
            // The continuation clears IsBusy whether the scroll completes or fails.
            await _scrollView.ScrollToAsync(element, ScrollToPosition.Center, true).ContinueWith(result =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// Waits 200 ms, then animates the item nearest the viewport center into the exact center;
        /// RemoveLayout uses it to settle the row after a frame disappears.
        /// </summary>
        private async void ScrollToCenterItem()
        {
            await Task.Delay(DefaultFrameSize);
            var index = FindScrolledItemIndex();
            var element = _stackLayout.Children[index];
            await _scrollView.ScrollToAsync(element, ScrollToPosition.Center, true).ContinueWith(result =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// Scrolls without animation to the given child index, which callers form as data index
        /// plus one.
        /// </summary>
        private async void ScrollToCenterItem(int itemIndex)
        {
            await Task.Delay(DefaultFrameSize);
            var element = _stackLayout.Children[itemIndex];
            await _scrollView.ScrollToAsync(element, ScrollToPosition.Center, animated: false).ContinueWith(result =>
            {
                IsBusy = false;
            });
        }


        /// <summary>
        /// Finds the index of child that is closest to the center of the viewport. 
        /// </summary>
        private int FindScrolledItemIndex()
        {
            // A single item is child 1 wherever the view is scrolled.
            if (ScrollMode == GalleryScrollMode.OneItem)
            {
                return 1;
            }

            // Viewport center in row coordinates, e.g. ScrollX 300 and width 400 give 500.
            double viewportCenter = _scrollView.ScrollX + (_scrollView.Width / 2d);
            var closestValue = 1;
            // Starting the best distance at a full viewport width means a child farther away than
            // that never wins, and child 1 is returned.
            double closestDistance = _scrollView.Width;
            // Visits children 1 to Count - 2 so spacers are never chosen; with zero items the loop
            // does not run and 1, the trailing spacer, is returned.
            for (int i = 1; i < _stackLayout.Children.Count - LayoutInvisibleItemPerSide; i++)
            {
                View child = _stackLayout.Children[i];
                // With center 500, children centered at 300 and 500 give distances 200 and 0, so
                // the second wins.
                double distance = Math.Abs(viewportCenter - child.Bounds.Center.X);
                if (distance < closestDistance)
                {
                    closestValue = i;
                    closestDistance = distance;
                }
            }

            return closestValue;
        }

        /// <summary>
        /// CollectionChanged fires on whatever thread changed the collection, so layout work is
        /// posted to the main thread.
        /// </summary>
        private void GalleryItemCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs arguments)
        {
            // Items that leave the collection no longer drive this control.
            foreach (GalleryItem item in arguments.OldItems ?? new GalleryItem[0])
            {
                item.PropertyChanged -= GalleryItemPropertyChanged;
            }
            // Removals are applied to the layout one child at a time; the removed item's child sits
            // one past its data index. Any other change subscribes the new items and rebuilds.
            if (arguments.Action != NotifyCollectionChangedAction.Remove)
            {
                // New items are subscribed only inside the posted callback, after the sender
                // check, so items of a collection unbound before it runs get no handler.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Nothing to do for a collection that was unbound meanwhile.
                    if (sender != GalleryItemCollection)
                    {
                        return;
                    }
                    foreach (GalleryItem item in arguments.NewItems ?? new GalleryItem[0])
                    {
                        item.PropertyChanged += GalleryItemPropertyChanged;
                    }
                    InvalidateCollection();
                });
                return;
            }
            // The removed item's frame is child OldStartingIndex + 1, e.g. removing item 2 removes
            // child 3; the row is not rebuilt.
            Device.BeginInvokeOnMainThread(async () => { await RemoveLayout(arguments.OldStartingIndex + LayoutInvisibleItemPerSide); });
        }

        private void GalleryItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs arguments)
        {
            // Only State changes matter; every other property is ignored.
            if (!arguments.PropertyName.Equals(nameof(GalleryItem.State)))
            {
                return;
            }
            InvalidateGalleryItemState((GalleryItem)sender);
        }

        /// <summary>
        /// Remove old and add new childs.
        /// </summary>
        private void InvalidateCollection()
        {
            // Discards every frame, so thumbnails and icons are recreated from the current items
            // and the current icon, size and command values.
            _stackLayout.Children.Clear();
            var itemCount = GalleryItemCollection?.Count ?? 0;
            switch (itemCount)
            {
                case 0:
                    ScrollMode = GalleryScrollMode.ZeroItems;
                    break;
                case 1:
                    ScrollMode = GalleryScrollMode.OneItem;
                    break;
                default:
                    ScrollMode = GalleryScrollMode.ManyItems;
                    break;
            }
            // Spacers pad each end by one frame width, giving the first and last items room to
            // move toward the center.
            _stackLayout.Children.Add(AddEmptyLayout());

            foreach (var galleryItem in GalleryItemCollection ?? new System.Collections.ObjectModel.ObservableCollection<GalleryItem>())
            {
                _stackLayout.Children.Add(PrepareLayoutItem(galleryItem));
            }

            _stackLayout.Children.Add(AddEmptyLayout());

            // At most one SetupBusy call here can succeed, since the branches test opposite
            // StateChangeScroll values; if a scroll is already pending, the rebuild skips
            // scrolling.
            if (!StateChangeScroll && SetupBusy())
            {
                ScrollToLastItem();
            }
            else if (StateChangeScroll && SetupBusy())
            {
                ScrollToCenterItem(LayoutInvisibleItemPerSide);
            }
        }

        /// <summary>
        /// Image in children method.
        /// </summary>
        /// <param name="indexOfChildren">Index of border children.</param>
        /// <returns>Image or null</returns>
        private Image FindImageInLayout(int indexOfChildren)
        {
            // Direct casts: the child must be an AbsoluteLayout whose second child is the state
            // icon, which holds because PrepareLayoutItem adds the thumbnail first and the icon
            // second.
            var layout = (AbsoluteLayout)_stackLayout.Children[indexOfChildren];
            if (layout == null)
            {
                return null;
            }
            return (Image)layout.Children[1];
        }


        /// <summary>
        /// Remove method.
        /// </summary>
        /// <param name="indexOfItem">Index of child that needs to be removed.</param>
        /// <returns>True or false result.</returns>
        private async Task<bool> RemoveLayout(int indexOfItem)
        {
            // An index past the end changes nothing and returns false.
            if (indexOfItem >= _stackLayout.Children.Count)
            {
                return false;
            }
            // The row is hidden at once, the child removed, and after 400 ms it fades back in over
            // 250 ms, so the reflow after removal happens while hidden.
            await _scrollView.FadeTo(0, 0);
            _stackLayout.Children.RemoveAt(indexOfItem);
            await Task.Delay(400);
            await _scrollView.FadeTo(1, 250);
            if (SetupBusy())
            {
                // Scrolls to whichever item is now nearest the center, unless another scroll holds
                // IsBusy.
                Device.BeginInvokeOnMainThread(ScrollToCenterItem);
            }
            return true;
        }

        /// <summary>
        /// Add invisible method.
        /// </summary>
        /// <returns>AbsoluteLayout.</returns>
        private AbsoluteLayout AddEmptyLayout()
        {
            // Same size as an item frame but with no children.
            return new AbsoluteLayout
            {
                WidthRequest = FrameSize,
                HeightRequest = FrameSize,
            };
        }


        /// <summary>
        /// Prepare layout for adding to view.
        /// </summary>
        /// <param name="galleryItem">GalleryItem param.</param>
        /// <returns>AbsoluteLayout.</returns>
        private AbsoluteLayout PrepareLayoutItem(GalleryItem galleryItem)
        {
            // Frame is FrameSize square; the thumbnail sits at (15, 15) with edge ImageSize and
            // the icon at (ImageSize, 0), so with defaults the 30-unit icon covers x 170 to 200
            // and y 0 to 30, overlapping the thumbnail's top-right corner.
            var layout = new AbsoluteLayout
            {
                WidthRequest = FrameSize,
                HeightRequest = FrameSize,
            };

            // Starts invisible and fades in only when the thumbnail's FinishCommand runs.
            var stateImage = new Image
            {
                HeightRequest = DefaultTipImageSize,
                WidthRequest = DefaultTipImageSize,
                Source = FindIcon(galleryItem.State),
                Opacity = 0,
                StyleId = "tipImage"
            };

            // A tap runs the item's own Command if set, else ActionCommand, with the item as
            // parameter; the choice is fixed when the frame is built.
            stateImage.GestureRecognizers.Add(item: new TapGestureRecognizer
            {
                Command = galleryItem.Command ?? ActionCommand,
                CommandParameter = galleryItem,
                NumberOfTapsRequired = 1
            });


            // Thumbnail decoded from the item's raw thumbnail data, filled and cropped to the
            // square and downsampled to its view size.
            var image = new FFImageLoading.Forms.CachedImage
            {
                HeightRequest = ImageSize,
                WidthRequest = ImageSize,
                Aspect = Aspect.AspectFill,
                Source = galleryItem.Image.ThumbnailRawData.ToImageSource(),
                DownsampleToViewSize = true,
                FinishCommand = new Command(async () =>
                {
                    // Waits 100 ms after loading, then fades the state icon in over 250 ms.
                    await Task.Delay(100);
                    await stateImage.FadeTo(1, 250);
                })
            };

            layout.Children.Add(image, new Rectangle(FramePaddingSize, FramePaddingSize, ImageSize, ImageSize), AbsoluteLayoutFlags.None);

            layout.Children.Add(stateImage, new Rectangle(ImageSize, 0, DefaultTipImageSize, DefaultTipImageSize), AbsoluteLayoutFlags.None);

            return layout;
        }

        /// <summary>
        /// Icon finder method.
        /// </summary>
        /// <param name="state">State of GalleryItem.</param>
        /// <returns>String of icon resources.</returns>
        private string FindIcon(GalleryItem.GalleryItemState state)
        {
            switch (state)
            {
                case GalleryItem.GalleryItemState.Action:
                    return ActionIcon;
                case GalleryItem.GalleryItemState.Done:
                    return DoneIcon;
                case GalleryItem.GalleryItemState.Error:
                    return ErrorIcon;
                case GalleryItem.GalleryItemState.Process:
                    return ProcessIcon;
                case GalleryItem.GalleryItemState.Queue:
                    return QueueIcon;
            }
            // Any state not listed above falls back to DefaultIcon.
            return DefaultIcon;
        }

        /// <summary>
        /// Swaps the icon in the item's frame and, when StateChangeScroll is on, jumps to an item
        /// that has entered Process.
        /// </summary>
        private void InvalidateGalleryItemState(GalleryItem galleryItem)
        {
            // An item no longer in the collection gives -1, which would map to the leading spacer.
            var dataIndex = GalleryItemCollection.IndexOf(galleryItem);
            if (dataIndex < 0)
            {
                return;
            }
            var itemImage = FindImageInLayout(dataIndex + LayoutInvisibleItemPerSide);
            if (itemImage == null)
            {
                return;
            }
            itemImage.Source = FindIcon(galleryItem.State);

            // Only the Process state scrolls, and only when no other scroll is pending.
            if (StateChangeScroll && galleryItem.State == GalleryItem.GalleryItemState.Process && SetupBusy())
            {
                ScrollToCenterItem(dataIndex + LayoutInvisibleItemPerSide);
            }
        }


        /// <summary>
        /// Chosen from the item count in InvalidateCollection: zero, one, or two and more.
        /// </summary>
        private enum GalleryScrollMode
        {
            ZeroItems,
            OneItem,
            ManyItems
        }
    }
}
