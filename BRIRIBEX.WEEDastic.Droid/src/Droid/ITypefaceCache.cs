/*
 * Defines a cache of Android Typeface objects that are stored, removed and retrieved by string
 * key.
 */
using Android.Graphics;

namespace BRIRIBEX.WEEDastic.Droid
{
    public interface ITypefaceCache
    {
        void StoreTypeface(string key, Typeface typeface);
        void RemoveTypeface(string key);
        Typeface RetrieveTypeface(string key);
    }
}
