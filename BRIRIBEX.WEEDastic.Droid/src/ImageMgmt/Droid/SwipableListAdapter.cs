/*
 * Binds an observable collection of captured-photo view models to Android list rows. Any change to
 * the collection redraws the list. Each row built by GetView shows the item's thumbnail, name and
 * state, and wires its delete and send buttons to the settable callbacks, which receive the row's
 * view model.
 */
using System;
using System.Collections.ObjectModel;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;
using BRIRIBEX.WEEDastic.IoC;
using BRIRIBEX.WEEDastic.LocalizationMgmt;

namespace BRIRIBEX.WEEDastic.ImageMgmt.Droid
{
    /// <summary>
    /// Rows of the swipeable photo list: the front view shows thumbnail, weed name and state; the
    /// back view, shown when a row is swiped open, holds the delete and send buttons.
    /// </summary>
    public class SwipableListAdapter : BaseAdapter<CapturedImageViewModel>
    {
        private readonly Activity _activity;
        private readonly ObservableCollection<CapturedImageViewModel> _items;
        /// <summary>
        /// This may resolve to null, in which case Translate shows the keys themselves.
        /// </summary>
        private readonly ILocalizationManager _localizationManager = IoCUtil.TryResolve<ILocalizationManager>();

        public SwipableListAdapter(Activity activity, ObservableCollection<CapturedImageViewModel> items)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            _items = items ?? new ObservableCollection<CapturedImageViewModel>();
            // Refreshes the list whenever items are added, removed or replaced, so the collection
            // drives the display.
            _items.CollectionChanged += (sender, e) => NotifyDataSetChanged();
        }

        public Action<object> OnElementDeleteClicked { get; set; }

        public Action<object> OnElementResendClicked { get; set; }

        public override CapturedImageViewModel this[int position] => _items[position];

        public override int Count => _items.Count;

        /// <summary>
        /// Ids are positions, so an item's id shifts when earlier items are removed.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];
            // A fresh row is inflated on every call and convertView is not reused, so each button
            // gets exactly one click handler.
            var view = _activity.LayoutInflater.Inflate(Resource.Layout.swipe_list_row, null);

            var thumbnail = view.FindViewById<ImageView>(Resource.Id.swipe_row_thumbnail);
            var raw = item.Image.ThumbnailRawData;
            // The thumbnail bytes are decoded on each call; without them a placeholder photo icon
            // is shown.
            if (raw != null)
                thumbnail.SetImageBitmap(BitmapFactory.DecodeByteArray(raw, 0, raw.Length));
            else
                thumbnail.SetImageResource(Resource.Drawable.ic_gallery_item_photo_vector);

            view.FindViewById<TextView>(Resource.Id.swipe_row_name).Text = item.PlantLocalName;
            var state = view.FindViewById<TextView>(Resource.Id.swipe_row_state);
            state.Text = item.OverlayInformation;
            state.Visibility = item.DisplayOverlayInformation ? ViewStates.Visible : ViewStates.Gone;
            var stateIcon = view.FindViewById<ImageView>(Resource.Id.swipe_row_state_icon);
            stateIcon.SetImageResource(StateIcon(item.Image.State));
            stateIcon.Visibility = item.ShowImageState ? ViewStates.Visible : ViewStates.Gone;

            var delete = view.FindViewById<Button>(Resource.Id.swipe_row_delete);
            delete.Text = Translate("Delete");
            // The captured item is passed rather than the position, so the callback gets this
            // row's view model even if positions shift later.
            delete.Click += (sender, e) => OnElementDeleteClicked?.Invoke(item);
            var send = view.FindViewById<Button>(Resource.Id.swipe_row_send);
            send.Text = Translate("Recognize");
            // Only a photo not yet answered by the server can be sent.
            send.Visibility = item.CanSynchronize ? ViewStates.Visible : ViewStates.Gone;
            send.Click += (sender, e) => OnElementResendClicked?.Invoke(item);
            return view;
        }

        /// <summary>
        /// A missing manager or a null translation leaves the key as the text.
        /// </summary>
        private string Translate(string key) => _localizationManager?.GetLocalizedString(key) ?? key;

        /// <summary>
        /// Any other state shows the plain photo icon, the same one used when a thumbnail is
        /// missing.
        /// </summary>
        private static int StateIcon(CapturedImageStates state)
        {
            switch (state)
            {
                case CapturedImageStates.Recognized:
                    return Resource.Drawable.ic_gallery_item_done_vector;
                case CapturedImageStates.Unrecognized:
                    return Resource.Drawable.ic_gallery_item_error_round;
                case CapturedImageStates.Transmitted:
                    return Resource.Drawable.ic_gallery_item_notready_round;
                default:
                    return Resource.Drawable.ic_gallery_item_photo_vector;
            }
        }
    }
}
