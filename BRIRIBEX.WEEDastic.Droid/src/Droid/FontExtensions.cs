using Android.Content;
using Android.Graphics;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Droid
{
    public static class FontExtensions
    {
        /// <summary>
        /// The Android typeface of a Forms font (family and bold/italic), taken from
        /// <see cref="TypefaceCache.SharedCache"/> once it has been made.
        /// </summary>
        public static Typeface ToExtendedTypeface(this Font font, Context context)
        {
            var style = TypefaceStyle.Normal;
            if ((font.FontAttributes & FontAttributes.Bold) != 0)
            {
                style |= TypefaceStyle.Bold;
            }

            if ((font.FontAttributes & FontAttributes.Italic) != 0)
            {
                style |= TypefaceStyle.Italic;
            }

            var key = font.FontFamily + "-" + style;
            var typeface = TypefaceCache.SharedCache.RetrieveTypeface(key);
            if (typeface == null)
            {
                typeface = Typeface.Create(font.FontFamily, style);
                TypefaceCache.SharedCache.StoreTypeface(key, typeface);
            }

            return typeface;
        }
    }
}
