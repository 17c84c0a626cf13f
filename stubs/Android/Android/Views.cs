// Stand-in for Android.Views and Android.Views.Animations: the view tree (bounds, visibility, clicks, children),
// layout parameters, the global layout observer, input events, LayoutInflater.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Stubs.Android;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Center = 17
    }

    public enum Keycode
    {
        Back = 4,
        VolumeUp = 24,
        VolumeDown = 25
    }

    /// <summary>A key press handed to OnKeyDown beside its key code; the app reads nothing else of it.</summary>
    public class KeyEvent : Java.Lang.Object
    {
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float _x, _y;

        private MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; }

        public float GetX() => _x;

        public float GetY() => _y;

        /// <summary>
        /// The down time, event time and meta state are ignored in this stub, while Android's
        /// obtain keeps them on the event.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent(action, x, y);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IViewParent
    {
    }

    /// <summary>One observer for the whole window: a Layout of any view that changes bounds dispatches it (posted, coalesced).</summary>
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        internal static readonly ViewTreeObserver Window = new ViewTreeObserver();
        private readonly List<IOnGlobalLayoutListener> _listeners = new List<IOnGlobalLayoutListener>();
        private bool _posted;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            lock (_listeners)
                _listeners.Add(listener);
        }

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            lock (_listeners)
                _listeners.Remove(listener);
        }

        internal void LayoutChanged()
        {
            if (_posted)
                return;
            _posted = true;
            MainLooper.Instance.Post(() =>
            {
                _posted = false;
                IOnGlobalLayoutListener[] listeners;
                lock (_listeners)
                    listeners = _listeners.ToArray();
                foreach (var listener in listeners)
                    listener.OnGlobalLayout();
            });
        }

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }
    }

    public class View : Java.Lang.Object
    {
        private ViewStates _visibility;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int Id { get; set; } = -1;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public string ContentDescription { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Focusable { get; set; } = true;

        public bool HorizontalScrollBarEnabled { get; set; } = true;

        public bool VerticalScrollBarEnabled { get; set; } = true;

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value)
                    return;
                _visibility = value;
                OnVisibilityChanged(this, value);
            }
        }

        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.Instance;

        public ViewTreeObserver ViewTreeObserver => ViewTreeObserver.Window;

        public event EventHandler Click;

        public bool HasOnClickListeners => Click != null;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>Nothing is drawn here, so the background is not kept.</summary>
        public void SetBackground(Drawable background)
        {
        }

        /// <summary>
        /// Empty in this stub; Android sets a color drawable as the view's background.
        /// </summary>
        public void SetBackgroundColor(Color color)
        {
        }

        /// <summary>A tap: raises Click when enabled; true when a handler ran.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled || Click == null)
                return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public void Layout(int l, int t, int r, int b)
        {
            if (l == Left && t == Top && r == Right && b == Bottom)
                return;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(true, l, t, r, b);
            ViewTreeObserver.LayoutChanged();
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// Empty in this stub, unlike Android, which schedules the view to be drawn again.
        /// </summary>
        public void Invalidate()
        {
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public IReadOnlyList<View> Children => _children.ToList();

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child) => AddView(child, -1);

        public void AddView(View child, int index)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
        }

        /// <summary>
        /// The width and height are ignored in this stub, while Android gives the child layout
        /// parameters of that size.
        /// </summary>
        public void AddView(View child, int width, int height) => AddView(child);

        public void RemoveView(View child)
        {
            if (_children.Remove(child))
                child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in _children)
                child.Parent = null;
            _children.Clear();
        }

        public override View FindViewById(int id) =>
            base.FindViewById(id) ?? _children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>Views are laid out by their renderers here, so the sizes asked for are not kept.</summary>
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
            }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        /// <summary>Builds the views of a layout of the app's resources; throws Resources.NotFoundException when absent.</summary>
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) =>
            AppResources.Inflate(resource, _context, root, attachToRoot);
    }
}

namespace Android.Views.Animations
{
    /// <summary>No animation is played here, so no interpolation is asked for.</summary>
    public interface IInterpolator
    {
    }

    public class OvershootInterpolator : Java.Lang.Object, IInterpolator
    {
        public OvershootInterpolator(float tension)
        {
        }
    }
}
