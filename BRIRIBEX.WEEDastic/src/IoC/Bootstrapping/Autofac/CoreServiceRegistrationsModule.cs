/*
 * Supplies the core part of the Autofac container: Load adds one registration per service, mapping
 * each concrete type to its interface. Every registration except the repository scan uses
 * SingleInstance, so each such service is built once, at its first resolution, and then shared for
 * the container's lifetime. Repositories are found by scanning the assembly that holds
 * RepositoryBase<> and are exposed under whichever closed IRepository<T> they implement; with no
 * lifetime given, Autofac creates a new repository for each resolution. Because As<> replaces the
 * default self-registration, consumers must ask for the interface, not the concrete class. The
 * Raygun client is the one service not built by the container: it arrives through the constructor
 * and is handed over as a ready object.
 */
using System;
using System.Reflection;
using Autofac;
using BRIRIBEX.WEEDastic.Properties;

namespace BRIRIBEX.WEEDastic.IoC.Bootstrapping.Autofac
{
    /// <summary>
    /// The service registrations module containing all service registrations.
    /// </summary>
    public class CoreServiceRegistrationsModule : global::Autofac.Module
    {
        // ReSharper disable once InconsistentNaming
        private readonly Diagnostics.Raygun.IRaygunClient _raygunClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoreServiceRegistrationsModule"/> class.
        /// </summary>
        /// <param name="raygunClient">The Raygun client. Must not be <c>NULL</c>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="raygunClient"/> is <c>NULL</c>.
        /// </exception>
        public CoreServiceRegistrationsModule([NotNull] Diagnostics.Raygun.IRaygunClient raygunClient)
        {
            // Rejecting null here makes a missing client fail when the module is created, before
            // any container build runs Load.
            if (raygunClient == null) throw new ArgumentNullException("raygunClient", "Raygun client must not be NULL.");
            // Kept only so Load can register this exact object; the field is read nowhere else in
            // the module.
            this._raygunClient = raygunClient;
        }

