/*
 * Configures MvvmCross on Android by creating the App, building an Autofac container to act as the
 * IoC provider, and creating the Forms view presenter. CreateIocProvider chains bootstrapper steps
 * for configuration management, Raygun tracing, tracing, IoC registrations and SSL certificate
 * validation. It then wraps the resulting container for MvvmCross. CreateViewPresenter also
 * registers the presenter it returns as a singleton.
 */
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using Android.Content;
using BRIRIBEX.WEEDastic.ConfigurationMgmt.Bootstrapping;
using BRIRIBEX.WEEDastic.Diagnostics.Bootstrapping;
using BRIRIBEX.WEEDastic.Diagnostics.Raygun.Bootstrapping.Droid;
using BRIRIBEX.WEEDastic.IoC.Autofac.Droid;
using BRIRIBEX.WEEDastic.IoC.Bootstrapping.Autofac.MvvmCross;
using BRIRIBEX.WEEDastic.Security.Cryptography.Bootstrapping.Droid;
using BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross.Droid;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using MobiliTips.MvxPlugins.MvxForms;
using MvvmCross.Platform.IoC;
using BRIRIBEX.WEEDastic.IoC.Bootstrapping.Autofac;
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace BRIRIBEX.WEEDastic.Bootstrapping.MvvmCross.Droid
{
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        { }

        public override string ExecutableNamespace => typeof(App).Namespace;

        protected override IMvxApplication CreateApp()
        {
            return new App();
        }

        protected override IMvxIoCProvider CreateIocProvider()
        {
            var raygunClientWrapper = new RaygunClientWrapper();

            // The configuration step gets true when the lowercased package name contains "_dev". A
            // single RaygunClientWrapper instance goes to both the Raygun tracing step and
            // CoreServiceRegistrationsModule, so both share it. View models are registered from
            // the assembly that holds MainViewModel.
            var containerBuilder = Run.Bootstrapper
                .ForConfigurationMgmt(global::Xamarin.Forms.Forms.Context.PackageName.ToLowerInvariant().Contains("_dev"))
                .ForTracingUsingRaygunWith(raygunClientWrapper)
                .ForTracing()
                .ForIoCUsingMvvmCrossAndAutofacWith(new CoreServiceRegistrationsModule(raygunClientWrapper), new DroidSpecificServiceRegistrationsModule(), new Assembly[] { typeof(MainViewModel).Assembly })
                .ForSslCertificateValidation(true);

            return new global::Autofac.Extras.MvvmCross.AutofacMvxIocProvider(containerBuilder.Container);
        }


        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = new MvxFormsAndroidViewPresenter(new MvxFormsApp(), "View");

            // Registered so that other code resolving IMvxViewPresenter receives this same
            // presenter instance.
            Mvx.RegisterSingleton<IMvxViewPresenter>(presenter);

            return presenter;
        }
    }
}
