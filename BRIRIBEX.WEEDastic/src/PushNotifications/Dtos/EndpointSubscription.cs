/*
 * Links one SNS topic subscription, by its subscription ARN, to its endpoint.
 */
using System;

namespace BRIRIBEX.WEEDastic.PushNotifications.Dtos
{
    public class EndpointSubscription
    {
        public Guid _id { get; set; }
        public string SubscriptionId { get; set; }

        public string Endpoint { get; set; }

    }
}
