/*
 * Messenger payload for a location failure. LocationService fills Code with the watcher error's
 * code converted to text.
 */
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.GeoLocation.Messages
{
    public class LocationErrorMessage : MvxMessage
    {
        public LocationErrorMessage(object sender, string code)
            : base(sender)
        {
            this.Code = code;
        }

        public string Code { get; private set; }
    }
}
