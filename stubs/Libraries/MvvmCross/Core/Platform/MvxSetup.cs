// Stand-in for MvvmCross 5 (MvvmCross.Core.Platform): the platform-neutral part of app setup.
using System;
using System.Linq;
using System.Reflection;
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
    /// loader and plugin manager registrations, every IMvxBootstrapAction class found in the
    /// bootstrap assemblies (plugin loading), CreateApp + Initialize (registered as
    /// IMvxApplication), CreateViewDispatcher (registered as IMvxViewDispatcher and
    /// IMvxMainThreadDispatcher), then InitializeLastChance. A platform setup derives from this.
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

            Mvx.RegisterSingleton<IMvxViewModelLoader>(CreateViewModelLoader());
            Mvx.RegisterSingleton<IMvxPluginManager>(CreatePluginManager());
            RunBootstrapActions();

            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();

            var dispatcher = CreateViewDispatcher();
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);

            InitializeLastChance();
            IsInitialized = true;
        }

        protected abstract IMvxIoCProvider CreateIocProvider();

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewDispatcher CreateViewDispatcher();

        protected virtual IMvxViewModelLoader CreateViewModelLoader() => new MvxViewModelLoader();

        /// <summary>Names the platform adaption folder of plugins, e.g. MvvmCross.Plugins.Location.Droid.</summary>
        protected virtual string PluginPlatformName => "Droid";

        protected virtual IMvxPluginManager CreatePluginManager() => new MvxPluginManager(PluginPlatformName);

        /// <summary>Assemblies searched for IMvxBootstrapAction classes; by default the setup's own.</summary>
        protected virtual Assembly[] GetBootstrapOwningAssemblies() => new[] { GetType().Assembly };

        protected virtual void InitializeLastChance()
        {
        }

        private void RunBootstrapActions()
        {
            var actionTypes = GetBootstrapOwningAssemblies()
                .SelectMany(a => a.GetTypes())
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
