// Stand-in for Chance.MvvmCross.Plugins.UserInteraction: alert/confirm dialogs contract and its plugin loader.
using System;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Chance.MvvmCross.Plugins.UserInteraction
{
    public interface IUserInteraction
    {
        /// <summary>Shows a message; done runs after the button is pressed.</summary>
        void Alert(string message, Action done = null, string title = "", string okButton = "OK");

        Task AlertAsync(string message, string title = "", string okButton = "OK");

        /// <summary>okClicked runs only when the OK button is pressed.</summary>
        void Confirm(string message, Action okClicked, string title = null, string okButton = "OK", string cancelButton = "Cancel");

        /// <summary>True when the OK button was pressed.</summary>
        Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel");
    }

    /// <summary>
    /// Loads the platform adaption Chance.MvvmCross.Plugins.UserInteraction.{Platform}.Plugin,
    /// which registers IUserInteraction.
    /// </summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
