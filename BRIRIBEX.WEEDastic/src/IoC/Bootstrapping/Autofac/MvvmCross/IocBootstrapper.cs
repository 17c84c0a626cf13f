namespace BRIRIBEX.WEEDastic.IoC.Bootstrapping.Autofac.MvvmCross
{
    using global::Autofac;
    using global::Autofac.Core;
    using global::MvvmCross.Core.ViewModels;

    /// <summary>
    /// Class to establish the Autofac IOC for WEEDastic.
    /// </summary>
    public static class IocBootstrapper
    {
        /// <summary>
        /// Initializes and builds a new Autofac IOC for use with MvvmCross.
        /// </summary>
        /// <param name="result">The configuration manager bootstrap result. Must not be <c>NULL</c>.</param>
        /// <param name="coreServiceRegistrationsModule">
        /// The core service registrations module, i.e. <see cref="CoreServiceRegistrationsModule"/>.
        /// </param>
        /// <param name="platformSpecificServiceRegistrationsModule">
        /// The platform specific service registrations module for the current platform.
        /// </param>
        /// <param name="assembliesToScanForViewModels">The assemblies to scan for <see cref="MvxViewModel"/>s.</param>
        /// <returns>
        /// The container.
        /// </returns>
        [Diagnostics.Aspects.PostSharp.TraceAspect]
        public static UpdatableContainerBootstrapResult ForIoCUsingMvvmCrossAndAutofacWith(
            this ConfigurationMgmt.Bootstrapping.BootstrapResultWithConfigurationManager result,
            IModule coreServiceRegistrationsModule,
            IModule platformSpecificServiceRegistrationsModule,
            params System.Reflection.Assembly[] assembliesToScanForViewModels)
        {
            // Modules are registered in order: core first, then platform. In Autofac the last
            // registration of a service wins, so platform modules can override core defaults.
            ContainerBuilder builder = new ContainerBuilder();

            // Register core services:
            if (coreServiceRegistrationsModule != null) builder.RegisterModule(coreServiceRegistrationsModule);

            // Register platform specific services:
            if (platformSpecificServiceRegistrationsModule != null) builder.RegisterModule(platformSpecificServiceRegistrationsModule);

            // Register viewmodels:
            builder.RegisterAssemblyTypes(assembliesToScanForViewModels)
                .AssignableTo<MvxViewModel>()
                .AsSelf()
                .As<IMvxViewModel, MvxViewModel>();

            // Register configuration manager as given by the corresponding bootstrapper:
            builder.RegisterInstance(result.ConfigurationManager)
                .As<ConfigurationMgmt.IBackendConfigurationManager>()
                .SingleInstance();

            // Finally build and return the container:
            return new UpdatableContainerBootstrapResult(builder.Build());
        }
    }
}
