using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.Map.UI.ViewModels
{
    /// <summary>
    /// Published when the map configuration, e.g. online or offline maps, has changed.
    /// </summary>
    public class MapConfigurationChangedMessage : MvxMessage
    {
        public MapConfigurationChangedMessage(object sender) : base(sender)
        {
        }

        public bool IsOfflineMap { get; set; }
    }
}
