// Stand-in for Android.Text, Android.Text.Style and Android.Text.Method: spannable text with click and color spans.
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Java.Lang;

namespace Android.Text
{
    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public interface ISpanned : ICharSequence
    {
        IEnumerable<Java.Lang.Object> GetSpans(int start, int end);
    }

    public class SpannableString : Java.Lang.Object, ISpanned
    {
        private readonly string _text;
        private readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> _spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableString(string text)
        {
            _text = text ?? "";
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > _text.Length || start > end)
                throw new System.IndexOutOfRangeException("setSpan (" + start + " ... " + end + ") ends beyond length " + _text.Length);
            _spans.Add((what, start, end, flags));
        }

        /// <summary>
        /// Every kind of span comes back here, while Android's GetSpans also filters by the
        /// requested type.
        /// </summary>
        public IEnumerable<Java.Lang.Object> GetSpans(int start, int end) =>
            _spans.Where(s => s.Start < end && s.End > start || s.Start == start).Select(s => s.What);

        public override string ToString() => _text;
    }

    public class TextPaint : Paint
    {
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
    }

    /// <summary>The host shows no colors, so the color is not kept.</summary>
    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color)
        {
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    /// <summary>Makes a TextView pass taps to its ClickableSpans.</summary>
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }
}
