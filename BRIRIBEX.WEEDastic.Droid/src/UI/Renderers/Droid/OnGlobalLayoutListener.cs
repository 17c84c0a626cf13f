/*
 * Turns Android's global layout callback into a C# event: once registered with a ViewTreeObserver,
 * each layout pass raises OnGlobalLayoutEvent, and with no subscribers nothing happens.
 */
using System;
using Android.Views;

namespace BRIRIBEX.WEEDastic.UI.Renderers.Droid
{
    public class OnGlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        public delegate void OnGlobalLayoutEventDelegate();

        public event OnGlobalLayoutEventDelegate OnGlobalLayoutEvent;

        public void OnGlobalLayout()
        {
            if (OnGlobalLayoutEvent != null)
            {
                OnGlobalLayoutEvent();
            }
        }
    }
}
