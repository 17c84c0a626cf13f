// Stand-in for Android.Widget: TextView, Button, ImageView, the layouts, ListView and adapters.
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        private ICharSequence _formatted;
        private string _text = "";

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                _formatted = null;
            }
        }

        /// <summary>Styled text (e.g. a SpannableString); Text becomes its plain characters.</summary>
        public ICharSequence TextFormatted
        {
            get => _formatted;
            set
            {
                _text = value?.ToString() ?? "";
                _formatted = value;
            }
        }

        public TextPaint Paint { get; } = new TextPaint();

        public float TextSize
        {
            get => Paint.TextSize;
            set => Paint.TextSize = value;
        }

        public Typeface Typeface { get; set; }

        public GravityFlags Gravity { get; set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        public IMovementMethod MovementMethod { get; set; }

        public int CompoundDrawablePadding { get; set; }

        /// <summary>Left, top, right, bottom.</summary>
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        /// <summary>The host shows no colors, so the color is not kept.</summary>
        public void SetTextColor(Color color)
        {
        }

        /// <summary>
        /// Only the maximum is set in this stub; Android's setLines makes the view exactly that
        /// many lines tall.
        /// </summary>
        public void SetLines(int lines) => MaxLines = lines;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        /// <summary>
        /// False leaves MaxLines as it was in this stub, while Android turns the text back into
        /// multi-line text.
        /// </summary>
        public void SetSingleLine(bool singleLine)
        {
            if (singleLine)
                MaxLines = 1;
        }

        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            CompoundDrawables = new[] { left, top, right, bottom };

        /// <summary>With a LinkMovementMethod, a tap on the text runs its first ClickableSpan.</summary>
        public override bool PerformClick()
        {
            if (Enabled && MovementMethod is LinkMovementMethod && _formatted is ISpanned spanned)
            {
                var span = spanned.GetSpans(0, _text.Length).OfType<ClickableSpan>().FirstOrDefault();
                if (span != null)
                {
                    span.OnClick(this);
                    return true;
                }
            }

            return base.PerformClick();
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        /// <summary>The drawable resource id last set, 0 if none.</summary>
        public int ImageResource { get; private set; }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            var name = Stubs.Android.AppResources.NameOf(resId);
            var bytes = name == null ? null : Stubs.Android.AppResources.ReadDrawable(name);
            var bitmap = bytes == null ? null : BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            Drawable = bitmap == null ? null : new BitmapDrawable(bitmap);
        }

        public void SetImageBitmap(Bitmap bitmap)
        {
            ImageResource = 0;
            Drawable = bitmap == null ? null : new BitmapDrawable(bitmap);
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action DataSetChanged;

        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    /// <summary>Its children are the adapter's row views, made again whenever the data set changes.</summary>
    public class ListView : ViewGroup
    {
        private IListAdapter _adapter;

        public ListView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old)
                    old.DataSetChanged -= Refresh;
                _adapter = value;
                if (_adapter is BaseAdapter current)
                    current.DataSetChanged += Refresh;
                Refresh();
            }
        }

        /// <summary>A tap on row position; the app sets no item click listener, so none runs.</summary>
        public virtual bool PerformItemClick(View view, int position, long id) => false;

        /// <summary>
        /// Every row is built at once with a null convertView in this stub, while Android builds
        /// only the rows on screen and reuses scrolled-off views.
        /// </summary>
        private void Refresh()
        {
            RemoveAllViews();
            if (_adapter == null)
                return;
            for (var i = 0; i < _adapter.Count; i++)
            {
                var row = _adapter.GetView(i, null, this);
                if (row != null)
                {
                    row.Parent = null;
                    AddView(row);
                }
            }
        }
    }
}
