/*
 * A record exchanged with the device-endpoint backend, pairing a device's push token with its SNS
 * endpoint and its topic subscriptions. The subscription list starts empty, not null.
 */
using System;
using System.Collections.Generic;

namespace BRIRIBEX.WEEDastic.PushNotifications.Dtos
{
    public class DeviceEndpoint
    {
        public DeviceEndpoint()
        {
            EndpointSubscriptions = new List<EndpointSubscription>();
        }

        public Guid _id { get; set; }
        public string DeviceId { get; set; }

        public string Endpoint { get; set; }

        public string Token { get; set; }

        public List<EndpointSubscription> EndpointSubscriptions { get; set; }
    }
}
