/*
 * Renders a GalleryView as a horizontal RecyclerView of thumbnails with state icons, where the
 * first and last list entries show as blank spacers. A new ItemsSource makes the renderer unhook
 * the old items, hook the new ones, and build a fresh RecyclerView, adapter and scroll listener. A
 * new ActionCommand is only stored. When an item changes, its row is redrawn, and when it enters
 * the Process state the gallery scrolls to it using _allPixels, which the scroll listener keeps
 * current. A tap on a state icon goes from the holder through the adapter's ItemClick to
 * OnItemClick, which runs ActionCommand on that item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.UI.Controls;
using BRIRIBEX.WEEDastic.UI.Renderers.Droid;
using Java.Lang;
using MvvmCross.Core.ViewModels;
using RecyclerViewAnimators.Animators;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Math = Java.Lang.Math;
using Object = Java.Lang.Object;
using Color = Android.Graphics.Color;
using Trace = System.Diagnostics.Trace;

[assembly: ExportRenderer(typeof(GalleryView), typeof(GalleryViewRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class GalleryViewRenderer : ViewRenderer<GalleryView, RecyclerView>
    {
        /// <summary>
        /// The RecyclerView in use. It is replaced, not reused, on every ItemsSource change.
        /// </summary>
        private RecyclerView _gallery;
        private GalleryAdapter _adapter;
        /// <summary>
        /// Width of one real item in pixels, read from the exit_item_width dimension.
        /// </summary>
        private int _itemWidth;
        /// <summary>
        /// Tracked scroll offset. It starts at _itemWidth + _paddingItemWidth and moves by each
        /// scroll's dx, so a target offset minus this value gives the distance still to scroll.
        /// </summary>
        private int _allPixels;
        /// <summary>
        /// Width of each end spacer, a quarter of the screen width. For example, 1080 / 4 = 270
        /// pixels.
        /// </summary>
        private int _paddingItemWidth;

        protected override void OnElementChanged(ElementChangedEventArgs<GalleryView> e)
        {
            base.OnElementChanged(e);

            // The old element is unhooked first, so a replaced element no longer drives this
            // renderer.
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= this.ElementPropertyChanged;
            }

            // On detach nothing is set up, and the old element's handler stays removed.
            if (Element == null || e.NewElement == null)
            {
                return;
            }

            e.NewElement.PropertyChanged += this.ElementPropertyChanged;

            var metrics = this.Resources.DisplayMetrics;
            this._itemWidth = System.Convert.ToInt32(this.Resources.GetDimension(Resource.Dimension.exit_item_width));
            this._paddingItemWidth = metrics.WidthPixels / 4;
            // Example: with an item width of 200 and a 1080-pixel screen, the padding is 270 and
            // _allPixels starts at 470.
            this._allPixels = this._itemWidth + this._paddingItemWidth;

            // ItemsSource and ActionCommand may have been bound before the renderer was attached,
            // so their changes were never seen here.
            this.ActionCommand = e.NewElement.ActionCommand;
            if (e.NewElement.ItemsSource != null)
            {
                this.ElementPropertyChanged(e.NewElement, new PropertyChangedEventArgs("ItemsSource"));
            }
        }

        /// <summary>
        /// True while a delete tap is being handled. SetupBusy sets it, and the main-thread action
        /// in OnItemClick clears it.
        /// </summary>
        private bool IsBusy { get; set; }

        /// <summary>
        /// Claims the busy flag. It returns false if a tap is already being handled; otherwise it
        /// sets the flag and returns true.
        /// </summary>
        private bool SetupBusy()
        {
            if (this.IsBusy)
            {
                return false;
            }

            if (!this.IsBusy)
            {
                this.IsBusy = true;
            }

            return true;
        }

        /// <summary>
        /// Redraws a changed item. If the item is in the Process state, it scrolls so that item
        /// lines up at the spacer offset.
        /// </summary>
        private void GalleryItemPropertyChanged(object sender, PropertyChangedEventArgs arguments)
        {
            var item = (GalleryItem) sender;
            // Position stays 1 when the item is no longer in the list or its Position is -1. A
            // Process item then scrolls back to the first real item.
            var position = 1;
            if (item.Position != -1 && this._adapter.GalleryItems.Contains(item))
            {
                position = this._adapter.GalleryItems.IndexOf(item);

                this._adapter.NotifyItemChanged(position);
            }

            if (item.State == GalleryItem.GalleryItemState.Process)
            {
                //Select item
                var nextStepItemScroll = (float) position * this._itemWidth + this._paddingItemWidth;
                var finalScroll = nextStepItemScroll - this._allPixels;
                // Zero difference means the item is already in place, so no scroll starts.
                if (Math.Abs(finalScroll) > 0.001)
                {
                    //perform scroll right
                    this._gallery.SmoothScrollBy((int) finalScroll, 0);
                }
            }
        }

        /// <summary>
        /// position is the holder's AdapterPosition. A tap that arrives while an earlier one is
        /// still pending is traced and dropped.
        /// </summary>
        private void OnItemClick(object sender, int position)
        {
            // Handle item delete clicked
            Trace.TraceInformation("Item delete clicked");
            if (this.SetupBusy())
            {
                System.Diagnostics.Trace.TraceInformation("Item delete executing");
                // The lookup and command run later on the main thread, and the busy flag stays set
                // until that action ends.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Walks the collection counting entries to find the one at position. A
                    // position outside the list, such as -1, matches nothing and only clears the
                    // busy flag.
                    var index = 0;
                    foreach (var dataCollectionItem in this._adapter.GalleryItems)
                    {
                        if (index == position)
                        {
                            // With no command set, nothing is executed and no removal is
                            // signalled.
                            if (this.ActionCommand == null)
                            {
                                break;
                            }

                            //delete selected item
                            this.ActionCommand.Execute(dataCollectionItem);

                            // Tells the adapter the row at position is gone, which plays the
                            // slide-down remove animation when one was set in
                            // ElementPropertyChanged.
                            this._adapter.NotifyItemRemoved(position);

                            break;
                        }

                        index++;
                    }

                    this.IsBusy = false;
                });
            }

            System.Diagnostics.Trace.TraceInformation("Item delete clicked exit");
        }

        /// <summary>
        /// The command run with the tapped item. It is copied from the element at attach time and
        /// on each ActionCommand change.
        /// </summary>
        public MvxCommand<GalleryItem> ActionCommand { get; set; }

        /// <summary>
        /// Handles only ActionCommand and ItemsSource changes and ignores all other property names.
        /// OnElementChanged also calls it directly when an ItemsSource exists at attach time.
        /// </summary>
        private void ElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Element == null)
            {
                return;
            }

            if (e.PropertyName == "ActionCommand")
            {
                this.ActionCommand = this.Element.ActionCommand;
            }
            else if (e.PropertyName == "ItemsSource")
            {
                try
                {
                    // The previous list's items are unhooked first, so items that stay in the list
                    // across changes are notified once and removed items release the renderer.
                    if (this._adapter != null)
                    {
                        foreach (var item in this._adapter.GalleryItems)
                        {
                            item.PropertyChanged -= this.GalleryItemPropertyChanged;
                        }
                    }

                    foreach (var item in this.Element.ItemsSource)
                    {
                        item.PropertyChanged += this.GalleryItemPropertyChanged;
                    }

                    // A brand-new RecyclerView is built for each new ItemsSource and becomes the
                    // native control at the end.
                    this._gallery = new RecyclerView(Android.App.Application.Context);
                    // The new view starts unscrolled, so _allPixels restarts at the first real
                    // item's offset, as in OnElementChanged.
                    this._allPixels = this._itemWidth + this._paddingItemWidth;

                    var linearLayoutManager =
                        new LinearLayoutManager(this.Context, LinearLayoutManager.Horizontal, false)
                        {
                            Orientation = LinearLayoutManager.Horizontal
                        };
                    this._gallery.SetLayoutManager(linearLayoutManager);
                    // The gallery starts with no item animator. The slide-down animator is added
                    // only when StateChangeScroll is false.
                    this._gallery.SetItemAnimator(null);
                    this._gallery.HasFixedSize = true;
                    this._gallery.HorizontalScrollBarEnabled = true;
                    this._gallery.VerticalScrollBarEnabled = false;
                    this._gallery.SetPadding(0, 20, 0, 0);

                    // The listener holds this renderer so it can add each scroll's dx to
                    // _allPixels.
                    var scrollListener =
                        new GalleryViewScrollListener(this.Element, this._gallery, this);
                    this._gallery.AddOnScrollListener(scrollListener);

                    //recyclerview animation configuration
                    //animation on delete item
                    if (!this.Element.StateChangeScroll)
                    {
                        var itemAnimator = new SlideInDownAnimator(new OvershootInterpolator(1f));
                        this._gallery.SetItemAnimator(itemAnimator);
                        // Removal animation length in milliseconds.
                        this._gallery.GetItemAnimator().RemoveDuration = 1500;
                    }

                    // The adapter reads the element's own collection, not a copy, and OnItemClick
                    // and GalleryItemPropertyChanged look positions up in it.
                    this._adapter = new GalleryAdapter(this.Element.ItemsSource, this._paddingItemWidth);
                    this._adapter.ItemClick += this.OnItemClick;
                    this._gallery.SetAdapter(this._adapter);

                    if (!this.Element.StateChangeScroll)
                    {
                        // Example: 5 entries, item width 200 and padding 270 give 4 * 200 + 270 =
                        // 1070. Minus the fresh 470, that is a 600-pixel scroll toward the end.
                        var lastItemScroll = (float) (this._adapter.GalleryItems.Count - 1) * this._itemWidth +
                                             this._paddingItemWidth;
                        var finalScroll = lastItemScroll - this._allPixels;
                        if (Math.Abs(finalScroll) > 0.001)
                        {
                            //perform scroll right
                            this._gallery.SmoothScrollBy((int) finalScroll, 0);
                        }
                    }

                    // Reached only if nothing above threw.
                    this.SetNativeControl(this._gallery);
                }
                catch (System.Exception ex)
                {
                    // A failure during the rebuild is only traced. If it happens before
                    // SetNativeControl, the control set last time stays on screen.
                    Trace.TraceError($"App close metadata screen during updating page, {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Unhooks the element handler when disposing; the base renderer then does its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.Element != null)
            {
                this.Element.PropertyChanged -= this.ElementPropertyChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Keeps the renderer's _allPixels in step with the gallery's horizontal scrolling.
        /// </summary>
        public class GalleryViewScrollListener : RecyclerView.OnScrollListener
        {
            private readonly GalleryView _galleryView;
            private readonly RecyclerView _recyclerView;
            private readonly GalleryViewRenderer _renderer;

            public GalleryViewScrollListener(GalleryView galleryView, RecyclerView recyclerView,
                GalleryViewRenderer renderer)
            {
                this._galleryView = galleryView;
                this._recyclerView = recyclerView;
                this._renderer = renderer;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);
                // dx is positive when scrolling right, so _allPixels grows as the list moves
                // toward its end.
                this._renderer._allPixels += dx;
            }
        }
    }

    /// <summary>
    /// Feeds gallery entries to the RecyclerView. The first and last entries become fixed-width
    /// spacers, and every other entry inflates gallery_item with a state icon and thumbnail.
    /// </summary>
    public class GalleryAdapter : RecyclerView.Adapter
    {
        private ObservableCollection<GalleryItem> _galleryItems;
        private readonly int _paddingItemWidth;
        /// <summary>
        /// View types are spacer, normal item and deleted item. The last two share one layout but
        /// are kept as separate types.
        /// </summary>
        private static readonly int VIEW_TYPE_PADDING = 1;
        private static readonly int VIEW_TYPE_ITEM = 2;
        private static readonly int VIEW_TYPE_ITEM_DELETED = 3;

        /// <summary>
        /// A null collection reports zero rows.
        /// </summary>
        public override int ItemCount => this._galleryItems?.Count ?? 0;

        public ObservableCollection<GalleryItem> GalleryItems
        {
            get => this._galleryItems;
            set => this._galleryItems = value;
        }

        public new event EventHandler<int> ItemClick;

        private void OnClick(int position)
        {
            // Raised with the tapped holder's adapter position.
            this.ItemClick?.Invoke(this, position);
        }

        public override int GetItemViewType(int position)
        {
            // With one entry, position 0 is both first and last and is a spacer. With two entries,
            // both are spacers.
            if (position == 0 || position == this._galleryItems.Count - 1)
            {
                return VIEW_TYPE_PADDING;
            }
            else if (this._galleryItems[position].State == GalleryItem.GalleryItemState.Deleted)
            {
                return VIEW_TYPE_ITEM_DELETED;
            }

            return VIEW_TYPE_ITEM;
        }

        public GalleryAdapter(ObservableCollection<GalleryItem> galleryItems, int paddingItemWidth)
        {
            this._galleryItems = galleryItems;
            this._paddingItemWidth = paddingItemWidth;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == VIEW_TYPE_ITEM || viewType == VIEW_TYPE_ITEM_DELETED)
            {
                return new GalleryViewHolder(
                    LayoutInflater.From(parent.Context).Inflate(Resource.Layout.gallery_item, parent, false),
                    this.OnClick);
            }

            // A spacer is a bare frame as wide as _paddingItemWidth with no icons, so its holder
            // gets no click handler.
            return new GalleryViewHolder(new CustomFrameLayoutView(parent.Context, this._paddingItemWidth),
                this.OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var itemHolder = holder as GalleryViewHolder;
            // The entry is read for every position, spacers included, though only item rows use
            // it.
            var galleryItem = this._galleryItems[position];

            if (itemHolder == null)
            {
                return;
            }

            if (this.GetItemViewType(position) == VIEW_TYPE_ITEM ||
                this.GetItemViewType(position) == VIEW_TYPE_ITEM_DELETED)
            {
                itemHolder.StateImage.SetImageResource(this.FindIcon(galleryItem.State));

                if (galleryItem.Image.ThumbnailRawData != null)
                {
                    // The thumbnail bytes are decoded into a new bitmap on every bind.
                    itemHolder.PictureImage.SetImageBitmap(
                        BitmapFactory.DecodeByteArray(galleryItem.Image.ThumbnailRawData, 0,
                            galleryItem.Image.ThumbnailRawData.Length));
                }

                else
                {
                    // With no thumbnail the picture view shows the photo placeholder instead of
                    // whatever a recycled holder showed before.
                    itemHolder.PictureImage.SetImageResource(Resource.Drawable.ic_gallery_item_photo_vector);
                }
            }
        }

        private int FindIcon(GalleryItem.GalleryItemState state)
        {
            switch (state)
            {
                case GalleryItem.GalleryItemState.Queue:
                    // A queued item shows the not-ready icon. Deleted and any unlisted state fall
                    // through to the photo icon.
                    return Resource.Drawable.ic_gallery_item_notready_round;
                case GalleryItem.GalleryItemState.Error:
                    return Resource.Drawable.ic_gallery_item_error_round;
                case GalleryItem.GalleryItemState.Done:
                    return Resource.Drawable.ic_gallery_item_done_vector;
                case GalleryItem.GalleryItemState.Process:
                    return Resource.Drawable.ic_gallery_item_selected_vector;
                case GalleryItem.GalleryItemState.Action:
                    return Resource.Drawable.ic_gallery_item_photo_vector;
                default:
                    return Resource.Drawable.ic_gallery_item_photo_vector;
            }
        }

        /// <summary>
        /// Spacer view, sized to the padding width and wrapping its content vertically.
        /// </summary>
        public class CustomFrameLayoutView : FrameLayout
        {
            public CustomFrameLayoutView(Context context, int paddingItemWidth)
                : base(context)
            {
                this.LayoutParameters = new LayoutParams(paddingItemWidth, LayoutParams.WrapContent);
            }
        }
    }

    public class GalleryViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        public ImageView StateImage { get; }
        public ImageView PictureImage { get; }

        /// <summary>
        /// Looks up both image views in itemView. For a spacer frame, both lookups come back null.
        /// </summary>
        public GalleryViewHolder(Android.Views.View itemView, Action<int> listener)
            : base(itemView)
        {
            this.PictureImage = itemView.FindViewById<ImageView>(Resource.Id.icon_thumbnail);
            this.StateImage = itemView.FindViewById<ImageView>(Resource.Id.icon_state);
            if (this.StateImage != null)
            {
                // AdapterPosition is read at tap time, not bind time, so the index reflects rows
                // that moved since binding.
                this.StateImage.Click += (sender, e) => listener(this.AdapterPosition);
            }
        }
    }
}
