using System;
using Android.App;
using Android.Runtime;
using Com.Adjust.Sdk;

namespace BRIRIBEX.WEEDastic.Bootstrapping.Adjust
{
    /// <summary>
    /// The Android application: sets up the analytics (Adjust) before any activity starts.
    /// </summary>
    [Application]
    public class GlobalApplication : Application
    {
        private const string AdjustAppToken = "PLACEHOLDER_ADJUST_APP_TOKEN";

        /// <summary>
        /// Whether the development settings (analytics sandbox and tokens) are used: set for a
        /// package whose name contains "_dev".
        /// </summary>
        public static bool UseDevelopmentSettings { get; private set; }

        public GlobalApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            UseDevelopmentSettings = PackageName.ToLowerInvariant().Contains("_dev");

            var environment = UseDevelopmentSettings ? AdjustConfig.EnvironmentSandbox : AdjustConfig.EnvironmentProduction;
            Com.Adjust.Sdk.Adjust.OnCreate(new AdjustConfig(this, AdjustAppToken, environment));

            RegisterActivityLifecycleCallbacks(new ActivityLifecycleCallbacks());
        }
    }
}
