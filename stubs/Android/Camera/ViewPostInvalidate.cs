// Stand-in for Android.Views.View.PostInvalidate (Android API): asks for a redraw from any thread; the redraw
// (Invalidate) runs on the main looper.
using Stubs.Android;

namespace Android.Views
{
    public static class ViewPostInvalidate
    {
        public static void PostInvalidate(this View view) => MainLooper.Instance.Post(view.Invalidate);
    }
}
