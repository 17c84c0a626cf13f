/*
 * Messenger payload for a new position, published by LocationService from each watcher fix.
 * Latitude and longitude are set once in the constructor and are read-only to subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.GeoLocation.Messages
{
    public class LocationChangedMessage : MvxMessage
    {
        public LocationChangedMessage(object sender, double lat, double lng)
            : base(sender)
        {
            this.Lng = lng;
            this.Lat = lat;
        }

        public double Lat { get; private set; }

        public double Lng { get; private set; }
    }
}
