// Stand-in for MvvmCross 5 (MvvmCross.Platform.Plugins): plugin loaders, the plugin manager and the bootstrap action that loads a plugin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Plugins
{
    /// <summary>A platform adaption: a class named Plugin whose Load registers the platform services.</summary>
    public interface IMvxPlugin
    {
        void Load();
    }

    /// <summary>A plugin's entry point (each plugin's PluginLoader class); EnsureLoaded is idempotent.</summary>
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded<TLoader>() where TLoader : IMvxPluginLoader;
        void EnsurePlatformAdaptionLoaded<TLoader>() where TLoader : IMvxPluginLoader;
    }

    /// <summary>
    /// Platform adaptions are found by name: for a loader in namespace N the adaption is the type
    /// <c>N.{PlatformName}.Plugin</c> implementing <see cref="IMvxPlugin"/> (for example
    /// MvvmCross.Plugins.Location.Droid.Plugin), looked for in the loaded assemblies. The platform's
    /// stand-ins (stubs/Android) supply those Plugin classes. A loader is found by its static
    /// Instance field.
    /// </summary>
    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly object _lock = new object();
        private readonly HashSet<Type> _loaded = new HashSet<Type>();

        public MvxPluginManager(string platformName)
        {
            PlatformName = platformName;
        }

        private string PlatformName { get; }

        public void EnsurePluginLoaded<TLoader>() where TLoader : IMvxPluginLoader
        {
            lock (_lock)
                if (_loaded.Contains(typeof(TLoader)))
                    return;
            GetLoaderInstance(typeof(TLoader)).EnsureLoaded();
            lock (_lock)
                _loaded.Add(typeof(TLoader));
        }

        public void EnsurePlatformAdaptionLoaded<TLoader>() where TLoader : IMvxPluginLoader
        {
            var adaptionNamespace = typeof(TLoader).Namespace + "." + PlatformName;
            var typeName = adaptionNamespace + ".Plugin";
            var pluginType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
            if (pluginType == null || !typeof(IMvxPlugin).IsAssignableFrom(pluginType))
                throw new MvxException("Platform adaption " + typeName + " not found for plugin " + typeof(TLoader).FullName);

            ((IMvxPlugin)Activator.CreateInstance(pluginType)).Load();
        }

        private static IMvxPluginLoader GetLoaderInstance(Type loaderType) =>
            (IMvxPluginLoader)loaderType.GetField("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
    }

    /// <summary>Subclassed (empty) by the app so setup finds it and loads the plugin.</summary>
    public class MvxPluginBootstrapAction<TPlugin> : IMvxBootstrapAction
        where TPlugin : IMvxPluginLoader
    {
        public virtual void Run()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePluginLoaded<TPlugin>();
        }
    }
}
