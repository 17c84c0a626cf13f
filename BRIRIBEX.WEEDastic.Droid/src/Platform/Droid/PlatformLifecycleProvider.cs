/*
 * Lets shared code end the Android app by killing its own process.
 */
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using BRIRIBEX.WEEDastic.Persistence;
using BRIRIBEX.WEEDastic.Platform.OS;
using Com.Adjust.Sdk;

namespace BRIRIBEX.WEEDastic.Platform.Droid
{
    public class PlatformLifecycleProvider :IPlatformLifecycleProvider
    {
        public void CloseApp()
        {
            // Ends the process at once, so no lifecycle callbacks or later code run and unsaved
            // state is lost.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }


}
