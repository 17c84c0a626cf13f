// Stand-in for RecyclerViewAnimators (Xamarin binding): the slide-in-down item animator (timing only; no frames are drawn).
using Android.Support.V7.Widget;
using Android.Views.Animations;

namespace RecyclerViewAnimators.Animators
{
    public class SlideInDownAnimator : RecyclerView.ItemAnimator
    {
        public SlideInDownAnimator()
        {
        }

        public SlideInDownAnimator(IInterpolator interpolator)
        {
            Interpolator = interpolator;
        }

        public IInterpolator Interpolator { get; }
    }
}
