using Autofac;

namespace BRIRIBEX.WEEDastic.IoC.Autofac.Droid
{
    /// <summary>
    /// The Android service registrations: the implementations of the services the core module
    /// leaves to the platform.
    /// </summary>
    public class DroidSpecificServiceRegistrationsModule : Module
    {
        /// <summary>
        /// Registrations without SingleInstance give a new instance on every resolve;
        /// SingleInstance ones live as long as the container.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // A new context (with its own connection) per use; users dispose it.
            builder.RegisterType<Persistence.ContextMgmt.SQLite.Droid.PersistenceContext>()
                .As<Persistence.ContextMgmt.IPersistenceContext>();

            builder.RegisterType<LocalizationMgmt.Droid.LocalizationManager>()
                .As<LocalizationMgmt.ILocalizationManager>()
                .SingleInstance();
            builder.RegisterType<Environment.Droid.DeviceService>()
                .As<Environment.IDeviceService>()
                .SingleInstance();
            builder.RegisterType<IO.Droid.FileManager>()
                .As<IO.IFileManager>()
                .SingleInstance();
            builder.RegisterType<Imaging.Droid.ImageResizer>()
                .As<Imaging.IImageResizer>()
                .SingleInstance();
            builder.RegisterType<Security.Cryptography.Droid.DroidSha1HashProvider>()
                .As<Security.Cryptography.ISha1HashProvider>()
                .SingleInstance();
            builder.RegisterType<License.LicenseManager>()
                .As<License.ILicenseManager>()
                .SingleInstance();
            builder.RegisterType<Platform.Droid.PlatformLifecycleProvider>()
                .As<Platform.OS.IPlatformLifecycleProvider>()
                .SingleInstance();
            builder.RegisterType<Security.PermissionMgmt.Droid.PermissionInspector>()
                .As<Security.PermissionMgmt.IPermissionInspector>()
                .SingleInstance();
            builder.RegisterType<UI.Dialogs.UserDialog>()
                .As<UI.Dialogs.IUserDialog>()
                .SingleInstance();
            builder.RegisterType<AppAnalytics.AndroidAppAnalyticsClient>()
                .As<AppAnalytics.IAppAnalyticsClient>()
                .SingleInstance();
            // Not a single instance: each resolve of either interface builds its own detector, so
            // the two interfaces never share one object.
            builder.RegisterType<ImageAcquisition.Shared.WeedDetector>()
                .As<ImageAcquisition.Shared.IWeedDetector>()
                .As<ImageAcquisition.Shared.ForTesting.IMockWeedDetector>();
            builder.RegisterType<ImageAcquisition.Droid.WeedImageAnalysis>()
                .As<ImageAcquisition.IWeedImageAnalysis>()
                .SingleInstance();
            builder.RegisterType<ImageAcquisition.Droid.WeedImagePostProcessing>()
                .As<ImageAcquisition.IWeedImagePostProcessing>()
                .SingleInstance();
            // The mock post-processing sits beside the real one under its own interface, so both
            // can be resolved at once.
            builder.RegisterType<ImageAcquisition.Droid.MockWeedImagePostProcessing>()
                .As<ImageAcquisition.IMockWeedImagePostProcessing>()
                .SingleInstance();
            builder.RegisterType<PushNotifications.PushServiceManager>()
                .As<PushNotifications.IPushServiceManager>()
                .SingleInstance();
            builder.RegisterType<GeoLocation.Services.LocationService>()
                .As<GeoLocation.Services.ILocationService>()
                .SingleInstance();
            // MapService casts IMapPackageManager to MapPackageManager, so this registration must
            // stay that type. As a single instance it keeps the init flag and the cached region
            // list for the whole app.
            builder.RegisterType<Maps.MapPackageManager>()
                .As<Map.Service.IMapPackageManager>()
                .SingleInstance();
        }
    }
}
