// Stand-in for the Android Support libraries: v7 RecyclerView, LinearLayoutManager, Toolbar, AppCompatActivity;
// v4 ContextCompat and Pair (the app imports their namespaces and calls nothing of them).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Stubs.Android;

namespace Android.Support.V7.Widget
{
    /// <summary>Its children are the adapter's item views (one holder per position), rebuilt when the adapter notifies.</summary>
    public class RecyclerView : ViewGroup
    {
        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private Adapter _adapter;
        private ItemAnimator _itemAnimator;

        public RecyclerView(Context context) : base(context)
        {
        }

        public bool HasFixedSize { get; set; }

        /// <summary>The items are laid out by the host, so the layout manager is not kept.</summary>
        public void SetLayoutManager(LayoutManager layout)
        {
        }

        public void SetItemAnimator(ItemAnimator animator) => _itemAnimator = animator;

        public ItemAnimator GetItemAnimator() => _itemAnimator;

        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
                _adapter.Owner = null;
            _adapter = adapter;
            if (adapter != null)
                adapter.Owner = this;
            Rebuild();
        }

        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);

        /// <summary>Scrolls at once; the listeners hear of it on the MainLooper, as after a frame.</summary>
        public void SmoothScrollBy(int dx, int dy)
        {
            // Listeners get one OnScrolled with the whole distance, then state 0 (idle), whereas
            // Android's RecyclerView scrolls over several frames and reports settling before idle.
            MainLooper.Instance.Post(() =>
            {
                foreach (var listener in _scrollListeners.ToList())
                    listener.OnScrolled(this, dx, dy);
                foreach (var listener in _scrollListeners.ToList())
                    listener.OnScrollStateChanged(this, 0);
            });
        }

        internal void Rebuild()
        {
            RemoveAllViews();
            _holders.Clear();
            if (_adapter == null)
                return;
            // Every item gets its own holder and view at once, with no recycling, and
            // NotifyItemRemoved rebuilds them all. Android's RecyclerView makes views only for
            // visible items and reuses them.
            for (var position = 0; position < _adapter.ItemCount; position++)
            {
                var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(position));
                holder.AdapterPosition = position;
                _adapter.OnBindViewHolder(holder, position);
                _holders.Add(holder);
                holder.ItemView.Parent = null;
                AddView(holder.ItemView);
            }
        }

        internal void Rebind(int position)
        {
            if (_holders.Count == _adapter.ItemCount && position >= 0 && position < _holders.Count)
                _adapter.OnBindViewHolder(_holders[position], position);
            else
                Rebuild();
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner { get; set; }

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyItemChanged(int position) => Owner?.Rebind(position);

            public void NotifyItemRemoved(int position) => Owner?.Rebuild();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            }

            public View ItemView { get; }

            /// <summary>-1 (NO_POSITION) until bound.</summary>
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
            public long RemoveDuration { get; set; } = 120;
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; set; }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        /// <summary>The host shows no action bar, so the toolbar is not kept.</summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
    }
}

namespace Android.Support.V4.Util
{
    public class Pair : Java.Lang.Object
    {
    }
}
