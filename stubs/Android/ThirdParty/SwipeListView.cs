// Stand-in for FortySevenDeg SwipeListView (Xamarin binding): a ListView whose rows can be swiped open; a tap on a
// row's front view raises FrontViewClicked; a row swiped open shows its back view (the row's actions).
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace FortySevenDeg.SwipeListView
{
    public class SwipeListViewClickedEventArgs : EventArgs
    {
        public SwipeListViewClickedEventArgs(int position)
        {
            Position = position;
        }

        public int Position { get; }
    }

    public class SwipeListView : ListView
    {
        public SwipeListView(Context context) : base(context)
        {
        }

        public event EventHandler<SwipeListViewClickedEventArgs> FrontViewClicked;

        /// <summary>Position of the row swiped open, -1 if none.</summary>
        public int OpenedItem { get; private set; } = -1;

        public void OpenAnimate(int position) => OpenedItem = position;

        public void CloseOpenedItems() => OpenedItem = -1;

        /// <summary>A new adapter starts with every row closed.</summary>
        public new IListAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                CloseOpenedItems();
                base.Adapter = value;
            }
        }

        /// <summary>The part of a row shown when it is swiped open: the view with the library's default id swipelist_backview.</summary>
        public View BackViewOf(View row) => row?.FindViewById(Stubs.Android.AppResources.IdOf("id", "swipelist_backview"));

        /// <summary>A tap on a row's front view.</summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (OpenedItem >= 0)
            {
                CloseOpenedItems();
                return true;
            }

            FrontViewClicked?.Invoke(this, new SwipeListViewClickedEventArgs(position));
            return base.PerformItemClick(view, position, id) || FrontViewClicked != null;
        }
    }
}
