// Stand-in for MvvmCross 5 (MvvmCross.Core.Platform): the platform-neutral part of app setup.
using System;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.Platform
{
    /// <summary>
    /// Initialize runs, in order: CreateIocProvider (made the current provider), the view model
    /// loader and plugin manager (platform "Droid") registrations, every IMvxBootstrapAction class
    /// found in the setup's assembly (plugin loading), CreateApp + Initialize (registered as
    /// IMvxApplication), then CreateViewDispatcher (registered as IMvxViewDispatcher). A platform
    /// setup derives from this.
    /// </summary>
    public abstract class MvxSetup
    {
        public bool IsInitialized { get; private set; }

        public virtual void Initialize()
        {
            if (IsInitialized)
                return;

            var provider = CreateIocProvider();
            MvxSingleton<IMvxIoCProvider>.Instance = provider;

            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager("Droid"));
            RunBootstrapActions();

            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();

            var dispatcher = CreateViewDispatcher();
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);

            IsInitialized = true;
        }

        protected abstract IMvxIoCProvider CreateIocProvider();

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewDispatcher CreateViewDispatcher();

        /// <summary>Runs the IMvxBootstrapAction classes of the setup's own assembly.</summary>
        private void RunBootstrapActions()
        {
            var actionTypes = GetType().Assembly.GetTypes()
                .Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition
                            && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);

            foreach (var type in actionTypes)
            {
                try
                {
                    ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
                }
                catch (Exception exception)
                {
                    Mvx.Error("Bootstrap action {0} failed: {1}", type.Name, exception);
                }
            }
        }
    }
}
