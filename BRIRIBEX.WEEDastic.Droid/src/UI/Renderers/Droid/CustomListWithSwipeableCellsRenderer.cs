/*
 * Shows a NativeListWithSwipeableCells as a native SwipeListView inflated from a layout resource.
 * Whenever the element is attached or its Items property changes, a new SwipableListAdapter is
 * built over the current items. Row taps and the adapter's delete and resend callbacks are passed
 * back to the list held in _currentList. A touch-down first closes any opened swipe rows. Disposal
 * sets a flag that stops later adapter rebuilds and unhooks both handlers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Activity = Android.App.Activity;
using Android.App;
using Android.Views;
using FortySevenDeg.SwipeListView;
using BRIRIBEX.WEEDastic.Droid;
using BRIRIBEX.WEEDastic.ImageMgmt.Droid;
using BRIRIBEX.WEEDastic.UI.Controls;
using BRIRIBEX.WEEDastic.UI.Renderers.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(NativeListWithSwipeableCells), typeof(CustomListWithSwipeableCellsRenderer))]
namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class CustomListWithSwipeableCellsRenderer : ViewRenderer<NativeListWithSwipeableCells, SwipeListView>
    {
        private SwipeListView _swipeListView;
        private NativeListWithSwipeableCells _currentList;
        private SwipableListAdapter _adapter;
        /// <summary>
        /// Set first in Dispose; InvalidateAdapter checks it so a late Items change can't touch a
        /// disposed list.
        /// </summary>
        private bool _wasDisposed;

        protected override void OnElementChanged(ElementChangedEventArgs<NativeListWithSwipeableCells> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                // Inflation needs an Activity context; with any other context the view is null and
                // no native control is set.
                Android.Views.View view = (Xamarin.Forms.Forms.Context as Activity)?.LayoutInflater.Inflate(Resource.Layout.listviewwithswipe, null);

                _swipeListView = view?.FindViewById<SwipeListView>(Resource.Id.example_swipe_lv_list);
                if (_swipeListView != null)
                {
                    // Android lets a view have only one parent, so the list is detached from the
                    // inflated layout before being handed to SetNativeControl.
                    _swipeListView.RemoveFromParent();
                    _swipeListView.FrontViewClicked += SwipeListView_FrontViewClicked;
                    SetNativeControl(_swipeListView);
                }
            }

            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= NewElement_PropertyChanged;
            }

            if (e.NewElement != null)
            {
                _currentList = e.NewElement;
                e.NewElement.PropertyChanged += NewElement_PropertyChanged;

                InvalidateAdapter();
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // On each touch-down, opened rows are closed before the event goes on; the base result
            // is always returned, so interception itself is unchanged.
            if (_swipeListView.Adapter is SwipableListAdapter && ev.Action == MotionEventActions.Down)
            {
                _swipeListView.CloseOpenedItems();
            }

            return base.OnInterceptTouchEvent(ev);
        }

        private void SwipeListView_FrontViewClicked(object sender, SwipeListViewClickedEventArgs e)
        {
            if (!(_swipeListView.Adapter is SwipableListAdapter adapter))
                return;

            // The clicked position indexes the adapter's items, and the item there is reported as
            // selected.
            ImageMgmt.UI.ViewModels.CapturedImageViewModel model = adapter[e.Position];
            _currentList.NotifyItemSelected(model);
        }

        private void NewElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals(nameof(NativeListWithSwipeableCells.Items)))
                return;

            if (!(sender is NativeListWithSwipeableCells newCurrList))
                return;
            // The sender replaces _currentList so later callbacks reach the list that raised the
            // change.
            _currentList = newCurrList;

            InvalidateAdapter();
        }

        private void InvalidateAdapter()
        {
            if (_wasDisposed || _swipeListView == null)
                return;

            try
            {
                // A new adapter is made on every rebuild; its delete and resend callbacks read
                // _currentList at the time they run, not when the adapter was built.
                var newAdapter = new SwipableListAdapter(Xamarin.Forms.Forms.Context as Activity, _currentList.Items)
                                 {
                                     OnElementDeleteClicked = NotifyItemDelete,
                                     OnElementResendClicked = NotifyItemSend
                                 };

                _swipeListView.Adapter = newAdapter;
            }
            catch (Exception ex)
            {
                // A failed rebuild is only traced and the renderer keeps running.
                Trace.TraceError(@"Cannot set new addapter for_swipeListView. Reason: {0}", ex);
            }
        }

        private void NotifyItemDelete(object itemToDelete)
        {
            _currentList.NotifyItemDelete(itemToDelete);
        }

        private void NotifyItemSend(object itemToSend)
        {
            _currentList.NotifyItemSend(itemToSend);
        }

        protected override void Dispose(bool disposing)
        {
            _wasDisposed = true;
            if (disposing)
            {
                // The element and the native list may outlive this renderer, so their handlers
                // are unhooked.
                if (Element != null)
                    Element.PropertyChanged -= NewElement_PropertyChanged;
                if (_swipeListView != null)
                    _swipeListView.FrontViewClicked -= SwipeListView_FrontViewClicked;
            }
            base.Dispose(disposing);
        }
    }
}
