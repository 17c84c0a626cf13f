/*
 * Declares five empty bootstrap classes, one each for the Json, Location, Messenger,
 * UserInteraction and Accelerometer MvvmCross plugins. Each inherits MvxPluginBootstrapAction with
 * that plugin's PluginLoader as its type argument, which is all MvvmCross needs to load the
 * plugin, so no class has a body.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Json;
using MvvmCross.Plugins.Location;
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.Bootstrapping.MvvmCross.Droid
{
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<global::MvvmCross.Plugins.Json.PluginLoader>
    {
    }

    public class LocationPluginBootstrap
        : MvxPluginBootstrapAction<global::MvvmCross.Plugins.Location.PluginLoader>
    {
    }

    public class MessengerPluginBootstrap
        : MvxPluginBootstrapAction<global::MvvmCross.Plugins.Messenger.PluginLoader>
    {
    }


    public class UserInteractionPluginBootstrap
        : MvxPluginBootstrapAction<global::Chance.MvvmCross.Plugins.UserInteraction.PluginLoader>
    {
    }

    public class AccelerometerPluginBootstrap
        : MvxPluginBootstrapAction<global::MvvmCross.Plugins.Accelerometer.PluginLoader>
    {
    }
}
