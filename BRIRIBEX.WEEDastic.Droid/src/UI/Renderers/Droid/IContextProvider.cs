/*
 * Declares a provider that exposes an Android Context to its callers.
 */
using Android.Content;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public interface IContextProvider
    {
        Context Context { get; }
    }
}
