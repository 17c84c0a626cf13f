// Stand-in for RecyclerViewAnimators (Xamarin binding): the slide-in-down item animator (no frames are drawn, so its
// interpolator is not kept).
using Android.Support.V7.Widget;
using Android.Views.Animations;

namespace RecyclerViewAnimators.Animators
{
    public class SlideInDownAnimator : RecyclerView.ItemAnimator
    {
        public SlideInDownAnimator(IInterpolator interpolator)
        {
        }
    }
}
