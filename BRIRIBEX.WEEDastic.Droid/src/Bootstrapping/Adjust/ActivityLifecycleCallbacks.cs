/*
 * Forwards Android activity pause and resume notifications to the Adjust SDK through OnPause and
 * OnResume, and leaves the other five lifecycle callbacks empty.
 */
using Android.App;
using Android.OS;
using Com.Adjust.Sdk;

namespace BRIRIBEX.WEEDastic.Bootstrapping.Adjust
{
    /// <summary>
    /// Derives from Java.Lang.Object because Android lifecycle callback interfaces must be backed
    /// by a Java-bridged object, and it receives calls only once registered with the Application.
    /// </summary>
    public class ActivityLifecycleCallbacks : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        public void OnActivityPaused(Activity activity)
        {
            Com.Adjust.Sdk.Adjust.OnPause();
        }

        public void OnActivityResumed(Activity activity)
        {
            Com.Adjust.Sdk.Adjust.OnResume();
        }

        #region "not implemented"
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }
        #endregion
    }
}
