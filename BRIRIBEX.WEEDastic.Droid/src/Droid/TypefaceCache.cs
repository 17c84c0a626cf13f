/*
 * Maps string keys to Android typefaces in a dictionary held by one shared instance, unless
 * SharedCache is replaced.
 */
using System.Collections.Generic;
using Android.Graphics;

namespace BRIRIBEX.WEEDastic.Droid
{
    /// <summary>
    /// Keeps the typefaces in memory for the life of the process.
    /// </summary>
    public class TypefaceCache : ITypefaceCache
    {
        private readonly Dictionary<string, Typeface> _typefaces = new Dictionary<string, Typeface>();

        public static ITypefaceCache SharedCache { get; set; } = new TypefaceCache();

        public void StoreTypeface(string key, Typeface typeface)
        {
            // A repeated key overwrites the earlier typeface.
            _typefaces[key] = typeface;
        }

        public void RemoveTypeface(string key)
        {
            _typefaces.Remove(key);
        }

        public Typeface RetrieveTypeface(string key)
        {
            // A missing key yields null, which callers treat as a cache miss.
            return _typefaces.TryGetValue(key, out var typeface) ? typeface : null;
        }
    }
}
