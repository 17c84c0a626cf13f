/*
 * Sets up the MvvmCross application. Initialize resets the static image-capture busy flag to false
 * and then registers MainViewModel as the start view model. It does that through an overridable
 * generic wrapper that forwards to the base registration.
 */
using BRIRIBEX.WEEDastic.ConfigurationMgmt;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.WeedInformation;
using MvvmCross.Core.ViewModels;
using Plugin.Connectivity;

namespace BRIRIBEX.WEEDastic
{
    public class App : MvxApplication
    {
        /// <summary>
        /// Static, so one flag is shared by all code in the process.
        /// </summary>
        public static bool IsImageCapturedEventBusy { get; set; }

        [TraceAspect]
        public override void Initialize()
        {
            IsImageCapturedEventBusy = false;
            RegisterAppStart<MainViewModel>();
        }

        protected virtual void RegisterAppStart<TViewModel>()

            where TViewModel : IMvxViewModel
        {
            base.RegisterAppStart<TViewModel>();
        }
    }
}