        /// <summary>
        /// Override to add registrations to the container.
        /// </summary>
        /// <remarks>
        /// Note that the ContainerBuilder parameter is unique to this module.
        /// </remarks>
        /// <param name="builder">The builder through which components can be
        /// registered.</param>
        [Diagnostics.Aspects.PostSharp.TraceAspect]
        // ReSharper disable once RedundantOverridenMember
        protected override void Load(global::Autofac.ContainerBuilder builder)
        {
            // Important: Call base class method first!
            base.Load(builder);

            // ------------ #1: First register all "infrastructure" services: Information we don't get via DI.
            builder.RegisterType<ImageAcquisition.CameraRegistry>()  // Will only be created once as we do not have InstancePerDependency(). 
                .As<ImageAcquisition.ICameraRegistry>()
                .SingleInstance();
            // One factory is shared by every component that depends on IPersistenceContextFactory
            // for the whole container lifetime.
            builder.RegisterType<Persistence.ContextMgmt.PersistenceContextFactory>()
                .As<Persistence.ContextMgmt.IPersistenceContextFactory>()
                .SingleInstance();

            // Register repositories (by convention and not one-by-one):
            builder
                .RegisterAssemblyTypes(typeof(WEEDastic.Persistence.Repositories.SQLite.RepositoryBase<>).GetTypeInfo().Assembly)
                .AsClosedTypesOf(typeof(WEEDastic.Persistence.Repositories.IRepository<>));

            // Backend service clients:
            builder.RegisterType<WeedRecognition.ServiceClient.WeedRecognitionClient>()
                .As<WeedRecognition.ServiceClient.IWeedRecognitionClient>()
                .SingleInstance();
            // Backend clients are singletons, so whatever state a client holds is shared by all of
            // its callers.
            builder.RegisterType<WeedInformation.Services.ServiceClient.WeedInformationClient>()
                .As<WeedInformation.Services.ServiceClient.IWeedInformationClient>()
                .SingleInstance();
            builder.RegisterType<PushNotifications.ServiceClient.DeviceEndpointClient>()
                .As<PushNotifications.ServiceClient.IDeviceEndpointClient>()
                .SingleInstance();
            // The insert client is a separate registration from the device endpoint client above;
            // each interface resolves to its own single instance.
            builder.RegisterType<PushNotifications.ServiceClient.DeviceEndpointInsertClient>().
            	As<PushNotifications.ServiceClient.IDeviceEndpointInsertClient>().
            	SingleInstance();
            builder.RegisterType<WeedInformation.Services.ServiceClient.WeedImagesClient>()
                .As<WeedInformation.Services.ServiceClient.IWeedImagesClient>()
                .SingleInstance();

            // ------------ #2: Then all "normal" services:
            builder.RegisterType<LocalizationMgmt.Providers.RegionProvider>()
                .As<LocalizationMgmt.Providers.IRegionProvider>()
                .SingleInstance();
            // Services in this second group may take the infrastructure services above as
            // constructor parameters; Autofac resolves them by interface at first use, so the
            // order of these calls does not decide construction order.
            builder.RegisterType<SettingsMgmt.SettingsManager>()
                .As<SettingsMgmt.ISettingsManager>()
                .SingleInstance();
            builder.RegisterType<FeedbackMgmt.FeedbackManager>()
                .As<FeedbackMgmt.IFeedbackManager>()
                .SingleInstance();
            builder.RegisterType<Communication.MailToUriBasedEmailSender>()
                .As<Communication.IEmailSender>()
                .SingleInstance();
            builder.RegisterType<Environment.DateTimeProvider>()
                .As<Environment.IDateTimeProvider>()
                .SingleInstance();
            // RegisterInstance hands Autofac the object passed to the constructor; resolving
            // IRaygunClient returns that same object rather than a new one.
            builder.RegisterInstance(_raygunClient)
                .As<Diagnostics.Raygun.IRaygunClient>()
                .SingleInstance();
            builder.RegisterType<UI.Navigation.NavigationControllerRegistry>()
                .As<UI.Navigation.INavigationControllerRegistry>()
                .SingleInstance();
            builder.RegisterType<FeedbackMgmt.FeedbackContactProvider>()
                .As<FeedbackMgmt.IFeedbackContactsProvider>()
                .SingleInstance();
            // Registered only for the closed type IJsonFileCache<WeedInformation>; asking the
            // container for an IJsonFileCache of any other type finds nothing in this module.
            builder.RegisterType<Persistence.Repositories.JsonFileCache.WeedInformationFileCache>()
                .As<Persistence.Repositories.IJsonFileCache<WeedInformation.Dtos.WeedInformation>>()
                .SingleInstance();
            builder.RegisterType<Environment.ConnectivityService>()
                .As<Environment.IConnectivityService>()
                .SingleInstance();
            builder.RegisterType<WeedRecognitionFeedback.ServiceClient.WeedRecognitionFeedbackClient>()
                .As<WeedRecognitionFeedback.ServiceClient.IWeedRecognitionFeedbackClient>()
                .SingleInstance();
            // Components asking for ISNSManager receive the AmazonSNSManager singleton.
            builder.RegisterType<PushNotifications.AmazonSNSManager>()
                .As<PushNotifications.ISNSManager>()
                .SingleInstance();
            builder.RegisterType<PushNotifications.PushNotificationsManager>()
                .As<PushNotifications.IPushNotificationsManager>()
                .SingleInstance();
            builder.RegisterType<WeedInformation.Services.SupportLoadingResultPage>()
                .As<WeedInformation.Services.ISupportLoadingResultPage>()
                .SingleInstance();
            builder.RegisterType<WeedInformation.WeedCatalogCacheManager>()
                .As<WeedInformation.IWeedCatalogCacheManager>()
                .SingleInstance();
            builder.RegisterType<CurrentCultureProvisioning.CurrentCultureProvider>()
                .As<CurrentCultureProvisioning.ICurrentCultureProvider>()
                .SingleInstance();
            builder.RegisterType<SettingsMgmt.CultureUpdateManager>()
                .As<SettingsMgmt.ICultureUpdateManager>()
                .SingleInstance();
            builder.RegisterType<AppAnalytics.AppAnalyticsManager>()
                .As<AppAnalytics.IAppAnalyticsManager>()
                .SingleInstance();
            builder.RegisterType<ImageMgmt.ImageDataManager>()
                .As<ImageMgmt.IImageDataManager>()
                .SingleInstance();
            builder.RegisterType<RequestSubmission.CapturedImagesProcessing>()
                .As<RequestSubmission.ICapturedImagesProcessing>()
                .SingleInstance();
            // The Lokalise client is the implementation behind ILocalizationServiceClient;
            // swapping the localization backend means changing only this registration.
            builder.RegisterType<LocalizationMgmt.Services.ServiceClient.LokaliseCoClient>()
                .As<LocalizationMgmt.Services.ServiceClient.ILocalizationServiceClient>()
                .SingleInstance();

            builder.RegisterType<ConditionsOfUse.TermsAndConditionsVersionChecker>()
                .As<ConditionsOfUse.ITermsAndConditionsVersionChecker>()
                .SingleInstance();
            // If a module registered later in the same builder, such as a platform module,
            // registers one of these interfaces again, Autofac's default is that the later
            // registration wins.
            builder.RegisterType<ConditionsOfUse.Services.ServiceClient.ConditionsOfUseClient>()
                .As<ConditionsOfUse.Services.ServiceClient.IConditionsOfUseClient>()
                .SingleInstance();
        }
    }
}
